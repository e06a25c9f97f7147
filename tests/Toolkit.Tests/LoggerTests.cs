/*
 * Checks that the Logger singleton writes STLog.log beside its own assembly. It covers the line
 * format for events and exceptions, and what a write after Dispose does with a file that is at or
 * below the size limit.
 */
using System;
using System.IO;
using Log;
using Xunit;

namespace Toolkit.Tests
{
    public class LoggerTests
    {
        /// <summary>
        /// CodeBase is a URI, so Uri.LocalPath turns it into a folder path. The file is therefore
        /// found next to the Logger assembly, not in the working folder.
        /// </summary>
        static readonly string File_ = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Logger).Assembly.CodeBase).LocalPath), "STLog.log");

        static string Read()
        {
            // FileShare.ReadWrite lets this read open the file while the Logger still holds it for
            // writing.
            using (var s = new FileStream(File_, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(s).ReadToEnd();
        }

        [Fact]
        public void LogEventAndLogExceptionWriteSeverityLinesBesideTheAssembly()
        {
            // The log file outlives runs, so a fresh GUID makes the assertions match only this
            // test's lines.
            string marker = Guid.NewGuid().ToString("N");
            Logger.Instance.LogEvent(EventSeverity.Warning, marker);
            Logger.Instance.LogException(new InvalidOperationException("boom " + marker));
            string text = Read();
            // A line is the date, the time to milliseconds, -Severity:, the message and a trailing
            // space.
            Assert.Matches(@"\d\d/\d\d/\d{4} \d\d:\d\d:\d\d\.\d{3} -Warning:" + marker + " ", text);
            Assert.Contains("-Exception:System.InvalidOperationException: boom " + marker, text);
        }

        [Fact]
        public void AfterDisposeAWriteReopensEmptyingAFileAtTheLimitAndAppendingBelowIt()
        {
            Logger.Instance.Dispose();
            File.WriteAllText(File_, new string('x', 5000) + "\n");
            Logger.Instance.LogEvent(EventSeverity.Error, "kept");
            // 5000 characters is below the limit, so the reopened file is appended to and the x's
            // stay first.
            Assert.StartsWith(new string('x', 5000), Read());

            Logger.Instance.Dispose();
            // 10240 characters counts as at the limit, so the reopen empties the file and only the
            // new line remains.
            File.WriteAllText(File_, new string('x', 10240));
            Logger.Instance.LogEvent(EventSeverity.Error, "after");
            string text = Read();
            Assert.DoesNotContain("x", text);
            Assert.EndsWith("-Error:after " + Environment.NewLine, text);
        }
    }
}
