/*
 * These tests check BelvanoMutual framing over UDP: a peer socket sends frames with a two-byte
 * length and 0x55 at both ends. Frames whose length field matches the datagram are passed up to
 * recvEvent. A command 138 response clears the matching command 10 request from the remote's
 * queue, including a request that was sent to a broadcast address.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using DaldeVex;
using Xunit;

namespace Tests.DaldeVex
{
    public class BelvanoMutualTests
    {
        /// <summary>
        /// Layout is 0x55, length high and low, 0x07, cmdType, subType, body, checksum, 0x55, so
        /// frame(10, 0, 0x12, 0x34) is 10 bytes.
        /// </summary>
        private static byte[] frame(byte cmdType, byte subType, params byte[] body)
        {
            byte[] f = new byte[8 + body.Length];
            f[0] = 0x55;
            f[1] = (byte)(f.Length >> 8);
            f[2] = (byte)f.Length;
            f[3] = 0x07;
            f[4] = cmdType;
            f[5] = subType;
            body.CopyTo(f, 6);
            f[f.Length - 2] = BelvanoMutual.calculateCheckSum(f);
            f[f.Length - 1] = 0x55;
            return f;
        }

        [Fact]
        public void TwoByteLengthFramesArePassedUpAndAResponseClearsItsRequest()
        {
            BelvanoMutual mutual = new BelvanoMutual();
            List<byte[]> received = new List<byte[]>();
            mutual.recvEvent += (s, p) => received.Add(AjbMutualTests.copy(p));
            Assert.True(mutual.start(4311));
            using (UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 4312)))
            {
                IPEndPoint tool = new IPEndPoint(IPAddress.Loopback, 4311);
                byte[] req = frame(10, 0, 0x12, 0x34);
                Assert.Equal(10, BelvanoMutual.getDataSize(req));
                mutual.sendReq("127.0.0.1", 4312, req, req.Length, 5, 300);
                Remote remote = mutual.remoteManage.findRemote("127.0.0.1", 4312);

                // Bodies of 300 and 1500 bytes give 308- and 1508-byte frames, so lengths above
                // 255 and above 1024 are covered.
                byte[] big = frame(10, 2, new byte[300]), bigger = frame(10, 3, new byte[1500]);
                byte[] shortened = frame(10, 2, 1);
                // The length field says 20 for a 9-byte datagram, so this frame must not come up.
                shortened[2] = 20;
                foreach (byte[] f in new[] { frame(10, 1), big, bigger, shortened, frame(139, 0) })
                {
                    peer.Send(f, f.Length, tool);
                }
                Assert.True(UiHelper.pumpUntil(() => received.Count == 4, 2000));
                UiHelper.pump(200);
                Assert.Equal(new[] { frame(10, 1), big, bigger, frame(139, 0) }, received);
                // the serial link's pool gives a frame over 1024 bytes room as well
                Assert.Equal(1500, new SPacketManage().getIdlePacket(1500).buffer.Length);
                // The request is still queued while the peer is only sending other frames.
                Assert.Single(remote.packetList);
                peer.Send(frame(138, 0), 8, tool);
                // the receiving thread clears the request before it passes the response up
                Assert.True(UiHelper.pumpUntil(() => remote.packetList.Count == 0 && received.Count == 5, 2000));
                // This pins the checksum that ScanServer sends in its no-file reply.
                Assert.Equal(0x9D, BelvanoMutual.calculateCheckSum(frame(138, 4)));
            }
            mutual.close();
        }

        [Fact]
        public void AResponseFromAnotherAddressClearsARequestSentToABroadcastRemote()
        {
            BelvanoMutual mutual = new BelvanoMutual();
            Assert.True(mutual.start(4313));
            using (UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Any, 4314)))
            {
                peer.Client.ReceiveTimeout = 2000;
                byte[] req = frame(10, 0, 0x12, 0x34);
                mutual.sendReq("127.0.0.255", 4314, req, req.Length, 5, 300);
                IPEndPoint from = null;
                Assert.Equal(req, peer.Receive(ref from));
                peer.Send(frame(138, 0), 8, new IPEndPoint(IPAddress.Loopback, 4313));
                Assert.True(UiHelper.pumpUntil(() => mutual.remoteManage.findRemote("127.0.0.255", 4314).packetList.Count == 0, 1000));
            }
            mutual.close();
        }
    }
}
