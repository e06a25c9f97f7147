/*
 * Logging options page shown inside a DesktopHelp.FormPageSheet, reading and writing settings
 * through the static CLog.m_Help, so CLog must be connected before it is built. PageDataChanged
 * fills the controls from stored add-in values and clamps each number to its box's range.
 * PageApply saves only the values that differ from what is stored, then asks for a restart if
 * anything changed. The enable check box greys out every other input, and SetGDCFile may also
 * write GDC paths under another add-in name.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SyveVik;
using DesktopHelp;

namespace Log
{
    public class FormOptionLog : DesktopHelp.FormPageSheet
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox CheckEnableLog;
        private System.Windows.Forms.TextBox LogFolderName;
        private System.Windows.Forms.TextBox LogFileName;
        private System.Windows.Forms.Button ButtonSelectFolder;
        /// <summary>
        /// Pairs by key: MaxTimeWrite is FileLogCacheTimer, MaxCountWrite is MaxFileLogCache,
        /// MaxCacheCount is MaxLogCache, MaxLogFileSize is MaxLogFileSize.
        /// </summary>
        private System.Windows.Forms.NumericUpDown MaxLogFileSize;
        private System.Windows.Forms.NumericUpDown MaxCacheCount;
        private System.Windows.Forms.NumericUpDown MaxCountWrite;
        private System.Windows.Forms.NumericUpDown MaxTimeWrite;
        /// <summary>
        /// Holds LogType items; an item's check state is stored as LogFilter\ plus its name.
        /// </summary>
        private System.Windows.Forms.CheckedListBox checkedListBox1;

        public FormOptionLog()
            : base(CLog.m_Help.m_strName)
        {

            InitializeComponent();
            
            // The icon path is resolved through AbsoluteFile; if the result is empty, the button
            // is left without an image.
            string strValue = CLog.m_Help.ReadValue<string>("Public\\Icons\\SelectFolder", "");
            strValue = CLog.m_Help.AbsoluteFile(strValue);
            if (!string.IsNullOrEmpty(strValue))
            {
                ButtonSelectFolder.Image = System.Drawing.Image.FromFile(strValue);
            }
            PageContainer.Controls.Add(new DesktopHelp.CCHMHelpControl(CLog.m_Help, 100));
        }

        /// <summary>
        /// Clamps the stored integer into [nMin, nMax] so the NumericUpDown Value setter, which
        /// throws outside Minimum..Maximum, gets a legal value. For example, a stored
        /// FileLogCacheTimer of 3600 with bounds 50..600 yields 600, and a stored MaxFileLogCache
        /// of 1 yields 50.
        /// </summary>
        private int ReadIntConfig(string strName, int nDefault, int nMin, int nMax)
        {
            int iValue = CLog.m_Help.ReadAddinValue<int>(strName, nDefault);
            if (iValue < nMin)
                return nMin;
            if (iValue > nMax)
                return nMax;
            return iValue;
        }
        protected override void PageDataChanged()
        {
            CheckEnableLog.Checked = CLog.m_Help.ReadAddinValue<bool>("EnableLog", true);
            LogFolderName.Enabled = CheckEnableLog.Checked;
            ButtonSelectFolder.Enabled = CheckEnableLog.Checked;
            LogFileName.Enabled = CheckEnableLog.Checked;
            MaxTimeWrite.Enabled = CheckEnableLog.Checked;
            MaxCountWrite.Enabled = CheckEnableLog.Checked;
            MaxCacheCount.Enabled = CheckEnableLog.Checked;
            MaxLogFileSize.Enabled = CheckEnableLog.Checked;
            checkedListBox1.Enabled = CheckEnableLog.Checked;

            // Cleared first so repeated calls do not duplicate the log types.
            checkedListBox1.Items.Clear();
            string strPath = CLog.m_Help.ReadAddinValue<string>("LogFolder", "");
            LogFolderName.Text =  CLog.m_Help.AbsoluteFile(strPath);
            // Must follow the folder assignment because SetGDCFile builds its paths from
            // LogFolderName.Text.
            SetGDCFile();
            LogFileName.Text = CLog.m_Help.ReadAddinValue<string>("LogFileName","");

            // These bounds match the designer's Minimum and Maximum. MaxCountWrite and
            // MaxLogFileSize use the NumericUpDown default maximum of 100. PageApply compares
            // against the same clamped values, so an out-of-range stored value such as 3600 is
            // left as it is unless the user changes the box.
            MaxTimeWrite.Value = ReadIntConfig("FileLogCacheTimer", 50, 50, 600);
            MaxCountWrite.Value = ReadIntConfig("MaxFileLogCache", 50, 50, 100);
            MaxCacheCount.Value = ReadIntConfig("MaxLogCache", 1000, 1000, 10000);
            MaxLogFileSize.Value = ReadIntConfig("MaxLogFileSize", 1, 1, 100);

            // Each child key under LogTypes becomes one item: its caption comes from LogTypes\key
            // and its check state from LogFilter\key, which defaults to unchecked.
            SyveVik.IList keys = CLog.m_Help.EnumAddinConfigChild("LogTypes");
            foreach (string strValue in keys)
            {
                checkedListBox1.Items.Add(new LogType(strValue,CLog.m_Help.ReadAddinValue<string>("LogTypes\\"+strValue,"")),
                                          CLog.m_Help.ReadAddinValue<bool>("LogFilter\\"+strValue,false));
            }

        }
        protected override void PageActived()
        {
           
        }

        protected override void PageApply()
        {
            // Set by any save below and used only to decide whether to show the restart notice.
            bool bChange = false;
            if (CheckEnableLog.Checked != CLog.m_Help.ReadAddinValue<bool>("EnableLog", true))
            {
                bChange = true;
                CLog.m_Help.SaveAddinValue("EnableLog", typeof(bool).ToString(), true, CheckEnableLog.Checked);
            }
            string strValue = CLog.m_Help.ReadAddinValue<string>("LogFolder", "");
            strValue = CLog.m_Help.AbsoluteFile(strValue);
            DirectoryInfo diOld = new DirectoryInfo(strValue);
            // A folder that does not exist is replaced by ..\Data\Log\ resolved through
            // AbsoluteFile; that folder is not created here.
            if (!Directory.Exists(LogFolderName.Text))
            {
                MessageBox.Show("日志路劲设置不正确,将采用默认路劲", "提示"
                                , MessageBoxButtons.OK, MessageBoxIcon.None);
                string str = @"..\Data\Log\";
                LogFolderName.Text = CLog.m_Help.AbsoluteFile(str);
            }
            DirectoryInfo diNew = new DirectoryInfo(LogFolderName.Text);
            // The comparison is case-sensitive, so paths that differ only in letter case count as
            // a change. The new folder is stored relative to the application's directory.
            if (String.Compare(diOld.FullName, diNew.FullName, false) != 0)
            {
                bChange = true;
                FileInfo fi = new FileInfo(CLog.m_Help.m_App.ApplicationPath);
                CLog.m_Help.SaveAddinValue("LogFolder", "Directory", true, CDesktopHelp.GetRelativePath(fi.Directory.FullName, diNew.FullName));
            }
            if (String.Compare(LogFileName.Text, CLog.m_Help.ReadAddinValue<string>("LogFileName", ""), false) != 0)
            {
                bChange = true;
                CLog.m_Help.SaveAddinValue("LogFileName", "FileName", true, LogFileName.Text);
            }
            if (MaxTimeWrite.Value != ReadIntConfig("FileLogCacheTimer", 50, 50, 600))
            {
                bChange = true;
                CLog.m_Help.SaveAddinValue("FileLogCacheTimer", typeof(int).ToString(), true, MaxTimeWrite.Value);
            }
            if (MaxCountWrite.Value != ReadIntConfig("MaxFileLogCache", 50, 50, 100))
            {
                bChange = true;
                CLog.m_Help.SaveAddinValue("MaxFileLogCache", typeof(int).ToString(), true, MaxCountWrite.Value);
            }
            if (MaxCacheCount.Value != ReadIntConfig("MaxLogCache", 1000, 1000, 10000))
            {
                bChange = true;
                CLog.m_Help.SaveAddinValue("MaxLogCache", typeof(int).ToString(), true, MaxCacheCount.Value);
            }
            if (MaxLogFileSize.Value != ReadIntConfig("MaxLogFileSize", 1, 1, 100))
            {
                bChange = true;
                CLog.m_Help.SaveAddinValue("MaxLogFileSize", typeof(int).ToString(), true, MaxLogFileSize.Value);
            }
            bool bCheck;
            foreach (LogType log in checkedListBox1.Items)
            {
                bCheck = checkedListBox1.CheckedItems.Contains(log);
                // The fallback is !bCheck, so a LogFilter key that is absent always reads as
                // different and gets written with the current state.
                if (bCheck != CLog.m_Help.ReadAddinValue<bool>("LogFilter\\" + log.strLogName, !bCheck))
                {
                    bChange = true;
                    CLog.m_Help.SaveAddinValue("LogFilter\\" + log.strLogName, typeof(bool).ToString(), false, bCheck);
                }
            }
            if (bChange)
            {
                CLog.m_Help.MsgBox("本次修改，重启生效！", "提示");
            }
        }

        /// <summary>
        /// Repeats the enabling done in PageDataChanged so the controls follow the box while the
        /// page is open.
        /// </summary>
        private void CheckEnableLog_CheckedChanged(object sender, EventArgs e)
        {
            LogFolderName.Enabled = CheckEnableLog.Checked;
            ButtonSelectFolder.Enabled = CheckEnableLog.Checked;
            LogFileName.Enabled = CheckEnableLog.Checked;
            MaxTimeWrite.Enabled = CheckEnableLog.Checked;
            MaxCountWrite.Enabled = CheckEnableLog.Checked;
            MaxCacheCount.Enabled = CheckEnableLog.Checked;
            MaxLogFileSize.Enabled = CheckEnableLog.Checked;
            checkedListBox1.Enabled = CheckEnableLog.Checked;
        }

        private void ButtonSelectFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                // Cancelling leaves the folder text unchanged and skips SetGDCFile.
                if (fbd.ShowDialog() !=DialogResult.OK)
                    return;
                LogFolderName.Text = fbd.SelectedPath;
            }
            SetGDCFile();
        }
        /// <summary>
        /// Runs only when LogGMWS is true. It creates a GDC subfolder of the shown log folder and
        /// stores three paths inside it. The keys are written under the name DLGCatalog by
        /// switching the shared m_strName. The finally block sets the name back to the fixed value
        /// Log, not to whatever it held before.
        /// </summary>
        private void SetGDCFile()
        {
            bool value = CLog.m_Help.ReadAddinValue<bool>("LogGMWS", false);
            if (!value)
                return;
            string stGDC = LogFolderName.Text + "\\GDC";
            if (!Directory.Exists(stGDC))
            {
                Directory.CreateDirectory(stGDC);
            }

            CLog.m_Help.m_strName = "DLGCatalog";
            try
            {
                CLog.m_Help.SaveAddinValue("TxtTempPath", "Directory", false, stGDC);
                CLog.m_Help.SaveAddinValue("TxtLogFile", "Directory", false, stGDC + "\\Log.txt");
                CLog.m_Help.SaveAddinValue("TxtOutPutPath", "Directory", false, stGDC);
            }
            finally
            {
                CLog.m_Help.m_strName = "Log";
            }

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the labels are locals, and the Value settings here are replaced by
        /// PageDataChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.CheckEnableLog = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.LogFolderName = new System.Windows.Forms.TextBox();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.MaxLogFileSize = new System.Windows.Forms.NumericUpDown();
            this.MaxCacheCount = new System.Windows.Forms.NumericUpDown();
            this.MaxCountWrite = new System.Windows.Forms.NumericUpDown();
            this.MaxTimeWrite = new System.Windows.Forms.NumericUpDown();
            this.ButtonSelectFolder = new System.Windows.Forms.Button();
            this.LogFileName = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
            this.PageContainer.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxLogFileSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxCacheCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxCountWrite)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxTimeWrite)).BeginInit();
            this.SuspendLayout();
            // 
            // PageContainer
            // 
            this.PageContainer.Controls.Add(this.groupBox1);
            this.PageContainer.Size = new System.Drawing.Size(542, 356);
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(11, 123);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(101, 12);
            label7.TabIndex = 14;
            label7.Text = "写入周期（秒）：";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(11, 208);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(137, 12);
            label6.TabIndex = 7;
            label6.Text = "最大日志文件大小（MB）";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(11, 152);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(113, 12);
            label5.TabIndex = 6;
            label5.Text = "最大日志写入数量：";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(11, 179);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(125, 12);
            label4.TabIndex = 4;
            label4.Text = "可查阅最大日志数量：";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(11, 101);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(437, 12);
            label3.TabIndex = 3;
            label3.Text = "日志文件写入条件：（达到一定的时间或者接收到一定的条数之后写入日志文件）";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(11, 76);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(77, 12);
            label2.TabIndex = 2;
            label2.Text = "日志文件名：";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 51);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(113, 12);
            label1.TabIndex = 0;
            label1.Text = "日志文件保存目录：";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(11, 238);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(89, 12);
            label8.TabIndex = 19;
            label8.Text = "日志类型过滤：";
            // 
            // CheckEnableLog
            // 
            this.CheckEnableLog.AutoSize = true;
            this.CheckEnableLog.Location = new System.Drawing.Point(16, 21);
            this.CheckEnableLog.Name = "CheckEnableLog";
            this.CheckEnableLog.Size = new System.Drawing.Size(72, 16);
            this.CheckEnableLog.TabIndex = 0;
            this.CheckEnableLog.Text = "记录日志";
            this.CheckEnableLog.UseVisualStyleBackColor = true;
            this.CheckEnableLog.CheckedChanged += new System.EventHandler(this.CheckEnableLog_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.LogFolderName);
            this.groupBox1.Controls.Add(this.CheckEnableLog);
            this.groupBox1.Controls.Add(this.checkedListBox1);
            this.groupBox1.Controls.Add(label8);
            this.groupBox1.Controls.Add(this.MaxLogFileSize);
            this.groupBox1.Controls.Add(this.MaxCacheCount);
            this.groupBox1.Controls.Add(this.MaxCountWrite);
            this.groupBox1.Controls.Add(this.MaxTimeWrite);
            this.groupBox1.Controls.Add(label7);
            this.groupBox1.Controls.Add(this.ButtonSelectFolder);
            this.groupBox1.Controls.Add(this.LogFileName);
            this.groupBox1.Controls.Add(label6);
            this.groupBox1.Controls.Add(label5);
            this.groupBox1.Controls.Add(label4);
            this.groupBox1.Controls.Add(label3);
            this.groupBox1.Controls.Add(label2);
            this.groupBox1.Controls.Add(label1);
            this.groupBox1.Location = new System.Drawing.Point(10, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(524, 351);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "日志选项";
            // 
            // LogFolderName
            // 
            this.LogFolderName.Enabled = false;
            this.LogFolderName.Location = new System.Drawing.Point(153, 44);
            this.LogFolderName.Name = "LogFolderName";
            this.LogFolderName.Size = new System.Drawing.Size(251, 21);
            this.LogFolderName.TabIndex = 1;
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new System.Drawing.Point(153, 238);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(149, 100);
            this.checkedListBox1.TabIndex = 20;
            // 
            // MaxLogFileSize
            // 
            this.MaxLogFileSize.Location = new System.Drawing.Point(153, 208);
            this.MaxLogFileSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxLogFileSize.Name = "MaxLogFileSize";
            this.MaxLogFileSize.Size = new System.Drawing.Size(149, 21);
            this.MaxLogFileSize.TabIndex = 18;
            this.MaxLogFileSize.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // MaxCacheCount
            // 
            this.MaxCacheCount.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.MaxCacheCount.Location = new System.Drawing.Point(153, 179);
            this.MaxCacheCount.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.MaxCacheCount.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.MaxCacheCount.Name = "MaxCacheCount";
            this.MaxCacheCount.Size = new System.Drawing.Size(149, 21);
            this.MaxCacheCount.TabIndex = 17;
            this.MaxCacheCount.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // MaxCountWrite
            // 
            this.MaxCountWrite.Location = new System.Drawing.Point(153, 150);
            this.MaxCountWrite.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.MaxCountWrite.Name = "MaxCountWrite";
            this.MaxCountWrite.Size = new System.Drawing.Size(149, 21);
            this.MaxCountWrite.TabIndex = 16;
            this.MaxCountWrite.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // MaxTimeWrite
            // 
            this.MaxTimeWrite.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.MaxTimeWrite.Location = new System.Drawing.Point(153, 121);
            this.MaxTimeWrite.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
            this.MaxTimeWrite.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.MaxTimeWrite.Name = "MaxTimeWrite";
            this.MaxTimeWrite.Size = new System.Drawing.Size(149, 21);
            this.MaxTimeWrite.TabIndex = 15;
            this.MaxTimeWrite.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // ButtonSelectFolder
            // 
            this.ButtonSelectFolder.Location = new System.Drawing.Point(422, 42);
            this.ButtonSelectFolder.Name = "ButtonSelectFolder";
            this.ButtonSelectFolder.Size = new System.Drawing.Size(25, 23);
            this.ButtonSelectFolder.TabIndex = 13;
            this.ButtonSelectFolder.UseVisualStyleBackColor = true;
            this.ButtonSelectFolder.Click += new System.EventHandler(this.ButtonSelectFolder_Click);
            // 
            // LogFileName
            // 
            this.LogFileName.Location = new System.Drawing.Point(153, 73);
            this.LogFileName.Name = "LogFileName";
            this.LogFileName.Size = new System.Drawing.Size(251, 21);
            this.LogFileName.TabIndex = 8;
            // 
            // FormOptionLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(542, 356);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOptionLog";
            this.ShowIcon = false;
            this.Text = "FormOptionLog";
            this.PageContainer.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxLogFileSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxCacheCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxCountWrite)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxTimeWrite)).EndInit();
            this.ResumeLayout(false);

        }
    }
    /// <summary>
    /// Pairs a LogTypes key with its caption; ToString returns the caption so the list shows it.
    /// Being a struct, CheckedItems.Contains matches items by field values rather than by identity.
    /// </summary>
    internal struct LogType
    {
        public string strLogName;
        public string strLogCaption;
        public LogType(string strName, string strCaption)
        {
            this.strLogName = strName;
            this.strLogCaption = strCaption;
        }
        public override string ToString()
        {
            return strLogCaption;
        }
    }
}
