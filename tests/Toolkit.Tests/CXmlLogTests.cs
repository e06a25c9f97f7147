/*
 * Tests the list-view add-in's CXmlLog, loaded by reflection and called through dynamic, against a
 * log file in a fresh temporary folder. A write goes into the pending m_NewNode batch. A full
 * batch is written to disk and emptied, and its entries move into the m_CacheNode history. The
 * tests wait on those node counts before they read the file, because the writer works apart from
 * the test thread.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using SyveVik;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// The add-in's file log, made from the list-view build as CLog makes it.
    /// </summary>
    public class CXmlLogTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder and never
        /// sees another test's files.
        /// </summary>
        readonly string m_Folder = Path.Combine(Path.GetTempPath(), "toolkit-xml-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The constructor arguments are, in order: the file path, the timer, the batch size, the
        /// history cap and the size limit in bytes.
        /// </summary>
        dynamic Make(int timer, int batch, int history, long size)
        {
            Directory.CreateDirectory(m_Folder);
            var asm = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(CXmlLogTests).Assembly.Location), "addins", "ListView", "Log.ListView.dll"));
            return Activator.CreateInstance(asm.GetType("Log.CXmlLog"), Path.Combine(m_Folder, "DesktopLog.log"), timer, batch, history, size);
        }

        static bool Write(dynamic log, string value)
        {
            var dic = new CDictionary();
            dic["Provider"] = "P";
            dic["Type"] = 80001;
            dic["Value"] = value;
            return log.WriteLog(dic);
        }

        int Count(string name)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(m_Folder, name));
            // Counts the Log elements under the Logs root of the named file in the test folder.
            return doc.SelectNodes("/Logs/Log").Count;
        }

        [Fact]
        public void AFullBatchIsWrittenAndMalformedContentIsRefused()
        {
            dynamic log = Make(0, 3, 100, 1 << 20);
            // Content that is not well-formed XML is refused and does not join the batch, because
            // it takes three later writes to fill the batch of 3.
            Assert.False(Write(log, "<unclosed>"));
            Write(log, "a");
            Write(log, "b");
            Thread.Sleep(300);
            // Only two of the three batch slots are filled, so even after 300 ms nothing is on
            // disk.
            Assert.False(File.Exists(Path.Combine(m_Folder, "DesktopLog.log")));
            Write(log, "c");
            // The batch empties only after the writer has closed the file.
            Assert.True(AddinHost.Until(() => log.m_NewNode.ChildNodes.Count == 0));
            Assert.Equal(3, Count("DesktopLog.log"));
            log.Close();
        }

        [Fact]
        public void ADamagedFileIsReplacedWhole()
        {
            dynamic log = Make(0, 1, 100, 1 << 20);
            // A file that is not XML is replaced rather than added to: after one write it holds
            // only that entry.
            File.WriteAllText(Path.Combine(m_Folder, "DesktopLog.log"), "damaged " + new string('x', 1000));
            Write(log, "a");
            Assert.True(AddinHost.Until(() => log.m_NewNode.ChildNodes.Count == 0));
            Assert.Equal(1, Count("DesktopLog.log"));
            log.Close();
        }

        [Fact]
        public void AtTheSizeLimitFilesRollOverToNumberedNames()
        {
            // The limit is 400 bytes and each entry is 150 characters, so two entries fit in a
            // file. Six writes end as three files of two entries each, and the history grows by
            // one with each write.
            dynamic log = Make(0, 1, 100, 400);
            for (int i = 0; i < 6; i++)
            {
                Write(log, new string('x', 150));
                Assert.True(AddinHost.Until(() => log.m_NewNode.ChildNodes.Count == 0 && log.m_CacheNode.ChildNodes.Count == i + 1));
            }
            log.Close();
            Assert.Equal(2, Count("DesktopLog.log"));
            Assert.Equal(2, Count("DesktopLog1.log"));
            Assert.Equal(2, Count("DesktopLog2.log"));
        }

        [Fact]
        public void TheHistoryKeepsBelowItsCap()
        {
            // The history cap is 3, yet after five writes the history holds 2 entries, with n4
            // last.
            dynamic log = Make(0, 1, 3, 1 << 20);
            for (int i = 0; i < 5; i++)
            {
                Write(log, "n" + i);
                Assert.True(AddinHost.Until(() => log.m_NewNode.ChildNodes.Count == 0));
            }
            Assert.Equal(2, log.m_CacheNode.ChildNodes.Count);
            Assert.Equal("n4", log.m_CacheNode.LastChild.SelectSingleNode("Content").InnerXml);
            log.Close();
        }

        [Fact]
        public void CloseFlushesWhatIsPendingOnce()
        {
            // An hour-long timer and a batch of 50 keep both entries pending until Close writes
            // them. A second Close adds nothing.
            dynamic log = Make(3600, 50, 100, 1 << 20);
            Write(log, "a");
            Write(log, "b");
            log.Close();
            Assert.Equal(2, Count("DesktopLog.log"));
            log.Close();
            Assert.Equal(2, Count("DesktopLog.log"));
        }
    }
}
