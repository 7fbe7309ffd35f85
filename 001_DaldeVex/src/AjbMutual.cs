/*
 * Parses one UDP frame format on top of ComMutual: byte 0 holds the frame length, byte 6 the
 * command type, and the last byte a checksum over the bytes before it. receive drops frames whose
 * length byte disagrees with the datagram size, then branches on the command's high bit. A
 * response (0x80 and up) is matched against the head of a remote's retry queue and passed upward
 * only if its type is in the accept list. A request is answered at once with an 8-byte
 * acknowledgment unless its type is refused, and is handed to postPacket either way. putPsw and
 * calculateCheckSum are static helpers for building frames.
 */
using System;
using System.Net;

namespace DaldeVex
{
    public class AjbMutual : ComMutual
    {
        /// <summary>
        /// Scratch space for acknowledgments, reused by every call to receive; recvCallback, which
        /// calls receive, is synchronized, so one datagram is handled at a time.
        /// </summary>
        byte[] tempBuffer;

        public AjbMutual()
        {
            tempBuffer = new byte[256];
            // Requests of these three command types are still passed upward but get no automatic
            // acknowledgment.
            addRefuse(28);
            addRefuse(29);
            addRefuse(31);
        }

        protected override void receive(IPEndPoint recvAddress, byte[] buffer)
        {
            try
            {
                // The length byte must equal the datagram size: a 12-byte datagram needs buffer[0]
                // == 12, and anything else is dropped silently.
                if (buffer.Length != buffer[0])
                {
                    return;
                }
                byte cmdType;
                Remote remote = remoteManage.getRemote(recvAddress);
                cmdType = buffer[6];
                if (cmdType >= 128)
                {
                    // Matching runs for every response, accepted or not, so a response clears its
                    // request from the retry queue even when the upper layer never sees it.
                    handleRsp(remote, cmdType);
                    if (isAcceptRsp(cmdType))
                    {
                        postPacket(remote, buffer);
                    }
                }
                else
                {
                    if (!isRefuseType(cmdType))
                    {
                        // The acknowledgment reuses the request's first 8 bytes. The length is set
                        // to 8 and the command gets the high bit, so 0x05 becomes 0x85. Byte 7
                        // gets the checksum of bytes 0 to 6.
                        Array.Copy(buffer, tempBuffer, 8);
                        tempBuffer[0] = 8;
                        tempBuffer[6] |= 0x80;
                        tempBuffer[7] = calculateCheckSum(tempBuffer);
                        sendRsp(remote, tempBuffer, 8);
                    }
                    postPacket(remote, buffer);
                }
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        /// <summary>
        /// Copies a received frame into a pooled packet and raises recvEvent, doing nothing when no
        /// handler is set; the packet goes back to the pool as soon as the handler returns, so
        /// handlers must copy what they need rather than keep the Packet.
        /// </summary>
        protected virtual void postPacket(Remote remote,byte[] buffer)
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
                recvEvent.Invoke(this,newPacket);
                packetManage.recovePacket(newPacket);
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }
        /// <summary>
        /// Tries the sender's own queue first. If its head doesn't match, the broadcast remotes
        /// (last address byte 0xff) are tried in list order, stopping at the first match, so a
        /// request sent to a broadcast address can be completed by a reply from a single device's
        /// address.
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
        /// A response matches when it equals the head request's command with the high bit set; on a
        /// match removePacket0 drops the head and starts sending the next queued request. An empty
        /// queue or a mismatch returns false.
        /// </summary>
        private bool checkAndHandleRsp(Remote remote,byte cmdType)
        {
            try
            {
                if (remote.packetList.Count <= 0)
                {
                    return false;
                }
                Packet reqPacket = remote.packetList[0];
                byte tempCmdType = 0x80;
                tempCmdType |= reqPacket.buffer[6];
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
        /// Sums bytes 0 through length-2 modulo 256, leaving out the final byte where the checksum
        /// sits; a length of 8 sums bytes 0 to 6. The length is read from buffer[0], so that byte
        /// must already be set.
        /// </summary>
        public static byte calculateCheckSum(byte[] buffer)
        {
            try
            {
                int sum = 0;
                int dataSize = buffer[0];
                for (int i = 0; i < dataSize - 1; i++)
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
        /// Packs up to six decimal digit characters into packed BCD, two per byte and high nibble
        /// first, starting at index. "123456" gives 0x12 0x34 0x56, and "1234" gives 0x12 0x34
        /// followed by 0xff. Characters past the sixth are ignored.
        /// </summary>
        public static void putPsw(string strPsw, byte[] buffer, int index)
        {
            try
            {
                byte tempByte;
                char[] cPsw = strPsw.ToCharArray();
                for (int i = 0; i < cPsw.Length && i < 6; i += 2)
                {
                    tempByte = (byte)(cPsw[i] - '0');
                    // An odd last digit gets 0xf below it, as a 4-digit password gets 0xff after it.
                    tempByte = (byte)((tempByte << 4) | (i + 1 < cPsw.Length ? (byte)(cPsw[i + 1] - '0') : 0x0f));
                    buffer[index] = tempByte;
                    index++;
                }
                if (cPsw.Length == 4)
                {
                    buffer[index] = 0xff;
                }
            }
            catch (Exception ex)
            {
                Often.trace(ex);
            }
        }
    }
}
