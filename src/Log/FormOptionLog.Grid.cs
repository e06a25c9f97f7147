/*
 * Edits the add-in's logging settings through the static CLog.m_Help, so it only works while CLog
 * is connected. On load it fills the text boxes and check boxes from the stored values and applies
 * localized captions. The OK button writes every field back as entered and saves the settings
 * file. Numeric fields are stored as text with no checks here; CLog.InitLogFile and the FormLog
 * constructor read them as numbers when the add-in connects.
 */
using System;
using System.Windows.Forms;
using DesktopHelp;
using SyveVik;

namespace Log
{
    public partial class FormOptionLog : Form
    {
        public FormOptionLog()
        {
            InitializeComponent();
           
        }

        private void formOption_Load(object sender, EventArgs e)
        {
            // Numbers are read as strings so the boxes show them unchanged; the fallbacks here
            // apply only when a key is absent.
            this.textBoxCache.Text = CLog.m_Help.ReadAddinValue<string>("MaxLogCache", "50");
            this.textBoxView.Text = CLog.m_Help.ReadAddinValue<string>("MaxLogInView", "100");
            this.checkBoxAlertAll.Checked = CLog.m_Help.ReadAddinValue<bool>("AlertAll",true);
            this.checkBoxAlertError.Checked = CLog.m_Help.ReadAddinValue<bool>("AlertError", true);
            this.checkBoxAlertWarn.Checked = CLog.m_Help.ReadAddinValue<bool>("AlertWarn", false);
            this.checkBoxShouldAlert.Checked = CLog.m_Help.ReadAddinValue<bool>("ShouldAlert", false);
            this.textBoxLogFolder.Text = CLog.m_Help.ReadAddinValue<string>("LogFolder", "");
            this.textBoxLogName.Text = CLog.m_Help.ReadAddinValue<string>("LogFileName", "");
            // Interval in seconds; CXmlLog treats 0 or less as no timer and flushes only on full
            // batches.
            this.textBox_FileLogCacheTimer.Text = CLog.m_Help.ReadAddinValue<string>("FileLogCacheTimer", "3600");
            this.textBox_MaxFileLogCache.Text = CLog.m_Help.ReadAddinValue<string>("MaxFileLogCache", "1");
            // Limit in megabytes, converted to bytes by CLog.InitLogFile.
            this.textBoxMaxLogFileSize.Text = CLog.m_Help.ReadAddinValue<string>("MaxLogFileSize", "50");

            ApplyStringTable();
            
        }

        void ApplyStringTable()
        {
            this.Text = CLog.m_Help.ReadValue("STRING_TABLE_LOG_OPTION_FORM_CAPTION","Log选项");
            this.buttonCancel.Text = CLog.m_Help.ReadValue("STRING_TABLE_LOG_OPTION_FORM_CANCEL_BUTTON", "取消");
            this.buttonOK.Text = CLog.m_Help.ReadValue("STRING_TABLE_LOG_OPTION_FORM_OK_BUTTON", "应用");
           
            
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Fields are written exactly as typed, so a non-numeric entry is only caught when the
            // value is next read as a number.
            CLog.m_Help.WriteAddinValue<string>("MaxLogCache", this.textBoxCache.Text);
            CLog.m_Help.WriteAddinValue<string>("MaxLogInView", this.textBoxView.Text);
            CLog.m_Help.WriteAddinValue<bool>("AlertAll", this.checkBoxAlertAll.Checked);
            CLog.m_Help.WriteAddinValue<bool>("AlertError", this.checkBoxAlertError.Checked );
            CLog.m_Help.WriteAddinValue<bool>("AlertWarn", this.checkBoxAlertWarn.Checked);
            CLog.m_Help.WriteAddinValue<bool>("ShouldAlert", this.checkBoxShouldAlert.Checked);

            CLog.m_Help.WriteAddinValue<string>("LogFolder", this.textBoxLogFolder.Text);
            CLog.m_Help.WriteAddinValue<string>("LogFileName",   this.textBoxLogName.Text );
            CLog.m_Help.WriteAddinValue<string>("FileLogCacheTimer", this.textBox_FileLogCacheTimer.Text);
            CLog.m_Help.WriteAddinValue<string>("MaxFileLogCache", this.textBox_MaxFileLogCache.Text);
            CLog.m_Help.WriteAddinValue<string>("MaxLogFileSize", this.textBoxMaxLogFileSize.Text);
            // The values above are held in memory and reach the settings file only with this call.
            CLog.m_Help.AddinValueToFile();
        }

        private void formOptionLog_FormClosed(object sender, FormClosedEventArgs e)
        {
            
        }
    }
}
