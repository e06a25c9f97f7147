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
            this.LogContainer = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.MaxLog = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.listViewLog = new System.Windows.Forms.ListView();
            this.LogPosition = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader LogModule = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader LogTime = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader LogKind = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader LogContent = new System.Windows.Forms.ColumnHeader();
            this.LogContainer.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxLog)).BeginInit();
            this.SuspendLayout();
            // 
            // LogModule
            // 
            LogModule.Text = "模块";
            LogModule.Width = 89;
            // 
            // LogTime
            // 
            LogTime.Text = "时间";
            LogTime.Width = 92;
            // 
            // LogKind
            // 
            LogKind.Text = "类型";
            LogKind.Width = 66;
            // 
            // LogContent
            // 
            LogContent.Text = "内容";
            LogContent.Width = 364;
            // 
            // LogContainer
            // 
            this.LogContainer.Controls.Add(this.splitContainer1);
            this.LogContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LogContainer.Location = new System.Drawing.Point(0, 0);
            this.LogContainer.Name = "LogContainer";
            this.LogContainer.Size = new System.Drawing.Size(668, 341);
            this.LogContainer.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.MaxLog);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1MinSize = 20;
            this.splitContainer1.Panel2.Controls.Add(this.listViewLog);
            this.splitContainer1.Size = new System.Drawing.Size(668, 341);
            this.splitContainer1.SplitterDistance = 30;
            this.splitContainer1.TabIndex = 2;
            // 
            // MaxLog
            // 
            this.MaxLog.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            this.MaxLog.Location = new System.Drawing.Point(471, 7);
            this.MaxLog.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            this.MaxLog.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.MaxLog.Name = "MaxLog";
            this.MaxLog.Size = new System.Drawing.Size(120, 21);
            this.MaxLog.TabIndex = 3;
            this.MaxLog.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(386, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "最大日志数量：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(225, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "模块过滤：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "日志类型过滤：";
            // 
            // listViewLog
            // 
            this.listViewLog.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            LogModule,
            LogTime,
            LogKind,
            LogContent,
            this.LogPosition});
            this.listViewLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewLog.FullRowSelect = true;
            this.listViewLog.Location = new System.Drawing.Point(0, 0);
            this.listViewLog.Name = "listViewLog";
            this.listViewLog.Size = new System.Drawing.Size(668, 307);
            this.listViewLog.TabIndex = 1;
            this.listViewLog.UseCompatibleStateImageBehavior = false;
            this.listViewLog.View = System.Windows.Forms.View.Details;
            this.listViewLog.Resize += new System.EventHandler(this.listViewLog_Resize);
            this.listViewLog.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewLog_KeyDown);
            // 
            // LogPosition
            // 
            this.LogPosition.Text = "位置";
            // 
            // FormLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(668, 341);
            this.Controls.Add(this.LogContainer);
            this.Name = "FormLog";
            this.Text = "FormLog";
            this.LogContainer.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MaxLog)).EndInit();
            this.ResumeLayout(false);

        }

        public System.Windows.Forms.Panel LogContainer;
        private System.Windows.Forms.ListView listViewLog;
        private System.Windows.Forms.ColumnHeader LogPosition;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown MaxLog;
        private System.Windows.Forms.Label label3;
    }
}
