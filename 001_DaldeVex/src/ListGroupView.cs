/*
 * One group shown by ListGroupPanel: a header panel with a +/- toggle label, a name label and a
 * painted gradient line, above a ListView of items. Clicking the toggle hides or shows the list.
 * It then tells the owning panel, set by ListGroupPanel.addGroup, to move later groups by
 * expandHeight, which ListGroupPanel.shown() fills in. Mouse-wheel turns over the list scroll the
 * owning panel instead of the list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DaldeVex
{
    public class ListGroupView
    {
        //
        // 成员变量
        //
        public bool isExpand;
        /// <summary>
        /// Stays 0 until ListGroupPanel.shown() sets it to the list's laid-out height.
        /// </summary>
        public int expandHeight;
        public Panel headerPanel;
        public ListView lstContent;
        /// <summary>
        /// Slot for caller data; nothing here reads it.
        /// </summary>
        public object Tag;
        public ListGroupPanel parentPanel;

        public Label labelCollapse;
        public Label labelGrmName;

        //
        // 成员属性
        //
        public String GroupName
        {
            get
            {
                return labelGrmName.Text;
            }
            set
            {
                labelGrmName.Text = value;
            }

        }
        //
        // 成员函数
        //

        // 构造函数
        public ListGroupView()
        {
            try
            {
                isExpand = true;
                expandHeight = 0;
                this.lstContent = new ListView();
                this.Tag = null;

                this.parentPanel = null;

                this.headerPanel = new Panel();
                // ListGroupPanel.shown() replaces the width. The 54-pixel height is kept and adds
                // to the stacked layout.
                this.headerPanel.Width = 245;
                this.headerPanel.Height = 54;

                this.labelCollapse = new Label();
                this.headerPanel.Controls.Add(this.labelCollapse);
                this.labelCollapse.AutoSize = false;
                this.labelCollapse.Left = 10;
                this.labelCollapse.Top = 10;
                this.labelCollapse.Width = 24;
                this.labelCollapse.Height = 24;
                this.labelCollapse.ForeColor = System.Drawing.Color.Green;

                this.labelCollapse.Font = new System.Drawing.Font("宋体", 15, System.Drawing.FontStyle.Bold);
                this.labelCollapse.Text = "-";
                this.labelCollapse.TextAlign = ContentAlignment.MiddleCenter;
                this.labelCollapse.Click += new EventHandler(collapseLabel_Click);
                
                // Darkens the label's current back color by 10 per channel. The byte cast wraps
                // any channel below 10.
                byte r = (byte)(this.labelCollapse.BackColor.R - 10);
                byte g = (byte)(this.labelCollapse.BackColor.G - 10);
                byte b = (byte)(this.labelCollapse.BackColor.B - 10);
                Color clr = Color.FromArgb(r, g, b);
                this.labelCollapse.BackColor = clr;  

                this.labelGrmName = new Label();
                this.labelGrmName.Text = "";
                this.headerPanel.Controls.Add(this.labelGrmName);
                this.labelGrmName.AutoSize = true;
                this.labelGrmName.Left = 40;
                this.labelGrmName.Top = 15;
                // Default group name until the caller sets GroupName.
                this.labelGrmName.Text = "组名称";
                
                this.headerPanel.Paint += new PaintEventHandler(headerPanel_Paint);

                this.lstContent.MouseWheel += new MouseEventHandler(lstview_MouseWheel);
            }
            catch (System.Exception Exp)
            {
                Often.trace(Exp);
            }
        }

        // 增加项目
        public void addItem(ListViewItem lvItem)
        {
            try
            {
                this.lstContent.Items.Add(lvItem);
            }
            catch (System.Exception Exp)
            {
                Often.trace(Exp);
            }
        }

        public void expand()
        {
            try
            {
                if (this.isExpand)
                {
                    return;
                }

                // Restores the height recorded by ListGroupPanel.shown(); items added after that
                // call are not counted.
                this.lstContent.Height = this.expandHeight;                
                this.lstContent.Visible = true;
                this.isExpand = true;

                this.labelCollapse.Text = "-";

                // parentPanel must be set. Without it, this call throws after the state above has
                // already changed, and the exception is only traced.
                this.parentPanel.adjustForExpand(this);
            }
            catch (System.Exception Exp)
            {
                Often.trace(Exp);
            }
        }

        public void collapse()
        {
            try
            {
                if (!this.isExpand)
                {
                    return;
                }

                // The list is hidden, but later groups still move by the full expandHeight, so the
                // next header sits right under this one.
                this.lstContent.Height = 5;
                this.lstContent.Visible = false;
                this.isExpand = false;

                this.labelCollapse.Text = "+";

                this.parentPanel.adjustForCollapsed(this);
            }
            catch (System.Exception Exp)
            {
                Often.trace(Exp);
            }
        }

        private void collapseLabel_Click(object sender, EventArgs e)
        {
            if (this.isExpand)
            {
                collapse();
            }
            else
            {
                expand();
            }
        }

        private void headerPanel_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // A 2-pixel band 35 pixels down and 400 pixels wide whatever the panel's width,
                // fading from blue to the panel's back color.
                Rectangle rect = new Rectangle(0, 35, 400, 2);

                LinearGradientBrush brush = new LinearGradientBrush(rect,
                    Color.Blue, headerPanel.BackColor, LinearGradientMode.Horizontal);

                e.Graphics.FillRectangle(brush, rect);

                brush.Dispose();
            }
            catch (System.Exception Exp)
            {
                Often.trace(Exp);
            }            
        }


        private void lstview_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                ListView lstview = (ListView)sender;

                // The content lists are not scrollable themselves, so wheel input over them is
                // turned into scrolling of the owning panel.
                VScrollProperties grpScroll = this.parentPanel.VerticalScroll;

                if (!grpScroll.Visible)
                {
                    return;
                }

                // A fixed 15-pixel step per wheel event, whatever the size of Delta.
                int y = 15;
                int nValue = grpScroll.Value;

                int delaValue = e.Delta;
                // A negative Delta scrolls down; zero or positive scrolls up. For example, Value
                // 100 with Delta -120 gives 115, capped at Maximum.
                if (delaValue < 0)
                {
                    nValue += y;
                    if (nValue > grpScroll.Maximum)
                    {
                        nValue = grpScroll.Maximum;
                    }

                    if (nValue > grpScroll.Value)
                    {
                        grpScroll.Value = nValue;
                    }
                }
                else
                {
                    nValue -= y;
                    if (nValue < grpScroll.Minimum)
                    {
                        nValue = grpScroll.Minimum;
                    }

                    if (nValue < grpScroll.Value)
                    {
                        grpScroll.Value = nValue;
                    }
                }

                // Applies the target if it still differs after the branches above, so the scroll
                // always ends at nValue.
                if (grpScroll.Value != nValue)
                {
                    grpScroll.Value = nValue;
                }
            }
            catch (System.Exception Exp)
            {
                Often.trace(Exp);
            }
        }
    }
}
