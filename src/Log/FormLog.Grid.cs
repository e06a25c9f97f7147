/*
 * Shows log entries in a grid using two DataTables. m_tblLogCache holds every recent entry up to
 * m_nMaxLogCache rows; m_tblLogView is bound to the grid and holds only the entries the current
 * filter allows, up to m_nMaxLogView rows. AppendLog is the single entry point: it fills a row
 * from the entry dictionary, adds it to the tables as the filter allows, trims them, forwards the
 * entry to CXmlLog unless paused, and may raise a pop-up. The toolbar handlers change the filter,
 * pause and alert flags and persist them through CDesktopHelp, while reLoadTable rebuilds the view
 * from the cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using DesktopHelp;

using SyveVik;

namespace Log
{
    public partial class FormLog : Form
    {
        /// <summary>
        /// Assigned by CLog after construction; AppendLog with vCache true needs it to be set.
        /// </summary>
        public CXmlLog m_Log;
        /// <summary>
        /// Unfiltered history of recent entries, oldest first.
        /// </summary>
        DataTable m_tblLogCache = new DataTable();
        /// <summary>
        /// Filtered rows bound to the grid, with the same columns as the cache.
        /// </summary>
        DataTable m_tblLogView = new DataTable();

        int m_nMaxLogView = 100;
        int m_nMaxLogCache = 1000;
        bool m_bShouldAlert;
        /// <summary>
        /// These three flags decide which type codes IsViewLog lets into the view.
        /// </summary>
        bool m_bAlertAll;
        bool m_bAlertError;
        bool m_bAlertWarn;

        /// <summary>
        /// When set, entries still reach the panel but are not passed to the file log.
        /// </summary>
        bool m_bIsLogPause = false;

        

        CDesktopHelp m_Help;
        #region 生成SubLogForm的信息表

        void InitData()
        {
            m_tblLogCache.Columns.Add(new DataColumn("ICOPATH", typeof(System.String)));
            m_tblLogCache.Columns.Add(new DataColumn("NotIcoPath", typeof(long)));
            m_tblLogCache.Columns.Add(new DataColumn("Provider", typeof(System.String)));
            m_tblLogCache.Columns.Add(new DataColumn("Time", typeof(System.DateTime)));
            m_tblLogCache.Columns.Add(new DataColumn("Type", typeof(System.String)));

            // The view copies the cache's column names and types so rows can move between the
            // tables through ItemArray.
            foreach (System.Data.DataColumn col in m_tblLogCache.Columns)
            {
                m_tblLogView.Columns.Add(new DataColumn(col.ColumnName, col.DataType));
            }

            this.dataGridView1.DataMember = m_tblLogView.TableName;
            dataGridView1.DataSource = m_tblLogView;


            // Grid columns follow the table's column order: 0 ICOPATH (hidden), 1 NotIcoPath, 2
            // Provider, 3 Time, 4 Type.
            this.dataGridView1.Columns[0].Width = 48;
            this.dataGridView1.Columns[0].Visible = false;
            this.dataGridView1.Columns[1].Width = 48;
            this.dataGridView1.Columns[2].Width = 100;
            //column3 为时间 列
            this.dataGridView1.Columns[3].DefaultCellStyle.Format = "yyyy-MM-dd HH:mm:ss";
            this.dataGridView1.Columns[3].DataPropertyName = "Time";
            this.dataGridView1.Columns[3].SortMode = DataGridViewColumnSortMode.Programmatic;
            // Column 1 is expected to be an image column here.
            DataGridViewImageColumn imgcolumn = this.dataGridView1.Columns[1] as DataGridViewImageColumn;
            
            imgcolumn.ImageLayout = DataGridViewImageCellLayout.Normal;



        }

        #endregion

        public FormLog(CDesktopHelp vHelp)
        {
            this.m_Help = vHelp;
            // The controls must exist before their captions are set from the string table.
            InitializeComponent();
            this.Text = m_Help.ReadValue("STRING_TABLE_LOG_FORM_CAPTION", "SyveVik 日志");
            this.toolStripButtonAlert.Text = m_Help.ReadValue("STRING_TABLE_LOG_FORM_ALERT_BUTTON", "警告");
            this.toolStripSplitButton1.Text = m_Help.ReadValue("STRING_TABLE_LOG_FORM_DISPLAY_BUTTON", "显示");
            this.toolStripButtonClear.Text = m_Help.ReadValue("STRING_TABLE_LOG_FORM_CLEAR_BUTTON", "清空");
            this.toolStripButtonMemoryOpt.Text = m_Help.ReadValue("STRING_TABLE_LOG_FORM_OPTION_BUTTON", "设置");
            this.toolStripMenuItemLogAll.Text = m_Help.ReadValue("STRING_TABLE_LOG_FORM_SHOW_ALL_BUTTON", "所有");
            this.toolStripMenuItemLogError.Text = m_Help.ReadValue("STRING_TABLE_LOG_FORM_SHOW_ERROR_BUTTON", "错误");
            this.toolStripMenuItemLogInfo.Text = m_Help.ReadValue("STRING_TABLE_LOG_FORM_SHOW_INFO_BUTTON", "提示");
            this.toolStripMenuItemLogWarn.Text = m_Help.ReadValue("STRING_TABLE_LOG_FORM_SHOW_WARN_BUTTON", "警告");
            
            // The tables must be set up before the property setters below, because MaxLogView
            // rebuilds the view from them.
            InitData();

            LogPause = m_Help.ReadAddinValue<bool>("IsLogPause", false);
            // The cache is still empty, so this rebuild adds no rows and only sets the view size.
            MaxLogView = m_Help.ReadAddinValue<int>("MaxLogInView", 100);
            AlertAll = m_Help.ReadAddinValue<bool>("AlertAll", true);
            AlertError = m_Help.ReadAddinValue<bool>("AlertError", true);
            AlertWarn = m_Help.ReadAddinValue<bool>("AlertWarn", false);
            ShouldAlert = m_Help.ReadAddinValue<bool>("ShouldAlert", false);
            // Selects the first entry in the toolbar combo box.
            toolStripcomboboxLogEvent.SelectedIndex = 0;
        }


        public int MaxLogView
        {
            get { return m_nMaxLogView; }
            set
            {
                m_nMaxLogView = value;
                // Changing the size rebuilds the view from the cache at once.
                reLoadTable(m_nMaxLogView);
            }

        }

        /// <summary>
        /// Each flag property here also sets its toolbar button or menu check, keeping the stored
        /// flag and the UI in agreement.
        /// </summary>
        public bool LogPause
        {
            get
            {
                return m_bIsLogPause;
            }
            set
            {
                toolStripButtonPause.Checked = m_bIsLogPause = value;
            }
        }

        public bool ShouldAlert
        {
            get
            {
                return m_bShouldAlert;
            }
            set
            {
                toolStripButtonAlert.Checked = m_bShouldAlert = value;
            }
        }

        public bool AlertAll
        {
            get
            {
                return m_bAlertAll;
            }
            set
            {
                toolStripMenuItemLogAll.Checked = m_bAlertAll = value;
            }
        }

        public bool AlertError
        {
            get
            {
                return m_bAlertError;
            }
            set
            {
                toolStripMenuItemLogError.Checked = m_bAlertError = value;
            }
        }

        public bool AlertWarn
        {
            get
            {
                return m_bAlertWarn;
            }
            set
            {
                toolStripMenuItemLogWarn.Checked = m_bAlertWarn = value;
            }
        }

        public int MaxLogCache
        {
            get { return m_nMaxLogCache; }
            set
            {
                m_nMaxLogCache = value;
                // Rebuilds the view, at most MaxLogView rows, from the newest cache rows.
                reLoadTable(m_nMaxLogView);

            }
        }

        public System.Windows.Forms.UserControl LogContainer
        {
            // The host window is given this inner container, not the Form.
            get { return this.mainContainer; }
        }

         /// <summary>
        /// 根据view的view的数量，重载view表
        /// </summary>
        /// <param name="vNumber">目标view数量</param>
        void reLoadTable(int vNumber)
        {

            DataRow drSource;
            DataRow drTarget;
            System.Data.DataColumn col;
            if (m_tblLogView.Rows.Count > 0)
            {
                m_tblLogView.Rows.Clear();
            }

            // Only the newest vNumber cache rows are scanned: with 250 rows and vNumber 100, i
            // runs from 150 up to 249; a vNumber above the row count makes EndIndex negative and
            // every row is scanned.
            int EndIndex = Math.Max(m_tblLogCache.Rows.Count - 1 - vNumber, -1);

            for (int i = EndIndex + 1; i < m_tblLogCache.Rows.Count; i++)
            {
                drSource = m_tblLogCache.Rows[i];

                // Rows the filter rejects are skipped, so the view may end with fewer than vNumber
                // rows.
                if (!IsViewLog(drSource)) continue;

                drTarget = m_tblLogView.NewRow();

                for (int n = 0, l = m_tblLogCache.Columns.Count; n < l; n++)
                {
                    col = m_tblLogCache.Columns[n];
                    drTarget[col.ColumnName] = drSource[col.ColumnName];
                }

                // Rows are added oldest first, as AppendLog adds them.
                m_tblLogView.LoadDataRow(drTarget.ItemArray, false);
            }
        }

        void AlertLog(SyveVik.IDictionary vDic)
        {
            if (!m_bShouldAlert) return;

            // Pop-ups are raised only for type code 80001, and only while ShouldAlert is set.
            if (DesktopHelp.CDesktopHelp.DicValue<Int32>(vDic, "Type", 0) == 80001)
            {
                AlertWindow alert = new AlertWindow();

                DesktopHelp.CDesktopHelp.EventType eventType;
                eventType = (DesktopHelp.CDesktopHelp.EventType)DesktopHelp.CDesktopHelp.DicValue<Int32>(vDic, "Type", 0);

                string s;
                // Each line's label comes from the string table, with {0} filled in by the value.
                s = string.Format(m_Help.ReadValue("STRING_TABLE_ENVENT_TYPE_DESRIPTION", "{0}"), eventType);
                s += "\n" + string.Format(m_Help.ReadValue("STRING_TABLE_LOG_ALERT_PROVIDER_DESRIPTION", "提供者：{0}"), DesktopHelp.CDesktopHelp.DicValue<string>(vDic, "Provider", ""));
                s += "\n" + string.Format(m_Help.ReadValue("STRING_TABLE_LOG_ALERT_POSTION_DESRIPTION", "位置：{0}"), DesktopHelp.CDesktopHelp.DicValue<string>(vDic, "Position", ""));
                // A missing Time falls back to the current moment.
                DateTime dt = DesktopHelp.CDesktopHelp.DicValue<DateTime>(vDic, "Time", DateTime.Now);
                s += "\n" + string.Format(m_Help.ReadValue("STRING_TABLE_LOG_ALERT_TIME_DESRIPTION", "时间:{0}"), dt.ToString("yyyy-MM-dd HH:mm:ss"));

                if (eventType == DesktopHelp.CDesktopHelp.EventType.geoEventDisplayException)
                {
                    s += "\nValue:" + string.Format(m_Help.ReadValue("STRING_TABLE_HAS_EXCEPTION_DESRIPTION", "发生异常\n"));

                    // For exception entries, Value is read as an Exception and its ToString text
                    // is shown.
                    s += DesktopHelp.CDesktopHelp.DicValue(vDic,"Value",(Exception)null).ToString();
                }
                else
                {
                    s += "\nValue:" + Environment.NewLine + DesktopHelp.CDesktopHelp.DicValue<string>(vDic, "Value", "");
                }

                alert.ShowMessage(s);
                
            }
        }

        bool IsViewLog(DataRow vRow)
        {
           
            // Type is stored as text in the row and converted back to its numeric code here; a
            // missing Type counts as 0, as GetEventIcon and AlertLog read it.
            Int32 nEventType = vRow.IsNull("Type") ? 0 : Convert.ToInt32(vRow["Type"]);
            switch (nEventType)
            {
                // Each known code maps to one filter flag; 80004, 80000 and any other code never
                // reach the view.
                case 80001:
                    return m_bAlertAll;
                case 80002:
                    return this.m_bAlertError;
                case 80003:
                    return this.m_bAlertWarn;
                case 80004:
                    return false;
                case 80005://exception
                    return this.m_bAlertError;
                case 80000://日志不显示
                default:
                    return false;
            }
        }

        public bool AppendLog(SyveVik.IDictionary vLog,bool vCache)
        {
            if (vLog == null)
            {
                return false;
            }

            // The icon is chosen from the entry's Type; ICOPATH receives its hash code as text and
            // NotIcoPath its native handle.
            Icon icon = GetEventIcon(vLog);
            DataRow row = m_tblLogCache.NewRow();
            row["ICOPATH"] = icon.GetHashCode();
            if (m_tblLogCache.Columns.Contains("NotIcoPath"))
            {
                row["NotIcoPath"] = icon.Handle.ToInt64();
            }
            // Only dictionary keys that match a column name are copied; string columns take
            // ToString and others the raw value, so Time must convert to DateTime.
            foreach (DataColumn col in m_tblLogCache.Columns)
            {
                if (DesktopHelp.CDesktopHelp.DictionaryContainKey(vLog,col.ColumnName))
                {
                    if (col.DataType == typeof(string) )
                    {
                        row[col.ColumnName] = vLog[col.ColumnName].ToString() ;
                    }
                    else
                    {
                        row[col.ColumnName] = vLog[col.ColumnName];
                    }
                }
                else
                {
                    // A missing key only turns on cell error display; the cell stays empty.
                    dataGridView1.ShowCellErrors = true;
                }
            }

            m_tblLogCache.Rows.Add(row);
            if (IsViewLog(row))
            {
                // At capacity the oldest view row is dropped first, so the view never exceeds
                // m_nMaxLogView.
                if (m_tblLogView.Rows.Count == m_nMaxLogView)
                {
                    m_tblLogView.Rows.RemoveAt(0);
                }

                m_tblLogView.LoadDataRow(row.ItemArray, false);
            }
           

            // Removing one row per call is enough because each call adds one, so the cache stays
            // at m_nMaxLogCache rows or fewer.
            if (m_tblLogCache.Rows.Count > m_nMaxLogCache)
            {
                   m_tblLogCache.Rows.RemoveAt(0);
            }

            // A paused log or vCache false skips the file; the panel still shows the entry.
            if (!m_bIsLogPause && vCache)
            {
                m_Log.WriteLog(vLog);
            }

            // The alert check runs after the row is stored, whatever the view filter decided.
            AlertLog(vLog);

            return true;
        }

        public static System.Drawing.Icon GetEventIcon(SyveVik.IDictionary vdic)
        {
            DesktopHelp.CDesktopHelp.EventType eventType;
            eventType = (DesktopHelp.CDesktopHelp.EventType)DesktopHelp.CDesktopHelp.DicValue<Int32>(vdic, "Type", 0);

            // Unknown types get the Log icon.
            switch (eventType)
            {
                case DesktopHelp.CDesktopHelp.EventType.geoEventDisplayInfo:
                    return Properties.Resources.Imformation;
                case DesktopHelp.CDesktopHelp.EventType.geoEventDisplayFail:
                    return Properties.Resources.Error;
                case DesktopHelp.CDesktopHelp.EventType.geoEventDisplayWarn:
                    return Properties.Resources.Warning;
                case DesktopHelp.CDesktopHelp.EventType.geoEventDisplayLog:
                    return Properties.Resources.Log;
                case DesktopHelp.CDesktopHelp.EventType.geoEventDisplayStatus:
                    return Properties.Resources.Status;
                case DesktopHelp.CDesktopHelp.EventType.geoEventDisplayException:
                    return Properties.Resources.Exception;
                default:
                    return Properties.Resources.Log;
            }
        }

        private void toolStripButtonAlert_Click(object sender, EventArgs e)
        {
            // Persists and takes the inverted alert flag, then saves the settings to file.
            m_Help.WriteValue("IAddin\\Log\\ShouldAlert", !ShouldAlert );
            this.ShouldAlert = !ShouldAlert;
            m_Help.AddinValueToFile();
        }

        private void toolStripMenuItemLogAll_Click(object sender, EventArgs e)
        {
            // The three filter entries act as one choice: the picked flag is set and the other two
            // are cleared, in memory and in the settings, and the view is rebuilt under it.
            m_Help.WriteValue("IAddin\\Log\\AlertAll",true);
            m_Help.WriteValue("IAddin\\Log\\AlertError", false);
            m_Help.WriteValue("IAddin\\Log\\AlertWarn", false);
            this.AlertAll = true;
            this.AlertError = false;
            this.AlertWarn = false;
            reLoadTable(m_nMaxLogView);
             m_Help.AddinValueToFile();
        }

        private void toolStripMenuItemLogError_Click(object sender, EventArgs e)
        {
            m_Help.WriteValue("IAddin\\Log\\AlertError", true);
            m_Help.WriteValue("IAddin\\Log\\AlertAll", false);
            m_Help.WriteValue("IAddin\\Log\\AlertWarn", false);
            this.AlertAll = false;
            this.AlertError = true;
            this.AlertWarn = false;
            reLoadTable(m_nMaxLogView);
            m_Help.AddinValueToFile();
        }

        private void toolStripMenuItemLogWarn_Click(object sender, EventArgs e)
        {
            m_Help.WriteValue("IAddin\\Log\\AlertWarn", true);
            m_Help.WriteValue("IAddin\\Log\\AlertAll", false);
            m_Help.WriteValue("IAddin\\Log\\AlertError", false);
            this.AlertAll = false;
            this.AlertError = false;
            this.AlertWarn = true;
            reLoadTable(m_nMaxLogView);
            m_Help.AddinValueToFile();
        }
        #region 成员

       

        private void toolStripButtonClear_Click(object sender, EventArgs e)
        {
            // Clears only the panel's tables; entries already queued or written to file are
            // untouched.
            this.m_tblLogCache.Rows.Clear();
            this.m_tblLogView.Rows.Clear();
        }

        private void toolStripButtonPause_Click(object sender, EventArgs e)
        {
            // The stored value and the flag both take the inverted state, then the settings are
            // saved.
            m_Help.WriteValue("IAddin\\Log\\IsLogPause",!LogPause);
            this.LogPause = !LogPause;
            m_Help.AddinValueToFile();
        }



        private void toolStripButtonMemoryOpt_Click(object sender, EventArgs e)
        {
            // Uses the same form name that CLog.OptionPage answers.
            m_Help.m_App.Input.ShowFormByString(@"Log.FormOptionLog");
        }

        private void toolStripButtonClose_Click(object sender, EventArgs e)
        {

        }

        #endregion

       
    }
}
