/*
 * Checks the Starts.Mitetor.Log writers against settings that put their files under mitetor/. It
 * covers per-writer minimum levels, tab-separated lines, backup rotation by size, CSV dumps of
 * DataSets and DataTables, recovery after a failed CSV write, and the background queue inside
 * LogPool.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Starts.Mitetor.Log;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// Settings come from this project's App.config: files under mitetor/ in the working folder.
    /// </summary>
    public class MitetorTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this clears files left by earlier tests or
        /// runs.
        /// </summary>
        public MitetorTests()
        {
            if (Directory.Exists("mitetor"))
                Directory.Delete("mitetor", true);
            Directory.CreateDirectory("mitetor");
        }

        [Fact]
        public void WriteAppendsTabSeparatedLinesAtOrAboveTheMinimumLevel()
        {
            var log = new BusinessLog();
            log.Write(LogType.Detail, "Cls", "too low");
            log.Write(LogType.Infomation, "Cls", "kept");
            // Single() fails unless the Detail line was dropped. The fields are a timestamp, one
            // field the test skips, the type name, the class and the message.
            string[] fields = File.ReadAllLines("mitetor/business.log").Single().Split('\t');
            Assert.Equal(new[] { "Infomation", "Cls", "kept" }, fields.Skip(2));
            Assert.True(DateTime.TryParse(fields[0], out _));
        }

        [Fact]
        public void MinimumLevelTakesNumbersAndNamesInAnyCase()
        {
            // DBLog drops Infomation and keeps Warning, while UILog drops Warning and keeps Error,
            // each by its own minimum setting.
            var db = new DBLog();
            db.Write(LogType.Infomation, "Cls", "20 is below 25");
            db.Write(LogType.Warning, "Cls", "30 passes");
            var ui = new UILog();
            ui.Write(LogType.Warning, "Cls", "below error");
            ui.Write(LogType.Error, "Cls", "error passes");
            Assert.EndsWith("30 passes", File.ReadAllLines("mitetor/db.log").Single());
            Assert.EndsWith("error passes", File.ReadAllLines("mitetor/ui.log").Single());
        }

        [Fact]
        public void PastMaxSizeBackupsShiftAndAnEmptyFileStarts()
        {
            var log = new BusinessLog();
            // Thirty Error lines roll the file over into .log1 and .log2. No .log3 appears, so
            // only two backups are kept.
            for (int i = 0; i < 30; i++)
                log.Write(LogType.Error, "Cls", "line " + i);
            Assert.True(File.Exists("mitetor/business.log1"));
            Assert.True(File.Exists("mitetor/business.log2"));
            Assert.False(File.Exists("mitetor/business.log3"));
            // The last line is in the current file, or in the first backup if a rollover came
            // right after it.
            Assert.Contains("line 29", File.ReadAllText("mitetor/business.log") + File.ReadAllText("mitetor/business.log1"));
            Assert.True(new FileInfo("mitetor/business.log").Length <= 300);
        }

        [Fact]
        public void DataTableLogWritesEachTableAsCsv()
        {
            var ds = new DataSet();
            var a = ds.Tables.Add("A");
            a.Columns.Add("Name", typeof(string));
            a.Columns.Add("When", typeof(DateTime));
            a.Columns.Add("N", typeof(int));
            a.Rows.Add("x", new DateTime(2024, 1, 5, 9, 30, 0), 7);
            a.Rows.Add(DBNull.Value, DBNull.Value, DBNull.Value);
            // A column added without a type is a string, and a table with no rows still gets its
            // two header lines.
            ds.Tables.Add("B").Columns.Add("Only");
            // Each table goes to <name>.<table>.csv: a header row, a row of column type full
            // names, then the data. DateTime is written as yyyyMMddHHmmss, so 9:30 on 5 January
            // 2024 gives 20240105093000, and DBNull is written as <DBNULL>.
            new DataTableLog().Write(LogType.Warning, "Cls", "Set", ds);
            Assert.Equal(new[] { "Name,When,N", "System.String,System.DateTime,System.Int32", "x,20240105093000,7", "<DBNULL>,<DBNULL>,<DBNULL>" },
                File.ReadAllLines("mitetor/Set.A.csv"));
            Assert.Equal(new[] { "Only", "System.String" }, File.ReadAllLines("mitetor/Set.B.csv"));
        }

        [Fact]
        public void DataTableLogSkipsBelowTheMinimumLevel()
        {
            var ds = new DataSet();
            ds.Tables.Add("T").Columns.Add("C");
            // Infomation is below the DataTableLog minimum, so no file is created.
            new DataTableLog().Write(LogType.Infomation, "Cls", "Low", ds);
            Assert.False(File.Exists("mitetor/Low.T.csv"));
        }

        [Fact]
        public async Task AFailedCsvWriteLeavesTheFileToTheNextWriter()
        {
            var dt = new DataTable();
            dt.Columns.Add("C");
            var log = new DataTableLog();
            // FileShare.None makes this first write fail while the handle is open.
            using (File.Open("mitetor/Locked.csv", FileMode.Create, FileAccess.Write, FileShare.None))
                log.Write(LogType.Error, "Cls", "Locked", dt);
            // A plain DataTable goes to <name>.csv. Running the second write on a task lets
            // WhenAny catch a hang within 5 seconds instead of blocking the test.
            var next = Task.Run(() => log.Write(LogType.Error, "Cls", "Locked", dt));
            Assert.Same(next, await Task.WhenAny(next, Task.Delay(5000)));
            Assert.Equal(new[] { "C", "System.String" }, File.ReadAllLines("mitetor/Locked.csv"));
        }

        [Fact]
        public void ThePoolWritesQueuedLinesFromABackgroundThread()
        {
            // LogPool is not public, so reflection reaches Enqueue, the static hashtable of queues
            // keyed by file path, and each queue's thread.
            var pool = typeof(UILog).Assembly.GetType("Starts.Mitetor.Log.LogPool");
            pool.GetMethod("Enqueue").Invoke(null, new object[] { new UILog(), "queued" });
            object queue = ((Hashtable)pool.GetField("hashtable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))["mitetor/ui.log"];
            var thread = (Thread)queue.GetType().GetField("thread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(queue);
            Assert.True(thread.IsBackground, "a foreground writer keeps the process from exiting");
            // The pool writes the text followed by a tab and 0.
            Assert.True(AddinHost.Until(() => Read("mitetor/ui.log") == "queued\t0" + Environment.NewLine));
        }

        static string Read(string file)
        {
            // Returning null before the file exists keeps the polled condition false instead of
            // throwing.
            if (!File.Exists(file)) return null;
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }
    }
}
