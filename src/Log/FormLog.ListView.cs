/*
 * Shows log entries in a list view grouped by provider, and filters them by log type and by source
 * module through two check-box drop-downs built in code. Entries come in one at a time through the
 * public AppendLog overloads, or in bulk when ReFilterLog replays the cached and new XML nodes held
 * by m_Log. Each entry gets a display name for its provider and is dropped if its type or module
 * is unchecked. Otherwise it becomes a row in its provider's group, and the oldest rows are
 * trimmed to the MaxLog count. Closing a drop-down after a check box changed rebuilds the whole
 * list, and Ctrl+C copies the selected rows to the clipboard as XML.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using SyveVik;
using DesktopHelp;
namespace Log
{
    public  partial class FormLog : Form
    {
        public CXmlLog m_Log;
        private CheckBoxComboBox m_LogTypeFilter;
        private CheckBoxComboBox m_ModuleTypeFilter;
        public CDesktopHelp m_Help;
        /// <summary>
        /// Maps a log type caption to its checked state; PushCheckState refreshes it from the combo
        /// before every filtered append.
        /// </summary>
        private Dictionary<string, bool> m_CheckLogType = new Dictionary<string, bool>();
        /// <summary>
        /// Maps a provider display name to its checked state, refreshed the same way as
        /// m_CheckLogType.
        /// </summary>
        private Dictionary<string, bool> m_CheckModuleType = new Dictionary<string, bool>();
        /// <summary>
        /// A log type entry in the type drop-down; ToString returns the caption, so the combo shows
        /// captions and PushCheckState keys m_CheckLogType by caption, not by name.
        /// </summary>
        struct LogType
        {
            public string m_strName;
            public string m_strCaption;
            public LogType(string strName, string strCaption)
            {
                m_strName = strName;
                m_strCaption = strCaption;
            }
            public override string ToString()
            {
                return m_strCaption;
            }
        }
        /// <summary>
        /// Set when any filter check box changes while a drop-down is open, so closing it refilters
        /// only when something changed.
        /// </summary>
        private bool m_DirtyFlag;
        public FormLog(CDesktopHelp vHelp)
        {
            m_Help = vHelp;
            InitializeComponent();

            LogContainer.Controls.Add(new CCHMHelpControl(m_Help, 101));
            // One CheckBoxProperties instance is shared by both drop-downs.
            CheckBoxProperties p = new CheckBoxProperties();
            p.AutoSize = true;
            
            m_LogTypeFilter = new CheckBoxComboBox();
            m_LogTypeFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            m_LogTypeFilter.CheckBoxProperties = p;
            m_LogTypeFilter.DisplayMemberSingleItem = "";
            m_LogTypeFilter.FormattingEnabled = true;
            this.splitContainer1.Panel1.Controls.Add(m_LogTypeFilter);
            m_LogTypeFilter.Top = label1.Top;
            m_LogTypeFilter.Left = label1.Right;
            label2.Left = m_LogTypeFilter.Right;

            // Each child name under LogTypes becomes an item captioned from LogTypes\name; its
            // initial check comes from LogFilter\name and defaults to unchecked.
            SyveVik.IList listLogType = m_Help.EnumAddinConfigChild("LogTypes");
            foreach (string vLogType in listLogType)
            {
                m_LogTypeFilter.Items.Add(new LogType(vLogType, m_Help.ReadAddinValue<string>("LogTypes\\" + vLogType, "")));
                // Index Count - 1 targets the check box of the item just added.
                m_LogTypeFilter.CheckBoxItems[m_LogTypeFilter.Items.Count - 1].Checked = m_Help.ReadAddinValue<bool>("LogFilter\\"+ vLogType, false);
            }

            m_ModuleTypeFilter = new CheckBoxComboBox();
            m_ModuleTypeFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            m_ModuleTypeFilter.CheckBoxProperties = p;
            m_ModuleTypeFilter.DisplayMemberSingleItem = "";
            m_ModuleTypeFilter.FormattingEnabled = true;
            this.splitContainer1.Panel1.Controls.Add(m_ModuleTypeFilter);
            m_ModuleTypeFilter.Top = label2.Top;
            m_ModuleTypeFilter.Left = label2.Right;
            label3.Left = m_ModuleTypeFilter.Right;

            MaxLog.Left =label3.Right;
            // Both combos and MaxLog sit higher than label1 by the configured offset, 5 pixels by
            // default, so they line up with the labels.
            m_LogTypeFilter.Top = label1.Top - m_Help.ReadAddinValue<int>("LOG_INT_CONTROLTOPALIGN", 5);
            m_ModuleTypeFilter.Top = label1.Top - m_Help.ReadAddinValue<int>("LOG_INT_CONTROLTOPALIGN", 5);
            MaxLog.Top = label1.Top - m_Help.ReadAddinValue<int>("LOG_INT_CONTROLTOPALIGN", 5);
            label2.Top = label1.Top;
            label3.Top = label1.Top;

            // Handlers are attached only after the initial checks are set, so loading the config
            // does not mark the filters dirty.
            m_LogTypeFilter.CheckBoxCheckedChanged += new EventHandler(CheckBoxCheckedChanged);
            m_LogTypeFilter.DropDownClosed += new EventHandler(ComboBox_DropDownClosed);
            m_LogTypeFilter.DropDown += new EventHandler(ComboBox_DropDown);
            m_ModuleTypeFilter.CheckBoxCheckedChanged += new EventHandler(CheckBoxCheckedChanged);
            m_ModuleTypeFilter.DropDown += new EventHandler(ComboBox_DropDown);
            m_ModuleTypeFilter.DropDownClosed += new EventHandler(ComboBox_DropDownClosed);
            m_DirtyFlag = false;
        }

        /// <summary>
        /// Opening a drop-down starts a fresh change-tracking session.
        /// </summary>
        private void ComboBox_DropDown(object sender, EventArgs e)
        {
            m_DirtyFlag = false;
        }

        private void CheckBoxCheckedChanged(object sender, EventArgs e)
        {
            m_DirtyFlag = true;
        }

        /// <summary>
        /// Refilters at most once per open/close of a drop-down, and only if a check box changed
        /// while it was open.
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (!m_DirtyFlag)
            {
                return;
            }
            m_DirtyFlag = false;
            ReFilterLog();
        }

        /// <summary>
        /// Copies each combo item's check state into the dictionary, keyed by the item's ToString;
        /// if two items share a caption, the later one wins.
        /// </summary>
        private void PushCheckState(Dictionary<string, bool> vDicCheck, CheckBoxComboBox vCombo)
        {
            for (int i = 0; i < vCombo.Items.Count; i++)
            {
                vDicCheck[vCombo.Items[i].ToString()] = vCombo.CheckBoxItems[i].Checked;
            }

        }

        /// <summary>
        /// Replays stored Log elements; one dictionary from NewDic is cleared and refilled for
        /// every child and is disposed when the loop ends.
        /// </summary>
        private void AppendLog(XmlNode vNode)
        {
            using (var DicFake = m_Help.NewDic())
            {
                
                foreach (XmlNode node in vNode)
                {

                    DicFake.Object.Clear();
                    DicFake.Object["Provider"] = CDesktopHelp.XMLAtt(node, "Provider", "");
                    DicFake.Object["Time"] = CDesktopHelp.XMLAtt(node, "Time", "");
                    DicFake.Object["Type"] = CDesktopHelp.XMLAtt(node, "Type", "");
                    XmlNode vvNode = node.SelectSingleNode("Content");
                    // A missing Content or Position child becomes an empty string, so later
                    // lookups still find the key.
                    if (vvNode != null)
                    {
                        DicFake.Object["Value"] = vvNode.InnerXml;
                    }
                    else
                    {
                        DicFake.Object["Value"] = "";
                    }
                    vvNode = node.SelectSingleNode("Position");
                    if (vvNode != null)
                    {
                        DicFake.Object["Position"] = vvNode.InnerXml;
                    }
                    else
                    {
                        DicFake.Object["Position"] = "";
                    }
                    // Passes false so that replayed entries are not written to the log a second
                    // time.
                    AppendLog(DicFake.Object, false); 
                }
 
            }
             
        }

        /// <summary>
        /// Rebuilds the view from scratch. Rows and groups are cleared first, then cached nodes are
        /// replayed before new nodes, each under a lock on its own node.
        /// </summary>
        private void ReFilterLog()
        {
            listViewLog.Items.Clear();
            listViewLog.Groups.Clear();
            lock (m_Log.m_CacheNode)
            {
                AppendLog(m_Log.m_CacheNode);
            }
            lock (m_Log.m_NewNode)
            {
                AppendLog(m_Log.m_NewNode);
            }
            
        }

        /// <summary>
        /// Entry point for one log record. With bWriteLog set, the record is written to m_Log
        /// before any filtering, so hidden entries are still stored.
        /// </summary>
        public void AppendLog(SyveVik.IDictionary vDic, bool bWriteLog)
        {
            if (bWriteLog)
            {
                m_Log.WriteLog(vDic);
            }
            // Rewrites vDic's Provider to its display name; the module filter below is keyed by
            // that name.
            TransLogInfo(vDic);
            string providerName = CDesktopHelp.DicValue(vDic, "Provider", "");
            if (string.IsNullOrEmpty(providerName))
            {
                return;
            }
            string vLogType = CDesktopHelp.DicValue(vDic, "Type", "");
            // The raw type is mapped to its configured caption; a type with no caption under
            // LogTypes is dropped.
            vLogType = m_Help.ReadAddinValue<string>("LogTypes\\" + vLogType, "");
            if (string.IsNullOrEmpty(vLogType))
            {
                return;
            }

            this.PushCheckState(m_CheckLogType, m_LogTypeFilter);
            this.PushCheckState(m_CheckModuleType, m_ModuleTypeFilter);
            if (m_CheckModuleType.ContainsKey(providerName))
            {
                if (!m_CheckModuleType[providerName])
                {
                    return;
                }
            }
            else
            {
                // The first entry from a new module adds that module to the drop-down, checked,
                // and is then shown if its type passes.
                m_ModuleTypeFilter.Items.Add(providerName);
                m_ModuleTypeFilter.CheckBoxItems[m_ModuleTypeFilter.Items.Count - 1].Checked = true;
                
            }
            
            // A type caption that is not among the type drop-down's items is dropped.
            if (!m_CheckLogType.ContainsKey(vLogType))
            {
                return;
            }
            
            
            if (!m_CheckLogType[vLogType])
            {
                
                return;
            }

            this.AppendLog(CDesktopHelp.DicValue(vDic, "Provider", ""),
                CDesktopHelp.DicValue(vDic, "Time", ""),
                vLogType,
                CDesktopHelp.DicValue(vDic, "Value", ""),
                CDesktopHelp.DicValue(vDic, "Position", ""));
            
        }
        private void TransLogInfo(SyveVik.IDictionary vDic)
        {
            string strProvider = CDesktopHelp.DicValue(vDic, "Provider", "");
            strProvider = this.ProviderName(strProvider);
            vDic["Provider"] = strProvider;
        }
        /// <summary>
        /// An add-in with a non-empty caption yields that caption, and one with an empty caption
        /// yields the raw name. With no add-in, the two reserved names (matched case-sensitively)
        /// get fixed captions and any other name comes back unchanged.
        /// </summary>
        private string ProviderName(string strName)
        {
            IAddIn Addin = m_Help.m_App.AddIns[strName];
            if (Addin == null)
            {
                if (string.Compare(strName, "Application", false) == 0)
                {
                    return "主程序";
                }
                else if (string.Compare(strName, "View", false) == 0)
                {
                    return "视图";
                }
                else
                {
                    return strName;
                }
            }
            if (string.IsNullOrEmpty( Addin.Caption ))
            {
                return strName;
            }
            else
            {
                return Addin.Caption;
            }
        }
        /// <summary>
        /// Adds one row under its provider's group, creating the group when no existing group name
        /// matches case-insensitively.
        /// </summary>
        public void AppendLog(string strProvider, string strTime, string vLogType, string strLog, string strPosition)
        {
            strProvider = ProviderName(strProvider);
            // A zero count is treated as 1. Oldest rows are removed until fewer than icount remain
            // before the new row is added, so the list keeps icount rows; with MaxLog at 1000 and
            // 1000 rows, one row is removed.
            int icount = Convert.ToInt32(this.MaxLog.Value);
            if (icount == 0)
            {
                icount = 1;
            }
            while (listViewLog.Items.Count >= icount)
            {
                listViewLog.Items.RemoveAt(0);
            }
            ListViewItem item = listViewLog.Items.Add(strProvider);
            item.SubItems.Add(strTime);
            item.SubItems.Add(vLogType);
            item.SubItems.Add(strLog);
            item.SubItems.Add(strPosition);
            foreach (ListViewGroup group in listViewLog.Groups)
            {
                if (string.Compare(group.Name, strProvider, true) == 0)
                {
                    group.Items.Add(item);
                    return;
                }
            }
            {
                ListViewGroup group= new ListViewGroup(strProvider);
                group.Name = strProvider;
                listViewLog.Groups.Add(group);
                group.Items.Add(item);
            }
        }
        /// <summary>
        /// Writes one row as a Log element with attribute and child values taken from the sub-items
        /// in column order. InnerXml parses the text as XML, so an exception is caught and ignored,
        /// and the Log element already appended keeps whatever was set before the failure.
        /// </summary>
        private void AppendXMLLog(XmlNode vRootNode, ListViewItem item)
        {
            try
            {
                XmlNode vLog = vRootNode.AppendChild(vRootNode.OwnerDocument.CreateElement("Log"));
                CDesktopHelp.AppendXmlAttribute(vLog, "Provider", item.SubItems[0].Text);
                CDesktopHelp.AppendXmlAttribute(vLog, "Time", item.SubItems[1].Text);
                CDesktopHelp.AppendXmlAttribute(vLog, "Type", item.SubItems[2].Text);
                vLog.AppendChild(vLog.OwnerDocument.CreateElement("Content")).InnerXml = item.SubItems[3].Text;
                vLog.AppendChild(vLog.OwnerDocument.CreateElement("Position")).InnerXml = item.SubItems[4].Text;
            }
            catch
            {

            }
            
 
        }

        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            // Only a plain Ctrl+C with at least one selected row copies anything.
            if (e.Alt || e.Shift)
            {
                return;
            }
            if (listViewLog.SelectedItems.Count == 0)
            {
                return;
            }
            if (e.KeyCode == Keys.C && e.Control)
            {
                XmlDocument vDoc = new XmlDocument();
                XmlNode vRoot = vDoc.AppendChild(vDoc.CreateElement("Logs"));
                foreach (ListViewItem item in listViewLog.SelectedItems)
                {
                    AppendXMLLog(vRoot, item);
                }
                
                // The information message is shown before the clipboard is replaced.
                m_Help.MsgBox("StringTable\\Log\\LOG_COPYTO_CLIPBOARD", "StringTable\\MSG_INFORMATION");
                Clipboard.Clear();
                
                Clipboard.SetText(vRoot.OuterXml);
                    
            }
        }
        /// <summary>
        /// Stretches the last column so all columns end 25 pixels short of the list's width;
        /// nothing changes once columns already exceed width + 25.
        /// </summary>
        private void listViewLog_Resize(object sender, EventArgs e)
        {
            int iLength = 0;
            foreach (ColumnHeader header in listViewLog.Columns)
            {
                iLength +=header.Width;               
            }
            if (iLength > listViewLog.Width + 25)
            {
                return;
            }
            ColumnHeader header2 = listViewLog.Columns[listViewLog.Columns.Count - 1];
            // For example, with a width of 700, columns totalling 671 and a last column of 60, the
            // new width is 700 - 671 + 60 - 25 = 64.
            header2.Width = listViewLog.Width - iLength+header2.Width - 25;

        }
    }
}
