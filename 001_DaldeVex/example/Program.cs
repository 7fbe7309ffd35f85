using System;
using System.Windows.Forms;
using DaldeVex;

namespace DaldeVexExample
{
    /// <summary>
    /// Example: settings from an ini file, then a request from one AJB link to another on this
    /// machine, acknowledged by the receiver and cleared at the sender.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            IniOpt opt = new IniOpt(Application.StartupPath + "\\example.ini", "link");
            opt.writeInt("port", 4201);
            int port = opt.readInt("port", 0);
            Console.WriteLine("port from example.ini: {0}", port);

            AjbMutual receiver = new AjbMutual();
            AjbMutual sender = new AjbMutual();
            receiver.recvEvent += (s, packet) =>
                Console.WriteLine("received: {0}", Often.bytesToHexString(packet.buffer, 0, packet.dataSize));
            bool timedOut = false;
            sender.timeoutEvent += (s, packet) =>
            {
                timedOut = true;
                Console.WriteLine("no acknowledgement");
            };
            receiver.start(port);
            sender.start(port + 1);

            // [0] length, [5] subtype, [6] command type, body, checksum
            byte[] frame = { 10, 0, 0, 0, 0, 1, 30, 0x12, 0x34, 0 };
            frame[9] = AjbMutual.calculateCheckSum(frame);
            sender.sendReq("127.0.0.1", port, frame, frame.Length, 3, 500);

            Remote remote = sender.remoteManage.findRemote("127.0.0.1", port);
            DateTime end = DateTime.Now.AddSeconds(3);
            while (remote.packetList.Count > 0 && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            if (!timedOut)
            {
                Console.WriteLine(remote.packetList.Count == 0 ? "acknowledged" : "still waiting");
            }
            sender.close();
            receiver.close();
        }
    }
}
