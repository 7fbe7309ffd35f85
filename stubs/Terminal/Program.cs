// Stand-in for the networked terminals that the search tool finds and configures: a console
// program that speaks the AJB frames of SearchTool's AjbCommand on 127.0.0.1. It holds the
// terminals listed in the text file named on its command line, one a line:
// MAC,code,version,name,IP,gateway,mask,DHCP flag,terminal port,commId,terId,center IP,center port,online time,password
// It answers each search request with one notify per terminal to the sender, acknowledges the
// requests meant for its terminals the 8-byte AjbMutual way, applies a change to the terminal with
// that MAC when the password matches and answers password error (8) when it does not, enters
// download mode on 15 (its code reads EPR after that), and prints each frame it handles.
// Usage: mono Terminal.exe terminals.txt [port, 4035 by default]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DaldeVex;

namespace TerminalStub
{
    class Terminal
    {
        public byte[] mac = new byte[6];
        public string code, version, name, ip, gateway, mask, centerIp, psw;
        public int dhcp, port, commId, terId, centerPort, onlineTime, centerId = 1;
    }

    static class Program
    {
        static List<Terminal> terminals = new List<Terminal>();
        static UdpClient udp;
        static Encoding gb2312 = Encoding.GetEncoding("GB2312");

        static void Main(string[] args)
        {
            foreach (string line in File.ReadAllLines(args[0], Encoding.UTF8))
            {
                string[] f = line.Split(',');
                if (f.Length < 15 || line.StartsWith("#"))
                {
                    continue;
                }
                Terminal t = new Terminal();
                for (int i = 0; i < 6; i++)
                {
                    t.mac[i] = Convert.ToByte(f[0].Substring(i * 2, 2), 16);
                }
                t.code = f[1]; t.version = f[2]; t.name = f[3]; t.ip = f[4]; t.gateway = f[5]; t.mask = f[6];
                t.dhcp = int.Parse(f[7]); t.port = int.Parse(f[8]); t.commId = int.Parse(f[9]); t.terId = int.Parse(f[10]);
                t.centerIp = f[11]; t.centerPort = int.Parse(f[12]); t.onlineTime = int.Parse(f[13]); t.psw = f[14];
                terminals.Add(t);
            }
            int listenPort = args.Length > 1 ? int.Parse(args[1]) : 4035;
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, listenPort));
            Console.WriteLine("{0} terminals on 127.0.0.1:{1}", terminals.Count, listenPort);
            while (true)
            {
                IPEndPoint from = null;
                byte[] frame = udp.Receive(ref from);
                if (frame.Length < 8 || frame[0] != frame.Length)
                {
                    continue;
                }
                Console.WriteLine("{0} <- {1}", from, BitConverter.ToString(frame));
                if (frame[6] < 128)
                {
                    handle(frame, from);
                }
            }
        }

        static void send(byte[] frame, int length, IPEndPoint to)
        {
            frame[0] = (byte)length;
            frame[length - 1] = AjbMutual.calculateCheckSum(frame);
            udp.Send(frame, length, to);
            Console.WriteLine("{0} -> {1}", to, BitConverter.ToString(frame, 0, length));
        }

        static void handle(byte[] frame, IPEndPoint from)
        {
            byte subType = frame[5];
            Terminal t = null;
            if (subType != 12)
            {
                t = terminals.Find(item => BitConverter.ToString(item.mac) == BitConverter.ToString(frame, 7, 6));
                if (t == null)
                {
                    return;
                }
            }
            byte[] ack = new byte[8];
            Array.Copy(frame, ack, 7);
            ack[6] |= 0x80;
            send(ack, 8, from);
            if (subType == 12)
            {
                foreach (Terminal item in terminals)
                {
                    notify(item, from);
                }
                return;
            }
            byte[] psw = new byte[3];
            AjbMutual.putPsw(t.psw, psw, 0);
            if (psw[0] != frame[13] || psw[1] != frame[14] || psw[2] != frame[15])
            {
                byte[] err = new byte[14];
                err[5] = 8;
                err[6] = 30;
                Array.Copy(t.mac, 0, err, 7, 6);
                send(err, 14, from);
                return;
            }
            int i = 16;
            switch (subType)
            {
                case 17:
                    t.name = gb2312.GetString(frame, i, 32).Split('\0')[0];
                    break;
                case 18:
                    t.commId = frame[i];
                    t.terId = frame[i + 1];
                    break;
                case 20:
                    t.ip = ip(frame, i);
                    t.gateway = ip(frame, i + 4);
                    t.mask = ip(frame, i + 8);
                    t.dhcp = frame[i + 12];
                    t.port = (frame[i + 13] << 8) | frame[i + 14];
                    break;
                case 22:
                    t.centerIp = ip(frame, i);
                    t.centerPort = (frame[i + 4] << 8) | frame[i + 5];
                    t.onlineTime = (frame[i + 6] << 8) | frame[i + 7];
                    t.centerId = frame[i + 8];
                    break;
                case 15:
                    t.code = "EPR";
                    break;
            }
        }

        static string ip(byte[] frame, int index)
        {
            return string.Format("{0}.{1}.{2}.{3}", frame[index], frame[index + 1], frame[index + 2], frame[index + 3]);
        }

        static void putIp(byte[] frame, int index, string text)
        {
            string[] parts = text.Split('.');
            for (int i = 0; i < 4; i++)
            {
                frame[index + i] = byte.Parse(parts[i]);
            }
        }

        static void put(byte[] frame, int index, byte[] bytes, int size)
        {
            Array.Copy(bytes, 0, frame, index, Math.Min(bytes.Length, size));
        }

        /// <summary>
        /// 13: MAC, code 8, version 8, name 32, IP, gateway, mask, DHCP, port 2, commId, terId,
        /// center IP, center port 2, online time 2, centerId, srvModel, codeId, masterId 2, subId 2.
        /// </summary>
        static void notify(Terminal t, IPEndPoint to)
        {
            byte[] f = new byte[94];
            f[5] = 13;
            f[6] = 30;
            Array.Copy(t.mac, 0, f, 7, 6);
            put(f, 13, Encoding.ASCII.GetBytes(t.code), 8);
            put(f, 21, Encoding.ASCII.GetBytes(t.version), 8);
            put(f, 29, gb2312.GetBytes(t.name), 32);
            putIp(f, 61, t.ip);
            putIp(f, 65, t.gateway);
            putIp(f, 69, t.mask);
            f[73] = (byte)t.dhcp;
            f[74] = (byte)(t.port >> 8);
            f[75] = (byte)t.port;
            f[76] = (byte)t.commId;
            f[77] = (byte)t.terId;
            putIp(f, 78, t.centerIp);
            f[82] = (byte)(t.centerPort >> 8);
            f[83] = (byte)t.centerPort;
            f[84] = (byte)(t.onlineTime >> 8);
            f[85] = (byte)t.onlineTime;
            f[86] = (byte)t.centerId;
            send(f, 94, to);
        }
    }
}
