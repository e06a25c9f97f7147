/*
 * Connects the logging add-in to the host application and routes host events to the right handler.
 * OnConnection builds the shared CDesktopHelp, opens the XML file log, then creates the log panel
 * and puts it in a hidden dockable window. After that, DealEvent sends message events to
 * FormLog.AppendLog, the LogView click to the window toggle, and option-page requests to one
 * reused FormOptionLog. The static m_Help is shared with FormOptionLog, and OnDisconnection
 * flushes the file log before tearing everything down, after which DealEvent refuses all events.
 */
using System;
using SyveVik;
using System.Collections.Generic;
using DesktopHelp;

using System.Windows.Forms;


namespace SyveVik
{
    public class CLog : IExtensibility, IDealEvent
    {
        /// <summary>
        /// Static so FormOptionLog can read and write add-in settings; it is only valid between
        /// OnConnection and OnDisconnection.
        /// </summary>
        internal static CDesktopHelp m_Help;
        Log.FormLog m_FormLog;
        Log.CXmlLog m_Log;
        IWindow m_LogWindow;
        /// <summary>
        /// Read once at connection from the EnableLog setting; when false, message events are
        /// refused but commands and option pages still work.
        /// </summary>
        bool m_EnableLog = true;
        Log.FormOptionLog m_OptionForm;
        /// <summary>
        /// Set by OnDisconnection so that events arriving after teardown are rejected before they
        /// touch the nulled fields.
        /// </summary>
        bool m_IsClosed = false;
        #region IExtensibility 成员

       
        private bool OptionPage(IDesktopEvent vEvent)
        {
            // Cleared first so every refusal path leaves the host with no form.
            vEvent.Result = null;

            if (!CDesktopHelp.CheckNullAndType(vEvent.EventValue, typeof(string)))
            {
                return false;
            }

            string FormName = vEvent.EventValue as string;

            // Only the name that FormLog's settings button requests is answered; any other option
            // page is declined by returning false.
            if (String.Compare(FormName, "Log.FormOptionLog") != 0)
            {
                return false;
            }

            // The page is created lazily on the first request and reused for every later one until
            // disconnection drops it.
            if (m_OptionForm == null)
            {
                m_OptionForm = new Log.FormOptionLog();
            }

            vEvent.Result = m_OptionForm;

            return true;
           
        }

        private bool DealCmd(ICommandControl vCmd)
        {
            string ActionID = vCmd.Name;
            switch (ActionID)
            {
                case "LogView":
                    // Any docked or floating state counts as shown, so the toggle hides it; a
                    // hidden window is always restored docked at the bottom, not at its last
                    // position.
                    if (m_LogWindow.DockState != geoWindowDockState.geoDockHide)
                    {
                        m_LogWindow.DockState = geoWindowDockState.geoDockHide;
                    }
                    else
                    {
                        m_LogWindow.DockState = geoWindowDockState.geoDockBottom;
                    }
                    // Keeps the command's check mark in step with the window's real visibility
                    // after the change.
                    vCmd.Checked = m_LogWindow.Visible;
                    return true;
                default:
                    return false;
            }
            
          
        }

        private bool DealLog(IDesktopEvent vEvent)
        {
            if (!CDesktopHelp.CheckNullAndType(vEvent.EventValue, typeof(IDictionary)))
            {
                return false;
            }

            IDictionary dic = vEvent.EventValue as IDictionary;
            // vCache is true so the entry is also queued for the XML file unless logging is
            // paused.
            m_FormLog.AppendLog(dic,true);
            return true;
        }

