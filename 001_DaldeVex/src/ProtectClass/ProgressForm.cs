/*
 * A small fixed dialog with one centered label whose text is read and set through Tip. When the
 * form is first shown, it calls tipEvent, if set, with the ProgressTip given to the constructor,
 * so the work starts only once the dialog is on screen. ControlBox is off, so the dialog has no
 * close button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DaldeVex;

namespace DaldeVex.ProtectClass
{
    // 进度类
    class ProgressForm : System.Windows.Forms.Form
    {
        public string Tip
        {
            get {  return labelTip.Text; }
            set { labelTip.Text = value; }
        }

        public ProgressForm(ProgressTip tip)
        {
            InitializeComponent();
            tipEvent = null;
            this.tip = tip;
        }

        private void ProgressForm_Shown(object sender, EventArgs e)
        {
            if (tipEvent != null)
            {
                tipEvent(tip);
            }
        }

        #region Windows 窗体设计器生成的代码

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelTip = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTip
            // 
            this.labelTip.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelTip.Location = new System.Drawing.Point(12, 26);
            this.labelTip.Name = "labelTip";
            this.labelTip.Size = new System.Drawing.Size(260, 40);
            this.labelTip.TabIndex = 0;
            this.labelTip.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 105);
            this.ControlBox = false;
            this.Controls.Add(this.labelTip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "ProgressForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "进度";
            this.Shown += new System.EventHandler(this.ProgressForm_Shown);
            this.ResumeLayout(false);

        }
        #endregion


        public ProgressEvent tipEvent;

        private ProgressTip tip;
        #region 内部控件
        private System.Windows.Forms.Label labelTip;
        private System.ComponentModel.IContainer components = null;
        #endregion



 
    }




}
