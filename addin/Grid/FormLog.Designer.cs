namespace Log
{
    partial class FormLog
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

        private void InitializeComponent()
        {
            this.mainContainer = new System.Windows.Forms.UserControl();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonAlert = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItemLogAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLogError = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLogInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLogWarn = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonClear = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPause = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonMemoryOpt = new System.Windows.Forms.ToolStripButton();
            this.toolStripcomboboxLogEvent = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripButtonClose = new System.Windows.Forms.ToolStripButton();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.columnIcoPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnIcon = new Log.IconColumn();
            this.columnProvider = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mainContainer.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // mainContainer
            // 
            this.mainContainer.Controls.Add(this.dataGridView1);
            this.mainContainer.Controls.Add(this.toolStrip1);
            this.mainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainContainer.Name = "mainContainer";
            this.mainContainer.Size = new System.Drawing.Size(668, 341);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAlert,
            this.toolStripSplitButton1,
            this.toolStripButtonClear,
            this.toolStripButtonPause,
            this.toolStripButtonMemoryOpt,
            this.toolStripcomboboxLogEvent,
            this.toolStripButtonClose});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripButtonAlert
            // 
            this.toolStripButtonAlert.Name = "toolStripButtonAlert";
            this.toolStripButtonAlert.Click += new System.EventHandler(this.toolStripButtonAlert_Click);
            // 
            // toolStripSplitButton1
            // 
            this.toolStripSplitButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemLogAll,
            this.toolStripMenuItemLogError,
            this.toolStripMenuItemLogInfo,
            this.toolStripMenuItemLogWarn});
            this.toolStripSplitButton1.Name = "toolStripSplitButton1";
            // 
            // toolStripMenuItemLogAll
            // 
            this.toolStripMenuItemLogAll.Name = "toolStripMenuItemLogAll";
            this.toolStripMenuItemLogAll.Click += new System.EventHandler(this.toolStripMenuItemLogAll_Click);
            // 
            // toolStripMenuItemLogError
            // 
            this.toolStripMenuItemLogError.Name = "toolStripMenuItemLogError";
            this.toolStripMenuItemLogError.Click += new System.EventHandler(this.toolStripMenuItemLogError_Click);
            // 
            // toolStripMenuItemLogInfo
            // 
            this.toolStripMenuItemLogInfo.Name = "toolStripMenuItemLogInfo";
            // 
            // toolStripMenuItemLogWarn
            // 
            this.toolStripMenuItemLogWarn.Name = "toolStripMenuItemLogWarn";
            this.toolStripMenuItemLogWarn.Click += new System.EventHandler(this.toolStripMenuItemLogWarn_Click);
            // 
            // toolStripButtonClear
            // 
            this.toolStripButtonClear.Name = "toolStripButtonClear";
            this.toolStripButtonClear.Click += new System.EventHandler(this.toolStripButtonClear_Click);
            // 
            // toolStripButtonPause
            // 
            this.toolStripButtonPause.Name = "toolStripButtonPause";
            this.toolStripButtonPause.Text = "暂停";
            this.toolStripButtonPause.Click += new System.EventHandler(this.toolStripButtonPause_Click);
            // 
            // toolStripButtonMemoryOpt
            // 
            this.toolStripButtonMemoryOpt.Name = "toolStripButtonMemoryOpt";
            this.toolStripButtonMemoryOpt.Click += new System.EventHandler(this.toolStripButtonMemoryOpt_Click);
            // 
            // toolStripcomboboxLogEvent
            // 
            this.toolStripcomboboxLogEvent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripcomboboxLogEvent.Items.AddRange(new object[] {
            "所有事件"});
            this.toolStripcomboboxLogEvent.Name = "toolStripcomboboxLogEvent";
            // 
            // toolStripButtonClose
            // 
            this.toolStripButtonClose.Name = "toolStripButtonClose";
            this.toolStripButtonClose.Text = "关闭";
            this.toolStripButtonClose.Click += new System.EventHandler(this.toolStripButtonClose_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnIcoPath,
            this.columnIcon,
            this.columnProvider,
            this.columnTime,
            this.columnType});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            // 
            // columnIcoPath
            // 
            this.columnIcoPath.DataPropertyName = "ICOPATH";
            this.columnIcoPath.Name = "columnIcoPath";
            // 
            // columnIcon
            // 
            this.columnIcon.DataPropertyName = "NotIcoPath";
            this.columnIcon.HeaderText = "";
            this.columnIcon.Name = "columnIcon";
            // 
            // columnProvider
            // 
            this.columnProvider.DataPropertyName = "Provider";
            this.columnProvider.HeaderText = "提供者";
            this.columnProvider.Name = "columnProvider";
            // 
            // columnTime
            // 
            this.columnTime.DataPropertyName = "Time";
            this.columnTime.HeaderText = "时间";
            this.columnTime.Name = "columnTime";
            this.columnTime.Width = 150;
            // 
            // columnType
            // 
            this.columnType.DataPropertyName = "Type";
            this.columnType.HeaderText = "类型";
            this.columnType.Name = "columnType";
            // 
            // FormLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(668, 341);
            this.Controls.Add(this.mainContainer);
            this.Name = "FormLog";
            this.mainContainer.ResumeLayout(false);
            this.mainContainer.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.UserControl mainContainer;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonAlert;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLogAll;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLogError;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLogInfo;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLogWarn;
        private System.Windows.Forms.ToolStripButton toolStripButtonClear;
        private System.Windows.Forms.ToolStripButton toolStripButtonPause;
        private System.Windows.Forms.ToolStripButton toolStripButtonMemoryOpt;
        private System.Windows.Forms.ToolStripComboBox toolStripcomboboxLogEvent;
        private System.Windows.Forms.ToolStripButton toolStripButtonClose;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnIcoPath;
        private Log.IconColumn columnIcon;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnProvider;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnType;
    }
}
