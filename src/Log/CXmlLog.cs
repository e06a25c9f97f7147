/*
 * Collects log entries as XML elements in memory and appends them in batches to an XML file with a
 * Logs root, rolling over to numbered files once a file reaches the size limit. WriteLog adds each
 * entry to m_NewNode under a lock and signals m_Event when the batch is full. A thread-pool wait
 * (timer mode) or a looping pool worker then calls WriteNodeToFile, which holds the same lock,
 * opens or rolls the file and merges the batch into the existing document. It then moves the batch
 * into m_CacheNode, a trimmed in-memory history. Close flushes once more and nulls the shared
 * nodes, which IsClosed checks to stop later flushes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Threading;

namespace Log
{
    public class CXmlLog
    {
        /// <summary>
        /// Suffix for rollover files; it only grows across flushes, so files already found full are
        /// not probed again.
        /// </summary>
        int m_LogIndex = 1;
        string m_LogName;
        /// <summary>
        /// The file that last opened on the first attempt in GetLogFileStream; empty until then, so
        /// the base name is tried first.
        /// </summary>
        string m_LastLogFile;
        public XmlDocument m_Doc = new XmlDocument();
        /// <summary>
        /// In-memory copy of written entries, capped by m_MaxLogCache in ClearNewNode.
        /// </summary>
        public XmlNode m_CacheNode;
        /// <summary>
        /// Pending batch not yet written; it is also the lock object shared by WriteLog and
        /// WriteNodeToFile.
        /// </summary>
        public XmlNode m_NewNode;
        private AutoResetEvent m_Event = new AutoResetEvent(false);
        int m_MaxLogCache = 1000;
        int m_MaxFileLogCache = 50;
        int m_FileLogCacheTimer = 50;
        long m_MaxLogFileSize = 50 * 1024 * 1024;
        RegisteredWaitHandle m_RegisteredWait;
        public CXmlLog(string strLogName, int nWaitSecond,int nMaxFileLogCache,int nMaxLogCache,long maxLogFileSize)
        {
            m_LogName = strLogName;
            m_MaxLogCache = nMaxLogCache;
            m_MaxFileLogCache = nMaxFileLogCache;
            m_FileLogCacheTimer = nWaitSecond;
            m_MaxLogFileSize = maxLogFileSize;
            if (nWaitSecond > 0)
            {
                // With a positive interval the callback runs on every timeout and on every Set,
                // since executeOnlyOnce is false; for example 3600 waits up to 3,600,000 ms
                // between flushes.
                m_RegisteredWait = ThreadPool.RegisterWaitForSingleObject(m_Event, TimeAndWait, null, m_FileLogCacheTimer*1000, false);
                
            }
            else
            {
                // Without a timer, a pool thread blocks on the event and flushes only when
                // WriteLog signals a full batch.
                ThreadPool.QueueUserWorkItem(WaitProc);
            }
           
            m_NewNode = m_Doc.CreateElement("NewNode");
            m_CacheNode = m_Doc.CreateElement("CacheNode");
        }

        void WaitProc(object stateInfo)
        {
            while (m_Event.WaitOne())
            {
                WriteNodeToFile();
            }
        }

        void TimeAndWait(object state, bool timedOut)
        {
            WriteNodeToFile();
            
        }

        ~CXmlLog()
        {
            Close();
        }

        public void Close()
        {
            // m_Doc is nulled at the end, so a second call, including the finalizer's after an
            // explicit Close, returns here.
            if (m_Doc == null)
            {
                return;
            }
            // Pending entries are flushed before the event and nodes are released.
            this.WriteNodeToFile();
            if (m_RegisteredWait != null)
            {
                m_RegisteredWait.Unregister(m_Event);
            }
            m_Event.Close();
            m_NewNode = null;
            m_CacheNode = null;
            m_Event = null;
            m_RegisteredWait = null;
            m_Doc = null;
        }

        public bool WriteLog(SyveVik.IDictionary vDic)
        {
            // Entries are created in m_Doc so they can be appended to m_NewNode, which belongs to
            // the same document.
            XmlNode LogNode = m_Doc.CreateElement("Log");
            DesktopHelp.CDesktopHelp.AppendXmlAttribute(m_Doc, LogNode, "Provider", DesktopHelp.CDesktopHelp.DicValue<string>(vDic, "Provider", ""));
            DesktopHelp.CDesktopHelp.AppendXmlAttribute(m_Doc, LogNode, "Time", DesktopHelp.CDesktopHelp.DicValue<string>(vDic, "Time", ""));
            DesktopHelp.CDesktopHelp.AppendXmlAttribute(m_Doc, LogNode, "Type", DesktopHelp.CDesktopHelp.DicValue<string>(vDic, "Type", ""));
            try
            {
                XmlNode NodePosition = m_Doc.CreateElement("Position");
                NodePosition.InnerText = DesktopHelp.CDesktopHelp.DicValue<string>(vDic, "Position", "");
                LogNode.AppendChild(NodePosition);

                XmlNode NodeContent = m_Doc.CreateElement("Content");
                // InnerXml parses Value as markup, so text that is not a well-formed fragment
                // throws; the exception is caught below, the entry is dropped and false is
                // returned.
                NodeContent.InnerXml = DesktopHelp.CDesktopHelp.DicValue<string>(vDic, "Value", "");
                LogNode.AppendChild(NodeContent);

                lock (m_NewNode)
                {
                    m_NewNode.AppendChild(LogNode);
                    // With MaxFileLogCache 1 every entry signals a flush; with 50, the 50th
                    // pending entry does.
                    if (m_NewNode.ChildNodes.Count >= m_MaxFileLogCache)
                    {
                        m_Event.Set();
                    }
                   
                }
               
                return true;
            }
            catch
            {
            }
            return false;
        }

        FileStream OpenFileStream(string strFile)
        {
            int n = 0;
            // Retries up to 1000 times 100 ms apart, about 100 seconds, in case another process
            // holds the file, then returns null.
            while (true)
            {
                n++;
                if (n > 1000)
                {
                    return null;
                }
                try
                {
                    if (System.IO.File.Exists(strFile))
                    {
                        FileAttributes attr = System.IO.File.GetAttributes(strFile);
                        if (DesktopHelp.CDesktopHelp.CheckBitMask(attr, FileAttributes.ReadOnly))
                        {
                            // Clears only the read-only bit, keeping the other attributes, so the
                            // file can be rewritten.
                            System.IO.File.SetAttributes(strFile, attr & ~FileAttributes.ReadOnly);
                        }
                    }
                    // OpenOrCreate makes a missing file; FileShare.None keeps other writers out
                    // while the document is rewritten.
                    return new System.IO.FileStream(strFile, System.IO.FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch
                {

                }
                System.Threading.Thread.Sleep(100);
            }
        }

        FileStream OpenFileStream(FileInfo vFile)
        {
            // A file at or over the size limit gives null, which makes GetLogFileStream move on to
            // the next numbered name.
            if (vFile.Length < m_MaxLogFileSize)
            {
                return OpenFileStream(vFile.FullName);
            }
            else
            {
                return null;
            }
        }

        FileStream GetLogFileStream()
        {
            FileInfo FileLast = new FileInfo(string.IsNullOrEmpty(m_LastLogFile)?m_LogName:m_LastLogFile);
            FileStream fs;
            // A missing file is created directly, skipping the size check that needs an existing
            // length.
            fs = FileLast.Exists ? OpenFileStream(FileLast) : OpenFileStream(FileLast.FullName);
            if (fs != null)
            {
                m_LastLogFile = FileLast.FullName;
                return fs;
            }
            FileInfo TempFile = new FileInfo(m_LogName);


            DirectoryInfo Dir = TempFile.Directory;
            // Rollover names are built from the base name: when DesktopLog.log is full,
            // DesktopLog1.log is tried, then DesktopLog2.log, and so on.
            string strFileNameWithoutExt = TempFile.Name.Substring(0,TempFile.Name.Length - TempFile.Extension.Length);
            while (true)
            {
                string strFile = System.IO.Path.Combine(Dir.FullName, strFileNameWithoutExt + m_LogIndex.ToString() + TempFile.Extension);
                if (System.IO.File.Exists(strFile))
                {
                    fs = OpenFileStream(new FileInfo(strFile));
                }
                else
                {
                    // A name that cannot be created now will not be creatable under the next
                    // number either, so the flush gives up instead of probing names for ever.
                    fs = OpenFileStream(strFile);
                    if (fs == null) return null;
                }
                if (fs != null)
                {
                    return fs;
                }
                else
                {
                    m_LogIndex++;
                }
            }
        }

        XmlNode CloneNode(XmlNode vNode, XmlDocument vDoc)
        {
            // Rebuilds the element inside the target document, because nodes from another
            // XmlDocument cannot be appended directly; attributes are copied one by one and child
            // content through InnerXml.
            XmlNode node = vDoc.CreateElement(vNode.Name);
            foreach (XmlAttribute attr in vNode.Attributes)
            {
                XmlAttribute attr2 = vDoc.CreateAttribute(attr.Name);
                attr2.Value = attr.Value;
                node.Attributes.SetNamedItem(attr2);
            }
            node.InnerXml = vNode.InnerXml;
            return node;
        }

        void ClearNewNode()
        {
            lock (m_CacheNode)
            {
                // Copies are appended because the originals are removed from m_NewNode right
                // after.
                foreach (XmlNode n in m_NewNode)
                {
                    m_CacheNode.AppendChild(n.CloneNode(true));
                }

                // Removes the oldest entries until the count is below the cap, so the history ends
                // with at most m_MaxLogCache - 1 entries; with a cap of 1 it ends empty.
                while (m_CacheNode.ChildNodes.Count >= m_MaxLogCache)
                {
                    m_CacheNode.RemoveChild(m_CacheNode.FirstChild);

                }
            
            }
            // Empties the batch so the next flush starts fresh; the caller holds the m_NewNode
            // lock.
            while (m_NewNode.HasChildNodes)
            {
                m_NewNode.RemoveChild(m_NewNode.FirstChild);
            
            }
        }

        private bool IsClosed
        {
            get { return (m_Doc == null || m_NewNode == null || null == m_CacheNode); }
        }

        void WriteNodeToFile()
        {
            // Does nothing once Close has released the nodes.
            if (IsClosed) return;
            lock (m_NewNode)
            {
                if (!m_NewNode.HasChildNodes)
                {
                    return;
                }
                // When no file can be opened, the batch is not written but is still moved to the
                // history and cleared.
                FileStream fs = GetLogFileStream();
                if (fs == null)
                {
                    ClearNewNode();
                    return;
                }
                XmlDocument doc = new XmlDocument();
                // With no resolver, a DTD or external reference in the file is not fetched.
                doc.XmlResolver = null;
                fs.Seek(0, System.IO.SeekOrigin.Begin);
                try
                {
                    // A new, empty or damaged file fails to parse and is replaced by a fresh
                    // document with a Logs root.
                    doc.Load(fs);
                }
                catch(Exception ex)
                {
                    Console.WriteLine("LogError" + ex.ToString());
                    doc = new XmlDocument();
                    doc.AppendChild(doc.CreateElement("Logs"));
                }
                XmlNode NodeRoot = doc.DocumentElement;
                foreach (XmlNode node in m_NewNode)
                {
                    NodeRoot.AppendChild(CloneNode(node,doc));
                }
                // Rewinds so that the whole document, old entries plus the batch, is saved over
                // the file from its start.
                fs.Seek(0, System.IO.SeekOrigin.Begin);
                doc.Save(fs);
                // Cuts off what is left of a longer old file, such as a damaged one replaced by a
                // fresh document.
                fs.SetLength(fs.Position);
                fs.Dispose();
                ClearNewNode();
            }
        }
    }
}
