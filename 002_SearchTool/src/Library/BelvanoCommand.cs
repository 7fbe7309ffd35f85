/*
 * Talks to a search service through BelvanoMutual. On first use it opens a local port and reads
 * the service address from an ini file; it then sends a search request carrying a verify code and
 * acknowledges packets that arrive. Both frames built here start and end with 0x55. They carry
 * their total length in bytes 1 and 2, a fixed 0x07 in byte 3, a command in byte 4, a subtype in
 * byte 5 and a checksum just before the last byte. Received packets are copied and posted to the
 * scan form's thread, so scanFrm must be set before packets arrive.
 */
using System;
using System.Text;
using System.Windows.Forms;
using DaldeVex;

namespace SearchTool.Library
{
    /// <summary>
    /// Subtype values carried in byte 5 of a frame; receive_event passes on a response only when
    /// its subtype is 4, e_single_start_program.
    /// </summary>
    enum eSingleType : byte
    {
        e_single_idle = 254,     //空闲
        e_single_connect_req = 0,    //连接
        e_single_read_program = 1,   //接收程序
        e_single_recv_program = 2,  //转发程序
        e_single_send_program = 3,   //发送程序
        e_single_start_program = 4,   //开始升级
        e_single_program_wait = 5,   //等待升级结果
        e_single_program_over = 6,  //结束升级
        e_single_quit_program = 7,  //离开
        e_single_psw_error = 8,    //密码错误
        e_single_inquery_req = 9,   //查询
        e_single_inquery_result = 10,   //查询结果
        e_single_connect_ok = 11,   //连接成功
        e_single_search_ter_req = 12,  //搜索终端
        e_single_search_ter_notify = 13,   //搜索终端通知
        e_single_enter_program_notify = 14,  //进入程序更新通知
        e_single_program_online_req = 15,  //在线升级命令
        e_single_enter_running = 16,  //进入引导程序
        e_single_change_ter_name = 17,   //修改终端名称
        e_single_change_ter_address = 18,  //修改地址
        e_single_ter_address_notify = 19,    //地址通知
        e_single_change_ter_ip = 20,  //修改终端IP
        e_single_ter_ip_notify = 21,  //终端IP通知
        e_single_change_center_ip = 22,  //修改中心IP
        e_single_center_ip_notify = 23,   //中心IP通知
        e_single_open_svr_model = 24,   //用户访问权限授权
        e_single_ter_restart = 25,     //重启终端
    }

    /// <summary>
    /// Builds requests in one shared 256-byte buffer on the window's thread; acknowledgements,
    /// sent from the receiving thread, are built in a buffer of their own.
    /// </summary>
    class BelvanoCommand
    {
        byte[] buffer;

        public BelvanoMutual mutual;
        public ScanFrm scanFrm;

        /// <summary>
        /// srvIp and srvPort are filled by start from scan.ini, which is why each send calls start
        /// first when communication has not started.
        /// </summary>
        string srvIp;
        int srvPort;

        public BelvanoCommand()
        {
            mutual = new BelvanoMutual();
            buffer = new byte[256];
        }

        /// <summary>
        /// 发送搜索请求命令.
        /// </summary>
        /// <param name="strVerifyCode"></param>
        public void sendReqScanFile(string strVerifyCode)
        {
            try
            {
                if (!mutual.startOk)
                {
                    start();
                }

                buffer[0] = 0x55;
                buffer[1] = 0;
                buffer[2] = 0;
                buffer[3] = 0x07;
                buffer[4] = 10;
                buffer[5] = 0;
                int index = 6;
                Byte b, h;
                Byte[] code = Encoding.GetEncoding("GB2312").GetBytes(strVerifyCode);

                // Each pair of characters is reduced by '0' and packed into one byte, high nibble
                // first, so "1234" becomes 0x12, 0x34 at offsets 6 and 7. An odd-length code reads
                // past the end of code and throws; the catch logs it and nothing is sent.
                for (int i = 0; i < code.Length; i += 2)
                {
                    b = (byte)(code[i] - 0x30);
                    h = (byte)(code[i + 1] - 0x30);

                    b = (byte)((b << 4) | h);
                    buffer[index] = b;
                    ++index;
                }
                // Two bytes are reserved for the checksum and the trailer, so index becomes the
                // frame length: a 4-character code gives 6 + 2 + 2 = 10, stored as 0x00, 0x0A.
                index += 2;
                buffer[1] = (byte)(index >> 8);
                buffer[2] = (byte)index;
                // The length bytes are written before the checksum call, which is given the whole
                // buffer; only the first index bytes are passed to sendReq.
                buffer[index - 2] = BelvanoMutual.calculateCheckSum(buffer);
                buffer[index - 1] = 0x55;

                mutual.sendReq(srvIp, srvPort, buffer, index, 2, 1000);

            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        public void sendRsp(Remote remote, byte subType)
        {
            try
            {
                if (!mutual.startOk)
                {
                    start();
                }

                byte[] buffer = new byte[8];
                buffer[0] = 0x55;
                buffer[1] = 0x00;
                buffer[2] = 0x08;
                buffer[3] = 0x07;
                // Command 10 with the high bit set (138) marks a response, and the subtype is
                // echoed from the packet being acknowledged.
                buffer[4] = (byte)(10 + 128);
                buffer[5] = subType;
                buffer[6] = BelvanoMutual.calculateCheckSum(buffer);
                buffer[7] = 0x55;

                mutual.sendRsp(remote, buffer, 8);
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        /// <summary>
        /// 启动通信.
        /// </summary>
        void start()
        {
            try
            {
                if (mutual.startOk)
                {
                    return;
                }
                // Takes the first local port from 4044 upward that mutual.start accepts.
                int port = 4044;
                while (!mutual.start(port))
                {
                    port++;
                }

                // Subscribed only here, and start returns early once startOk is set, so the
                // handler is attached once.
                mutual.recvEvent += new RecvPacketEventHandler(receive_event);

                // The service address comes from section "config" of scan.ini in the application's
                // start folder.
                string strIni = Application.StartupPath + "\\scan.ini";
                IniFile ini = new IniFile(strIni);
                srvIp = ini.readString("config", "srvIp", "127.0.0.1");
                srvPort = ini.readInt("config", "srvPort", 4055);
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }
        
        void receive_event(object sender, Packet packet)
        {
            try
            {
                byte cmdType = packet.buffer[4];
                byte subType = packet.buffer[5];
                Console.WriteLine("收到 cmdType={0},subType={1}", cmdType, subType);
                // Responses (cmdType 128 or more) are dropped unless their subtype is 4; requests
                // are acknowledged and then passed on. cmdType 138 with subtype 4 passes without
                // an acknowledgement, and cmdType 10 with subtype 13 is acknowledged, then passed.
                if (cmdType >= 128 && 4 != subType)
                {
                    return;
                }

                if (cmdType < 128)
                {
                    sendRsp(packet.remote, subType);
                }

                // The packet is copied into one taken from the shared pool before BeginInvoke, so
                // the form thread works on its own copy after this handler returns.
                Packet data = Global.data.packetManage.getIdlePacket(packet.dataSize);
                data.copy(packet);
                scanFrm.BeginInvoke(new RecvPacketDelegate(scanFrm.onRecvPacket), data);
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }          
        }

    }
}
