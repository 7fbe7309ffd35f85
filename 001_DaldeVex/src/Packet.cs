/*
 * A reusable send or receive buffer with the bookkeeping the queues need. buffer may be longer
 * than dataSize. The inRemote and inWait flags record whether a remote's retry list or the send
 * queue still holds the packet, and it goes back to the pool only when neither does.
 */
using System;

namespace DaldeVex
{
    public class Packet:EventArgs
    {
        public bool inRemote;
        public bool inWait;
        public byte resendTimes;
        public byte resendInterval;
        public byte[] buffer;
        public ushort dataSize;
        public Remote remote;
        public Packet(int bufferSize)
        {
            inRemote = false;
            inWait = false;
            resendTimes = 0;
            resendInterval = 0;
            buffer = new byte[bufferSize];
        }

        /// <summary>
        /// Copies only dataSize bytes, so this packet's buffer must be at least that long.
        /// </summary>
        public void copy(Packet src)
        {
            try
            {
                inRemote = src.inRemote;
                inWait = src.inWait;
                resendTimes = src.resendTimes;
                resendInterval = src.resendInterval;
                remote = src.remote;
                dataSize = src.dataSize;

                Buffer.BlockCopy(src.buffer, 0, buffer, 0, src.dataSize);
            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }
    }
}
