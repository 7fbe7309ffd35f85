/*
 * Main window of a device search tool. It sends repeated search requests through Global.data.ajb
 * and lists each reported device as a row whose Tag holds its SearchInfo. The user can edit,
 * renumber, match and re-address rows and send the changed settings back; conflict analysis in
 * Global.data.searchCollect is rerun after each bulk edit and feeds a second view that lists only
 * conflicting rows. The form works with a separate configuration tool and a center program through
 * window handles stored in hwnd.ini and window messages sent by Messager. Before it launches
 * another tool it copies data files into configExe and closes the shared port. Long operations run
 * behind a modal TipFrm progress form, and delayed steps are chained through BelvanoTimer
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SearchTool.Database;
using DaldeVex;
using SearchTool.SubForms;
using System.IO;
namespace SearchTool
{
    /// <summary>
    /// 主窗口
    /// </summary>
    public class MainFrm : Form
    {
        /// <summary>
        /// Custom window message registered in initMessage; Messager routes it to onRecvMessage,
        /// which acts on its wParam.
        /// </summary>
        private const int RECV_MESSAGE = 0x4c8;
        /// <summary>
        /// 终端修改完数据，通知搜索工具的消息
        /// </summary>
        private const int TERMINAL_CONFIG_NOTIFY = 0x464;
        /// <summary>
        /// Sent with wParam 1 to a configuration tool that is already registered in hwnd.ini, in
        /// place of launching another copy from mu_openConfig or mu_downloadBin.
        /// </summary>
        private const int MSG_SEARCH_TO_CONFIG = 0x467;

        /// <summary>
        /// Global.data is created here, before Load, because MainFrm_Load and every handler reach
        /// the search, database and network objects through it; the form then registers itself
        /// there so shared code can call back into it.
        /// </summary>
        public MainFrm()
        {
            InitializeComponent();
            this.Icon = SearchTool.Properties.Resources.search_logo; 
            Global.data = new Global();
            msger = new Messager();
            Global.data.mainFrm = this;
            this.isDelaySearch = false;
        }
        /// <summary>
        /// Set by researchTimerProc so the next completed search also runs analySendResult;
        /// searchProc clears it after that call.
        /// </summary>
        private bool isDelaySearch;
        private ContextMenuStrip mainMenu;
        private ContextMenuStrip optMenu;
        /// <summary>
        /// Window-message helper: it dispatches incoming messages mapped with addMap and sends
        /// messages and byte payloads to other windows by handle.
        /// </summary>
        public Messager msger;

        /// <summary>
        /// Builds the button menu (mainMenu) and the row right-click menu (optMenu), then sets up
        /// the list and the message map, and only after that starts Global.data. This order means
        /// the handlers and the ajb back-reference already exist when start runs.
        /// </summary>
        private void MainFrm_Load(object sender, EventArgs e)
        {
            try
            {
                mainMenu = new ContextMenuStrip();
                ToolStripMenuItem mu;
                mu = new ToolStripMenuItem("扫描管理");
                mu.Click += new EventHandler(this.mu_scan);
                mainMenu.Items.Add(mu);
                mu = new ToolStripMenuItem("产品信息配置");
                mu.Click += new EventHandler(this.mu_assistConfig);
                mainMenu.Items.Add(mu);
                mu = new ToolStripMenuItem("自动调整编号");
                mu.Click += new EventHandler(this.mu_adjustTerId);
                mainMenu.Items.Add(mu);
                mu = new ToolStripMenuItem("匹配所有勾选项");
                mu.Click += new EventHandler(this.mu_matchAll);
                mainMenu.Items.Add(mu);
                mu = new ToolStripMenuItem("导出选择项到中心");
                mu.Click += new EventHandler(this.mu_exportAll);
                mainMenu.Items.Add(mu);
                mu = new ToolStripMenuItem("一键分配IP");
                mu.Click += new EventHandler(this.mu_rangeIp);
                mainMenu.Items.Add(mu);

                optMenu = new ContextMenuStrip();
                mu = new ToolStripMenuItem("修改");
                mu.Click += new EventHandler(this.mu_mod);
                optMenu.Items.Add(mu);
                mu = new ToolStripMenuItem("参照修改");
                mu.Click+=new EventHandler(this.mu_aiMod);
                optMenu.Items.Add(mu);
                mu = new ToolStripMenuItem("匹配扫描");
                mu.Click += new EventHandler(this.mu_match);
                optMenu.Items.Add(mu);
                mu = new ToolStripMenuItem("导出到中心");
                mu.Click += new EventHandler(this.mu_exportToCenter);
                optMenu.Items.Add(mu);
                mu = new ToolStripMenuItem("启动配置工具");
                mu.Click+=new EventHandler(this.mu_openConfig);
                optMenu.Items.Add(mu);
                mu = new ToolStripMenuItem("启动下载工具");
                mu.Click += new EventHandler(this.mu_downloadBin);
                optMenu.Items.Add(mu);

                mu = new ToolStripMenuItem("恢复到上次修改");
                mu.Click += new EventHandler(this.mu_restoreMod);
                optMenu.Items.Add(mu);
                           
                // initControls allocates the column-visibility arrays that rdShow_CheckedChanged
                // reads, and it sets the radio Tags before it checks rdShowAll.
                this.initControls();
                this.initMessage();
               

                Global.data.ajb.mainFrm = this;
                Global.data.start();
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        /// <summary>
        /// Publishes this window's handle under HWND/searchWnd in hwnd.ini beside the executable,
        /// where other programs can look it up. Shown runs after the handle has been created.
        /// </summary>
        private void MainFrm_Shown(object sender, EventArgs e)
        {
            try
            {
                int hd = this.Handle.ToInt32();
                string iniFile = Application.StartupPath + "\\hwnd.ini";

                IniFile ini = new IniFile(iniFile);
                ini.writeInt("HWND", "searchWnd", hd);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        /// <summary>
        /// Asks for confirmation, and cancelling aborts the close. Otherwise searchWnd is reset to
        /// 0 so readers of hwnd.ini no longer see a live search window, and then Global.data.close
        /// shuts down the shared state.
        /// </summary>
        private void MainFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (!Often.okCancelTip("提示", "确定要关闭吗？"))
                {
                    e.Cancel = true;
                    return;
                }
                string iniFile = Application.StartupPath + "\\hwnd.ini";
                IniFile ini = new IniFile(iniFile);
                ini.writeInt("HWND", "searchWnd", 0);
                Global.data.close();
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }



        /// <summary>
        /// Prepares the list and the column chooser. Each column's designer width is saved in its
        /// Tag so a column hidden at width 0 can get its width back, and every column starts
        /// checked in the chooser.
        /// </summary>
        private void initControls()
        {
            try
            {
                //set row height of the list
                ImageList imgList = new ImageList();
                // A list row takes the height of its small image, so a 1-pixel-wide, 24-pixel-high
                // image list makes every row 24 pixels tall.
                Size sz = new Size(1, 24);
                imgList.ImageSize = sz;
                this.lstRecord.SmallImageList = imgList;


                this.lstRecord.ColumnClick += ColumnSorter.columnClick_Sorter;

                int i = 0;
                foreach (ColumnHeader ch in this.lstRecord.Columns)
                {
                    ch.Tag = ch.Width;
                    this.ckcomboxShow.Items.Add(ch.Text);
                    // Throughout this form CheckBoxItems is indexed one past the column index:
                    // column i is chooser item i + 1.
                    this.ckcomboxShow.CheckBoxItems[i + 1].Checked = true;
                    i++;
                }
                // Both view masks start with all 15 designer columns visible. The full view then
                // hides the last column (error info), and the conflict view hides columns 8 to 14,
                // from center UDP through error info.
                i = this.lstRecord.Columns.Count;
                showAllChecked = new bool[i];
                showErrorChecked = new bool[i];

                for (int j = 0; j < i; j++)
                {
                    showAllChecked[j] = true;
                    showErrorChecked[j] = true;
                }
                showAllChecked[i - 1] = false;
                showErrorChecked[8] = false;
                showErrorChecked[9] = false;
                showErrorChecked[10] = false;
                showErrorChecked[11] = false;
                showErrorChecked[12] = false;
                showErrorChecked[13] = false;
                showErrorChecked[14] = false;
                // Chooser item 1 maps to column 0, the code column, so disabling it means that
                // column can never be hidden.
                int selColumn = 1;
                this.ckcomboxShow.CheckBoxItems[selColumn].Enabled = false;

                this.ckcomboxShow.CheckBoxCheckedChanged += new EventHandler(this.ckcombox_CheckedChanged);

                // The radio Tags record which view is shown. Because rdShowAll's Tag is already
                // true, checking it next makes rdShow_CheckedChanged return early, and nothing is
                // redrawn before the first search.
                this.rdShowError.Tag = false;
                this.rdShowAll.Tag = true;

             
                this.rdShowAll.Checked = true;

            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        /// <summary>
        /// Applies the chooser to the list. A checked item restores the width saved in the column's
        /// Tag, and an unchecked item sets the width to 0 to hide the column.
        /// </summary>
        private void ckcombox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                int i = 0;
                foreach (ColumnHeader ch in this.lstRecord.Columns)
                {
                    if (this.ckcomboxShow.CheckBoxItems[i + 1].Checked)
                    {
                        if (ch.Tag != null)
                        {
                            ch.Width = (int)ch.Tag;
                        }
                    }
                    else
                    {
                        ch.Width = 0;
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }

        }
        /// <summary>
        /// Per-column visibility for the full view and the conflict view, indexed by column number;
        /// rdShow_CheckedChanged swaps them into the chooser.
        /// </summary>
        private bool[] showAllChecked;
        private bool[] showErrorChecked;
     


        /// <summary>
        /// Clears each row's SearchInfo back-reference before it empties the list, so no SearchInfo
        /// keeps pointing at a removed row.
        /// </summary>
        private void cleanAllItems()
        {
            try
            {
                SearchInfo si;
                foreach (ListViewItem lvItem in this.lstRecord.Items)
                {
                    si = (SearchInfo)lvItem.Tag;
                    si.lvItem = null;
                }
                this.lstRecord.Items.Clear();
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }

        }
        private void enableForSearch(bool enable)
        {
            try
            {
                this.btnSearch.Enabled = enable;
                this.ckcomboxShow.Enabled = enable;
                this.rdShowAll.Enabled = enable;
                this.rdShowError.Enabled = enable;
                this.btnSendAll.Enabled = enable;
                this.btnMenu.Enabled = enable;
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }

        }
        /// <summary>
        /// Starts a new search. It refuses while a configuration tool window is registered or when
        /// the machine has more than one local IP, and it stops if ajb cannot start on its port.
        /// The list and searchList are emptied before any request goes out, so rows from an old
        /// search never mix with new replies.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                int configWnd = getConfigWnd();
                if(configWnd > 0)
                {
                    MessageBox.Show("请先关闭配置工具");
                    return;
                }

                List<string> allIpList = Often.IP.getAllLocalIp();
                if ( allIpList.Count > 1)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string ip in allIpList)
                    {
                        sb.Append(ip);
                        sb.Append("\n");
                    }
                    sb.Append("\n");
                    sb.Append("本机有多个IP地址，请关闭保留单个IP再搜索");
                    string info = string.Format("有多个IP地址：\n  {0}", sb.ToString());
                    MessageBox.Show(info, "提示");
                    return;
                }


                if (!Global.data.ajb.start())
                {
                    MessageBox.Show("端口号被占用，若已经打开了配置工具请先关闭掉");
                    return;
                }
                this.cleanAllItems();
                Global.data.searchCollect.searchList.Clear();
                this.etNum.Text = "0";

                //搜索
                Timer timer = new Timer();
                // A one-second timer drives searchProc. TipFrm carries the counters n1 (done) and
                // n2 (total, 10), so ten search requests go out over about ten seconds. ShowDialog
                // blocks below until searchProc closes the form.
                timer.Tick += new EventHandler(this.searchProc);
                timer.Interval = 1000;
                TipFrm tipForm = new TipFrm();
                tipForm.Text = "进度";
                tipForm.Tip = string.Format("完成0%");
                tipForm.n1 = 0;
                tipForm.n2 = 10;
                timer.Tag = tipForm;
                timer.Start();
                tipForm.ShowDialog();



            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        /// <summary>
        /// Each tick sends one search request and updates the percentage; after the third tick, n1
        /// = 3 gives 3 * 100 / 10 = 30%. Once n1 reaches n2, the timer is stopped and disposed,
        /// conflicts are analysed on the collected replies, send results are checked if this search
        /// followed a send, and the list is sorted before the progress form closes.
        /// </summary>
        private void searchProc(object sender, EventArgs e)
        {
            try
            {
                Timer timer = (Timer)sender;
                TipFrm tipForm = (TipFrm)timer.Tag;
                if (tipForm.n1 < tipForm.n2)
                {
                    Global.data.ajb.sendSearchReq();
                    tipForm.n1++;
                    tipForm.Tip = string.Format("完成{0}%", tipForm.n1 * 100 / tipForm.n2);
                }
                else
                {
                    timer.Stop();
                    timer.Dispose();
                    Global.data.searchCollect.analyConflict();
                    // isDelaySearch is true only for the automatic search that researchTimerProc
                    // starts after a send that changed something.
                    if(this.isDelaySearch)
                    {
                        Global.data.searchCollect.analySendResult();
                        this.isDelaySearch = false;
                    }
                    //查看冲突
                    ColumnSorter.columnClick_Sorter(this.lstRecord, new ColumnClickEventArgs(4));
                    // Calls the header-click sorter for column 4 (MAC) and then for column 6
                    // (device number), the same as two header clicks.
                    ColumnSorter.columnClick_Sorter(this.lstRecord, new ColumnClickEventArgs(6));
                    tipForm.Close();
                }
                
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }
        /// <summary>
        /// ip地址依次 + 1
        /// </summary>
        private void mu_aiMod(object sender, EventArgs e)
        {
            try
            {
                ListViewItem lvItem = this.getSelectedItem();
                int count = this.lstRecord.Items.Count;
                // Nothing to do when no row is selected or the list has only one row.
                if(lvItem == null || count <= 1)
                {
                    return;
                }
                // Column 3 holds the IP in the designer order.
                string ipstr = lvItem.SubItems[3].Text;
                SearchInfo sourseInfo = (SearchInfo)lvItem.Tag;
                byte[] ipArray = Often.IP.ipToArray(ipstr);


                SearchInfo si;
                ListViewItem item;
                int selIndex = this.getSelectedRow();
                for (int i = selIndex + 1; i < count; i++)
                {
                    item = this.lstRecord.Items[i];
                    si = (SearchInfo)item.Tag;
                    ipArray[3]++;
                    si.strIp = Common.ipArrayToStr(ipArray);
                    // The name is rebuilt from each row's own commId and terId, while the center
                    // address, port and online time are copied from the selected row. The changed
                    // flag makes the next send include the row.
                    si.strTerName = string.Format("设备{0}.{1}", si.commId, si.terId);
                    si.strCenterIp = sourseInfo.strCenterIp;
                    si.centerPort = sourseInfo.centerPort;
                    si.onlineTime = sourseInfo.onlineTime;
                    si.changed = true;
                    si.updateToListview();
                }

                // Rerun after every bulk edit because the new addresses may collide with other
                // rows.
                Global.data.searchCollect.analyConflict();
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }

        }

        /// <summary>
        /// Opens ModFrm on the selected row. Double-clicking a row also reaches this method,
        /// passing null arguments that it does not use.
        /// </summary>
        private void mu_mod(object sender, EventArgs e)
        {
            try
            {
                ListViewItem lvItem = this.getSelectedItem();
                if (lvItem == null)
                {
                    return;
                }
                ModFrm f = new ModFrm();
                f.lvItem = lvItem;
                f.ShowDialog();

            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        private void lstRecord_DoubleClick(object sender, EventArgs e)
        {
            this.mu_mod(null, null);
        }

        /// <summary>
        /// Appends the row that the SearchInfo builds for itself, then sets the count box to the
        /// list's row count.
        /// </summary>
        public void displaySearchInfo(SearchInfo info)
        {
            ListViewItem lvItem = info.addToListview();
            this.lstRecord.Items.Add(lvItem);
            this.etNum.Text = this.lstRecord.Items.Count.ToString();
        }
        private void displayAll(List<SearchInfo> siList)
        {
            try
            {
                foreach (SearchInfo item in siList)
                {
                    this.displaySearchInfo(item);
                }
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }

        }
        /// <summary>
        ///return selected row, -1 if no row selected 
        /// </summary>
        /// <returns></returns>
        private int getSelectedRow()
        {
            int cnt = this.lstRecord.SelectedIndices.Count;
            if(cnt <= 0)
            {
                return -1;
            }

            // MultiSelect is off, so the first selected index is the only one.
            int idx=this.lstRecord.SelectedIndices[0];
            return idx;
        }
        private ListViewItem getSelectedItem()
        {
            int idx = this.getSelectedRow();
            if(idx < 0)
            {
                return null;
            }
            return this.lstRecord.Items[idx];
        }
        /// <summary>
        /// Sends configuration for the checked rows. It runs the same checks as a search (a
        /// registered configuration tool window, the port) plus a check for checked rows and a user
        /// confirmation. The work is done in sendAllConfigReal, attached to TipFrm's tipEvent,
        /// which receives the form so it can report progress and close it.
        /// </summary>
        private void btnSendAll_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.lstRecord.CheckedItems.Count <= 0)
                {
                    return;
                }
                int configWnd = getConfigWnd();
                if (configWnd > 0)
                {
                    MessageBox.Show("请先关闭配置工具");
                    return;
                }
                if (!Global.data.ajb.start())
                {
                    MessageBox.Show("端口号被占用，若已经打开了配置工具请先关闭掉");
                    return;
                }
                if (DialogResult.Cancel == MessageBox.Show("确定要发送吗？", "提醒", MessageBoxButtons.OKCancel,MessageBoxIcon.Question))
                {
                    return;
                }
                TipFrm tipFrm = new TipFrm();

                tipFrm.tipEvent += new TipEvent(this.sendAllConfigReal);
                tipFrm.Tip = "完成0%";
                tipFrm.ShowDialog();
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }
        /// <summary>
        /// Every checked row's SearchInfo is added to sendBakList, which is cleared first and is
        /// what the restore commands search by MAC. Only rows marked changed are sent, each with
        /// its own password, and their changed, password-error and send-failure flags are then
        /// reset. Progress is cnt * 100 / all, so with 4 checked rows it reads 25%, 50%, 75% and
        /// 100%.
        /// </summary>
        private void sendAllConfigReal(TipFrm frm)
        {
            try
            {
                SearchInfo si;
                bool anyChange = false;
                int cnt = 0;
                Global.data.searchCollect.sendBakList.Clear();

                int all = this.lstRecord.CheckedItems.Count;
                foreach (ListViewItem lvItem in this.lstRecord.CheckedItems)
                {
                    si = (SearchInfo)lvItem.Tag;
                    Global.data.searchCollect.sendBakList.Add(si);
                    if (si.changed)
                    {
                        Global.data.ajb.sendAllConfig(si, si.strPsw);
                        si.changed = false;
                        si.pswErr = false;
                        si.sendFailure = false;
                        si.updateToListview();
                        anyChange = true;
                    }
                    cnt++;
                    frm.Tip = string.Format("完成{0}%", cnt * 100 / all);
                }
                frm.Close();
                // If anything was sent, researchTimerProc repeats the search after 5000 ms so
                // analySendResult runs on the fresh replies.
                if (anyChange)
                {
                    BelvanoTimer.startTimer(researchTimerProc,5000);
                }
             }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
            finally
            {
                // Closed again in finally so the modal form also goes away when an exception stops
                // the loop.
                frm.Close();
            }
        }
        /// <summary>
        /// Runs the normal search path with isDelaySearch set. All of btnSearch_Click's checks
        /// still apply, so this search can still stop at the configuration-tool, IP or port checks.
        /// </summary>
        private void researchTimerProc(object userData)
        {
            this.isDelaySearch = true;
            this.btnSearch_Click(this.btnSearch, new EventArgs());
        }
        /// <summary>
        /// Launches the configuration tool for the selected device. If a configuration tool window
        /// is already registered, it sends MSG_SEARCH_TO_CONFIG and stops instead. Devices
        /// reporting code EPR are refused here; the download command handles them.
        /// </summary>
        private void mu_openConfig(object sender, EventArgs e)
        {
            try
            {
                int configWnd = getConfigWnd();
                if(configWnd > 0)
                {
                   //send message 
                    this.msger.sendMsg(configWnd, MSG_SEARCH_TO_CONFIG, 1, 0);
                     return;
                }
                int selectedRow = this.getSelectedRow();
                if (-1 == selectedRow)
                {
                    return;
                }
                ListViewItem lvItem = this.getSelectedItem();
                SearchInfo info = (SearchInfo)lvItem.Tag;
                if (info.strCode.CompareTo("EPR") == 0)
                {
                    MessageBox.Show("该设备处于下载模式，不能打开配置工具");
                    return;
                }

                // The INI section is the code followed by the version; for example, code ABC and
                // version 12 give section ABC12. The string "error" is the default that marks a
                // missing key.
                string section = info.strCode + info.strVersion;
                IniOpt iniOpt = Global.data.iniOpt;
                // changeSection alters the shared Global.data.iniOpt, so each reader selects its
                // section right before reading.
                iniOpt.changeSection(section);
                string cfgExeName = iniOpt.readString("configExe", "error");
                if (cfgExeName.CompareTo("error") == 0)
                {
                    MessageBox.Show("不存在对应的配置工具");
                    return;
                }
                string dataFileName = iniOpt.readString("configData", "error");
                if (dataFileName.CompareTo("error") == 0)
                {
                    MessageBox.Show("不存在对应的数据文件");
                    return;
                }
                string sourceFile = Application.StartupPath + "\\configData\\" + dataFileName;
                string newFile = Application.StartupPath + "\\configExe\\local.data";
                // The product's data file overwrites configExe\local.data before the tool starts.
                File.Copy(sourceFile, newFile, true);
                //release the port
                Global.data.ajb.mutual.close();

                string cmdPath = Application.StartupPath + "\\configExe\\" + cfgExeName;
                Process.Start(cmdPath);




                // The tool needs time to create its window. info.tag starts as a retry counter,
                // and delayTerminalToConfigTimerProc looks for the window for the first time after
                // 2000 ms.
                int count = 0;
                //timer to notify config terminal info
                //配置软件启动需要时间，延迟发送消息给配置软件
                info.tag = count;
                BelvanoTimer.startTimer(delayTerminalToConfigTimerProc, info, 2000);

            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }

        }
        /// <summary>
        /// Sends the device address to the configuration tool once its handle appears in hwnd.ini,
        /// and otherwise retries every 1000 ms. The counter reaches 5 on the fifth miss, so there
        /// are at most five attempts, the last one about six seconds after launch.
        /// </summary>
        private void delayTerminalToConfigTimerProc(object userData)
        {
            try
            {
                SearchInfo info = (SearchInfo)userData;
                int configWnd = getConfigWnd();
                if (configWnd > 0)
                {
                    this.notifyTerminalToConfig(configWnd, info);
                }
                else
                {
                    int count = (int)info.tag;
                    count++;
                    if (count >= 5)
                    {
                        return;
                    }
                    info.tag = count;
                    BelvanoTimer.startTimer(delayTerminalToConfigTimerProc, info, 1000);
                }
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }
        /// <summary>
        /// Starts the download tool for the selected device. EPR devices go through the file
        /// pickers in openDownloadForEPR, and all others through the INI-driven openDownload. If a
        /// configuration tool window is registered, it gets MSG_SEARCH_TO_CONFIG instead.
        /// </summary>
        private void mu_downloadBin(object sender, EventArgs e)
        {
            try
            {
                //配置软件已经启动
                int configWnd = getConfigWnd();
                if (configWnd > 0)
                {
                    //send message 
                    this.msger.sendMsg(configWnd, MSG_SEARCH_TO_CONFIG, 1, 0);
                    return;
                }
                int selectedRow = this.getSelectedRow();
                if (-1 == selectedRow)
                {
                    return;
                }
                ListViewItem lvItem = this.getSelectedItem();
                SearchInfo info = (SearchInfo)lvItem.Tag;
                if (info.strCode.CompareTo("EPR") == 0)
                {
                    openDownloadForEPR(info);
                }
                else
                {
                    openDownload(info);
                }



            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }
        /// <summary>
        /// check exe and loacl data, then copy to fold, and launch it
        /// </summary>
        /// <param name="info"></param>
 
        private void openDownload(SearchInfo info)
        {
            try
            {

                string section = info.strCode + info.strVersion;
                IniOpt iniOpt = Global.data.iniOpt;
                iniOpt.changeSection(section);
                string exeName = iniOpt.readString("downloadExe", "error");
                if (exeName.CompareTo("error") == 0)
                {
                    MessageBox.Show("不存在对应的下载工具");
                    return;
                }
                string dataFileName = iniOpt.readString("downloadData", "error");
                if (dataFileName.CompareTo("error") == 0)
                {
                    MessageBox.Show("不存在对应的数据文件");
                    return;
                }
                string sourceFile = Application.StartupPath + "\\configData\\" + dataFileName;
                string newFile = Application.StartupPath + "\\configExe\\local.data";
                File.Copy(sourceFile, newFile, true);
                
                // The bin file is copied to configExe\program.bin. If the bin key is missing,
                // local.data has already been replaced at this point.
                dataFileName = iniOpt.readString("downloadBin", "error");
                if (dataFileName.CompareTo("error") == 0)
                {
                    MessageBox.Show("不存在对应的bin文件");
                    return;
                }
                sourceFile = Application.StartupPath + "\\configData\\" + dataFileName;
                newFile = Application.StartupPath + "\\configExe\\program.bin";
                File.Copy(sourceFile, newFile, true);

                //enter download mod, then exit application, and relaunch;
                Global.data.ajb.sendEnterProgram(info);
                BelvanoTimer.startTimer(timerQuitProgramProc, info, 1000);




            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
           
      
        }
        private void timerQuitProgramProc(object userData)
        {
            try
            {
                SearchInfo info = (SearchInfo)userData;
                Global.data.ajb.sendQuitProgram(info);
                BelvanoTimer.startTimer(timerRestartProc, info, 1000);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }
        /// <summary>
        /// Reads the exe name from the device's section again, because iniOpt's current section may
        /// have changed since openDownload ran. The port is closed before the launch so the tool
        /// can bind it.
        /// </summary>
        private void timerRestartProc(object userData)
        {
            try
            {
                SearchInfo info = (SearchInfo)userData;
                string section = info.strCode + info.strVersion;
                IniOpt iniOpt = Global.data.iniOpt;
                iniOpt.changeSection(section);
                string exeName = iniOpt.readString("downloadExe", "error");
                //释放掉端口给配置工具用
                Global.data.ajb.mutual.close();
               
                string cmdPath = Application.StartupPath + "\\configExe\\" + exeName;
                Process.Start(cmdPath);

            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }
        /// <summary>
        /// launch EPR download exe
        /// </summary>
        /// <param name="info"></param>
        private void openDownloadForEPR(SearchInfo info)
        {
            string path;
            string exeName = null;
            string dataFileName = null;
            string binFileName = null;
            string newFile;
            try
            {
                // EPR devices have no INI lookup, so the user picks the tool, the data file and
                // the bin file. Cancelling any picker returns; a cancel at the bin step leaves
                // local.data already overwritten.
                path = Application.StartupPath + "\\configExe";
                if (!Often.getOpenFilePath("exe", path, out exeName))
                {
                    return;
                }

                path = Application.StartupPath + "\\configData";
                if (!Often.getOpenFilePath("data", path, out dataFileName))
                {
                    return;
                }
                newFile = Application.StartupPath + "\\configExe\\local.data";
                File.Copy(dataFileName, newFile, true);

                path = Application.StartupPath + "\\configData";
                if (!Often.getOpenFilePath("bin", path, out binFileName))
                {
                    return;
                }

                newFile = Application.StartupPath + "\\configExe\\program.bin";
                File.Copy(binFileName, newFile, true);

                //释放端口号
                Global.data.ajb.mutual.close();
                 // exeName is the full path returned by the picker, so it is started as is.
                 string cmdPath = exeName;
                Process.Start(cmdPath);

            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
           


        }

        private void mu_scan(object sender, EventArgs e)
        {
            ScanFrm f = new ScanFrm();
            f.ShowDialog();
        }
        private void mu_match(object sender, EventArgs e)
        {
            // Matching changes names and numbers, so conflict analysis is rerun afterwards; the
            // same holds for mu_matchAll.
            this.matchSelected();
            Global.data.searchCollect.analyConflict();
        }
        private void mu_matchAll(object sender, EventArgs e)
        {
            this.matchAll();
            Global.data.searchCollect.analyConflict();
        }
        private void matchSelected()
        {
            ListViewItem lvItem = this.getSelectedItem();
            if (lvItem == null)
            {
                return;
            }
            bool result = this.matchSingle(lvItem);
            if (!result)
            {
                MessageBox.Show("不存在对应的扫描信息");
            }
        }

        /// <summary>
        /// Matches only the checked rows, and a row with no scan record is skipped without a
        /// message.
        /// </summary>
        private void matchAll()
        {
           
            foreach (ListViewItem lvItem in this.lstRecord.CheckedItems)
            {
                this.matchSingle(lvItem);
            }
        }

        /// <summary>
        /// Looks up the scan record by the row's MAC, copies its device number and name into the
        /// row, and marks the row changed. The number is cast to byte, so only its low 8 bits are
        /// kept. Returns false when there is no record or an exception occurs.
        /// </summary>
        private bool matchSingle(ListViewItem lvItem)
        {
            try
            {
                SearchInfo si = (SearchInfo)lvItem.Tag;
                ScanInfo scanInfo = Global.data.db.userdb.scanCollect.find(si.strTerMac);
                if (scanInfo == null)
                {
                    return false;
                }
                si.terId = (byte)scanInfo.terId;
                si.strTerName = scanInfo.strName;
                si.changed = true;
                si.updateToListview();
                return true;
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
                return false;
            }

        }
        /// <summary>
        /// Hands packet events to Global.data.ajb, which handles both received and timed-out
        /// packets.
        /// </summary>
        public void onRecvPacket(Packet packet)
        {
            Global.data.ajb.onRecvPacket(packet);
        }
        public void onTimeoutPacket(Packet packet)
        {
            Global.data.ajb.onTimeoutPacket(packet);
        }

        /// <summary>
        /// export terminal info to center
        /// </summary>
        private void mu_exportToCenter(object sender, EventArgs e)
        {
            // Requires a nonzero centerWnd in hwnd.ini and a selected row. notifyTerminalToCenter
            // sends the row's data as a byte payload.
            try
            {
                int centerWnd = this.getCenterWnd();
                if (centerWnd == 0)
                {
                    MessageBox.Show("中心未启动，或者中心与搜索工具不在同一系统内");
                    return;
                }
                ListViewItem lvItem = this.getSelectedItem();
                if (lvItem == null)
                {
                    MessageBox.Show("请选择要导出的设备");
                    return;
                }
                SearchInfo info = (SearchInfo)lvItem.Tag;

                this.notifyTerminalToCenter(centerWnd, info);
                MessageBox.Show("导出成功");
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }



        private void mu_assistConfig(object sender, EventArgs e)
        {
            TerInfoFrm f = new TerInfoFrm();
            f.ShowDialog();

        }

        /// <summary>
        /// Renumbers every row, checked or not, in list order, starting from the dialog's
        /// communication and device numbers. After each row, terId advances by the product's idNum
        /// from terinfoCollect, or by 1 when the code is unknown. When terId goes above 239 it
        /// restarts at 0 and commId moves on, and commId itself restarts at 0 above 239. For
        /// example, a row given terId 237 with idNum 4 leaves 241, so the next row gets terId 0 and
        /// commId + 1.
        /// </summary>
        private void mu_adjustTerId(object sender, EventArgs e)
        {
            try
            {
                TerIdFrm f = new TerIdFrm();
                f.ShowDialog();
                if (!f.clickOk)
                {
                    return;
                }
                int commId = f.commId;
                int terId = f.terId;
                TerInfo ti;

                TerInfoCollect terCollect = Global.data.db.userdb.terinfoCollect;
                SearchInfo si;
                foreach (ListViewItem lvItem in this.lstRecord.Items)
                {
                    si = (SearchInfo)lvItem.Tag;
                    si.commId = (byte)commId;
                    si.terId = (byte)terId;
                    si.changed = true;
                    si.updateToListview();
                    ti = terCollect.find(si.strCode);
                    if (ti != null)
                    {
                        terId += ti.idNum;
                    }
                    else
                    {
                        terId ++;
                    }
                    if (terId > 239)
                    {
                        terId = 0;
                        commId++;
                        if (commId > 239)
                        {
                            commId = 0;
                        }
                    }
                }

                Global.data.searchCollect.analyConflict();
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }

        }

        /// <summary>
        /// Both radio buttons are wired here, so this runs for the button being unchecked as well
        /// as the one being checked, and the Tag comparison makes repeats return early. Switching
        /// to the conflict view first saves the chooser's state into showAllChecked, then loads
        /// showErrorChecked and lists conflictList. Switching back loads showAllChecked and lists
        /// searchList.
        /// </summary>
        private void rdShow_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rdShowAll.Checked)
                {
                    if (rdShowAll.Checked == (bool)rdShowAll.Tag)
                    {
                        return;
                    }
                    int all = this.showAllChecked.Length;
                    for (int i = 0; i < all; i++)
                    {
                        this.ckcomboxShow.CheckBoxItems[i + 1].Checked = showAllChecked[i];
                    }
                    this.cleanAllItems();
                    this.displayAll(Global.data.searchCollect.searchList);
                    this.rdShowAll.Tag = true;
                    this.rdShowError.Tag = false;
                }
                else if (this.rdShowError.Checked)
                {
                    if (rdShowError.Checked == (bool)rdShowError.Tag)
                    {
                        return;
                    }
                    int all = this.showAllChecked.Length;
                    for (int i = 0; i < all; i++)
                    {
                        if (this.ckcomboxShow.CheckBoxItems[i + 1].Checked)
                        {
                            showAllChecked[i] = true;
                        }
                        else
                        {
                            showAllChecked[i] = false;
                        }
                        this.ckcomboxShow.CheckBoxItems[i + 1].Checked = showErrorChecked[i];
                    }
                    this.cleanAllItems();
                    this.displayAll(Global.data.searchCollect.conflictList);
                    this.rdShowError.Tag = true;
                    this.rdShowAll.Tag = false;
                }

            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }


        }

        private void rdShowAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                int all = this.showAllChecked.Length;
                for (int i = 0; i < all; i++)
                {
                    this.ckcomboxShow.CheckBoxItems[i + 1].Checked = showAllChecked[i];
                }
                this.cleanAllItems();
                this.displayAll(Global.data.searchCollect.searchList);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }

        }
        private void rdShowError_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                int all = this.showAllChecked.Length;
                for (int i = 0; i < all; i++)
                {
                    if (this.ckcomboxShow.CheckBoxItems[i + 1].Checked)
                    {
                        showAllChecked[i] = true;
                    }
                    else
                    {
                        showAllChecked[i] = false;
                    }
                    this.ckcomboxShow.CheckBoxItems[i + 1].Checked = showErrorChecked[i];
                }
                this.cleanAllItems();
                this.displayAll(Global.data.searchCollect.conflictList);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }

        }

        private void btnMenu_Click(object sender, EventArgs e)
        {
            // Places the menu just below the button, with its right edge aligned to the button's
            // right edge.
            Point pt = new Point(this.btnMenu.Width - this.mainMenu.Width, this.btnMenu.Height);

            this.mainMenu.Show(this.btnMenu, pt);

        }
        private void lstRecord_MouseClick(object sender, MouseEventArgs e)
        {
            // A right-click anywhere on the list opens the row menu, and its commands act on the
            // selected row.
            if (e.Button == MouseButtons.Right)
            {
                this.optMenu.Show(this.lstRecord, e.X, e.Y);
            }
        }

        /// <summary>
        /// Exports the checked rows. The center-window check runs before the progress form opens,
        /// and exportAllReal reads the handle again.
        /// </summary>
        private void mu_exportAll(object sender, EventArgs e)
        {
            try
            {
                if (this.lstRecord.CheckedItems.Count <= 0)
                {
                    return;
                }
                int centerWnd = this.getCenterWnd();
                if (centerWnd == 0)
                {
                    MessageBox.Show("中心未启动，或者中心与搜索工具不在同一系统内");
                    return;
                }
                TipFrm tipFrm = new TipFrm();

                tipFrm.tipEvent += new TipEvent(this.exportAllReal);
                tipFrm.Tip = "完成0%";
                tipFrm.ShowDialog();
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }


        }

        /// <summary>
        /// Gives rows consecutive addresses in list order by appending a number to the dialog's
        /// prefix text, stopping after rangeEnd. For example, prefix "192.168.1.", start 100 and
        /// end 102 give three rows .100 to .102 and leave later rows as they were.
        /// </summary>
        private void mu_rangeIp(object sender, EventArgs e)
        {
            try
            {
                RangeIpFrm frm = new RangeIpFrm();
                frm.ShowDialog();
                if (!frm.clickOk)
                {
                    return;
                }
                SearchInfo info;
                int ipRang = frm.rangeStart;
                int rangeEnd = frm.rangeEnd;
                foreach (ListViewItem item in this.lstRecord.Items)
                {
                    info = (SearchInfo)item.Tag;
                    info.strIp = string.Format("{0}{1}", frm.strPrefix, ipRang);
                    info.changed = true;
                    info.updateToListview();
                    ipRang++;
                    if(ipRang > rangeEnd)
                    {
                        break;
                    }
                }
                Global.data.searchCollect.analyConflict();
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        /// <summary>
        /// Sends each checked row to the center and reports cnt * 100 / all percent; the form is
        /// closed again in finally.
        /// </summary>
        private void exportAllReal(TipFrm tipFrm)
        {
            try
            {
                int centerWnd = this.getCenterWnd();
                SearchInfo si;
                int cnt = 0;
                int all = this.lstRecord.CheckedItems.Count;
                foreach (ListViewItem lvItem in this.lstRecord.CheckedItems)
                {
                    si = (SearchInfo)lvItem.Tag;
                    this.notifyTerminalToCenter(centerWnd, si);
                    cnt++;
                    tipFrm.Tip = string.Format("完成{0}%", cnt * 100 / all);
                }

                tipFrm.Close();
                MessageBox.Show("导出完毕");


            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
            finally
            {
                tipFrm.Close();
            }
        }

        /// <summary>
        /// Copies back the SearchInfo recorded in sendBakList for the selected row's MAC during the
        /// last send. A row that was not in that send stays unchanged.
        /// </summary>
        private void mu_restoreMod(object sender, EventArgs e)
        {
            try
            {
                ListViewItem lvItem = this.getSelectedItem();
                if (lvItem == null)
                {
                    return;
                }
                SearchInfo source = (SearchInfo)lvItem.Tag;
                SearchInfo bakInfo = Global.data.searchCollect.findFromBakList(source.strTerMac);
                if (bakInfo != null)
                {
                    source.copy(bakInfo);
                    source.updateToListview();
                }
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        private void mu_restoreModAll(object sender, EventArgs e)
        {

        }

        private void ckSelAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.selAllReal(ckSelAll.Checked);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        /// <summary>
        /// Checks or unchecks every row. Each change fires lstRecord_ItemChecked, which also
        /// selects that row.
        /// </summary>
        private void selAllReal(bool selected)
        {
            try
            {
                foreach (ListViewItem item in this.lstRecord.Items)
                {
                    item.Checked = selected;
                }
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        /// <summary>
        /// Restores every row that took part in the last send, matched by MAC, and returns at once
        /// when nothing has been sent yet.
        /// </summary>
        private void btnRestoreMod_Click(object sender, EventArgs e)
        {
            try
            {
                if (Global.data.searchCollect.sendBakList.Count <= 0)
                {
                    return;
                }
                bool anyChange = false;
                SearchInfo src;
                SearchInfo bakInfo;
                foreach (ListViewItem lvItem in this.lstRecord.Items)
                {
                    src = (SearchInfo)lvItem.Tag;
                    bakInfo = Global.data.searchCollect.findFromBakList(src.strTerMac);
                    if (bakInfo != null)
                    {
                        src.copy(bakInfo);
                        src.updateToListview();
                        anyChange = true;
                    }
                }
                if (anyChange)
                {
                    MessageBox.Show("恢复完毕");
                }
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        private void lstRecord_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            try
            {
                // Selecting a row when it is checked makes the single-row commands act on the row
                // checked last.
                e.Item.Selected = true;
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }


        #region message procedure
         public void initMessage()
        {
            try
            {
                // Only RECV_MESSAGE is mapped, so DefWndProc passes every other message to the
                // default procedure.
                this.msger.addMap(RECV_MESSAGE, onRecvMessage);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }
        protected override void DefWndProc(ref System.Windows.Forms.Message msg)
        {
            try
            {
                // Messager sees every message first; only messages it reports as unhandled reach
                // the default procedure.
                if (!this.msger.wndProc(ref msg))
                    base.DefWndProc(ref msg);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }
        private void onRecvMessage(object sender, ref System.Windows.Forms.Message msg)
        {
            try
            {
                // Acts only on wParam 1, which sets the window state to Normal; every message of
                // this kind gets the same fixed result value.
                int wParam = msg.WParam.ToInt32();
                switch (wParam)
                {
                    case 1:
                        this.WindowState = FormWindowState.Normal;
                        break;
                    case 0:
                        break;
                    case 2:
                        break;
                    case 3:
                        break;
                }
                msg.Result = new IntPtr(0x64);
            }
            catch(Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        public void notifyTerminalToCenter(int centerWnd, SearchInfo searchInfo)
        {
            try
            {
                TerInfo ti = Global.data.db.userdb.terinfoCollect.find(searchInfo.strCode);
                byte zoneNum = 0;
                byte outputNum = 0;
                byte surpportLcd = 0;
                byte idNum = 0;
                byte terType = 0;
                // When the code has no product entry, the product fields are sent as zeros.
                if (ti != null)
                {
                    zoneNum = ti.zoneNum;
                    outputNum = ti.outputNum;
                    surpportLcd = ti.surpportLcd;
                    idNum = ti.idNum;
                    terType = ti.terType;
                }
                // Password and name are encoded as GB2312, and each is sent after a one-byte
                // length.
                byte[] bytePsw = System.Text.Encoding.GetEncoding("GB2312").GetBytes(searchInfo.strPsw);
                byte[] byteName = System.Text.Encoding.GetEncoding("GB2312").GetBytes(searchInfo.strTerName);
                // Layout: [0] commId, [1] terId, [2] zone count, [3] output count, [4] LCD flag,
                // [5..6] onlineTime with the high byte first, [7] idNum, [8] terType, [9] password
                // length, then the password, one name-length byte and the name. A 4-byte password
                // and a 6-byte name give 11 + 4 + 6 = 21 bytes, with the name length at index 14.
                byte[] data = new byte[1 + 1 + 1 + 1 + 1 + 2 + 1 + 1 + 1 + bytePsw.Length + 1 + byteName.Length];

                data[0] = searchInfo.commId;
                data[1] = searchInfo.terId;
                data[2] = zoneNum;
                data[3] = outputNum;
                data[4] = surpportLcd;
                // An onlineTime of 300 is sent as 0x01 followed by 0x2C.
                data[5] = (byte)(searchInfo.onlineTime >> 8);
                data[6] = (byte)searchInfo.onlineTime;
                data[7] = idNum;
                data[8] = terType;
                data[9] = (byte)bytePsw.Length;
                Buffer.BlockCopy(bytePsw, 0, data, 10, bytePsw.Length);
                int off = 10 + bytePsw.Length;
                data[off] = (byte)byteName.Length;
                Buffer.BlockCopy(byteName, 0, data, off + 1, byteName.Length);

                int ret = this.msger.sendBytes(centerWnd, TERMINAL_CONFIG_NOTIFY, data);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }
        /// <summary>
        /// nofity config tools, what ip dest network
        /// </summary>
        /// <param name="configWnd"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public int notifyTerminalToConfig(int configWnd, SearchInfo info)
        {
            try
            {
                byte[] bytePsw = System.Text.Encoding.ASCII.GetBytes(info.strPsw);
                byte[] data = new byte[2 + 2 + 2 + bytePsw.Length + 1];
                byte[] ipByte = Often.IP.ipToArray(info.strIp);
                data[0] = ipByte[0];
                data[1] = ipByte[1];
                data[2] = ipByte[2];
                data[3] = ipByte[3];
                data[4] = (byte)(info.terPort >> 8);
                data[5] = (byte)info.terPort;
                Buffer.BlockCopy(bytePsw, 0, data, 6, bytePsw.Length);
                data[data.Length - 1] = 0;
                int ret = this.msger.sendBytes(configWnd, 0, data);

                return ret;
            }
            catch(Exception ex)
            {
                Global.log.outputException(ex);
                return 0;
            }
        }
        
        #endregion
        /// <summary>
        /// read center window handle from hwnd.ini
        /// </summary>
        /// <returns></returns>
        public int getCenterWnd()
        {
            try
            {
                string iniFile = Application.StartupPath + "\\hwnd.ini";
                IniFile ini = new IniFile(iniFile);
                // A result of 0 means no center window is registered, and callers treat that as
                // the center not running.
                int hwnd = ini.readInt("HWND", "centerWnd", 0);
                return hwnd;
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
                return 0;
            }
        }
        /// <summary>
        /// Reads the configuration tool's handle from hwnd.ini, or 0 when it is absent. The search,
        /// send and launch paths take any positive value to mean that tool is open.
        /// </summary>
        public int getConfigWnd()
        {
            try
            {
                string iniFile = Application.StartupPath + "\\hwnd.ini";
                IniFile ini = new IniFile(iniFile);
                int hwnd = ini.readInt("HWND", "configWnd", 0);
                return hwnd;
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
                return 0;
            }
        }
        /// <summary>
        /// Reads the center port from hwnd.ini, falling back to 20001 both when the key is missing
        /// and on an exception.
        /// </summary>
        public int getCenterPort()
        {
            try
            {
                string iniFile = Application.StartupPath + "\\hwnd.ini";
                IniFile ini = new IniFile(iniFile);
                int port = ini.readInt("HWND", "centerPort", 20001);
                return port;
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
                return 20001;
            }
        }

        #region Windows Form Designer generated code
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order passed to lstRecord.Columns.AddRange fixes the column indices used in the code
        /// above: 3 is the IP, 4 the MAC, 6 the device number, and 8 to 14 the columns hidden in
        /// the conflict view.
        /// </summary>
        private void InitializeComponent()
        {
            PresentationControls.CheckBoxProperties checkBoxProperties1 = new PresentationControls.CheckBoxProperties();
            this.label1 = new System.Windows.Forms.Label();
            this.ckcomboxShow = new PresentationControls.CheckBoxComboBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnSendAll = new System.Windows.Forms.Button();
            this.lstRecord = new System.Windows.Forms.ListView();
            this.colCode = new System.Windows.Forms.ColumnHeader();
            this.colVersion = new System.Windows.Forms.ColumnHeader();
            this.colTerName = new System.Windows.Forms.ColumnHeader();
            this.colIp = new System.Windows.Forms.ColumnHeader();
            this.colMac = new System.Windows.Forms.ColumnHeader();
            this.colCommId = new System.Windows.Forms.ColumnHeader();
            this.colTerId = new System.Windows.Forms.ColumnHeader();
            this.colCenterIp = new System.Windows.Forms.ColumnHeader();
            this.colCenterUdp = new System.Windows.Forms.ColumnHeader();
            this.colOnlineTime = new System.Windows.Forms.ColumnHeader();
            this.colTerPort = new System.Windows.Forms.ColumnHeader();
            this.colGateWay = new System.Windows.Forms.ColumnHeader();
            this.colMask = new System.Windows.Forms.ColumnHeader();
            this.colDhcp = new System.Windows.Forms.ColumnHeader();
            this.colError = new System.Windows.Forms.ColumnHeader();
            this.label2 = new System.Windows.Forms.Label();
            this.etNum = new System.Windows.Forms.TextBox();
            this.rdShowAll = new System.Windows.Forms.RadioButton();
            this.rdShowError = new System.Windows.Forms.RadioButton();
            this.labelStatus = new System.Windows.Forms.Label();
            this.btnMenu = new System.Windows.Forms.Button();
            this.ckSelAll = new System.Windows.Forms.CheckBox();
            this.btnRestoreMod = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(237, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "显示选择";
            // 
            // ckcomboxShow
            // 
            checkBoxProperties1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ckcomboxShow.CheckBoxProperties = checkBoxProperties1;
            this.ckcomboxShow.DisplayMemberSingleItem = "";
            this.ckcomboxShow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ckcomboxShow.FormattingEnabled = true;
            this.ckcomboxShow.Location = new System.Drawing.Point(296, 14);
            this.ckcomboxShow.MaxDropDownItems = 32;
            this.ckcomboxShow.Name = "ckcomboxShow";
            this.ckcomboxShow.Size = new System.Drawing.Size(121, 20);
            this.ckcomboxShow.TabIndex = 1;
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(39, 12);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 0;
            this.btnSearch.Text = "搜索";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnSendAll
            // 
            this.btnSendAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSendAll.Location = new System.Drawing.Point(844, 573);
            this.btnSendAll.Name = "btnSendAll";
            this.btnSendAll.Size = new System.Drawing.Size(96, 23);
            this.btnSendAll.TabIndex = 5;
            this.btnSendAll.Text = "发送配置命令";
            this.btnSendAll.UseVisualStyleBackColor = true;
            this.btnSendAll.Click += new System.EventHandler(this.btnSendAll_Click);
            // 
            // lstRecord
            // 
            this.lstRecord.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstRecord.BackColor = System.Drawing.Color.White;
            this.lstRecord.CheckBoxes = true;
            this.lstRecord.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCode,
            this.colVersion,
            this.colTerName,
            this.colIp,
            this.colMac,
            this.colCommId,
            this.colTerId,
            this.colCenterIp,
            this.colCenterUdp,
            this.colOnlineTime,
            this.colTerPort,
            this.colGateWay,
            this.colMask,
            this.colDhcp,
            this.colError});
            this.lstRecord.FullRowSelect = true;
            this.lstRecord.GridLines = true;
            this.lstRecord.HideSelection = false;
            this.lstRecord.Location = new System.Drawing.Point(12, 41);
            this.lstRecord.MultiSelect = false;
            this.lstRecord.Name = "lstRecord";
            this.lstRecord.Size = new System.Drawing.Size(950, 515);
            this.lstRecord.TabIndex = 0;
            this.lstRecord.UseCompatibleStateImageBehavior = false;
            this.lstRecord.View = System.Windows.Forms.View.Details;
            this.lstRecord.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstRecord_ItemChecked);
            this.lstRecord.DoubleClick += new System.EventHandler(this.lstRecord_DoubleClick);
            this.lstRecord.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstRecord_MouseClick);
            // 
            // colCode
            // 
            this.colCode.Text = "代号";
            this.colCode.Width = 50;
            // 
            // colVersion
            // 
            this.colVersion.Text = "版本号";
            // 
            // colTerName
            // 
            this.colTerName.Text = "设备名称";
            this.colTerName.Width = 120;
            // 
            // colIp
            // 
            this.colIp.Text = "ip地址";
            this.colIp.Width = 100;
            // 
            // colMac
            // 
            this.colMac.Text = "Mac地址";
            this.colMac.Width = 100;
            // 
            // colCommId
            // 
            this.colCommId.Text = "通讯机号";
            this.colCommId.Width = 70;
            // 
            // colTerId
            // 
            this.colTerId.Text = "设备编号";
            this.colTerId.Width = 70;
            // 
            // colCenterIp
            // 
            this.colCenterIp.Text = "中心1IP";
            this.colCenterIp.Width = 100;
            // 
            // colCenterUdp
            // 
            this.colCenterUdp.Text = "中心1UDP";
            this.colCenterUdp.Width = 65;
            // 
            // colOnlineTime
            // 
            this.colOnlineTime.Text = "在线时间";
            this.colOnlineTime.Width = 80;
            // 
            // colTerPort
            // 
            this.colTerPort.Text = "源端口";
            // 
            // colGateWay
            // 
            this.colGateWay.Text = "网关";
            this.colGateWay.Width = 100;
            // 
            // colMask
            // 
            this.colMask.Text = "掩码";
            this.colMask.Width = 100;
            // 
            // colDhcp
            // 
            this.colDhcp.Text = "DHCP";
            // 
            // colError
            // 
            this.colError.Text = "错误信息";
            this.colError.Width = 150;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(127, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 15;
            this.label2.Text = "数量";
            // 
            // etNum
            // 
            this.etNum.ForeColor = System.Drawing.Color.Red;
            this.etNum.Location = new System.Drawing.Point(162, 13);
            this.etNum.Name = "etNum";
            this.etNum.ReadOnly = true;
            this.etNum.Size = new System.Drawing.Size(35, 21);
            this.etNum.TabIndex = 16;
            this.etNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // rdShowAll
            // 
            this.rdShowAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rdShowAll.AutoSize = true;
            this.rdShowAll.Location = new System.Drawing.Point(654, 13);
            this.rdShowAll.Name = "rdShowAll";
            this.rdShowAll.Size = new System.Drawing.Size(71, 16);
            this.rdShowAll.TabIndex = 2;
            this.rdShowAll.TabStop = true;
            this.rdShowAll.Text = "显示所有";
            this.rdShowAll.UseVisualStyleBackColor = true;
            this.rdShowAll.CheckedChanged += new System.EventHandler(this.rdShow_CheckedChanged);
            // 
            // rdShowError
            // 
            this.rdShowError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rdShowError.AutoSize = true;
            this.rdShowError.Location = new System.Drawing.Point(731, 13);
            this.rdShowError.Name = "rdShowError";
            this.rdShowError.Size = new System.Drawing.Size(95, 16);
            this.rdShowError.TabIndex = 3;
            this.rdShowError.TabStop = true;
            this.rdShowError.Text = "只显示冲突项";
            this.rdShowError.UseVisualStyleBackColor = true;
            this.rdShowError.CheckedChanged += new System.EventHandler(this.rdShow_CheckedChanged);
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelStatus.ForeColor = System.Drawing.Color.Red;
            this.labelStatus.Location = new System.Drawing.Point(451, 9);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(172, 25);
            this.labelStatus.TabIndex = 23;
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnMenu
            // 
            this.btnMenu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMenu.Location = new System.Drawing.Point(865, 10);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(75, 23);
            this.btnMenu.TabIndex = 4;
            this.btnMenu.Text = "更多操作";
            this.btnMenu.UseVisualStyleBackColor = true;
            this.btnMenu.Click += new System.EventHandler(this.btnMenu_Click);
            // 
            // ckSelAll
            // 
            this.ckSelAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ckSelAll.AutoSize = true;
            this.ckSelAll.Location = new System.Drawing.Point(778, 577);
            this.ckSelAll.Name = "ckSelAll";
            this.ckSelAll.Size = new System.Drawing.Size(48, 16);
            this.ckSelAll.TabIndex = 6;
            this.ckSelAll.Text = "全选";
            this.ckSelAll.UseVisualStyleBackColor = true;
            this.ckSelAll.CheckedChanged += new System.EventHandler(this.ckSelAll_CheckedChanged);
            // 
            // btnRestoreMod
            // 
            this.btnRestoreMod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRestoreMod.Location = new System.Drawing.Point(594, 573);
            this.btnRestoreMod.Name = "btnRestoreMod";
            this.btnRestoreMod.Size = new System.Drawing.Size(96, 23);
            this.btnRestoreMod.TabIndex = 7;
            this.btnRestoreMod.Text = "恢复上次修改";
            this.btnRestoreMod.UseVisualStyleBackColor = true;
            this.btnRestoreMod.Click += new System.EventHandler(this.btnRestoreMod_Click);
            // 
            // MainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(974, 608);
            this.Controls.Add(this.btnRestoreMod);
            this.Controls.Add(this.ckSelAll);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.btnSendAll);
            this.Controls.Add(this.rdShowError);
            this.Controls.Add(this.rdShowAll);
            this.Controls.Add(this.etNum);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ckcomboxShow);
            this.Controls.Add(this.lstRecord);
            this.Name = "MainFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "搜索工具";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainFrm_FormClosing);
            this.Load += new System.EventHandler(this.MainFrm_Load);
            this.Shown += new System.EventHandler(this.MainFrm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ListView lstRecord;
        private System.Windows.Forms.ColumnHeader colTerName;
        private System.Windows.Forms.ColumnHeader colCode;
        private System.Windows.Forms.ColumnHeader colVersion;
        private System.Windows.Forms.ColumnHeader colIp;
        private System.Windows.Forms.ColumnHeader colMac;
        private System.Windows.Forms.ColumnHeader colCommId;
        private System.Windows.Forms.ColumnHeader colTerId;
        private System.Windows.Forms.ColumnHeader colCenterIp;
        private System.Windows.Forms.ColumnHeader colCenterUdp;
        private System.Windows.Forms.ColumnHeader colOnlineTime;
        private System.Windows.Forms.ColumnHeader colGateWay;
        private PresentationControls.CheckBoxComboBox ckcomboxShow;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnSendAll;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox etNum;
        private System.Windows.Forms.ColumnHeader colMask;
        private System.Windows.Forms.ColumnHeader colDhcp;
        private System.Windows.Forms.ColumnHeader colTerPort;
        private System.Windows.Forms.ColumnHeader colError;
        private System.Windows.Forms.RadioButton rdShowAll;
        private System.Windows.Forms.RadioButton rdShowError;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Button btnMenu;
        private System.Windows.Forms.CheckBox ckSelAll;
        private System.Windows.Forms.Button btnRestoreMod;
        #endregion
    }
}
