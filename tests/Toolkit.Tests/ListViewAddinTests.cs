/*
 * Drives the list-view build of the Log add-in through AddinHost: rows grouped by provider with
 * type captions, the view limit, XML file batches, filter combos, Ctrl+C copy, the dock toggle and
 * the options page. Protected or private members such as OnDropDown, m_Popup and OnKeyDown are
 * reached by reflection to act as the user. Each using block connects a fresh host with the given
 * settings and disconnects it when it ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using SyveVik;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// The list-view build of the Log add-in, driven through CLog as the host calls it.
    /// </summary>
    public class ListViewAddinTests
    {
        const geoEventType Log = geoEventType.geoEventDisplayLog, Info = geoEventType.geoEventDisplayInfo,
            Fail = geoEventType.geoEventDisplayFail, Warn = geoEventType.geoEventDisplayWarn, Status = geoEventType.geoEventDisplayStatus;

        static string[] Rows(ListView list)
        {
            // Renders each item as group header, first column, type caption and content, separated
            // by |.
            return list.Items.Cast<ListViewItem>().Select(i => i.Group.Header + "|" + i.SubItems[0].Text + "|" + i.SubItems[2].Text + "|" + i.SubItems[3].Text).ToArray();
        }

        [Fact]
        public void EntriesShowGroupedByProviderNameWithTypeCaptions()
        {
            using (var a = new AddinHost("ListView", "80004", ""))
            {
                Assert.True(a.Connected);
                // Connecting creates a Logs folder under the host folder.
                Assert.True(Directory.Exists(Path.Combine(a.Folder, "Logs")));
                a.Display(Info, "Application", "one");
                a.Display(Fail, "View", "two");
                a.Display(Warn, "Draw", "three");
                a.Display(Log, "Other", "four");
                // The Status entry shows no row, so six displays give five rows. Repeated
                // Application entries share one group, which leaves four groups. Known provider
                // names appear under a caption, while Other keeps its own name.
                a.Display(Status, "Application", "no caption");
                a.Display(Info, "Application", "five");
                var list = a.Find<ListView>();
                Assert.Equal(new[] { "主程序|主程序|信息|one", "视图|视图|错误|two", "绘图|绘图|警告|three", "Other|Other|日志|four", "主程序|主程序|信息|five" }, Rows(list));
                Assert.Equal(4, list.Groups.Count);

                // The list held 5 rows; adding 105 gives 110, and a cap of 100 drops the oldest 10
                // (the five first rows and n0 to n4), so n5 comes first.
                a.Find<NumericUpDown>().Value = 100;
                for (int i = 0; i < 105; i++)
                    a.Display(Info, "Application", "n" + i);
                Assert.Equal(100, list.Items.Count);
                Assert.EndsWith("|n5", Rows(list)[0]);
            }
        }

        [Fact]
        public void TheXmlFileGetsFullBatchesTimedFlushesAndWhatIsPendingAtDisconnect()
        {
            // With a batch of 2 and timer 0, the second entry fills the batch and creates the
            // file. The third stays pending until Disconnect writes it.
            using (var a = new AddinHost("ListView", "MaxFileLogCache", "<Node Name=\"MaxFileLogCache\">2</Node>", "FileLogCacheTimer", "<Node Name=\"FileLogCacheTimer\">0</Node>"))
            {
                a.Display(Info, "Application", "one");
                a.Display(Fail, "View", "<b>two</b>");
                Assert.True(AddinHost.Until(() => File.Exists(a.LogFile())));
                a.Display(Warn, "Application", "three");
                a.Host.Disconnect();
                var doc = new XmlDocument();
                doc.Load(a.LogFile());
                // Content is stored as inner XML, so markup in a value becomes elements and reads
                // back unchanged.
                Assert.Equal(new[] { "one", "<b>two</b>", "three" }, doc.SelectNodes("/Logs/Log/Content").Cast<XmlNode>().Select(n => n.InnerXml));
                Assert.Equal("View", doc.SelectNodes("/Logs/Log")[1].Attributes["Provider"].Value);
                Assert.Equal("80002", doc.SelectNodes("/Logs/Log")[1].Attributes["Type"].Value);
                Assert.Equal("Host", doc.SelectSingleNode("/Logs/Log/Position").InnerText);
                // After Disconnect, Display is refused.
                Assert.False(a.Display(Info, "Application", "after"));
            }
            // With a timer of 1 and the default batch, the single entry reaches the file only
            // through the timed flush.
            using (var a = new AddinHost("ListView", "FileLogCacheTimer", "<Node Name=\"FileLogCacheTimer\">1</Node>"))
            {
                a.Display(Info, "Application", "timed");
                Assert.True(AddinHost.Until(() => File.Exists(a.LogFile())));
            }
            // With EnableLog false, entries are refused and the list stays empty.
            using (var a = new AddinHost("ListView", "EnableLog", "<Node Name=\"EnableLog\">false</Node>"))
            {
                Assert.False(a.Display(Info, "Application", "refused"));
                Assert.Empty(a.Find<ListView>().Items);
            }
        }

        /// <summary>
        /// Opens the combo's drop-down through OnDropDown and waits until m_Popup is set. It then
        /// flips the check box at the index and closes the popup, after which the list shows the
        /// change.
        /// </summary>
        static void ChangeFilter(CheckBoxComboBox combo, int index)
        {
            combo.GetType().GetMethod("OnDropDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(combo, new object[] { EventArgs.Empty });
            var popup = (ToolStripDropDown)null;
            Assert.True(AddinHost.Until(() => (popup = (ToolStripDropDown)combo.GetType().GetField("m_Popup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(combo)) != null));
            var box = (CheckBox)((ToolStripControlHost)popup.Items[index]).Control;
            box.Checked = !box.Checked;
            popup.Close();
        }

        [Fact]
        public void UncheckingATypeOrModuleRebuildsTheListFromHistoryAndPendingBatch()
        {
            // The batch settings put one and two in the written history and leave three pending,
            // so a filter change must rebuild the list from both.
            using (var a = new AddinHost("ListView", "MaxFileLogCache", "<Node Name=\"MaxFileLogCache\">2</Node>", "FileLogCacheTimer", "<Node Name=\"FileLogCacheTimer\">0</Node>"))
            {
                a.Display(Info, "Application", "one");
                a.Display(Fail, "View", "two");
                Assert.True(AddinHost.Until(() => File.Exists(a.LogFile())));
                a.Display(Info, "View", "three");
                var combos = AddinHost.All<CheckBoxComboBox>(a.Panel).ToArray();
                // Unchecking item 1 of the first combo hides the Info rows, including the pending
                // three, and leaves the Fail row from View.
                ChangeFilter(combos[0], 1);
                Assert.Equal(new[] { "视图|视图|错误|two" }, Rows(a.Find<ListView>()));
                // Checking it again restores them. Unchecking item 1 of the second combo then
                // hides View's rows and leaves only one.
                ChangeFilter(combos[0], 1);
                ChangeFilter(combos[1], 1);
                Assert.Equal(new[] { "主程序|主程序|信息|one" }, Rows(a.Find<ListView>()));
            }
        }

        [Fact]
        public void CtrlCCopiesSelectedRowsAsLogsXmlAfterAnInformationMessage()
        {
            using (var a = new AddinHost("ListView"))
            {
                a.Display(Info, "Application", "one");
                a.Display(Warn, "View", "two");
                var list = a.Find<ListView>();
                list.Items[1].Selected = true;
                // Ctrl+C through the protected OnKeyDown copies the one selected row and shows one
                // message.
                list.GetType().GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { new KeyEventArgs(Keys.Control | Keys.C) });
                Assert.Single(a.Messages);
                var doc = new XmlDocument();
                doc.LoadXml(Clipboard.GetText());
                var log = doc.SelectSingleNode("/Logs/Log");
                Assert.Equal(1, doc.DocumentElement.ChildNodes.Count);
                Assert.Equal("视图", log.Attributes["Provider"].Value);
                // The copied XML carries the displayed captions as Provider and Type, not the raw
                // name and number that the file holds.
                Assert.Equal("警告", log.Attributes["Type"].Value);
                Assert.Equal("two", log.SelectSingleNode("Content").InnerXml);
            }
        }

        [Fact]
        public void LogViewTogglesTheWindowAndOnlyItsOptionPageIsAnswered()
        {
            using (var a = new AddinHost("ListView"))
            {
                // The add-in's window starts hidden. The button toggles it between docked at the
                // bottom, with the panel moved into the host's bottom panel and the button
                // checked, and hidden.
                var window = a.Host.Windows_[0];
                Assert.False(window.Visible);
                a.Host.LogViewButton.PerformClick();
                Assert.Equal(geoWindowDockState.geoDockBottom, window.DockState);
                Assert.True(a.Host.LogViewButton.Checked);
                Assert.Same(a.Panel, a.Host.BottomPanel.Controls[0]);
                a.Host.LogViewButton.PerformClick();
                Assert.Equal(geoWindowDockState.geoDockHide, window.DockState);
                Assert.False(a.Host.LogViewButton.Checked);

                // Option page events for another form are declined with no result. Two requests
                // for Log.FormOptionLog are both answered with the same page object.
                var other = new Host.DesktopEvent { Type = geoEventType.geoEventOptionPage, EventValue = "Other.FormOption" };
                Assert.False(a.Host.Deal(other));
                Assert.Null(other.Result);
                var first = new Host.DesktopEvent { Type = geoEventType.geoEventOptionPage, EventValue = "Log.FormOptionLog" };
                var second = new Host.DesktopEvent { Type = geoEventType.geoEventOptionPage, EventValue = "Log.FormOptionLog" };
                Assert.True(a.Host.Deal(first) && a.Host.Deal(second));
                Assert.Same(first.Result, second.Result);
            }
        }

        [Fact]
        public void TheOptionsPageLoadsFollowsEnableFallsBackAndSavesWhatChanged()
        {
            using (var a = new AddinHost("ListView"))
            {
                a.Host.ShowFormByString("Log.FormOptionLog");
                var page = a.Forms("Log.FormOptionLog").Single();
                var enable = AddinHost.All<CheckBox>(page).Single();
                var folder = AddinHost.All<TextBox>(page).First(t => t.Name == "LogFolderName");
                // The folder box is filled only after the page is shown, so the test waits for it.
                Assert.True(AddinHost.Until(() => folder.Text.Length > 0));
                Assert.Equal(Path.Combine(a.Folder, "Logs"), folder.Text);
                Assert.Equal("DesktopLog.log", AddinHost.All<TextBox>(page).Single(t => t.Name == "LogFileName").Text);
                Assert.Equal(6, AddinHost.All<CheckedListBox>(page).Single().Items.Count);

                // Unchecking enable disables the folder box.
                enable.Checked = false;
                Assert.False(folder.Enabled);
                // Applying a folder that does not exist shows two messages, an error and a restart
                // notice. The box falls back to ../Data/Log under the host folder, and the setting
                // is saved as that relative path.
                folder.Text = Path.Combine(a.Folder, "missing");
                AddinHost.All<Button>(page).Single(b => b.Text == "应用").PerformClick();
                Assert.Equal(2, a.Messages.Count);
                Assert.Contains("日志路劲设置不正确", a.Messages[0]);
                Assert.Contains("重启生效", a.Messages[1]);
                Assert.Equal(Path.GetFullPath(Path.Combine(a.Folder, "../Data/Log")), folder.Text.TrimEnd('/'));
                string saved = File.ReadAllText(a.Settings);
                Assert.Contains("<Node Name=\"EnableLog\" Type=\"System.Boolean\">False</Node>", saved);
                Assert.Contains("<Node Name=\"LogFolder\" Type=\"Directory\">../Data/Log", saved);
                page.Hide();
            }
            using (var a = new AddinHost("ListView", "MaxFileLogCache", "<Node Name=\"MaxFileLogCache\">2</Node>"))
            {
                a.Host.ShowFormByString("Log.FormOptionLog");
                // The page from the previous host was hidden, not closed, so the visible one is
                // picked.
                var page = a.Forms("Log.FormOptionLog").Single(f => f.Visible);
                // The page shows 50 here even though the host was given MaxFileLogCache 2.
                Assert.Equal(50, AddinHost.All<NumericUpDown>(page).Single(n => n.Name == "MaxCountWrite").Value);
                page.Hide();
            }
        }
    }
}
