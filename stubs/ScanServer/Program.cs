// Stand-in for the scan server that SearchTool's scan window downloads scan files from
// (BelvanoCommand). A console program on 127.0.0.1 serving the scan files of the folder named on
// its command line, each file named by its verify code. Frames: 0x55, two-byte length, 0x07,
// command, subtype, data, BelvanoMutual.calculateCheckSum, 0x55. For a request (command 10,
// subtype 0, the verify code two digits a byte) whose code names a file there, it answers command
// 138 subtype 0, then sends subtype 1, the file's bytes in subtype 2 frames and subtype 3, each a
// command 10 request that it resends until the tool acknowledges it (command 138, same subtype);
// for a code with no file it answers command 138 subtype 4. It prints each frame it handles.
// Usage: mono ScanServer.exe folder [port, 4055 by default]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DaldeVex;

namespace ScanServerStub
{
    static class Program
    {
        const int CHUNK = 512;
        static UdpClient udp;

        static void Main(string[] args)
        {
            string folder = args[0];
            int port = args.Length > 1 ? int.Parse(args[1]) : 4055;
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            Console.WriteLine("scan files of {0} on 127.0.0.1:{1}", folder, port);
            while (true)
            {
                IPEndPoint from = null;
                byte[] frame = udp.Receive(ref from);
                Console.WriteLine("{0} <- {1}", from, BitConverter.ToString(frame));
                if (frame.Length < 8 || BelvanoMutual.getDataSize(frame) != frame.Length || frame[4] != 10 || frame[5] != 0)
                {
                    continue;
                }
                string code = "";
                for (int i = 6; i < frame.Length - 2; i++)
                {
                    code += string.Format("{0}{1}", frame[i] >> 4, frame[i] & 0x0F);
                }
                string path = Path.Combine(folder, code);
                if (!File.Exists(path))
                {
                    send(138, 4, new byte[0], 0, 0, from);
                    continue;
                }
                send(138, 0, new byte[0], 0, 0, from);
                byte[] data = File.ReadAllBytes(path);
                if (!request(1, data, 0, 0, from))
                {
                    continue;
                }
                int offset = 0;
                for (; offset < data.Length; offset += CHUNK)
                {
                    if (!request(2, data, offset, Math.Min(CHUNK, data.Length - offset), from))
                    {
                        break;
                    }
                }
                if (offset >= data.Length)
                {
                    request(3, data, 0, 0, from);
                }
            }
        }

        static void send(byte cmd, byte subType, byte[] data, int offset, int count, IPEndPoint to)
        {
            int length = 6 + count + 2;
            byte[] frame = new byte[length];
            frame[0] = 0x55;
            frame[1] = (byte)(length >> 8);
            frame[2] = (byte)length;
            frame[3] = 0x07;
            frame[4] = cmd;
            frame[5] = subType;
            Array.Copy(data, offset, frame, 6, count);
            frame[length - 2] = BelvanoMutual.calculateCheckSum(frame);
            frame[length - 1] = 0x55;
            udp.Send(frame, length, to);
            Console.WriteLine("{0} -> {1}", to, BitConverter.ToString(frame));
        }

        /// <summary>
        /// Sends a command 10 request up to three times, a second apart, until its acknowledgement.
        /// </summary>
        static bool request(byte subType, byte[] data, int offset, int count, IPEndPoint to)
        {
            for (int times = 0; times < 3; times++)
            {
                send(10, subType, data, offset, count, to);
                udp.Client.ReceiveTimeout = 1000;
                try
                {
                    while (true)
                    {
                        IPEndPoint from = null;
                        byte[] frame = udp.Receive(ref from);
                        Console.WriteLine("{0} <- {1}", from, BitConverter.ToString(frame));
                        if (frame.Length >= 6 && frame[4] == 138 && frame[5] == subType)
                        {
                            return true;
                        }
                    }
                }
                catch (SocketException)
                {
                }
                finally
                {
                    udp.Client.ReceiveTimeout = 0;
                }
            }
            Console.WriteLine("no acknowledgement of subtype {0}", subType);
            return false;
        }
    }
}
