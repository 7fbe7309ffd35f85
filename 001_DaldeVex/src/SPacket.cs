/*
 * Pools byte buffers for the serial send queue. SPacket carries one buffer with its valid length
 * and the repeat settings ComSerial uses. SPacketManage hands out packets from five size classes,
 * 16, 48, 128, 548 and 1024 bytes, rounding each request up to the smallest class that fits. It
 * takes packets back by buffer length.
 */
using System;
using System.Collections.Generic;


namespace DaldeVex
{
    public class SPacket : EventArgs
    {
        public SPacket(int bufferSize)
        {
            resendTimes = 0;
            resendInterval = 0;
            buffer = new byte[bufferSize];
        }

        /// <summary>
        /// Copies the counters and only the first src.dataSize bytes. The target buffer must hold
        /// at least that many; otherwise BlockCopy throws and is traced, with the counters already
        /// overwritten.
        /// </summary>
        public void copy(SPacket src)
        {
            try
            {
                resendTimes = src.resendTimes;
                resendInterval = src.resendInterval;
                dataSize = src.dataSize;
                Buffer.BlockCopy(src.buffer, 0, buffer, 0, src.dataSize);
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        private void trace(Exception ex)
        {
            System.Console.WriteLine(ex.Message);
            System.Console.WriteLine(ex.StackTrace);
        }

        public byte[] buffer;
        public int resendTimes;
        public int resendInterval;
        /// <summary>
        /// dataSize is the number of valid bytes at the start of buffer; buffer.Length is the pool
        /// class size.
        /// </summary>
        public int dataSize;
    }


    public class SPacketManage
    {
        public SPacketManage()
        {
            idleList16 = new List<SPacket>();
            idleList48 = new List<SPacket>();
            idleList128 = new List<SPacket>();
            idleList548 = new List<SPacket>();
            idleList1024 = new List<SPacket>();
        }

        // 回收包
        public void recovePacket(SPacket packet)
        {
            try
            {
                // The class is found from buffer.Length, so a packet goes back to the list it came
                // from; a packet of any other length, such as one over 1024 bytes, is not kept.
                int length = packet.buffer.Length;
                if (PACKET_LENGTH16 == length)
                {
                    idleList16.Add(packet);
                }
                else if (PACKET_LENGTH48 == length)
                {
                    idleList48.Add(packet);
                }
                else if (PACKET_LENGTH128 == length)
                {
                    idleList128.Add(packet);
                }
                else if (PACKET_LENGTH548 == length)
                {
                    idleList548.Add(packet);
                }
                else if (PACKET_LENGTH1024 == length)
                {
                    idleList1024.Add(packet);
                }
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        // 获取空闲包
        public SPacket getIdlePacket(int bufferSize)
        {
            try
            {
                // Example: 40 bytes gives a 48-byte packet, 16 gives 16, and 600 gives 1024. The
                // buffer is longer than asked for and may hold old bytes, so callers set dataSize
                // themselves.
                if (bufferSize <= PACKET_LENGTH16)
                { return getIdlePacket(idleList16, PACKET_LENGTH16); }

                if (bufferSize <= PACKET_LENGTH48)
                { return getIdlePacket(idleList48, PACKET_LENGTH48); }

                if (bufferSize <= PACKET_LENGTH128)
                { return getIdlePacket(idleList128, PACKET_LENGTH128); }

                if (bufferSize <= PACKET_LENGTH548)
                { return getIdlePacket(idleList548, PACKET_LENGTH548); }

                if (bufferSize <= PACKET_LENGTH1024)
                { return getIdlePacket(idleList1024, PACKET_LENGTH1024); }

                // Requests over 1024 bytes get a buffer of their own size, which recovePacket
                // leaves to the garbage collector.
                return new SPacket(bufferSize);
            }
            catch (Exception ex)
            {
                trace(ex);
                return null;
            }
        }

        /// <summary>
        /// An empty 16-byte list is refilled with ten packets at once, while the other lists get
        /// one. Only resendTimes is reset; dataSize, resendInterval and the buffer contents keep
        /// the last user's values. The lists never shrink except by handing packets out.
        /// </summary>
        private SPacket getIdlePacket(List<SPacket> idleList, int bufferSize)
        {
            try
            {
                SPacket packet;
                if (idleList.Count <= 0)
                {
                    if (PACKET_LENGTH16 == bufferSize)
                    {
                        for (int i = 0; i < 10; ++i)
                        {
                            packet = new SPacket(bufferSize);
                            idleList.Add(packet);
                        }
                    }
                    else
                    {
                        packet = new SPacket(bufferSize);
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
                trace(ex);
                return null;
            }
        }

        private void trace(Exception ex)
        {
            System.Console.WriteLine(ex.Message);
            System.Console.WriteLine(ex.StackTrace);
        }

        private const int PACKET_LENGTH16 = 16;
        private const int PACKET_LENGTH48 = 48;
        private const int PACKET_LENGTH128 = 128;
        private const int PACKET_LENGTH548 = 548;
        private const int PACKET_LENGTH1024 = 1024;

        private List<SPacket> idleList16;
        private List<SPacket> idleList48;
        private List<SPacket> idleList128;
        private List<SPacket> idleList548;
        private List<SPacket> idleList1024;
    }
}
