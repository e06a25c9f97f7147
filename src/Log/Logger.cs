/*
 * Writes severity-tagged, time-stamped lines and exception text to a log file in the executing
 * assembly's folder, through one lazily created shared instance. The constructor opens the file
 * once, emptying it first if it has reached the size limit, and one auto-flushing writer then
 * serves every call. The public methods build a severity prefix and pass the text to the private
 * writer method, which reopens a missing writer unless an earlier open failed. Failures set the
 * shared error flag and are rethrown wrapped, and Dispose closes both streams and clears them.
 */
using System;
using System.IO;
using System.Reflection;

namespace Log
{
    /// <summary>
    /// Easy way to log errors, warnings, debugging catched exception messages.
    /// </summary>  
    /// <example>
    ///		<code>
    ///	    Log.Logger.Instance?.LogEvent(Log.EventSeverity.Error, String.Format("{0} - Line:{1}", ex.Message, line)); 
    ///		Log.Logger.Instance?.LogException(ex); 
    ///		</code>
    /// </example>
    public class Logger
    {
        /// <summary>
        /// The CodeBase URI is turned into a local path so the log is placed in the folder holding
        /// this assembly.
        /// </summary>
        private string sysPath = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
        static private Logger instance;
        private string m_LogFile;
        private StreamWriter m_StreamWriter;
        private FileStream m_FileStream;     
        private bool m_FileError;

        /// <summary>
        /// Size limit in bytes, checked only when the file is opened; zero turns truncation off.
        /// </summary>
        private long m_MaxFileSize = 10240;
        

        /// <summary>
        /// Create new instance of the S<see cref="Logger"/> class.
        /// </summary>
        private Logger()
        {
            try
            {
                 m_LogFile = this.sysPath + @"\STLog.log";
           
                SetupAndOpenFile();
            }
            catch (Exception)
            {
                // An open failure leaves the writer null with FileError set, so later LogEvent
                // calls return without writing.
            }
        }


        /// <summary>
        /// Gets singleton  instance
        /// </summary>
        /// <returns></returns>
        static public Logger Instance
        {
            get
            {
                // Created on first access, under a lock, and kept afterwards, so every caller shares
                // the same file handle.
                lock (typeof(Logger))
                {
                    if (instance == null)
                    {
                        instance = new Logger();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// If we couldn't write to log file, set the flag to see,
        /// no need to try it twice.
        /// </summary>
        protected bool FileError { get => m_FileError; set => m_FileError = value; }

        /// <summary>
        /// Setup the log writer and open stream. If the file is too big, try to clear i
        /// </summary>
        protected virtual void SetupAndOpenFile()
        {
            //try to clear file if too big
            System.IO.FileInfo fi = new System.IO.FileInfo(m_LogFile);
            bool doTruncate = false;
            // Example: a 12000-byte file meets the 10240 limit and is reopened empty, while a
            // 5000-byte file is appended to.
            if (fi.Exists && 0 != m_MaxFileSize && fi.Length >= m_MaxFileSize)
            {
                doTruncate = true;
            }

            try
            {
                if (doTruncate)
                {
                    // FileShare.Read lets other programs read the log while this writer holds it.
                    m_FileStream = new FileStream(m_LogFile, FileMode.Truncate, FileAccess.Write, FileShare.Read);
                }
                else
                {
                    m_FileStream = new FileStream(m_LogFile, FileMode.Append, FileAccess.Write, FileShare.Read);
                }
                m_StreamWriter = new StreamWriter(m_FileStream);
            }
            catch (Exception exWrite)
            {
                m_FileError = true;
                // The stream can exist when only the StreamWriter constructor failed, so it is
                // closed before the error is rethrown.
                if (null != m_FileStream)
                {
                    m_FileStream.Close();
                }
               

                Exception ex = new Exception(string.Format("Failed to open log file: {0}", this.m_LogFile), exWrite);
                throw (ex);
            }
            // Each WriteLine reaches the file at once, so written lines are not held in the buffer
            // until Dispose.
            m_StreamWriter.AutoFlush = true;
        }

        private string GetCurrentTime()
        {
            // Day first, 24-hour clock with milliseconds, and a trailing space that comes before
            // the dash separator.
            return DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff ");
        }


        /// <summary>
        /// Writes the event message in file.
        /// </summary>
        /// <param name="eventMessage">Event message.</param>
        private void LogEvent(string eventMessage)
        {
            try
            {
                //Error?
                if (null == m_StreamWriter)
                {
                    // A null writer with no earlier error means the file was closed by Dispose or
                    // never opened, so opening is retried; after a failed open the message is
                    // dropped silently.
                    if (!FileError)
                    {
                        SetupAndOpenFile();
                    }
                    else
                    {
                        return;
                    }
                }
              
                m_StreamWriter.WriteLine("{0}-{1} ", GetCurrentTime(), eventMessage);
              
            }
            catch (Exception ex) // catch non-io errors
            {
                FileError = true; //   continue on 
                Exception eex = new Exception(string.Format("Failed to open log file: {0}", this.m_LogFile), ex);
                throw (eex);
            }
        }

       /// <summary>
       /// Writes the severity and message in file.
       /// </summary>
       /// <param name="severity">severity type. (Error, Warning, Info, Exception ,None - undocumented</param>
       /// <param name="message">Message that will be send.</param>
        public void LogEvent(EventSeverity severity, string message)
        {
            try
            {
                // For Warning and "disk low" the stored line becomes the time, then "-Warning:disk
                // low ".
                string logEventMsg = string.Format("{0}:{1}", severity.ToString(),message ); 
                LogEvent(logEventMsg);
            }
            catch (Exception ex) // catch non-io errors
            {
                FileError = true;   // do not continue to write in it!!!!!
                Exception eex = new Exception(string.Format("Failed to open log file: {0}", this.m_LogFile), ex);
                throw (eex);
            }
        }

       /// <summary>
       /// Writes the severity and message in file.
       /// </summary>
       /// <param name="exception">Exception.</param>
        public void LogException(Exception exception)
        {
            try
            {
                // Exception.ToString includes the type, message, inner exceptions and stack trace;
                // a null argument fails here and is wrapped.
                LogEvent(EventSeverity.Exception, exception.ToString());
            }
            catch (Exception ex) // catch non-io errors
            {
                Exception eex = new Exception(string.Format("Failed to LogException: {0}", this.m_LogFile), ex);
                throw (eex);
            }
        }

        /// <summary>
        /// Disposes logger io objects
        /// </summary>
        public virtual void Dispose()
        {
            try
            {
                if (null != m_StreamWriter)
                {
                    m_StreamWriter.Flush();
                    m_StreamWriter.Close();
                    // Clearing the fields lets a later LogEvent reopen the same file.
                    m_StreamWriter = null;
                }

                if (null != m_FileStream)
                {
                    m_FileStream.Close();
                    m_FileStream = null;
                }
            }
            catch (Exception)
            {
            }
            GC.SuppressFinalize(this);
        }
    }
}
