/*
 * Stand-in for the SyveVik host's SDK: the interfaces and enums that the Log add-in (CLog, FormLog,
 * FormOptionLog) uses, with only the members it calls, and the plain dictionary and list that the
 * host hands over in events and settings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SyveVik
{
    public enum geoEventType
    {
        geoEventDisplayLog = 80000,
        geoEventDisplayInfo = 80001,
        geoEventDisplayFail = 80002,
        geoEventDisplayWarn = 80003,
        geoEventDisplayStatus = 80004,
        geoEventDisplayException = 80005,
        geoEventClick = 90000,
        geoEventOptionPage = 90001
    }

    public enum geoWindowDockState
    {
        geoDockHide,
        geoDockBottom,
        geoDockFloat
    }

    public enum geoWindowType
    {
        geoDockableWindow
    }

    /// <summary>
    /// What the host calls on an add-in over its life.
    /// </summary>
    public interface IExtensibility
    {
        bool OnConnection(object appObj, string szAddInName);
        bool OnDisconnection();
        bool OnInstanceCreated(object appObj, object ObjList, string szInstanceName);
        bool OnInstanceDestroyed();
        bool OnStartupComplete(object appObj);
    }

    public interface IDealEvent
    {
        bool DealEvent(IDesktopEvent pEvent);
    }

    public interface IDesktopEvent
    {
        geoEventType Type { get; }
        object EventValue { get; }
        object Result { get; set; }
    }

    public interface ICommandControl
    {
        string Name { get; }
        bool Checked { get; set; }
    }

    public interface IWindow
    {
        geoWindowDockState DockState { get; set; }
        bool Visible { get; }
        void Close();
    }

    public interface IWindows
    {
        IWindow CreateNewWindow(string strName, string strTitle, Control vControl, geoWindowDockState vState, geoWindowType vType);
    }

    public interface IInput
    {
        void ShowFormByString(string strFormName);
    }

    public interface IAddIn
    {
        string Caption { get; }
    }

    public interface IAddIns
    {
        /// <summary>
        /// The loaded add-in of that name, or null.
        /// </summary>
        IAddIn this[string strName] { get; }
    }

    public interface IApplication
    {
        string ApplicationPath { get; }
        IWindows Windows { get; }
        IInput Input { get; }
        IAddIns AddIns { get; }
    }

    public interface IDictionary
    {
        object this[string strKey] { get; set; }
        bool ContainsKey(string strKey);
        void Clear();
    }

    public interface IList : IEnumerable
    {
    }

    /// <summary>
    /// The host's dictionary: a missing key reads as null.
    /// </summary>
    public class CDictionary : IDictionary
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public object this[string strKey]
        {
            get { object v; return m_Values.TryGetValue(strKey, out v) ? v : null; }
            set { m_Values[strKey] = value; }
        }

        public bool ContainsKey(string strKey)
        {
            return m_Values.ContainsKey(strKey);
        }

        public void Clear()
        {
            m_Values.Clear();
        }
    }

    public class CList : List<string>, IList
    {
    }
}
