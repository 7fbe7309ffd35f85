/*
 * Hosts the plot. On Load it builds a Series, gives it a reference to this form, loads its data
 * and binds it to the map panel. The three radio buttons choose what the mouse wheel does, which
 * is stored in series.wheelType as 0, 1 or 2. checkedChangedForWheel steps through the buttons in
 * a fixed order.
 */
using System;
using System.Windows.Forms;
using SimulateDisplay.Simulate;

namespace SimulateDisplay
{
    /// <summary>
    /// 主窗口: the drawing panel and the choice of what the mouse wheel does.
    /// </summary>
    public partial class MainFrm : Form
    {
        /// <summary>
        /// Null until Load creates it; rdWheel_CheckedChanged returns early while it is null.
        /// </summary>
        public Series series;

        public MainFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The panel has its size here, which bindPanel needs for the plot.
        /// </summary>
        private void MainFrm_Load(object sender, EventArgs e)
        {
            try
            {
                series = new Series();
                series.mainFrm = this;
                series.loadData();
                series.bindPanel(panelMap);
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        /// <summary>
        /// 右键切换滚轮功能: 平移, 水平缩放, 垂直缩放, then 平移 again.
        /// </summary>
        public void checkedChangedForWheel()
        {
            try
            {
                // Checking the next button unchecks the current one in the same panel, and the
                // CheckedChanged events that follow update wheelType.
                if (rdMove.Checked)
                {
                    rdStreachH.Checked = true;
                }
                else if (rdStreachH.Checked)
                {
                    rdStreachV.Checked = true;
                }
                else
                {
                    rdMove.Checked = true;
                }
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }

        private void rdWheel_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (series == null)
                {
                    return;
                }
                // Reads all three buttons rather than the sender, so both events raised by one
                // switch leave the same value: 0 pans, 1 zooms horizontally and 2 zooms
                // vertically.
                if (rdMove.Checked)
                {
                    series.wheelType = 0;
                }
                else if (rdStreachH.Checked)
                {
                    series.wheelType = 1;
                }
                else
                {
                    series.wheelType = 2;
                }
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }
    }
}
