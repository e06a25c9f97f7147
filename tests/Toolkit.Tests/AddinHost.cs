/*
 * Loads one add-in build from addins\<build> beside the test assembly into HostForm and shows the
 * host. Before loading, it rewrites the build's Log.config.xml, starting from the text first read
 * for that build in this process, and it puts that text back on Dispose. While the host runs, a
 * WinForms timer closes each message box it finds and records the box's caption and text in
 * Messages. The remaining members find controls under the first window the add-in created, list
 * the open forms from this build, and pump messages until a test's condition holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Host;
using SyveVik;

namespace Toolkit.Tests
{
    /// <summary>
    /// Loads one add-in build into the host stand-in the way Host.exe does, with the shipped
    /// settings (changed as a test asks) and a fresh host folder for the log files.
    /// </summary>
    public sealed class AddinHost : IDisposable
    {
        static readonly string Here = Path.GetDirectoryName(typeof(AddinHost).Assembly.Location);
        /// <summary>
        /// Keeps each build's settings text as first read in this process, so every later host
        /// starts from it even after an earlier host rewrote the file; it is shared by all
        /// instances, hence the lock.
        /// </summary>
        static readonly Dictionary<string, string> Shipped = new Dictionary<string, string>();
        public readonly HostForm Host;
        /// <summary>
        /// A new folder per instance; HostForm's ApplicationPath is Folder\Host.exe, so LogFile
        /// looks under Folder\Logs.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "toolkit-host-" + Guid.NewGuid().ToString("N"));
        public readonly string Settings;
        readonly string m_Build;
        /// <summary>
        /// Texts of the message boxes that came up, closed at once.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// A WinForms timer ticks only while messages are pumped, for example by Until or by a
        /// message box's own modal loop.
        /// </summary>
        readonly System.Windows.Forms.Timer m_Closer = new System.Windows.Forms.Timer { Interval = 50 };

        public AddinHost(string build, params string[] settings)
        {
            m_Build = build;
            string dir = Path.Combine(Here, "addins", build);
            Settings = Path.Combine(dir, "Log.config.xml");
            lock (Shipped)
            {
                if (!Shipped.ContainsKey(build))
                    Shipped[build] = File.ReadAllText(Settings);
            }
            string text = Shipped[build];
            // Settings come in pairs of a node name and the replacement text for the whole
            // element, tags included; an odd last item is ignored. [^<]* matches only a node whose
            // text holds no child element.
            for (int i = 0; i + 1 < settings.Length; i += 2)
                text = System.Text.RegularExpressions.Regex.Replace(text, "<Node Name=\"" + settings[i] + "\">[^<]*</Node>", settings[i + 1]);
            File.WriteAllText(Settings, text);
            Directory.CreateDirectory(Folder);
            Host = new HostForm(Path.Combine(Folder, "Host.exe"));
            Host.Show();
            // The closer starts before Connect, so a message box raised while the add-in connects
            // is also closed and recorded.
            m_Closer.Tick += CloseMessageBoxes;
            m_Closer.Start();
            // Single throws unless the build folder holds exactly one Log.*.dll; a refusal to
            // connect is kept in Connected and does not throw.
            Connected = Host.Connect(Directory.GetFiles(dir, "Log.*.dll").Single(), "Log", "日志");
            Host.Captions["Draw"] = "绘图";
            AddIn = Host.AddIn;
        }

        public bool Connected { get; private set; }
        readonly object AddIn;

        public string LogFile(string name = "DesktopLog.log")
        {
            return Path.Combine(Folder, "Logs", name);
        }

        void CloseMessageBoxes(object sender, EventArgs e)
        {
            // The list is copied first because closing a form changes OpenForms during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.GetType().Name.Contains("MessageBox"))
                    continue;
                // Messages are kept as "caption:text"; without a msgbox_text field, nothing
                // follows the colon.
                var field = form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).FirstOrDefault(f => f.Name == "msgbox_text");
                Messages.Add(form.Text + ":" + (field == null ? "" : field.GetValue(form)));
                form.Close();
            }
        }

        /// <summary>
        /// The open forms of that type from this add-in build.
        /// </summary>
        public Form[] Forms(string fullName)
        {
            // Comparing assemblies leaves out same-named forms from other builds loaded in this
            // process.
            return Application.OpenForms.Cast<Form>().Where(f => f.GetType().FullName == fullName && f.GetType().Assembly == AddIn.GetType().Assembly).ToArray();
        }

        public Control Panel
        {
            // Windows_[0] is the first window created through CreateNewWindow; with none created,
            // the index throws.
            get { return ((HostWindow)Host.Windows_[0]).Control; }
        }

        public T Find<T>(Control root = null) where T : Control
        {
            // First throws when no control of type T lies under the root.
            return All<T>(root ?? Panel).First();
        }

        public static IEnumerable<T> All<T>(Control root) where T : Control
        {
            // Depth-first: each control comes before its descendants, and the root itself is never
            // yielded.
            foreach (Control c in root.Controls)
            {
                if (c is T)
                    yield return (T)c;
                foreach (T t in All<T>(c))
                    yield return t;
            }
        }

        public bool Display(geoEventType type, string provider, string value)
        {
            return Host.Display(type, provider, value);
        }

        /// <summary>
        /// Pumps the host's messages until the condition holds or the seconds pass.
        /// </summary>
        public static bool Until(Func<bool> condition, double seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // A condition that holds at once returns true without pumping; otherwise messages are
            // pumped every 20 ms until the deadline passes.
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public void Dispose()
        {
            // The timer stops and the add-in disconnects before the form is disposed; only then is
            // the build's settings file restored to its first-read text.
            m_Closer.Stop();
            Host.Disconnect();
            Host.Dispose();
            File.WriteAllText(Settings, Shipped[m_Build]);
        }
    }
}
