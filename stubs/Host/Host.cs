/*
 * Stand-in for the SyveVik desktop host program: a small window that loads the add-in assembly
 * named on its command line, creates SyveVik.CLog and connects it as "Log"; a LogView button raises
 * the click command, Options asks the add-in for "Log.FormOptionLog", and a row of fields raises
 * any of the six display events. Dockable windows dock at the bottom, float in their own form or
 * hide. Closing disconnects the add-in.
 * Usage: Host.exe path/to/add-in.dll
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SyveVik;

namespace Host
{
    public class DesktopEvent : IDesktopEvent
    {
        public geoEventType Type { get; set; }
        public object EventValue { get; set; }
        public object Result { get; set; }
    }

    public class CommandControl : ICommandControl
    {
        readonly ToolStripButton m_Button;

        public CommandControl(ToolStripButton vButton)
        {
            m_Button = vButton;
        }

        public string Name
        {
            get { return m_Button.Name; }
        }

        public bool Checked
        {
            get { return m_Button.Checked; }
            set { m_Button.Checked = value; }
        }
    }

    class AddInInfo : IAddIn
    {
        public string Caption { get; set; }
    }

    public class HostWindow : IWindow
    {
        readonly HostForm m_Host;
        readonly Control m_Control;
        readonly string m_Title;
        Form m_Float;
        geoWindowDockState m_State = geoWindowDockState.geoDockHide;

        public HostWindow(HostForm vHost, Control vControl, string strTitle, geoWindowDockState vState)
        {
            m_Host = vHost;
            m_Control = vControl;
            m_Title = strTitle;
            vControl.Dock = DockStyle.Fill;
            DockState = vState;
        }

        public Control Control
        {
            get { return m_Control; }
        }

        public geoWindowDockState DockState
        {
            get { return m_State; }
            set
            {
                m_State = value;
                if (m_Control.Parent != null)
                    m_Control.Parent.Controls.Remove(m_Control);
                if (value != geoWindowDockState.geoDockFloat && m_Float != null)
                    m_Float.Hide();
                if (value == geoWindowDockState.geoDockBottom)
                {
                    m_Host.BottomPanel.Controls.Add(m_Control);
                }
                else if (value == geoWindowDockState.geoDockFloat)
                {
                    if (m_Float == null)
                    {
                        m_Float = new Form { Text = m_Title, Size = new Size(700, 300) };
                        m_Float.FormClosing += (s, e) => { e.Cancel = true; DockState = geoWindowDockState.geoDockHide; };
                    }
                    m_Float.Controls.Add(m_Control);
                    m_Float.Show();
                }
                m_Host.BottomPanel.Visible = m_Host.BottomPanel.Controls.Count > 0;
            }
        }

        public bool Visible
        {
            get { return m_State != geoWindowDockState.geoDockHide; }
        }

        public void Close()
        {
            DockState = geoWindowDockState.geoDockHide;
            if (m_Float != null)
                m_Float.Dispose();
            m_Float = null;
        }
    }

    public class HostForm : Form, IApplication, IWindows, IInput, IAddIns
    {
        public readonly Panel BottomPanel = new Panel { Dock = DockStyle.Bottom, Height = 260, Visible = false };
        public readonly ToolStripButton LogViewButton = new ToolStripButton("LogView") { Name = "LogView" };
        public readonly TextBox ProviderBox = new TextBox { Text = "Application", Width = 120 };
        public readonly ComboBox TypeBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 190 };
        public readonly TextBox ValueBox = new TextBox { Text = "hello", Width = 260 };
        /// <summary>
        /// Loaded add-ins by name, with their captions.
        /// </summary>
        public readonly Dictionary<string, string> Captions = new Dictionary<string, string>();
        public readonly List<IWindow> Windows_ = new List<IWindow>();
        public object AddIn;
        public string Position = "Host";

        public HostForm(string strApplicationPath)
        {
            ApplicationPath = strApplicationPath;
            Text = "SyveVik host";
            Size = new Size(900, 600);
            var tools = new ToolStrip();
            var options = new ToolStripButton("Options");
            var send = new ToolStripButton("Send");
            LogViewButton.Click += (s, e) => Raise(geoEventType.geoEventClick, new CommandControl(LogViewButton));
            options.Click += (s, e) => ShowFormByString("Log.FormOptionLog");
            for (var t = geoEventType.geoEventDisplayLog; t <= geoEventType.geoEventDisplayException; t++)
                TypeBox.Items.Add(t);
            TypeBox.SelectedIndex = 1;
            send.Click += (s, e) => Display((geoEventType)TypeBox.SelectedItem, ProviderBox.Text, ValueBox.Text);
            tools.Items.AddRange(new ToolStripItem[] { LogViewButton, options, new ToolStripSeparator(), new ToolStripControlHost(ProviderBox), new ToolStripControlHost(TypeBox), new ToolStripControlHost(ValueBox), send });
            Controls.Add(BottomPanel);
            Controls.Add(tools);
            FormClosed += (s, e) => Disconnect();
        }

        public string ApplicationPath { get; private set; }
        public IWindows Windows { get { return this; } }
        public IInput Input { get { return this; } }
        public IAddIns AddIns { get { return this; } }

        IAddIn IAddIns.this[string strName]
        {
            get
            {
                string caption;
                return Captions.TryGetValue(strName, out caption) ? new AddInInfo { Caption = caption } : null;
            }
        }

        public IWindow CreateNewWindow(string strName, string strTitle, Control vControl, geoWindowDockState vState, geoWindowType vType)
        {
            var window = new HostWindow(this, vControl, strTitle, vState);
            Windows_.Add(window);
            return window;
        }

        /// <summary>
        /// Asks the add-ins for the option page of that name and shows the form one answers.
        /// </summary>
        public void ShowFormByString(string strFormName)
        {
            var ev = new DesktopEvent { Type = geoEventType.geoEventOptionPage, EventValue = strFormName };
            if (!Deal(ev) || !(ev.Result is Form))
                return;
            var form = (Form)ev.Result;
            form.FormClosing -= HideInsteadOfClose;
            form.FormClosing += HideInsteadOfClose;
            form.Show();
            form.Activate();
        }

        static void HideInsteadOfClose(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = true;
            ((Form)sender).Hide();
        }

        /// <summary>
        /// Loads the add-in assembly, creates SyveVik.CLog and connects it under the name given.
        /// </summary>
        public bool Connect(string strAssembly, string strName, string strCaption)
        {
            AddIn = Assembly.LoadFrom(strAssembly).CreateInstance("SyveVik.CLog");
            Captions[strName] = strCaption;
            return ((IExtensibility)AddIn).OnConnection(this, strName);
        }

        public bool Disconnect()
        {
            if (AddIn == null)
                return false;
            bool ok = ((IExtensibility)AddIn).OnDisconnection();
            AddIn = null;
            return ok;
        }

        public bool Deal(IDesktopEvent ev)
        {
            return AddIn != null && ((IDealEvent)AddIn).DealEvent(ev);
        }

        public bool Raise(geoEventType vType, object vValue)
        {
            return Deal(new DesktopEvent { Type = vType, EventValue = vValue });
        }

        /// <summary>
        /// Raises a display event: Provider, Type and Value as given, Time now, Position the host's.
        /// </summary>
        public bool Display(geoEventType vType, string strProvider, object vValue)
        {
            var dic = new CDictionary();
            dic["Provider"] = strProvider;
            dic["Time"] = DateTime.Now;
            dic["Type"] = (int)vType;
            dic["Value"] = vValue;
            dic["Position"] = Position;
            return Raise(vType, dic);
        }

        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Host.exe path/to/add-in.dll");
                return 2;
            }
            Application.EnableVisualStyles();
            var host = new HostForm(Application.ExecutablePath);
            if (!host.Connect(System.IO.Path.GetFullPath(args[0]), "Log", "日志"))
            {
                Console.Error.WriteLine("the add-in refused to connect");
                return 1;
            }
            Application.Run(host);
            return 0;
        }
    }
}
