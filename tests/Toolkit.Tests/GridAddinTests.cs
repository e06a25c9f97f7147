/*
 * Drives the grid build of the Log add-in through AddinHost, which connects it, passes display
 * events in and exposes its controls, forms and saved settings. Rows are read back as
 * "type:provider" from grid columns 4 and 2. Private members such as m_FormLog and m_tblLogCache
 * are reached by reflection. The tests cover the view's row limit, the icon and time cells, the
 * cache cap, the filter, pause, alert and clear buttons, and settings kept across a disconnect and
 * reconnect.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SyveVik;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// The grid build of the Log add-in, driven through CLog as the host calls it.
    /// </summary>
    public class GridAddinTests
    {
        /// <summary>
        /// Short names for six display event types. Their int values are used as provider names
        /// such as P80001.
        /// </summary>
        const geoEventType Log = geoEventType.geoEventDisplayLog, Info = geoEventType.geoEventDisplayInfo, Fail = geoEventType.geoEventDisplayFail,
            Warn = geoEventType.geoEventDisplayWarn, Status = geoEventType.geoEventDisplayStatus, Exception = geoEventType.geoEventDisplayException;

        static dynamic FormLog(AddinHost a)
        {
            return a.Host.AddIn.GetType().GetField("m_FormLog", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(a.Host.AddIn);
        }

        static ToolStripItem Tool(AddinHost a, string name)
        {
            var strip = a.Find<ToolStrip>();
            // Looks for the item on the strip first, then in the drop-down of
            // toolStripSplitButton1.
            return strip.Items[name] ?? ((ToolStripSplitButton)strip.Items["toolStripSplitButton1"]).DropDownItems[name];
        }

        static string[] Types(AddinHost a)
        {
            return a.Find<DataGridView>().Rows.Cast<DataGridViewRow>().Select(r => r.Cells[4].Value + ":" + r.Cells[2].Value).ToArray();
        }

        [Fact]
        public void EntriesShowAsRowsWithTheirIconAndTimeAsTheViewLetsThrough()
        {
            // MaxLogInView is 3, and after six displays exactly three rows are shown.
            using (var a = new AddinHost("Grid", "MaxLogInView", "<Node Name=\"MaxLogInView\">3</Node>"))
            {
                foreach (var type in new[] { Log, Info, Fail, Warn, Status, Exception })
                    Assert.True(a.Display(type, "P" + (int)type, "v"));
                Assert.Equal(new[] { "80001:P80001", "80002:P80002", "80005:P80005" }, Types(a));
                var grid = a.Find<DataGridView>();
                var dic = new CDictionary();
                dic["Type"] = 80002;
                // GetEventIcon is a static method that takes an entry dictionary. The icon column
                // stores the handle of that icon as a number and formats it as an Image.
                var icon = (System.Drawing.Icon)a.Host.AddIn.GetType().Assembly.GetType("Log.FormLog").GetMethod("GetEventIcon").Invoke(null, new object[] { dic });
                Assert.Equal(icon.Handle.ToInt64(), grid.Rows[1].Cells[1].Value);
                Assert.IsAssignableFrom<System.Drawing.Image>(grid.Rows[1].Cells[1].FormattedValue);
                // The time column is formatted as yyyy-MM-dd HH:mm:ss.
                Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", (string)grid.Rows[0].Cells[3].FormattedValue);

                // A fourth row pushes out the oldest one, so the view keeps 3 rows.
                a.Display(Info, "Last", "v");
                Assert.Equal(new[] { "80002:P80002", "80005:P80005", "80001:Last" }, Types(a));
                var noType = new CDictionary();
                noType["Provider"] = "NoType";
                // AppendLog accepts an entry that has no Type.
                Assert.True(FormLog(a).AppendLog(noType, false));

                // Changing MaxLogCache rebuilds the view, which now shows two rows, without the
                // NoType entry.
                FormLog(a).MaxLogCache = 1000;
                Assert.Equal(new[] { "80005:P80005", "80001:Last" }, Types(a));
                // With a cap of 4, the newest four cached providers are kept in order, and the
                // table never holds more than 8 rows.
                FormLog(a).MaxLogCache = 4;
                a.Display(Info, "More", "v");
                var cache = (DataTable)FormLog(a).GetType().GetField("m_tblLogCache", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(FormLog(a));
                Assert.Equal(new[] { "P80005", "Last", "NoType", "More" }, cache.Rows.Cast<DataRow>().Skip(cache.Rows.Count - 4).Select(r => (string)r["Provider"]));
                Assert.True(cache.Rows.Count <= 8);
            }
        }

        [Fact]
        public void FilterPauseAndAlertButtonsSaveTheirSettingsAndTakeEffect()
        {
            using (var a = new AddinHost("Grid", "FileLogCacheTimer", "<Node Name=\"FileLogCacheTimer\">0</Node>"))
            {
                a.Display(Info, "I", "v");
                a.Display(Fail, "F", "v");
                a.Display(Warn, "W", "v");
                Tool(a, "toolStripMenuItemLogWarn").PerformClick();
                a.Display(Warn, "W2", "v");
                a.Display(Info, "I2", "v");
                Assert.Equal(new[] { "80003:W", "80003:W2" }, Types(a));
                Tool(a, "toolStripMenuItemLogError").PerformClick();
                // Turning on error alerts and the alert button makes the next Info entry open one
                // AlertWindow, which the test closes.
                Tool(a, "toolStripButtonAlert").PerformClick();
                a.Display(Info, "I3", "pop-up");
                a.Forms("Log.AlertWindow").Single().Close();
                Assert.True(AddinHost.Until(() => a.Forms("Log.AlertWindow").Length == 0));
                // While paused, entries still reach the grid but not the log file. The file is
                // checked after Disconnect, which also saves the four settings read below.
                Tool(a, "toolStripButtonPause").PerformClick();
                a.Display(Fail, "paused", "not in the file");
                Assert.Equal("80002:paused", Types(a).Last());
                a.Host.Disconnect();
                Assert.DoesNotContain("not in the file", File.ReadAllText(a.LogFile()));
                string saved = File.ReadAllText(a.Settings);
                Assert.Contains("<Node Name=\"AlertWarn\">False</Node>", saved);
                Assert.Contains("<Node Name=\"AlertError\">True</Node>", saved);
                Assert.Contains("<Node Name=\"ShouldAlert\">True</Node>", saved);
                Assert.Contains("<Node Name=\"IsLogPause\">True</Node>", saved);
            }
            // With only ShouldAlert set from the settings, a Fail entry opens no pop-up but an
            // Info entry does. Its text lists the type, provider, position, time and value on
            // separate lines.
            using (var a = new AddinHost("Grid", "ShouldAlert", "<Node Name=\"ShouldAlert\">true</Node>"))
            {
                a.Display(Fail, "F", "no pop-up");
                Assert.Empty(a.Forms("Log.AlertWindow"));
                a.Display(Info, "Provider7", "the value");
                var alert = a.Forms("Log.AlertWindow").Single();
                string text = alert.Controls[0].Text;
                alert.Close();
                Assert.Matches(@"^geoEventDisplayInfo\n提供者：Provider7\n位置：Host\n时间:\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\nValue:" + Environment.NewLine + "the value$", text);
            }
        }

        [Fact]
        public void ClearEmptiesAndTheSettingsButtonsFormSavesForTheNextConnect()
        {
            using (var a = new AddinHost("Grid"))
            {
                a.Display(Info, "I", "v");
                Tool(a, "toolStripButtonClear").PerformClick();
                Assert.Empty(Types(a));
                // The options form opened by this button starts with a view size of 100. OK saves
                // 7, which comes back as MaxLogView after the add-in reconnects from its dll
                // beside the settings file.
                Tool(a, "toolStripButtonMemoryOpt").PerformClick();
                var form = a.Forms("Log.FormOptionLog").Single();
                var view = AddinHost.All<TextBox>(form).Single(t => t.Name == "textBoxView");
                Assert.Equal("100", view.Text);
                view.Text = "7";
                AddinHost.All<Button>(form).Single(b => b.Name == "buttonOK").PerformClick();
                form.Hide();
                a.Host.Disconnect();
                Assert.True(a.Host.Connect(Path.Combine(Path.GetDirectoryName(a.Settings), "Log.Grid.dll"), "Log", "日志"));
                Assert.Equal(7, FormLog(a).MaxLogView);
            }
        }
    }
}
