// Stand-in for the third-party control PresentationControls.CheckBoxComboBox and its
// CheckBoxProperties, which no package registry serves. Only the members that SearchTool's MainFrm
// uses are here, written from MainFrm's calls: a combo box whose drop-down shows a check box for
// each entry of Items; checking or unchecking one raises CheckBoxCheckedChanged. CheckBoxItems[0]
// is the combo's own entry, so the check box of Items[i] is CheckBoxItems[i + 1].
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PresentationControls
{
    public class CheckBoxProperties
    {
        public Color ForeColor { get; set; }
    }

    public class CheckBoxComboBox : ComboBox
    {
        private List<CheckBox> checkBoxItems;
        private ToolStripDropDown dropDown;
        private Panel boxPanel;

        public event EventHandler CheckBoxCheckedChanged;

        public CheckBoxProperties CheckBoxProperties { get; set; }

        public string DisplayMemberSingleItem { get; set; }

        public CheckBoxComboBox()
        {
            CheckBoxProperties = new CheckBoxProperties();
            checkBoxItems = new List<CheckBox>();
            checkBoxItems.Add(new CheckBox());
            boxPanel = new Panel();
            boxPanel.BackColor = SystemColors.Window;
            dropDown = new ToolStripDropDown();
            dropDown.Items.Add(new ToolStripControlHost(boxPanel));
        }

        /// <summary>
        /// The check boxes, one more than Items, made for entries added to Items since the last call.
        /// </summary>
        public List<CheckBox> CheckBoxItems
        {
            get
            {
                while (checkBoxItems.Count <= Items.Count)
                {
                    CheckBox box = new CheckBox();
                    box.Text = Items[checkBoxItems.Count - 1].ToString();
                    box.ForeColor = CheckBoxProperties.ForeColor;
                    box.SetBounds(4, (checkBoxItems.Count - 1) * 20 + 2, 150, 20);
                    box.CheckedChanged += new EventHandler(checkBox_CheckedChanged);
                    checkBoxItems.Add(box);
                    boxPanel.Controls.Add(box);
                }
                return checkBoxItems;
            }
        }

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (CheckBoxCheckedChanged != null)
            {
                CheckBoxCheckedChanged(sender, e);
            }
        }

        /// <summary>
        /// The check boxes drop down in place of the plain list.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            BeginInvoke(new MethodInvoker(delegate
            {
                DroppedDown = false;
                boxPanel.Size = new Size(Math.Max(Width, 160), (CheckBoxItems.Count - 1) * 20 + 4);
                dropDown.Show(this, 0, Height);
            }));
        }
    }
}
