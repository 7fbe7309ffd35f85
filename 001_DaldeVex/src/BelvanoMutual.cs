/*
 * Handles a second UDP frame format on top of ComMutual: bytes 1 and 2 hold the frame length
 * big-endian, byte 4 the command type, and a checksum covers bytes 1 up to length-3. Frames whose
 * stated length differs from the datagram size are dropped. Responses (command 0x80 and up) first
 * clear the matching request from a retry queue, and then every frame, request or response, is
 * passed upward through recvEvent. Unlike AjbMutual it sends no automatic acknowledgment and does
 * not consult the refuse or accept lists.
 */
using System;
using System.Net;

namespace DaldeVex
{
    public class BelvanoMutual : ComMutual
    {
        byte[] tempBuffer;
        public BelvanoMutual()
        {
            tempBuffer = new byte[256];
        }

        protected override void receive(IPEndPoint recvAddress, byte[] buffer)
        {
            try
            {
                // A buffer too short to hold the length bytes makes getDataSize return 0, which
                // fails this check for any non-empty datagram.
                int dataSize = getDataSize(buffer);
                if (buffer.Length != dataSize)
                {
                    return;
                }
                byte cmdType;
                Remote remote = remoteManage.getRemote(recvAddress);
                cmdType = buffer[4];
                if (cmdType >= 128)
                {
                    handleRsp(remote, cmdType);
                }
                handleReceive(remote, buffer);
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        /// <summary>
        /// Copies the frame into a pooled packet, raises recvEvent, and recycles the packet when
        /// the handler returns, so handlers must not keep it.
        /// </summary>
        protected virtual void handleReceive(Remote remote, byte[] buffer)
        {
            try
            {
                if (recvEvent == null)
                {
                    return;
                }
                int dataSize = buffer.Length;
                Packet newPacket = packetManage.getIdlePacket(dataSize);
                newPacket.remote = remote;
                newPacket.dataSize = (ushort)dataSize;
                Array.Copy(buffer, newPacket.buffer, dataSize);
                recvEvent.Invoke(this, newPacket);
                packetManage.recovePacket(newPacket);
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        /// <summary>
        /// Falls back to broadcast remotes when the sender's own queue head doesn't match, so a
        /// request sent to a broadcast address can be completed; the first match wins.
        /// </summary>
        private void handleRsp(Remote remote, byte cmdType)
        {
            try
            {
                if (!checkAndHandleRsp(remote, cmdType))
                {
                    foreach (Remote item in remoteManage.remoteList)
                    {
                        if (item.isBroadcast())
                        {
                            if (checkAndHandleRsp(item, cmdType))
                            {
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        /// <summary>
        /// Matches when the response command equals the head request's command with the high bit
        /// set, such as request 0x21 and response 0xA1; removePacket0 then starts the next queued
        /// request.
        /// </summary>
        private bool checkAndHandleRsp(Remote remote, byte cmdType)
        {
            try
            {
                if (remote.packetList.Count <= 0)
                {
                    return false;
                }
                Packet reqPacket = remote.packetList[0];
                byte tempCmdType = 0x80;
                tempCmdType |= reqPacket.buffer[4];
                if (tempCmdType != cmdType)
                {
                    return false;
                }
                remote.removePacket0();
                return true;
            }
            catch (Exception ex)
            {
                trace(ex);
                return false;
            }
        }

        /// <summary>
        /// Sums bytes 1 to length-3 modulo 256, leaving out byte 0 and the last two bytes; a
        /// 10-byte frame sums bytes 1 to 7.
        /// </summary>
        public static byte calculateCheckSum(byte[] buffer)
        {
            try
            {
                int sum = 0;
                int dataSize = getDataSize(buffer);
                for (int i = 1; i < dataSize - 2; i++)
                {
                    sum += buffer[i];
                }
                return (byte)(sum % 256);
            }
            catch (Exception ex)
            {
                Often.trace(ex);
                return 0;
            }
        }

        /// <summary>
        /// Reads the length big-endian, so bytes 0x01, 0x02 give 258. Returns 0 if the buffer is
        /// too short.
        /// </summary>
        public static int getDataSize(byte[] buffer)
        {
            try
            {
                int size = buffer[1];
                size <<= 8;
                size += buffer[2];
                return size;
            }
            catch (Exception ex)
            {
                Often.trace(ex);
                return 0;
            }
        }
    }
}
