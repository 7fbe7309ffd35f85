/*
 * Pools Packet objects in five buffer-size classes (16, 48, 128, 548 and 1024 bytes), so repeated
 * sends and receives reuse buffers instead of allocating. getIdlePacket rounds a request up to the
 * smallest class that fits and takes the oldest idle packet from that pool, creating packets when
 * the pool is empty. recovePacket clears the queue flags and puts a packet back by its buffer
 * length. Both public methods lock on this instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace DaldeVex
{
    public class PacketManage
    {
        const int PACKET_LENGTH16 = 16;
        const int PACKET_LENGTH48 = 48;
        const int PACKET_LENGTH128 = 128;
        const int PACKET_LENGTH548 = 548;
        const int PACKET_LENGTH1024 = 1024;
        List<Packet> idleList16;
        List<Packet> idleList48;
        List<Packet> idleList128;
        List<Packet> idleList548;
        List<Packet> idleList1024;

        public PacketManage()
        {
            idleList16 = new List<Packet>();
            idleList48 = new List<Packet>();
            idleList128 = new List<Packet>();
            idleList548 = new List<Packet>();
            idleList1024 = new List<Packet>();
        }

        /// <summary>
        /// Packets whose buffer length is not one of the five classes, such as those over 1024
        /// bytes, are not kept and are left for the garbage collector.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void recovePacket(Packet packet)
        {
            try
            {
                packet.inWait = false;
                packet.inRemote = false;
                int bufferSize = packet.buffer.Length;
                if (PACKET_LENGTH16 == bufferSize)
                {
                    idleList16.Add(packet);
                }
                else if (PACKET_LENGTH48 == bufferSize)
                {
                    idleList48.Add(packet);
                }
                else if (PACKET_LENGTH128 == bufferSize)
                {
                    idleList128.Add(packet);
                }
                else if (PACKET_LENGTH548 == bufferSize)
                {
                    idleList548.Add(packet);
                }
                else if (PACKET_LENGTH1024 == bufferSize)
                {
                    idleList1024.Add(packet);
                }
            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }

        /// <summary>
        /// Rounds up: a 20-byte request gets a 48-byte buffer and 548 gets 548. A request of 1025
        /// or more gets a new exact-size packet outside the pools. Returns null if anything fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public Packet getIdlePacket(int bufferSize)
        {
            try
            {
                if (bufferSize <= PACKET_LENGTH16)
                {
                    return getIdlePacket(idleList16, PACKET_LENGTH16);
                }
                else if (bufferSize <= PACKET_LENGTH48)
                {
                    return getIdlePacket(idleList48, PACKET_LENGTH48);
                }
                else if (bufferSize <= PACKET_LENGTH128)
                {
                    return getIdlePacket(idleList128, PACKET_LENGTH128);
                }
                else if (bufferSize <= PACKET_LENGTH548)
                {
                    return getIdlePacket(idleList548, PACKET_LENGTH548);
                }
                else if (bufferSize <= PACKET_LENGTH1024)
                {
                    return getIdlePacket(idleList1024, PACKET_LENGTH1024);
                }
                else
                {
                    return new Packet(bufferSize);
                }
            }
            catch (Exception ex)
            {
                Often.trace(ex);
                return null;
            }
        }

        /// <summary>
        /// Only resendTimes is reset. remote, dataSize, resendInterval and the buffer contents
        /// remain from the packet's last use, so callers set every field they rely on.
        /// </summary>
        private Packet getIdlePacket(List<Packet> idleList, ushort bufferSize)
        {
            try
            {
                Packet packet;
                if (idleList.Count <= 0)
                {
                    if (PACKET_LENGTH16 == bufferSize)
                    {
                        for (int i = 0; i < 10; i++)    //如果都是操作16长度的报文，那么认为是控制车辆，需要立刻响应，所以多放几个资源
                        {
                            packet = new Packet(bufferSize);
                            idleList.Add(packet);
                        }
                    }
                    else
                    {
                        packet = new Packet(bufferSize);
                        idleList.Add(packet);
                    }
                }
                packet = idleList[0];
                packet.resendTimes = 0;
                idleList.RemoveAt(0);
                return packet;
            }
            catch (Exception ex)
            {
                Often.trace(ex);
                return null;
            }
        }
    }
}
