namespace SearchTool
{
    partial class ScanFrm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lstScanInfo = new System.Windows.Forms.ListView();
            this.colOrder = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colTerId = new System.Windows.Forms.ColumnHeader();
            this.colMac = new System.Windows.Forms.ColumnHeader();
            this.btnLoadFile = new System.Windows.Forms.Button();
            this.btnDownLoad = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.etName = new System.Windows.Forms.TextBox();
            this.etTerId = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.etMac = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnMod = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnClean = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstScanInfo
            // 
            this.lstScanInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colOrder,
            this.colName,
            this.colTerId,
            this.colMac});
            this.lstScanInfo.FullRowSelect = true;
            this.lstScanInfo.GridLines = true;
            this.lstScanInfo.HideSelection = false;
            this.lstScanInfo.Location = new System.Drawing.Point(12, 12);
            this.lstScanInfo.MultiSelect = false;
            this.lstScanInfo.Name = "lstScanInfo";
            this.lstScanInfo.Size = new System.Drawing.Size(393, 487);
            this.lstScanInfo.TabIndex = 0;
            this.lstScanInfo.UseCompatibleStateImageBehavior = false;
            this.lstScanInfo.View = System.Windows.Forms.View.Details;
            this.lstScanInfo.SelectedIndexChanged += new System.EventHandler(this.lstScanInfo_SelectedIndexChanged);
            // 
            // colOrder
            // 
            this.colOrder.Text = "序号";
            // 
            // colName
            // 
            this.colName.Text = "设备名称";
            this.colName.Width = 120;
            // 
            // colTerId
            // 
            this.colTerId.Text = "设备编号";
            this.colTerId.Width = 80;
            // 
            // colMac
            // 
            this.colMac.Text = "MAC地址";
            this.colMac.Width = 100;
            // 
            // btnLoadFile
            // 
            this.btnLoadFile.Location = new System.Drawing.Point(501, 64);
            this.btnLoadFile.Name = "btnLoadFile";
            this.btnLoadFile.Size = new System.Drawing.Size(92, 23);
            this.btnLoadFile.TabIndex = 1;
            this.btnLoadFile.Text = "导入扫描文件";
            this.btnLoadFile.UseVisualStyleBackColor = true;
            this.btnLoadFile.Click += new System.EventHandler(this.btnLoadFile_Click);
            // 
            // btnDownLoad
            // 
            this.btnDownLoad.Location = new System.Drawing.Point(501, 108);
            this.btnDownLoad.Name = "btnDownLoad";
            this.btnDownLoad.Size = new System.Drawing.Size(92, 23);
            this.btnDownLoad.TabIndex = 2;
            this.btnDownLoad.Text = "从服务器下载";
            this.btnDownLoad.UseVisualStyleBackColor = true;
            this.btnDownLoad.Click += new System.EventHandler(this.btnDownLoad_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(445, 319);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "设备名称";
            // 
            // etName
            // 
            this.etName.Location = new System.Drawing.Point(504, 316);
            this.etName.MaxLength = 32;
            this.etName.Name = "etName";
            this.etName.Size = new System.Drawing.Size(100, 21);
            this.etName.TabIndex = 4;
            // 
            // etTerId
            // 
            this.etTerId.Location = new System.Drawing.Point(504, 351);
            this.etTerId.MaxLength = 3;
            this.etTerId.Name = "etTerId";
            this.etTerId.Size = new System.Drawing.Size(100, 21);
            this.etTerId.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(445, 354);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 5;
            this.label2.Text = "设备编号";
            // 
            // etMac
            // 
            this.etMac.Location = new System.Drawing.Point(504, 384);
            this.etMac.MaxLength = 12;
            this.etMac.Name = "etMac";
            this.etMac.Size = new System.Drawing.Size(100, 21);
            this.etMac.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(451, 387);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "MAC地址";
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(501, 436);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(50, 23);
            this.btnAdd.TabIndex = 9;
            this.btnAdd.Text = "添加";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnMod
            // 
            this.btnMod.Location = new System.Drawing.Point(557, 436);
            this.btnMod.Name = "btnMod";
            this.btnMod.Size = new System.Drawing.Size(50, 23);
            this.btnMod.TabIndex = 10;
            this.btnMod.Text = "修改";
            this.btnMod.UseVisualStyleBackColor = true;
            this.btnMod.Click += new System.EventHandler(this.btnMod_Click);
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(622, 436);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(50, 23);
            this.btnDel.TabIndex = 11;
            this.btnDel.Text = "删除";
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnClean
            // 
            this.btnClean.Location = new System.Drawing.Point(501, 156);
            this.btnClean.Name = "btnClean";
            this.btnClean.Size = new System.Drawing.Size(92, 23);
            this.btnClean.TabIndex = 12;
            this.btnClean.Text = "清除扫描数据";
            this.btnClean.UseVisualStyleBackColor = true;
            this.btnClean.Click += new System.EventHandler(this.btnClean_Click);
            // 
            // ScanFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 511);
            this.Controls.Add(this.btnClean);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnMod);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.etMac);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.etTerId);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.etName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnDownLoad);
            this.Controls.Add(this.btnLoadFile);
            this.Controls.Add(this.lstScanInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScanFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "扫描信息管理";
            this.Load += new System.EventHandler(this.ScanFrm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListView lstScanInfo;
        private System.Windows.Forms.ColumnHeader colOrder;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colTerId;
        private System.Windows.Forms.ColumnHeader colMac;
        private System.Windows.Forms.Button btnLoadFile;
        private System.Windows.Forms.Button btnDownLoad;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox etName;
        private System.Windows.Forms.TextBox etTerId;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox etMac;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnMod;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Button btnClean;
    }
}
