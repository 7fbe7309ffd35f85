using System;
using System.Text;
using System.Windows.Forms;
using DaldeVex;
using SearchTool.Database;

namespace SearchTool.Library
{
    /// <summary>
    /// Frames between the tool and the terminals, through AjbMutual: [0] whole length, [1..4] 0,
    /// [5] subtype (eSingleType), [6] command type 30 (30 + 128 in an acknowledgement), body, then
    /// the AjbMutual.calculateCheckSum byte. Numbers are big-endian, strings zero-padded. Every body
    /// but the search request starts with the terminal's 6-byte MAC; requests that change a terminal
    /// follow it with its password packed by AjbMutual.putPsw (3 bytes).
    /// 12 search request: no body.
    /// 13 search notify, terminal to tool: MAC, code 8, version 8, name 32 (GB2312), IP 4,
    ///    gateway 4, mask 4, DHCP flag 1, terminal port 2, commId 1, terId 1, center IP 4,
    ///    center port 2, online time 2, centerId 1, srvModel 1, codeId 1, masterId 2, subId 2.
    /// 17 change name: MAC, password, name 32.
    /// 18 change address: MAC, password, commId 1, terId 1.
    /// 20 change IP: MAC, password, IP 4, gateway 4, mask 4, DHCP flag 1, terminal port 2.
    /// 22 change center IP: MAC, password, center IP 4, center port 2, online time 2, centerId 1.
    /// 15 program online request, 7 quit program: MAC, password.
    /// 8 password error, terminal to tool: MAC.
    /// Requests go with resends to the search address and the terminal port of search.ini.
    /// </summary>
    class AjbCommand
    {
        private const byte CMD_TYPE = 30;
        private const int NAME_SIZE = 32;
        private const int CODE_SIZE = 8;
        private const int RESEND_TIMES = 3;
        private const int RESEND_INTERVAL = 500;

        byte[] buffer;

        public AjbMutual mutual;
        public MainFrm mainFrm;

        string searchIp;
        int terPort;

        public AjbCommand()
        {
            mutual = new AjbMutual();
            mutual.recvEvent += new RecvPacketEventHandler(receive_event);
            mutual.timeoutEvent += new RecvPacketEventHandler(timeout_event);
            buffer = new byte[256];
        }

        /// <summary>
        /// Opens the tool's port from search.ini; false while another program holds it.
        /// </summary>
        public bool start()
        {
            try
            {
                if (mutual.startOk)
                {
                    return true;
                }
                string strIni = Application.StartupPath + "\\search.ini";
                IniFile ini = new IniFile(strIni);
                searchIp = ini.readString("config", "searchIp", "255.255.255.255");
                terPort = ini.readInt("config", "terPort", 4035);
                int localPort = ini.readInt("config", "localPort", 4033);
                return mutual.start(localPort);
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
                return false;
            }
        }

        /// <summary>
        /// 发送搜索请求: sent once; the search itself repeats it every second.
        /// </summary>
        public void sendSearchReq()
        {
            int index = beginFrame(eSingleType.e_single_search_ter_req);
            sendFrame(index, 1, 1000);
        }