        bool InitLogFile()
        {
            // An empty or relative LogFolder is resolved against the host executable's directory:
            // Logs becomes <app dir>\Logs and an empty value means the app directory itself; a
            // rooted path is used as it stands.
            string strlogfolder = m_Help.ReadAddinValue<string>("LogFolder", "");
            string strpath = new System.IO.FileInfo(m_Help.m_App.ApplicationPath).Directory.FullName;
            if (System.IO.Path.IsPathRooted(strlogfolder))
            {
                strpath = strlogfolder;
            }
            else
            {           
                strpath = System.IO.Path.Combine(strpath, strlogfolder);
            }
            // If the folder cannot be created, the connection is aborted, because CXmlLog needs a
            // location to write to.
            try
            {
                if (!System.IO.Directory.Exists(strpath))
                {
                    System.IO.Directory.CreateDirectory(strpath);
                }
            }
            catch
            {
                return false;
            }
            string strLogName = m_Help.ReadAddinValue<string>("LogFileName", "DesktopLog.log");

            // A value of 0 means no timer, so CXmlLog flushes only when a batch of MaxFileLogCache
            // entries fills.
            int nWaitSecond = m_Help.ReadAddinValue<int>("FileLogCacheTimer", 0);
            int nMaxLogCache = m_Help.ReadAddinValue<int>("MaxLogCache", 1);
            
            int nMaxFileLogCache = m_Help.ReadAddinValue<int>("MaxFileLogCache", 1);
            // Cast to long before multiplying so large megabyte values do not overflow int: 2048
            // would reach 2^31 in int arithmetic but gives 2,147,483,648 bytes here; the default
            // 50 gives 52,428,800.
            long nMaxLogFileSize = (long)m_Help.ReadAddinValue<int>("MaxLogFileSize", 50) * 1024 * 1024;

            m_Log = new Log.CXmlLog(System.IO.Path.Combine(strpath, strLogName), nWaitSecond, nMaxFileLogCache, nMaxLogCache, nMaxLogFileSize);
            return true;
        }
       
        #endregion

        #region IExtensibility 成员

        bool IExtensibility.OnConnection(object appObj, string szAddInName)
        {
            // m_Help must exist first because InitLogFile and every later setting read go through
            // it.
            m_Help = new CDesktopHelp(appObj as IApplication, szAddInName);
            if (!InitLogFile())
            {
                return false;
            }
            m_EnableLog = m_Help.ReadAddinValue<bool>("EnableLog",true);
            // The panel gets the same CXmlLog so AppendLog can queue entries to the file.
            m_FormLog = new Log.FormLog(m_Help);
            m_FormLog.m_Log = m_Log;

            // The window hosts the panel's container control rather than the Form itself, and its
            // title comes from the string table with a fallback.
            m_LogWindow = m_Help.m_App.Windows.CreateNewWindow("Log.LogView", m_Help.ReadValue<string>("StringTable\\Log\\LOG_WINDOW_TITLE", "日志"), m_FormLog.LogContainer, geoWindowDockState.geoDockFloat, geoWindowType.geoDockableWindow);
            // Created floating but hidden at once, so the panel stays out of view until the
            // LogView command shows it.
            m_LogWindow.DockState = geoWindowDockState.geoDockHide;
            return true;
        }

        bool IExtensibility.OnDisconnection()
        {
            // Closing the file log first flushes any batched entries while m_Log is still valid.
            m_Log.Close();
            // Set before the window closes so events raised during teardown are rejected.
            m_IsClosed = true;
            m_LogWindow.Close();
            m_OptionForm = null;
            m_Log = null;
            m_FormLog = null;
            m_Help = null;
            return true;
        }

        bool IExtensibility.OnInstanceCreated(object appObj, object ObjList, string szInstanceName)
        {
            return true;
        }

        bool IExtensibility.OnInstanceDestroyed()
        {
            return true;
        }

        bool IExtensibility.OnStartupComplete(object appObj)
        {
            return true;
        }


        #endregion

        #region 成员

        bool IDealEvent.DealEvent(IDesktopEvent pEvent)
        {
            if (m_IsClosed)
            {
                return false;
            }
            switch (pEvent.Type)
            {
                case geoEventType.geoEventDisplayException:
                case geoEventType.geoEventDisplayFail:
                case geoEventType.geoEventDisplayInfo:
                case geoEventType.geoEventDisplayLog:
                case geoEventType.geoEventDisplayStatus:
                case geoEventType.geoEventDisplayWarn:
                    // With logging disabled, false is returned so the host sees the event as
                    // unhandled.
                    if (!m_EnableLog)
                    {
                        return false;
                    }
                    return DealLog(pEvent);
                case geoEventType.geoEventClick:
                    // Only the LogView command is acted on; DealCmd declines every other click.
                    return DealCmd(pEvent.EventValue as ICommandControl);
                case geoEventType.geoEventOptionPage:
                    return OptionPage(pEvent);
                default:
                    return false;
            }
        }

        #endregion
    }




}
