/*
 * Adds reliable requests on top of BaseMutual. A request with a resend count goes into the target
 * Remote's queue, and only the head of each queue is sent. A Windows Forms timer ticking every 100
 * ms resends the head after its interval; once its attempts are used up, it raises timeoutEvent
 * and moves on to the next request. Responses, and requests with no resends, go straight to the
 * send queue once. Subclasses override receive to parse frames and to match responses against
 * queue heads.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DaldeVex
{
    public class ComMutual : BaseMutual
    {
        /// <summary>
        /// A Forms timer raises Tick on the thread that owns the message loop, so start must run on
        /// such a thread for resends and timeouts to happen.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// Tick length in milliseconds; resend intervals and idle counts are measured in these
        /// ticks.
        /// </summary>
        readonly private int PERIOD_TIME = 100;
        protected List<byte> refuseList;    //不收到这方面的
        protected List<byte> needRspList;   //收到回应，发生给上端程序        
        public RemoteManage remoteManage;
        /// <summary>
        /// Raised for frames a subclass passes upward; the packet is recycled after the handler
        /// returns.
        /// </summary>
        public RecvPacketEventHandler recvEvent;
        /// <summary>
        /// Raised with the head packet when its sends run out, just before that packet is removed
        /// from the remote's queue.
        /// </summary>
        public RecvPacketEventHandler timeoutEvent;

        public ComMutual()
        {
            remoteManage = new RemoteManage();
            remoteManage.mutual = this;
            remoteManage.log = log;
            recvEvent = null;
            timeoutEvent = null;
            refuseList = new List<byte>();
            needRspList = new List<byte>();
            timer = null;
        }

        public bool start(int port)
        {
            try
            {
                // The timer is started only once the socket is bound, so a failed bind leaves it
                // unset.
                if(!base.start(port))
                {
                    return false;
                }
                timer = new System.Windows.Forms.Timer();
                timer.Tick += new EventHandler(timerProc);
                timer.Interval = PERIOD_TIME;
                timer.Start();
                return true;
            }
            catch (Exception ex)
            {
                base.trace(ex);
                return false;
            }
        }

        public void close()
        {
            try
            {
                base.close();
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
            }
            catch (Exception ex)
            {
                base.trace(ex);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void sendRsp(string strIp, int port, byte[] buffer, int dataSize)
        {
            try
            {
                Remote remote = remoteManage.getRemote(strIp, port);
                sendRsp(remote, buffer, dataSize);
            }
            catch (Exception ex)
            {
                base.trace(ex);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void sendReq(string strIp, int port, byte[] buffer, int dataSize, int resendTimes,int resendInterval)
        {
            try
            {
                Remote remote = remoteManage.getRemote(strIp, port);
                sendReq(remote, buffer, dataSize, resendTimes, resendInterval);
            }
            catch (Exception ex)
            {
                base.trace(ex);
            }
        }

        public void sendRsp(Remote remote, byte[] buffer, int dataSize)
        {
            sendReal(remote, buffer, dataSize, 0, 0);
        }

        public void sendReq(Remote remote, byte[] buffer, int dataSize, int resendTimes, int resendInterval)
        {
            sendReal(remote, buffer, dataSize, resendTimes, resendInterval);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void sendReal(Remote remote, byte[] buffer, int dataSize, int resendTimes, int resendInterval)
        {
            try
            {
                Packet packet = packetManage.getIdlePacket(dataSize);
                packet.resendTimes = (byte)resendTimes;
                // The interval in milliseconds becomes a tick count, so 500 ms gives 5 ticks.
                // Intervals under 100 ms give 0, making the head due on every tick.
                packet.resendInterval = (byte)(resendInterval / PERIOD_TIME);
                packet.remote = remote;
                packet.dataSize = (ushort)dataSize;
                Array.Copy(buffer, packet.buffer, dataSize);
                // Without resends the packet goes straight to the send queue and is recycled after
                // sending; otherwise the remote queues it and sends it when it reaches the head.
                if (resendTimes <= 0)
                {
                    addToWait(packet);
                }
                else
                {
                    remote.addPacket(packet);
                }
            }
            catch (Exception ex)
            {
                base.trace(ex);
            }
        }

        private void timerProc(object sender, EventArgs e)
        {
            resendCheck();
        }

        /// <summary>
        /// Worked example with resendTimes 3 and a 500 ms interval: the first send happens in
        /// addPacket, and after 5 ticks the attempt count becomes 1 and the head is sent again.
        /// After 10 ticks the count becomes 2 and it is sent again; after 15 ticks the count
        /// reaches 3, timeoutEvent fires and the next request starts, so resendTimes is the total
        /// number of sends.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void resendCheck()
        {     
            try
            {
                Packet packet;
                List<Remote> remoteList = remoteManage.remoteList;
                foreach (Remote item in remoteList)
                {
                    if (item.packetList.Count <= 0)
                    {
                        // Idle remotes count ticks, and RemoteManage may reuse one after
                        // RECOVE_COUNT ticks (36000 × 100 ms = one hour). Past 80000 the count
                        // drops back to RECOVE_COUNT, so the remote stays reusable without the
                        // count growing without limit.
                        item.idleCount++;
                        if(item.idleCount>80000)
                        {
                            item.idleCount = remoteManage.RECOVE_COUNT;
                        }
                        continue;
                    }
                    //有时候会出现item.packets没有任何元素，而引用了其中第0个，所以识别如果没有，就执行下一个
                    packet = item.packetList[0];
                    item.resendCount++;
                    if (item.resendCount < packet.resendInterval)
                    {
                        continue;
                    }
                    item.resendCount = 0;
                    item.resendTimes++;
                    if (item.resendTimes < packet.resendTimes)
                    {
                        // A head still waiting in the send queue from the last attempt isn't
                        // queued a second time.
                        if (!packet.inWait)
                        {
                            addToWait(packet);
                        }
                    }
                    else
                    {
                        if (timeoutEvent != null)
                        {
                            timeoutEvent.Invoke(this, packet);
                        }
                        item.removePacket0();
                    }
                }
            }
            catch (Exception ex)
            {
                base.trace(ex);
            }
        }

        //-----------refuse--------add,remove,isRefuseType-------可能有其他功能模块不需要指定的类型报文-----
        public void addRefuse(byte cmdType)
        {
            try
            {
                refuseList.Add(cmdType);
            }
            catch (Exception ex)
            {
                base.trace(ex);
            }
        }

        /// <summary>
        /// Removes one occurrence, so a type added twice must be removed twice before it stops
        /// being refused.
        /// </summary>
        public void removeRefuse(byte cmdType)
        {
            try
            {
                refuseList.Remove(cmdType);
            }
            catch (Exception ex)
            {
                base.trace(ex);
            }
        }

        /// <summary>
        /// Linear scan; an empty list refuses nothing.
        /// </summary>
        public bool isRefuseType(byte cmdType)
        {
            try
            {                
                foreach (byte item in refuseList)
                {
                    if (item == cmdType)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                base.trace(ex);
                return false;
            }
        }

        //-----------response--------add,remove,isRspRcceptType-------可能有其他功能模块需要指定的类型的响应报文

        public void addAcceptRsp(byte cmdRsp)
        {
            try
            {
                needRspList.Add(cmdRsp);
            }
            catch (Exception ex)
            {
                base.trace(ex);
            }
        }

        /// <summary>
        /// Removes one occurrence only, as with removeRefuse.
        /// </summary>
        public void removeAcceptRsp(byte cmdRsp)
        {
            try
            {
                needRspList.Remove(cmdRsp);
            }
            catch (Exception ex)
            {
                base.trace(ex);
            }
        }

        /// <summary>
        /// Response types listed here are passed upward by AjbMutual; others only clear the retry
        /// queue.
        /// </summary>
        protected bool isAcceptRsp(byte cmdRsp)
        {
            try
            {
                foreach (byte item in needRspList)
                {
                    if (item == cmdRsp)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                base.trace(ex);
                return false;
            }
        }

        /// <summary>
        /// ComMutual itself ignores incoming datagrams; a subclass must override this to parse
        /// frames and clear matched requests.
        /// </summary>
        protected override void receive(IPEndPoint recvAddress, byte[] buffer)
        {
        }
    }
}
