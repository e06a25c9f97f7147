/*
 * Runs the same cases against COMM.LOG and Log.LOG through the delegates in Api, and checks the
 * day files in the LOG folder beside the application. Parallel runs are off for the whole
 * assembly, because these loggers keep static settings such as recday and share their files.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Toolkit.Tests
{
    /// <summary>
    /// COMM.LOG and Log.LOG are the same logger in two programs; each case runs on both.
    /// </summary>
    public class LogTests
    {
        class Api
        {
            public Action<string> SetDebug;
            public Action<bool> SetPath;
            public Action<string, string> Add;
            public Action<string, string, string> AddThread;
            public Action<int> RecDay;
        }

        static Api For(string which)
        {
            if (which == "COMM")
                return new Api { SetDebug = COMM.LOG.Set_debug, SetPath = COMM.LOG.SetPath, Add = COMM.LOG.Add, AddThread = COMM.LOG.Add, RecDay = d => COMM.LOG.recday = d };
            return new Api { SetDebug = Log.LOG.Set_debug, SetPath = Log.LOG.SetPath, Add = Log.LOG.Add, AddThread = Log.LOG.Add, RecDay = d => Log.LOG.recday = d };
        }

        static string Day(int back, string thread)
        {
            // Builds the name as LOG, then the date back days as yyyy-MM-dd, then the thread
            // suffix, then .LOG.
            return Path.Combine(Application.StartupPath, "LOG", DateTime.Today.AddDays(-back).ToString("yyyy-MM-dd") + thread + ".LOG");
        }

        [Theory]
        [InlineData("COMM")]
        [InlineData("Log")]
        public void AddAppendsTimeTitleTextLinesToTheDayFile(string which)
        {
            var log = For(which);
            log.SetDebug("1");
            log.SetPath(false);
            string marker = Guid.NewGuid().ToString("N");
            log.Add("Title", marker);
            log.AddThread("T" + which, "Other", marker);
            // Each line holds the time with milliseconds, then the title and the text, each
            // followed by four spaces.
            Assert.Matches(@"^\d\d:\d\d:\d\d\.\d{3}    Title    " + marker + "    $", File.ReadAllLines(Day(0, "")).Single(l => l.Contains(marker)));
            Assert.Contains("    Other    " + marker, File.ReadAllText(Day(0, "T" + which)));
        }

        [Theory]
        [InlineData("COMM")]
        [InlineData("Log")]
        public void DebugOffWritesNothing(string which)
        {
            var log = For(which);
            log.SetPath(false);
            log.SetDebug("0");
            string marker = Guid.NewGuid().ToString("N");
            log.Add("Title", marker);
            // Debug is turned back on so that later cases on the same static logger still write.
            log.SetDebug("1");
            Assert.False(File.Exists(Day(0, "")) && File.ReadAllText(Day(0, "")).Contains(marker));
        }

        [Theory]
        [InlineData("COMM")]
        [InlineData("Log")]
        public void AddDeletesTheFileFromRecdayDaysBack(string which)
        {
            var log = For(which);
            log.SetDebug("1");
            log.SetPath(false);
            // With recday 3, a write for thread R deletes that thread's file from exactly 3 days
            // back and keeps the one from 2 days back. recday is then set to 15.
            log.RecDay(3);
            Directory.CreateDirectory(Path.GetDirectoryName(Day(0, "")));
            File.WriteAllText(Day(3, "R"), "old");
            File.WriteAllText(Day(2, "R"), "newer");
            log.AddThread("R", "Title", "text");
            log.RecDay(15);
            Assert.False(File.Exists(Day(3, "R")));
            Assert.True(File.Exists(Day(2, "R")));
        }

        [Fact]
        public void SqlServerParaLogsIntoTheWebApplicationsLogFolder()
        {
            string site = Path.Combine(Path.GetTempPath(), "toolkit-web-" + Guid.NewGuid().ToString("N"));
            string marker = Guid.NewGuid().ToString("N");
            // Starts a web host in a temp site. The log.axd request returns two file paths split
            // by newlines: the first is the site's LOG day file, and both contain the logged line.
            string[] files = WebExample.WebHost.Start(site).Get("log.axd", "title=Web&text=" + marker).Split('\n');
            Assert.Equal(Path.Combine(site, "LOG", DateTime.Today.ToString("yyyy-MM-dd") + ".LOG"), files[0]);
            Assert.Contains("    Web    " + marker, File.ReadAllText(files[0]));
            Assert.Contains("    Web    " + marker, File.ReadAllText(files[1]));
        }
    }
}
