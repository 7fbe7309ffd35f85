namespace SimulateDisplay
{
    partial class MainFrm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.panelTop = new System.Windows.Forms.Panel();
            this.rdMove = new System.Windows.Forms.RadioButton();
            this.rdStreachH = new System.Windows.Forms.RadioButton();
            this.rdStreachV = new System.Windows.Forms.RadioButton();
            this.panelMap = new System.Windows.Forms.Panel();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.rdMove);
            this.panelTop.Controls.Add(this.rdStreachH);
            this.panelTop.Controls.Add(this.rdStreachV);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(884, 32);
            this.panelTop.TabIndex = 0;
            // 
            // rdMove
            // 
            this.rdMove.AutoSize = true;
            this.rdMove.Checked = true;
            this.rdMove.Location = new System.Drawing.Point(12, 8);
            this.rdMove.Name = "rdMove";
            this.rdMove.Size = new System.Drawing.Size(71, 16);
            this.rdMove.TabIndex = 0;
            this.rdMove.TabStop = true;
            this.rdMove.Text = "滚轮平移";
            this.rdMove.UseVisualStyleBackColor = true;
            this.rdMove.CheckedChanged += new System.EventHandler(this.rdWheel_CheckedChanged);
            // 
            // rdStreachH
            // 
            this.rdStreachH.AutoSize = true;
            this.rdStreachH.Location = new System.Drawing.Point(112, 8);
            this.rdStreachH.Name = "rdStreachH";
            this.rdStreachH.Size = new System.Drawing.Size(95, 16);
            this.rdStreachH.TabIndex = 1;
            this.rdStreachH.Text = "滚轮水平缩放";
            this.rdStreachH.UseVisualStyleBackColor = true;
            this.rdStreachH.CheckedChanged += new System.EventHandler(this.rdWheel_CheckedChanged);
            // 
            // rdStreachV
            // 
            this.rdStreachV.AutoSize = true;
            this.rdStreachV.Location = new System.Drawing.Point(236, 8);
            this.rdStreachV.Name = "rdStreachV";
            this.rdStreachV.Size = new System.Drawing.Size(95, 16);
            this.rdStreachV.TabIndex = 2;
            this.rdStreachV.Text = "滚轮垂直缩放";
            this.rdStreachV.UseVisualStyleBackColor = true;
            this.rdStreachV.CheckedChanged += new System.EventHandler(this.rdWheel_CheckedChanged);
            // 
            // panelMap
            // 
            this.panelMap.BackColor = System.Drawing.Color.White;
            this.panelMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMap.Location = new System.Drawing.Point(0, 32);
            this.panelMap.Name = "panelMap";
            this.panelMap.Size = new System.Drawing.Size(884, 529);
            this.panelMap.TabIndex = 1;
            // 
            // MainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 561);
            this.Controls.Add(this.panelMap);
            this.Controls.Add(this.panelTop);
            this.Name = "MainFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "数据模拟显示";
            this.Load += new System.EventHandler(this.MainFrm_Load);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.RadioButton rdMove;
        private System.Windows.Forms.RadioButton rdStreachH;
        private System.Windows.Forms.RadioButton rdStreachV;
        private System.Windows.Forms.Panel panelMap;
    }
}