        /// <summary>
        /// 发送所有配置: name, address, IP and center, each a request of its own.
        /// </summary>
        public void sendAllConfig(SearchInfo info, string strPsw)
        {
            try
            {
                int index = beginFrame(eSingleType.e_single_change_ter_name, info, strPsw);
                index = putString(Encoding.GetEncoding("GB2312"), info.strTerName, index, NAME_SIZE);
                sendFrame(index, RESEND_TIMES, RESEND_INTERVAL);

                index = beginFrame(eSingleType.e_single_change_ter_address, info, strPsw);
                buffer[index++] = info.commId;
                buffer[index++] = info.terId;
                sendFrame(index, RESEND_TIMES, RESEND_INTERVAL);

                index = beginFrame(eSingleType.e_single_change_ter_ip, info, strPsw);
                Common.decodeIp(info.strIp, buffer, index);
                Common.decodeIp(info.strGateWay, buffer, index + 4);
                Common.decodeIp(info.strMask, buffer, index + 8);
                index += 12;
                buffer[index++] = info.dhcpFlg;
                index = putShort(info.terPort, index);
                sendFrame(index, RESEND_TIMES, RESEND_INTERVAL);

                index = beginFrame(eSingleType.e_single_change_center_ip, info, strPsw);
                Common.decodeIp(info.strCenterIp, buffer, index);
                index = putShort(info.centerPort, index + 4);
                index = putShort(info.onlineTime, index);
                buffer[index++] = info.centerId;
                sendFrame(index, RESEND_TIMES, RESEND_INTERVAL);
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        /// <summary>
        /// 进入下载模式: the terminal answers the next search with code EPR.
        /// </summary>
        public void sendEnterProgram(SearchInfo info)
        {
            int index = beginFrame(eSingleType.e_single_program_online_req, info, info.strPsw);
            sendFrame(index, RESEND_TIMES, RESEND_INTERVAL);
        }

        public void sendQuitProgram(SearchInfo info)
        {
            int index = beginFrame(eSingleType.e_single_quit_program, info, info.strPsw);
            sendFrame(index, RESEND_TIMES, RESEND_INTERVAL);
        }

        private int beginFrame(eSingleType subType)
        {
            Array.Clear(buffer, 0, buffer.Length);
            buffer[5] = (byte)subType;
            buffer[6] = CMD_TYPE;
            return 7;
        }

        private int beginFrame(eSingleType subType, SearchInfo info, string strPsw)
        {
            int index = beginFrame(subType);
            Array.Copy(info.mac, 0, buffer, index, 6);
            AjbMutual.putPsw(strPsw, buffer, index + 6);
            return index + 6 + 3;
        }

        private int putShort(int value, int index)
        {
            buffer[index] = (byte)(value >> 8);
            buffer[index + 1] = (byte)value;
            return index + 2;
        }

        private int putString(Encoding encoding, string str, int index, int size)
        {
            byte[] bytes = encoding.GetBytes(str);
            Array.Copy(bytes, 0, buffer, index, Math.Min(bytes.Length, size));
            return index + size;
        }

        /// <summary>
        /// index is where the checksum goes; the port is opened first when it is closed.
        /// </summary>
        private void sendFrame(int index, int resendTimes, int resendInterval)
        {
            try
            {
                if (!mutual.startOk)
                {
                    start();
                }
                buffer[0] = (byte)(index + 1);
                buffer[index] = AjbMutual.calculateCheckSum(buffer);
                mutual.sendReq(searchIp, terPort, buffer, index + 1, resendTimes, resendInterval);
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        /// <summary>
        /// Runs on the receiving thread: the packet is copied and handed to the UI thread.
        /// </summary>
        void receive_event(object sender, Packet packet)
        {
            postToMainFrm(packet, new RecvPacketDelegate(mainFrm.onRecvPacket));
        }

        void timeout_event(object sender, Packet packet)
        {
            postToMainFrm(packet, new RecvPacketDelegate(mainFrm.onTimeoutPacket));
        }

        private void postToMainFrm(Packet packet, RecvPacketDelegate proc)
        {
            try
            {
                Packet data = Global.data.packetManage.getIdlePacket(packet.dataSize);
                data.copy(packet);
                mainFrm.BeginInvoke(proc, data);
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        public void onRecvPacket(Packet packet)
        {
            try
            {
                eSingleType subType = (eSingleType)packet.buffer[5];
                if (eSingleType.e_single_search_ter_notify == subType)
                {
                    onSearchNotify(packet.buffer);
                }
                else if (eSingleType.e_single_psw_error == subType)
                {
                    markBakInfo(packet.buffer, true);
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
            finally
            {
                Global.data.packetManage.recovePacket(packet);
            }
        }

        /// <summary>
        /// A change request that no terminal acknowledged marks its row 发送失败.
        /// </summary>
        public void onTimeoutPacket(Packet packet)
        {
            try
            {
                eSingleType subType = (eSingleType)packet.buffer[5];
                if (eSingleType.e_single_change_ter_name == subType || eSingleType.e_single_change_ter_address == subType
                    || eSingleType.e_single_change_ter_ip == subType || eSingleType.e_single_change_center_ip == subType)
                {
                    markBakInfo(packet.buffer, false);
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
            finally
            {
                Global.data.packetManage.recovePacket(packet);
            }
        }

        private void markBakInfo(byte[] data, bool pswErr)
        {
            SearchInfo info = Global.data.searchCollect.findFromBakList(Common.macToStr(data, 7));
            if (null == info)
            {
                return;
            }
            if (pswErr)
            {
                info.pswErr = true;
            }
            else
            {
                info.sendFailure = true;
            }
            info.updateToListview();
        }

        /// <summary>
        /// 搜索通知: a terminal that answers several broadcasts of one search is listed once.
        /// </summary>
        private void onSearchNotify(byte[] data)
        {
            SearchInfo info = new SearchInfo();
            int index = 7;
            Array.Copy(data, index, info.mac, 0, 6);
            info.strTerMac = info.makeStrMac();
            index += 6;
            info.strCode = getString(Encoding.ASCII, data, index, CODE_SIZE);
            index += CODE_SIZE;
            info.strVersion = getString(Encoding.ASCII, data, index, CODE_SIZE);
            index += CODE_SIZE;
            info.strTerName = getString(Encoding.GetEncoding("GB2312"), data, index, NAME_SIZE);
            index += NAME_SIZE;
            info.strIp = Common.getIp(data, index);
            info.strGateWay = Common.getIp(data, index + 4);
            info.strMask = Common.getIp(data, index + 8);
            index += 12;
            info.dhcpFlg = data[index++];
            info.terPort = getShort(data, index);
            index += 2;
            info.commId = data[index++];
            info.terId = data[index++];
            info.strCenterIp = Common.getIp(data, index);
            info.centerPort = getShort(data, index + 4);
            info.onlineTime = getShort(data, index + 6);
            index += 8;
            info.centerId = data[index++];
            info.srvModel = data[index++];
            info.codeId = data[index++];
            info.masterId = (UInt16)getShort(data, index);
            info.subId = (UInt16)getShort(data, index + 2);

            foreach (SearchInfo item in Global.data.searchCollect.searchList)
            {
                if (item.strTerMac == info.strTerMac && item.strIp == info.strIp)
                {
                    return;
                }
            }
            info.strPsw = Global.data.searchCollect.getPsw(info.strTerMac);
            Global.data.searchCollect.searchList.Add(info);
            mainFrm.displaySearchInfo(info);
        }

        private static int getShort(byte[] data, int index)
        {
            return (data[index] << 8) | data[index + 1];
        }

        private static string getString(Encoding encoding, byte[] data, int index, int size)
        {
            return encoding.GetString(data, index, size).Split('\0')[0];
        }
    }
}
