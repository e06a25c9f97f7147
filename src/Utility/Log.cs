/*
 * Writes timestamped log entries to a daily file under a configurable folder. The static Log
 * methods pass text and a LogType to one shared FileStreamManager. That manager opens the file on
 * first use from LogConfig's folder, prefix and buffer size, so config changes must come before
 * the first log call to affect which file is opened. An entry whose type is switched off in
 * LogConfig is dropped; otherwise a header line with the type name and current time is written,
 * then the message. Flush pushes buffered text to disk.
 */
using System;
using System.IO;
using System.Threading;
namespace Utility
{
    #region "Public Class"
    public class Log
    {
        private Log() { }
        //Messages for the log file
        public static void Message(string strMsg)
        {
            FileStreamManager.Instance.Write(strMsg, LogType.InfoType);
        }
        //Warms for the log file
        public static void Warm(string strWarm)
        {
            FileStreamManager.Instance.Write(strWarm, LogType.WarType);
        }
        //專門用來紀錄Exception物件為Log
        public static void Exception(string astrClassAndMethod, Exception e)
        {
            // Puts the caller's class-and-method text in front of the whole exception chain's
            // text, then logs it as an error entry.
            string strMsg = astrClassAndMethod + " " + GetErrorMessage(e);
            FileStreamManager.Instance.Write(strMsg, LogType.ErrType);
        }
        private static string GetErrorMessage(Exception e)
        {
            // A null exception yields a fixed message instead of throwing.
            if (e == null) return "Exception==null 無法獲取錯誤信息。";
            string strEx = "[" + e.Source + "] " + e.ToString() + "\n";
            Exception exInner=e.InnerException;
            // Walks the InnerException chain, appending each inner exception's source and text on
            // its own line, outermost first.
            while(exInner!=null)
            {
                string strExc="[" + exInner.Source + "] " + exInner.ToString() + "\n";
                strEx=strEx+strExc;
                exInner=exInner.InnerException;
            }
            return strEx;
        }
        #region flush,組態相關屬性
        //強制將緩衝區中的資料寫入檔案
        public static void Flush()
        {
            // Text written since the last flush can stay in the writer and stream buffers until
            // this is called.
            FileStreamManager.Instance.Flush();
        }
        #endregion

    }
    #endregion
    #region "Private Class"
    #region Log Type
    public enum LogType
    {
        /// <summary>
        /// Write puts the enum name, not its number, in each entry header, such as "ErrType".
        /// </summary>
        ErrType = 00,
        InfoType = 01,
        WarType = 02
    }
    #endregion

    #region FileStreamManager
    //the class that operate the FileStream and Log data



    class FileStreamManager
    {
        private static FileStreamManager m_Instance;
        private FileStream fStream;
        private StreamWriter sStream;

        #region constructor
        private FileStreamManager()
        {
            // The file name is computed once here with today's date, so this instance keeps
            // writing to that dated file for its whole lifetime. Append adds to an existing file,
            // and FileShare.ReadWrite lets others open it meanwhile. The buffer is BufferSize
            // times 1000 bytes, 50,000 with the default, and the final true requests asynchronous
            // I/O.
            fStream = new FileStream(LogConfig.Instance.GetLogFileName,
                FileMode.Append,
                FileAccess.Write,
                FileShare.ReadWrite,
                LogConfig.Instance.BufferSize * 1000,
                true);
            sStream = new StreamWriter(fStream);
        }
        #endregion
        #region Instance
        public static FileStreamManager Instance
        {
            get
            {
                // Locking on the type makes concurrent first calls create just one instance, so
                // the file is opened once.
                lock (typeof(FileStreamManager))
                {
                    if (m_Instance == null) m_Instance = new FileStreamManager();
                }
                return m_Instance;
            }
        }
        #endregion
        #region Write
        public void Write(string strMsg, LogType type)
        {
            // Returns early when the entry's type is disabled in LogConfig.
            switch (type)
            {
                case LogType.InfoType:
                    if (LogConfig.Instance.EnabledInfo == false) return;
                    break;
                case LogType.WarType:
                    if (LogConfig.Instance.EnabledWar == false) return;
                    break;
                case LogType.ErrType:
                    if (LogConfig.Instance.EnabledError == false) return;
                    break;
            }
            //Because StreamWriter is not multiple-thread safty	so need to lock it.
            Monitor.Enter(sStream);
            // The type name and DateTime.Now are joined with no separator, giving for example
            // "InfoType" followed directly by the current time; the message goes on the next line.
            sStream.WriteLine(type.ToString() + DateTime.Now.ToString());
            sStream.WriteLine(strMsg);
            Monitor.Exit(sStream);
        }
        #endregion

        #region
        public void Flush()
        {
            // The writer is flushed into the FileStream first and then the FileStream to the file;
            // the other order would leave the writer's text behind.
            sStream.Flush();
            fStream.Flush();
        }
        #endregion
    }
    #endregion

    #region LogConfig Class

    public class LogConfig
    {
        private static LogConfig m_Instance = null;
        /// <summary>
        /// The default folder is the user's application data folder.
        /// </summary>
        private string m_LogFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private bool m_EnabledError = true;
        private bool m_EnabledInfo = true;
        private bool m_EnabledWar = true;
        private int m_ExpireDays = 15;
        private int m_LengthLimited = 0;
        private string m_FilePrefix = String.Empty;
        private int m_BufferSize = 50;
        private LogConfig() { }


        #region property
        public string LogFolder
        {
            get { return m_LogFolder; }
            set { m_LogFolder = value; }
        }
        public bool EnabledError
        {
            get { return m_EnabledError; }
            set { m_EnabledError = value; }
        }
        public bool EnabledInfo
        {
            get { return m_EnabledInfo; }
            set { m_EnabledInfo = value; }
        }
        public bool EnabledWar
        {
            get { return m_EnabledWar; }
            set { m_EnabledWar = value; }
        }
        public int ExpireDays
        {
            get { return m_ExpireDays; }
            set { m_ExpireDays = value; }
        }
        public int LengthLimited
        {
            get { return m_LengthLimited; }
            set { m_LengthLimited = value; }
        }
        public string FilePrefix
        {
            get { return m_FilePrefix; }
            set { m_FilePrefix = value; }
        }
        public static LogConfig Instance
        {
            get
            {
                // The single instance is created on first access.
                if (m_Instance == null) m_Instance = new LogConfig();
                return m_Instance;
            }
        }
        public int BufferSize
        {
            get { return m_BufferSize; }
            set { m_BufferSize = value; }
        }
        //return the filename of log
        public string GetLogFileName
        {
            get
            {
                // Creates the LogFolder subfolder if it is missing. The name uses the yyyyMMdd
                // pattern: prefix "App" gives LogFolder\App_yyyyMMdd.log, and an empty prefix
                // drops the underscore.
                if (!Directory.Exists(string.Format(@"{0}\LogFolder", LogFolder)))
                {
                    Directory.CreateDirectory(string.Format(@"{0}\LogFolder", LogFolder));
                }
                return String.Format(@"{0}\LogFolder\{1}{2}.log",
                    LogFolder,
                    (FilePrefix == String.Empty ? "" : FilePrefix + "_"),
                    DateTime.Now.ToString("yyyyMMdd"));
            }
        }

        #endregion property
    }
    #endregion
    #endregion
}
