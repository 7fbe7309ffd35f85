using System;
using System.Windows.Forms;
using DaldeVex;
using SearchTool.Database;
using SearchTool.Library;

namespace SearchTool
{
    /// <summary>
    /// What the whole program shares: the log, and in data the main window, the links to the
    /// terminals and to the scan server, the database, the search results, the tool settings and
    /// the packet pool.
    /// </summary>
    class Global
    {
        public static Log log;
        public static Global data;

        public MainFrm mainFrm;
        public AjbCommand ajb;
        public BelvanoCommand belvano;
        public DbManage db;
        public SearchInfoCollect searchCollect;
        /// <summary>
        /// config.ini: a section per code+version names the tools and files of that terminal.
        /// </summary>
        public IniOpt iniOpt;
        public PacketManage packetManage;

        public Global()
        {
            mainFrm = null;
            ajb = new AjbCommand();
            belvano = new BelvanoCommand();
            db = new DbManage();
            searchCollect = new SearchInfoCollect();
            iniOpt = new IniOpt(Application.StartupPath + "\\config.ini", "config");
            packetManage = new PacketManage();
        }

        /// <summary>
        /// Opens the database and the search port; a port held by another program is taken at the
        /// next search.
        /// </summary>
        public void start()
        {
            try
            {
                db.open();
                ajb.start();
            }
            catch (Exception e)
            {
                log.outputException(e);
            }
        }

        public void close()
        {
            try
            {
                ajb.mutual.close();
                belvano.mutual.close();
                db.close();
            }
            catch (Exception e)
            {
                log.outputException(e);
            }
        }
    }
}
