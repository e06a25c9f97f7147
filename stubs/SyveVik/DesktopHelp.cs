/*
 * Stand-in for DesktopHelp, the SyveVik host's add-in helper library: CDesktopHelp (settings,
 * paths, messages, dictionary and XML helpers), FormPageSheet (an options page) and
 * CCHMHelpControl (a plain help control). Only what the Log add-in calls.
 *
 * Settings live in an XML file of nested <Node Name="..."> elements; "A\B\C" names a path of
 * them. The add-in's own settings sit under IAddin\<add-in name>\. The file is <add-in name>.config.xml
 * beside the add-in's assembly, which ships it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using SyveVik;

namespace DesktopHelp
{
    public class CDesktopHelp
    {
        public enum EventType
        {
            geoEventDisplayLog = geoEventType.geoEventDisplayLog,
            geoEventDisplayInfo = geoEventType.geoEventDisplayInfo,
            geoEventDisplayFail = geoEventType.geoEventDisplayFail,
            geoEventDisplayWarn = geoEventType.geoEventDisplayWarn,
            geoEventDisplayStatus = geoEventType.geoEventDisplayStatus,
            geoEventDisplayException = geoEventType.geoEventDisplayException
        }

        public IApplication m_App;
        public string m_strName;
        readonly string m_SettingsFile;
        readonly XmlDocument m_Settings = new XmlDocument();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CDesktopHelp(IApplication vApp, string strName)
        {
            m_App = vApp;
            m_strName = strName;
            string folder = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
            m_SettingsFile = Path.Combine(folder, strName + ".config.xml");
            if (File.Exists(m_SettingsFile))
                m_Settings.Load(m_SettingsFile);
            else
                m_Settings.AppendChild(m_Settings.CreateElement("Settings"));
        }

        #region settings

        XmlElement FindNode(string strPath, bool bCreate)
        {
            XmlElement node = m_Settings.DocumentElement;
            foreach (string name in strPath.Split('\\'))
            {
                if (name.Length == 0)
                    continue;
                XmlElement child = null;
                foreach (XmlNode n in node.ChildNodes)
                    if (n is XmlElement && ((XmlElement)n).GetAttribute("Name") == name)
                        child = (XmlElement)n;
                if (child == null)
                {
                    if (!bCreate)
                        return null;
                    child = m_Settings.CreateElement("Node");
                    child.SetAttribute("Name", name);
                    node.AppendChild(child);
                }
                node = child;
            }
            return node;
        }

        static T Convert<T>(object value, T vDefault)
        {
            if (value is T)
                return (T)value;
            try
            {
                return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return vDefault;
            }
        }

        string AddinPath(string strKey)
        {
            return "IAddin\\" + m_strName + "\\" + strKey;
        }

        public T ReadValue<T>(string strPath, T vDefault)
        {
            XmlElement node = FindNode(strPath, false);
            return node == null ? vDefault : Convert(node.InnerText, vDefault);
        }

        public void WriteValue<T>(string strPath, T vValue)
        {
            FindNode(strPath, true).InnerText = System.Convert.ToString(vValue, System.Globalization.CultureInfo.InvariantCulture);
        }

        public T ReadAddinValue<T>(string strKey, T vDefault)
        {
            return ReadValue(AddinPath(strKey), vDefault);
        }

        public void WriteAddinValue<T>(string strKey, T vValue)
        {
            WriteValue(AddinPath(strKey), vValue);
        }

        /// <summary>
        /// Writes the value with its type and saves the settings file; with bCreate false a key
        /// that is not there yet is left alone.
        /// </summary>
        public void SaveAddinValue(string strKey, string strType, bool bCreate, object vValue)
        {
            XmlElement node = FindNode(AddinPath(strKey), bCreate);
            if (node == null)
                return;
            node.SetAttribute("Type", strType);
            node.InnerText = System.Convert.ToString(vValue, System.Globalization.CultureInfo.InvariantCulture);
            AddinValueToFile();
        }

        public SyveVik.IList EnumAddinConfigChild(string strKey)
        {
            var list = new CList();
            XmlElement node = FindNode(AddinPath(strKey), false);
            if (node != null)
                foreach (XmlNode n in node.ChildNodes)
                    if (n is XmlElement)
                        list.Add(((XmlElement)n).GetAttribute("Name"));
            return list;
        }

        public void AddinValueToFile()
        {
            m_Settings.Save(m_SettingsFile);
        }

        #endregion

        #region paths and messages

        string HostFolder
        {
            get { return new FileInfo(m_App.ApplicationPath).Directory.FullName; }
        }

        /// <summary>
        /// A path relative to the host's folder made absolute; empty stays empty.
        /// </summary>
        public string AbsoluteFile(string strFile)
        {
            if (string.IsNullOrEmpty(strFile))
                return strFile;
            return Path.GetFullPath(Path.Combine(HostFolder, strFile.Replace('\\', Path.DirectorySeparatorChar)));
        }

        public static string GetRelativePath(string strFrom, string strTo)
        {
            var from = new Uri(Path.GetFullPath(strFrom).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
            var to = new Uri(Path.GetFullPath(strTo));
            string relative = Uri.UnescapeDataString(from.MakeRelativeUri(to).ToString());
            return relative.Length == 0 ? "." : relative.Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Each argument is a string-table key, or plain text when no such key is set.
        /// </summary>
        public DialogResult MsgBox(string strText, string strCaption)
        {
            return MessageBox.Show(ReadValue(strText, strText), ReadValue(strCaption, strCaption), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region dictionaries and XML

        public class CDicHolder : IDisposable
        {
            public SyveVik.IDictionary Object = new CDictionary();

            public void Dispose()
            {
                Object.Clear();
            }
        }

        public CDicHolder NewDic()
        {
            return new CDicHolder();
        }

        public static T DicValue<T>(SyveVik.IDictionary vDic, string strKey, T vDefault)
        {
            if (vDic == null || !vDic.ContainsKey(strKey) || vDic[strKey] == null)
                return vDefault;
            return Convert(vDic[strKey], vDefault);
        }

        public static bool DictionaryContainKey(SyveVik.IDictionary vDic, string strKey)
        {
            return vDic != null && vDic.ContainsKey(strKey);
        }

        public static bool CheckNullAndType(object vValue, Type vType)
        {
            return vValue != null && vType.IsInstanceOfType(vValue);
        }

        public static bool CheckBitMask(FileAttributes vValue, FileAttributes vMask)
        {
            return (vValue & vMask) == vMask;
        }

        public static void AppendXmlAttribute(XmlDocument vDoc, XmlNode vNode, string strName, string strValue)
        {
            XmlAttribute attr = vDoc.CreateAttribute(strName);
            attr.Value = strValue;
            vNode.Attributes.Append(attr);
        }

        public static void AppendXmlAttribute(XmlNode vNode, string strName, string strValue)
        {
            AppendXmlAttribute(vNode.OwnerDocument, vNode, strName, strValue);
        }

        public static string XMLAtt(XmlNode vNode, string strName, string strDefault)
        {
            XmlAttribute attr = vNode.Attributes == null ? null : vNode.Attributes[strName];
            return attr == null ? strDefault : attr.Value;
        }

        #endregion
    }

    /// <summary>
    /// An options page: the derived page puts its controls in PageContainer. Shown, it loads its
    /// data (PageDataChanged) and is told it is active (PageActived); the apply button calls
    /// PageApply.
    /// </summary>
    public class FormPageSheet : Form
    {
        protected Panel PageContainer = new Panel();

        public FormPageSheet(string strAddinName)
        {
            var apply = new Button { Text = "应用", Dock = DockStyle.Bottom };
            apply.Click += (s, e) => PageApply();
            PageContainer.Dock = DockStyle.Fill;
            Controls.Add(PageContainer);
            Controls.Add(apply);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            PageDataChanged();
            PageActived();
        }

        protected virtual void PageDataChanged()
        {
        }

        protected virtual void PageActived()
        {
        }

        protected virtual void PageApply()
        {
        }
    }

    /// <summary>
    /// A plain help control: a link-like label naming the help topic's number.
    /// </summary>
    public class CCHMHelpControl : Label
    {
        public CCHMHelpControl(CDesktopHelp vHelp, int nTopic)
        {
            Text = "? " + nTopic;
            AutoSize = true;
            Dock = DockStyle.Bottom;
            ForeColor = Color.Blue;
        }
    }
}
