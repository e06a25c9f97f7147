/*
 * Checks Utility.Log's day file under the folder set in LogConfig. It covers appending after
 * earlier content, the switch that turns warnings off, the type tags, and how an exception with an
 * inner one is written.
 */
using System;
using System.IO;
using Utility;
using Xunit;

namespace Toolkit.Tests
{
    public class UtilityLogTests
    {
        /// <summary>
        /// The day file is opened once per process, so one test covers the whole run.
        /// </summary>
        [Fact]
        public void WritesSwitchedTypesAfterAnEarlierRunsLines()
        {
            string folder = Path.Combine(Path.GetTempPath(), "toolkit-utility-" + Guid.NewGuid().ToString("N"));
            LogConfig.Instance.LogFolder = folder;
            // The file sits in a LogFolder subfolder and is named by the local date as yyyyMMdd.
            string file = Path.Combine(folder, "LogFolder", DateTime.Now.ToString("yyyyMMdd") + ".log");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Text already in the day file must stay first, with the new lines appended after it.
            File.WriteAllText(file, "an earlier run message that is quite long indeed\n");

            Utility.Log.Message("first message");
            LogConfig.Instance.EnabledWar = false;
            Utility.Log.Warm("switched off");
            LogConfig.Instance.EnabledWar = true;
            Utility.Log.Warm("a warning");
            Utility.Log.Exception("Cls.Method", new Exception("outer", new ArgumentException("inner")));
            // Flush comes before the read so the assertions see every line written above.
            Utility.Log.Flush();

            string text;
            using (var s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                text = new StreamReader(s).ReadToEnd();
            Assert.StartsWith("an earlier run message that is quite long indeed\nInfoType", text);
            Assert.Contains("first message", text);
            Assert.DoesNotContain("switched off", text);
            Assert.Contains("WarType", text);
            Assert.Contains("ErrType", text);
            // The outer entry is the source, [] and the exception's ToString, with ---> before the
            // inner exception. The inner exception also gets its own line starting with [].
            Assert.Contains("Cls.Method [] System.Exception: outer ---> System.ArgumentException: inner", text);
            Assert.Contains("\n[] System.ArgumentException: inner", text);
        }
    }
}
