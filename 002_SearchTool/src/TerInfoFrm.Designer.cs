namespace SearchTool
{
    partial class TerInfoFrm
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
            this.lstTerInfo = new System.Windows.Forms.ListView();
            this.colCode = new System.Windows.Forms.ColumnHeader();
            this.colIdNum = new System.Windows.Forms.ColumnHeader();
            this.colZoneNum = new System.Windows.Forms.ColumnHeader();
            this.colOutputNum = new System.Windows.Forms.ColumnHeader();
            this.colLcd = new System.Windows.Forms.ColumnHeader();
            this.colTerType = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.etCode = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.etIdNum = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.etZoneNum = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.etOutputNum = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.etTerType = new System.Windows.Forms.TextBox();
            this.ckLcd = new System.Windows.Forms.CheckBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnMod = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstTerInfo
            // 
            this.lstTerInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCode,
            this.colIdNum,
            this.colZoneNum,
            this.colOutputNum,
            this.colLcd,
            this.colTerType});
            this.lstTerInfo.Location = new System.Drawing.Point(12, 12);
            this.lstTerInfo.FullRowSelect = true;
            this.lstTerInfo.GridLines = true;
            this.lstTerInfo.HideSelection = false;
            this.lstTerInfo.MultiSelect = false;
            this.lstTerInfo.Name = "lstTerInfo";
            this.lstTerInfo.Size = new System.Drawing.Size(420, 380);
            this.lstTerInfo.TabIndex = 0;
            this.lstTerInfo.UseCompatibleStateImageBehavior = false;
            this.lstTerInfo.View = System.Windows.Forms.View.Details;
            this.lstTerInfo.SelectedIndexChanged += new System.EventHandler(this.lstTerInfo_SelectedIndexChanged);
            // 
            // colCode
            // 
            this.colCode.Text = "代号";
            this.colCode.Width = 60;
            // 
            // colIdNum
            // 
            this.colIdNum.Text = "编号数量";
            this.colIdNum.Width = 70;
            // 
            // colZoneNum
            // 
            this.colZoneNum.Text = "防区数量";
            this.colZoneNum.Width = 70;
            // 
            // colOutputNum
            // 
            this.colOutputNum.Text = "输出数量";
            this.colOutputNum.Width = 70;
            // 
            // colLcd
            // 
            this.colLcd.Text = "支持LCD";
            this.colLcd.Width = 60;
            // 
            // colTerType
            // 
            this.colTerType.Text = "设备类型";
            this.colTerType.Width = 70;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(450, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "代号";
            // 
            // etCode
            // 
            this.etCode.Location = new System.Drawing.Point(510, 30);
            this.etCode.MaxLength = 8;
            this.etCode.Name = "etCode";
            this.etCode.Size = new System.Drawing.Size(100, 21);
            this.etCode.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(450, 68);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "编号数量";
            // 
            // etIdNum
            // 
            this.etIdNum.Location = new System.Drawing.Point(510, 65);
            this.etIdNum.MaxLength = 3;
            this.etIdNum.Name = "etIdNum";
            this.etIdNum.Size = new System.Drawing.Size(100, 21);
            this.etIdNum.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(450, 103);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "防区数量";
            // 
            // etZoneNum
            // 
            this.etZoneNum.Location = new System.Drawing.Point(510, 100);
            this.etZoneNum.MaxLength = 3;
            this.etZoneNum.Name = "etZoneNum";
            this.etZoneNum.Size = new System.Drawing.Size(100, 21);
            this.etZoneNum.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(450, 138);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "输出数量";
            // 
            // etOutputNum
            // 
            this.etOutputNum.Location = new System.Drawing.Point(510, 135);
            this.etOutputNum.MaxLength = 3;
            this.etOutputNum.Name = "etOutputNum";
            this.etOutputNum.Size = new System.Drawing.Size(100, 21);
            this.etOutputNum.TabIndex = 8;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(450, 173);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = "设备类型";
            // 
            // etTerType
            // 
            this.etTerType.Location = new System.Drawing.Point(510, 170);
            this.etTerType.MaxLength = 3;
            this.etTerType.Name = "etTerType";
            this.etTerType.Size = new System.Drawing.Size(100, 21);
            this.etTerType.TabIndex = 10;
            // 
            // ckLcd
            // 
            this.ckLcd.AutoSize = true;
            this.ckLcd.Location = new System.Drawing.Point(510, 205);
            this.ckLcd.Name = "ckLcd";
            this.ckLcd.Size = new System.Drawing.Size(66, 16);
            this.ckLcd.TabIndex = 11;
            this.ckLcd.Text = "支持LCD";
            this.ckLcd.UseVisualStyleBackColor = true;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(450, 245);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(50, 23);
            this.btnAdd.TabIndex = 12;
            this.btnAdd.Text = "添加";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnMod
            // 
            this.btnMod.Location = new System.Drawing.Point(506, 245);
            this.btnMod.Name = "btnMod";
            this.btnMod.Size = new System.Drawing.Size(50, 23);
            this.btnMod.TabIndex = 13;
            this.btnMod.Text = "修改";
            this.btnMod.UseVisualStyleBackColor = true;
            this.btnMod.Click += new System.EventHandler(this.btnMod_Click);
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(562, 245);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(50, 23);
            this.btnDel.TabIndex = 14;
            this.btnDel.Text = "删除";
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // TerInfoFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(634, 404);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnMod);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.ckLcd);
            this.Controls.Add(this.etTerType);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.etOutputNum);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.etZoneNum);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.etIdNum);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.etCode);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lstTerInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TerInfoFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "产品信息配置";
            this.Load += new System.EventHandler(this.TerInfoFrm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListView lstTerInfo;
        private System.Windows.Forms.ColumnHeader colCode;
        private System.Windows.Forms.ColumnHeader colIdNum;
        private System.Windows.Forms.ColumnHeader colZoneNum;
        private System.Windows.Forms.ColumnHeader colOutputNum;
        private System.Windows.Forms.ColumnHeader colLcd;
        private System.Windows.Forms.ColumnHeader colTerType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox etCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox etIdNum;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox etZoneNum;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox etOutputNum;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox etTerType;
        private System.Windows.Forms.CheckBox ckLcd;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnMod;
        private System.Windows.Forms.Button btnDel;
    }
}
