/*
 * Holds the per-endpoint state for ComMutual's reliable requests: the address, a queue of packets
 * awaiting responses, and the counters that resendCheck advances on each tick. Only the queue head
 * is ever sent. addPacket sends a packet at once only when it becomes the head, and removePacket0
 * drops the head and sends the next. mutual must be set before packets are queued, since sending
 * goes through its send queue and packet pool.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace DaldeVex
{
    public class Remote
    {
        public Log log;
        public byte resendTimes;    //当前执行的发送次数，不是设置的重发次数
        public byte resendCount;    //当前执行的时间索引，不是设置的间隔时间
        public int idleCount;       //表示空闲时间，超过一定值时，允许被回收
        public ComMutual mutual;
        public IPEndPoint address;
        public List<Packet> packetList; //每次只执行第一个，执行完第一个移到第二个，直到全部执行完毕

        public Remote(string strIp, int port)
        {
            log = null;
            init(strIp, port);
        }

        /// <summary>
        /// Unlike the string constructor, failures here are traced and swallowed.
        /// </summary>
        public Remote(IPAddress ipa, int port)
        {
            try
            {
                log = null;
                init(ipa, port);
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        public void init(string strIp, int port)
        {
            try
            {
                init(IPAddress.Parse(strIp), port);
            }
            catch (Exception ex)
            {
                trace(ex);
                // A malformed address makes no remote: RemoteManage lists none and answers null.
                throw;
            }
        }
        /// <summary>
        /// Also used when RemoteManage reuses an idle remote: the queue is replaced with an empty
        /// one and every counter restarts at zero, while mutual and log are kept.
        /// </summary>
        public void init(IPAddress ipa, int port)
        {
            try
            {
                resendTimes = 0;
                resendCount = 0;
                idleCount = 0;
                packetList = new List<Packet>();
                address = new IPEndPoint(ipa, port);
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        public void addPacket(Packet packet)
        {
            try
            {
                packet.inRemote = true;
                packetList.Add(packet);
                // Only a packet that becomes the head is sent now; later ones wait for
                // removePacket0.
                if (packetList.Count <= 1)
                {
                    resendCount = 0;
                    mutual.addToWait(packet);
                }
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        public void removePacket0()
        {
            try
            {
                if (packetList.Count <= 0)
                {
                    return;
                }
                Packet packet = packetList[0];
                resendCount = 0;
                resendTimes = 0;
                packetList.RemoveAt(0);
                packet.inRemote = false;
                // A packet still in the send queue is left for sendCallback to recycle, which it
                // does now that inRemote is false.
                if (!packet.inWait)
                {
                    mutual.packetManage.recovePacket(packet);
                }
                //先移除，再从新first，把包括原来的frist在内的，往前推1个，
                //已经推到头，再去添加正在执行的包
                if (packetList.Count > 0)
                {
                    packet = packetList[0];
                    mutual.addToWait(packet);
                }
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        public bool isBroadcast()
        {
            try
            {
                byte[] bytes = address.Address.GetAddressBytes();
                if (0xff == bytes[bytes.Length - 1])
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                trace(ex);
                return false;
            }
        }

        public void trace(Exception ex)
        {
            if (log != null)
            {
                log.outputException(ex);
                return;
            }
            Often.trace(ex);
        }
    }
}
