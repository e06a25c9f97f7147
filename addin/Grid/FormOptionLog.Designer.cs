namespace Log
{
    partial class FormOptionLog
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
            this.textBoxLogFolder = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxLogName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_FileLogCacheTimer = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox_MaxFileLogCache = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxMaxLogFileSize = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxCache = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxView = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.checkBoxShouldAlert = new System.Windows.Forms.CheckBox();
            this.checkBoxAlertAll = new System.Windows.Forms.CheckBox();
            this.checkBoxAlertError = new System.Windows.Forms.CheckBox();
            this.checkBoxAlertWarn = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "日志目录：";
            // 
            // textBoxLogFolder
            // 
            this.textBoxLogFolder.Location = new System.Drawing.Point(170, 12);
            this.textBoxLogFolder.Name = "textBoxLogFolder";
            this.textBoxLogFolder.Size = new System.Drawing.Size(260, 21);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 43);
            this.label2.Name = "label2";
            this.label2.Text = "日志文件名：";
            // 
            // textBoxLogName
            // 
            this.textBoxLogName.Location = new System.Drawing.Point(170, 40);
            this.textBoxLogName.Name = "textBoxLogName";
            this.textBoxLogName.Size = new System.Drawing.Size(260, 21);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 71);
            this.label3.Name = "label3";
            this.label3.Text = "写入周期（秒）：";
            // 
            // textBox_FileLogCacheTimer
            // 
            this.textBox_FileLogCacheTimer.Location = new System.Drawing.Point(170, 68);
            this.textBox_FileLogCacheTimer.Name = "textBox_FileLogCacheTimer";
            this.textBox_FileLogCacheTimer.Size = new System.Drawing.Size(260, 21);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 99);
            this.label4.Name = "label4";
            this.label4.Text = "最大日志写入数量：";
            // 
            // textBox_MaxFileLogCache
            // 
            this.textBox_MaxFileLogCache.Location = new System.Drawing.Point(170, 96);
            this.textBox_MaxFileLogCache.Name = "textBox_MaxFileLogCache";
            this.textBox_MaxFileLogCache.Size = new System.Drawing.Size(260, 21);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 127);
            this.label5.Name = "label5";
            this.label5.Text = "最大日志文件大小（MB）：";
            // 
            // textBoxMaxLogFileSize
            // 
            this.textBoxMaxLogFileSize.Location = new System.Drawing.Point(170, 124);
            this.textBoxMaxLogFileSize.Name = "textBoxMaxLogFileSize";
            this.textBoxMaxLogFileSize.Size = new System.Drawing.Size(260, 21);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 155);
            this.label6.Name = "label6";
            this.label6.Text = "缓存日志数量：";
            // 
            // textBoxCache
            // 
            this.textBoxCache.Location = new System.Drawing.Point(170, 152);
            this.textBoxCache.Name = "textBoxCache";
            this.textBoxCache.Size = new System.Drawing.Size(260, 21);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 183);
            this.label7.Name = "label7";
            this.label7.Text = "显示日志数量：";
            // 
            // textBoxView
            // 
            this.textBoxView.Location = new System.Drawing.Point(170, 180);
            this.textBoxView.Name = "textBoxView";
            this.textBoxView.Size = new System.Drawing.Size(260, 21);
            // 
            // checkBoxShouldAlert
            // 
            this.checkBoxShouldAlert.AutoSize = true;
            this.checkBoxShouldAlert.Location = new System.Drawing.Point(12, 208);
            this.checkBoxShouldAlert.Name = "checkBoxShouldAlert";
            this.checkBoxShouldAlert.Text = "弹出提示";
            // 
            // checkBoxAlertAll
            // 
            this.checkBoxAlertAll.AutoSize = true;
            this.checkBoxAlertAll.Location = new System.Drawing.Point(117, 208);
            this.checkBoxAlertAll.Name = "checkBoxAlertAll";
            this.checkBoxAlertAll.Text = "显示所有";
            // 
            // checkBoxAlertError
            // 
            this.checkBoxAlertError.AutoSize = true;
            this.checkBoxAlertError.Location = new System.Drawing.Point(222, 208);
            this.checkBoxAlertError.Name = "checkBoxAlertError";
            this.checkBoxAlertError.Text = "显示错误";
            // 
            // checkBoxAlertWarn
            // 
            this.checkBoxAlertWarn.AutoSize = true;
            this.checkBoxAlertWarn.Location = new System.Drawing.Point(327, 208);
            this.checkBoxAlertWarn.Name = "checkBoxAlertWarn";
            this.checkBoxAlertWarn.Text = "显示警告";
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(274, 242);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(355, 242);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            // 
            // FormOptionLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(445, 277);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxLogFolder);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxLogName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox_FileLogCacheTimer);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBox_MaxFileLogCache);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxMaxLogFileSize);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBoxCache);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.textBoxView);
            this.Controls.Add(this.checkBoxShouldAlert);
            this.Controls.Add(this.checkBoxAlertAll);
            this.Controls.Add(this.checkBoxAlertError);
            this.Controls.Add(this.checkBoxAlertWarn);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOptionLog";
            this.Load += new System.EventHandler(this.formOption_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.formOptionLog_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox textBoxLogFolder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxLogName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox_FileLogCacheTimer;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox_MaxFileLogCache;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxMaxLogFileSize;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxCache;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxView;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox checkBoxShouldAlert;
        private System.Windows.Forms.CheckBox checkBoxAlertAll;
        private System.Windows.Forms.CheckBox checkBoxAlertError;
        private System.Windows.Forms.CheckBox checkBoxAlertWarn;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
