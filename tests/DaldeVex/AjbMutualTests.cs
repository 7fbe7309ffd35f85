/*
 * Each test starts an AjbMutual on PORT and plays the other end with a plain UdpClient on PEER,
 * with frames built by frame(). The tests then check three things: the datagrams the peer gets,
 * the copies that recvEvent collects, and the packets that timeoutEvent reports. They also watch
 * the per-remote queue that findRemote(...).packetList exposes, which holds requests still waiting
 * for an acknowledgement. Waits go through UiHelper.pump and pumpUntil instead of plain sleeps.
 * Dispose closes both sockets so the next test can bind the same ports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using DaldeVex;
using Tests.SearchTool;
using Xunit;

namespace Tests.DaldeVex
{
    /// <summary>
    /// The AJB link on this machine against a plain socket that plays the other end.
    /// </summary>
    public class AjbMutualTests : IDisposable
    {
        private const int PORT = 4301;
        private const int PEER = 4302;
        private AjbMutual mutual = new AjbMutual();
        private UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Any, PEER));
        private List<byte[]> received = new List<byte[]>();
        private List<Packet> timeouts = new List<Packet>();

        public AjbMutualTests()
        {
            // Copies are taken inside the handler and hold exactly dataSize bytes, so whole lists
            // compare equal to arrays built by frame().
            mutual.recvEvent += (s, p) => received.Add(copy(p));
            mutual.timeoutEvent += (s, p) => timeouts.Add(p);
            Assert.True(mutual.start(PORT));
            // With this timeout, peerReceive throws a SocketException instead of blocking forever
            // when nothing arrives.
            peer.Client.ReceiveTimeout = 2000;
        }

        public void Dispose()
        {
            mutual.close();
            peer.Close();
        }

        public static byte[] copy(Packet p)
        {
            byte[] data = new byte[p.dataSize];
            Array.Copy(p.buffer, data, p.dataSize);
            return data;
        }

        /// <summary>
        /// Byte 0 is the total length, bytes 1 to 4 stay zero, then come subType, cmdType and the
        /// body, and the checksum goes last: frame(17, 158) is 8 bytes long, frame(17, 30, 1, 2, 3)
        /// is 11.
        /// </summary>
        public static byte[] frame(byte subType, byte cmdType, params byte[] body)
        {
            byte[] f = new byte[8 + body.Length];
            f[0] = (byte)f.Length;
            f[5] = subType;
            f[6] = cmdType;
            body.CopyTo(f, 7);
            f[f.Length - 1] = AjbMutual.calculateCheckSum(f);
            return f;
        }

        /// <summary>
        /// Pumps messages for up to 2 s while waiting for a datagram; if none comes, Receive then
        /// fails on the 2 s timeout.
        /// </summary>
        private byte[] peerReceive()
        {
            UiHelper.pumpUntil(() => peer.Available > 0, 2000);
            IPEndPoint from = null;
            return peer.Receive(ref from);
        }

        private void fromPeer(byte[] f)
        {
            peer.Send(f, f.Length, new IPEndPoint(IPAddress.Loopback, PORT));
        }

        private bool pendingAt(string ip)
        {
            return mutual.remoteManage.findRemote(ip, PEER).packetList.Count > 0;
        }

        [Fact]
        public void ARequestIsResentUntilAcknowledgedAndThenCleared()
        {
            byte[] req = frame(17, 30, 1, 2, 3);
            // The 5 is the send count: the timeout test below sees exactly 3 copies for a count of
            // 3.
            mutual.sendReq("127.0.0.1", PEER, req, req.Length, 5, 200);
            Assert.Equal(req, peerReceive());
            Assert.Equal(req, peerReceive());
            // A cmdType of 158 is 30 with bit 0x80 set, the same form the link uses for its own
            // acknowledgements.
            fromPeer(frame(17, 158));
            Assert.True(UiHelper.pumpUntil(() => !pendingAt("127.0.0.1"), 1000));
            // After the acknowledgement, no further copy of the request may reach the peer.
            UiHelper.pump(500);
            Assert.Equal(0, peer.Available);
            Assert.Empty(timeouts);
        }

        [Fact]
        public void APacketThatCannotBeSentLeavesTheQueueToThePacketsBehindIt()
        {
            byte[] rsp = frame(17, 158);
            // The empty host cannot be sent to, but the response queued after it must still go
            // out.
            mutual.sendRsp("", PEER, rsp, rsp.Length);
            mutual.sendRsp("127.0.0.1", PEER, rsp, rsp.Length);
            Assert.Equal(rsp, peerReceive());
        }

        [Fact]
        public void TimeoutEventFiresAfterTheResends()
        {
            byte[] req = frame(20, 30, 9);
            mutual.sendReq("127.0.0.1", PEER, req, req.Length, 3, 200);
            // A count of 3 gives exactly three copies and one timeout event, after which the queue
            // for the address is empty.
            Assert.True(UiHelper.pumpUntil(() => timeouts.Count > 0, 2000));
            UiHelper.pump(300);
            Assert.Single(timeouts);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(req, peerReceive());
            }
            Assert.Equal(0, peer.Available);
            Assert.False(pendingAt("127.0.0.1"));
        }

        [Fact]
        public void ARemoteNotYetDueLeavesTheNextRemoteToItsOwnResends()
        {
            byte[] slow = frame(18, 30, 1);
            mutual.sendReq("127.0.0.2", PEER, slow, slow.Length, 5, 1000);
            byte[] req = frame(20, 30, 9);
            mutual.sendReq("127.0.0.1", PEER, req, req.Length, 3, 200);
            Assert.True(UiHelper.pumpUntil(() => timeouts.Count > 0, 2000));
            Assert.False(pendingAt("127.0.0.1"));
            Assert.True(pendingAt("127.0.0.2"));
        }

        [Fact]
        public void RequestsToTenLinksAtOnceAreAllAcknowledgedWhileTheAnswersArriveOnTheirOwnThread()
        {
            List<AjbMutual> terminals = new List<AjbMutual>();
            for (int i = 0; i < 10; i++)
            {
                terminals.Add(new AjbMutual());
                // Ten links on ports 4320 to 4329 act as terminals, and they acknowledge requests
                // as the refusal test shows.
                Assert.True(terminals[i].start(4320 + i));
            }
            for (int n = 0; n < 1000; n++)
            {
                for (int i = 0; i < 10; i++)
                {
                    byte[] req = frame(17, 30, (byte)n);
                    mutual.sendReq("127.0.0.1", 4320 + i, req, req.Length, 3, 500);
                }
                Application.DoEvents();
            }
            // All 10000 requests must be acknowledged before any runs out of sends.
            Assert.True(UiHelper.pumpUntil(() => Enumerable.Range(4320, 10).All(port => mutual.remoteManage.findRemote("127.0.0.1", port).packetList.Count == 0), 20000));
            Assert.Empty(timeouts);
            terminals.ForEach(t => t.close());
        }

        [Fact]
        public void AnIdleRemoteIsRecycledForANewAddressAndSendsItsRequests()
        {
            Remote idle = mutual.remoteManage.getRemote("127.0.0.2", PEER);
            // Raising idleCount to RECOVE_COUNT makes this remote free for reuse.
            idle.idleCount = mutual.remoteManage.RECOVE_COUNT;
            byte[] req = frame(17, 30, 4);
            mutual.sendReq("127.0.0.1", PEER, req, req.Length, 3, 200);
            // The same Remote object now serves 127.0.0.1.
            Assert.Same(idle, mutual.remoteManage.findRemote("127.0.0.1", PEER));
            Assert.True(UiHelper.pumpUntil(() => timeouts.Count > 0, 2000));
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(req, peerReceive());
            }
        }

        [Fact]
        public void ARequestIsAcknowledgedUnlessRefusedAndPassedUpEitherWay()
        {
            fromPeer(frame(13, 30, 5, 6));
            // A request with cmdType 30 draws an 8-byte acknowledgement: its first seven bytes
            // with cmdType 158, then the checksum.
            Assert.Equal(new byte[] { 8, 0, 0, 0, 0, 13, 158, 179 }, peerReceive());
            // cmdType 28 draws no acknowledgement, yet both frames reach recvEvent.
            fromPeer(frame(13, 28, 5, 6));
            Assert.True(UiHelper.pumpUntil(() => received.Count == 2, 1000));
            Assert.Equal(frame(13, 28, 5, 6), received[1]);
            System.Threading.Thread.Sleep(200);
            Assert.Equal(0, peer.Available);
        }

        [Fact]
        public void AResponseIsPassedUpOnlyWhenAcceptedAndAFrameOfAnotherLengthIsDropped()
        {
            fromPeer(frame(8, 158));
            byte[] wrong = frame(8, 30, 1);
            // The length byte says 20 while the datagram holds 9 bytes, so the frame is dropped.
            wrong[0] = 20;
            fromPeer(wrong);
            UiHelper.pump(300);
            Assert.Empty(received);
            // Until 158 is accepted, responses with that cmdType are not passed up.
            mutual.addAcceptRsp(158);
            fromPeer(frame(9, 158));
            Assert.True(UiHelper.pumpUntil(() => received.Count > 0, 1000));
            UiHelper.pump(200);
            Assert.Equal(new[] { frame(9, 158) }, received);
            Assert.Equal(0, peer.Available);
        }

        private static List<string> runExample()
        {
            List<string> output = new List<string>();
            // Runs DaldeVexExample.exe to its end and returns its output lines.
            Tool.startStub("DaldeVexExample.exe", "", output).WaitForExit();
            return output;
        }

        [Fact]
        public void TheExampleSaysAcknowledgedOnlyWhenItsRequestWasAcknowledged()
        {
            List<string> output = runExample();
            Assert.Contains("acknowledged", output);
            Assert.DoesNotContain("no acknowledgement", output);
            // a program that holds the receiver's port without sharing it and never answers
            using (Socket other = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                other.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, false);
                other.Bind(new IPEndPoint(IPAddress.Any, 4201));
                output = runExample();
            }
            // Contains on a list of lines matches whole lines, so the line "no acknowledgement"
            // does not count as "acknowledged".
            Assert.Contains("no acknowledgement", output);
            Assert.DoesNotContain("acknowledged", output);
        }

        [Fact]
        public void AnAcknowledgementFromAnotherAddressClearsARequestSentToABroadcastRemote()
        {
            byte[] req = frame(12, 30);
            mutual.sendReq("127.0.0.255", PEER, req, req.Length, 5, 300);
            Assert.Equal(req, peerReceive());
            fromPeer(frame(12, 158));
            Assert.True(UiHelper.pumpUntil(() => !pendingAt("127.0.0.255"), 1000));
            Assert.Empty(timeouts);
        }
    }
}
