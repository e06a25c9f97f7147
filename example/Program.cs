/*
 * The library's example: each command drives one of the toolkit's public log classes with the
 * text given on the command line and prints the file it wrote. Run with MONO_IOMAP=all so the
 * library's backslash paths stand. With no command it runs every one with sample text.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Evvitor.PCCarer.Client.Framework.Interface;
using Starts.Mitetor.Log;

namespace Example
{
    class Platform : IPlatform
    {
        /// <summary>
        /// The property initializer creates one Global per Platform and every get returns that same
        /// object, so LocalPsn set through it stays on the platform passed to Start.
        /// </summary>
        public Global Global { get; } = new Global();
    }

    static class Program
    {
        /// <summary>
        /// Returns args[i] when the array has more than i entries and fallback otherwise; for args
        /// {"log"}, Arg(args, 1, "x") gives "x".
        /// </summary>
        static string Arg(string[] args, int i, string fallback)
        {
            return args.Length > i ? args[i] : fallback;
        }

        /// <summary>
        /// Builds the printed day-log path as folder, LOG, then today's date as yyyy-MM-dd followed
        /// by the thread text and .LOG, so "T1" gives folder/LOG/&lt;date&gt;T1.LOG.
        /// </summary>
        static string Day(string folder, string thread)
        {
            return Path.Combine(folder, "LOG", DateTime.Today.ToString("yyyy-MM-dd") + thread + ".LOG");
        }

        /// <summary>
        /// With no argument or "all" every block runs, and an unknown command runs none but still
        /// returns 0. The arguments after the command go to rest, so "log Tag Text" makes rest
        /// {Tag, Text}.
        /// </summary>
        static int Main(string[] args)
        {
            // The logs folder sits under the current directory, and the utility and pccarer blocks
            // resolve their paths from it.
            Directory.CreateDirectory("logs");
            string cmd = Arg(args, 0, "all");
            string[] rest = args.Skip(1).ToArray();
            bool all = cmd == "all";
            if (all || cmd == "comm")
            {
                COMM.LOG.Set_debug("1");
                COMM.LOG.SetPath(false);
                COMM.LOG.Add(Arg(rest, 0, "COMM"), Arg(rest, 1, "hello from COMM.LOG"));
                Console.WriteLine("COMM.LOG       -> " + Day(Application.StartupPath, ""));
            }
            if (all || cmd == "log")
            {
                Log.LOG.Set_debug("1");
                Log.LOG.SetPath(false);
                Log.LOG.Add("T1", Arg(rest, 0, "Log"), Arg(rest, 1, "hello from Log.LOG"));
                Console.WriteLine("Log.LOG        -> " + Day(Application.StartupPath, "T1"));
            }
            if (all || cmd == "logger")
            {
                // Enum.Parse accepts a member name, case-sensitive, or a number, and throws
                // ArgumentException on any other text before this block logs.
                var severity = (Log.EventSeverity)Enum.Parse(typeof(Log.EventSeverity), Arg(rest, 0, "Warning"));
                Log.Logger.Instance.LogEvent(severity, Arg(rest, 1, "hello from Logger"));
                Log.Logger.Instance.Dispose();
                // The printed path comes from the directory of the assembly that defines Logger,
                // not from the current directory.
                Console.WriteLine("Log.Logger     -> " + Path.Combine(Path.GetDirectoryName(typeof(Log.Logger).Assembly.Location), "STLog.log"));
            }
            if (all || cmd == "utility")
            {
                Utility.LogConfig.Instance.LogFolder = Path.GetFullPath("logs");
                Utility.Log.Message(Arg(rest, 0, "hello from Utility.Log"));
                Utility.Log.Warm(Arg(rest, 1, "a warning"));
                Utility.Log.Exception("Program.Main", new Exception(Arg(rest, 2, "an error"), new Exception("inner cause")));
                Utility.Log.Flush();
                Console.WriteLine("Utility.Log    -> " + Utility.LogConfig.Instance.GetLogFileName);
            }
            if (all || cmd == "mitetor")
            {
                var type = (LogType)Enum.Parse(typeof(LogType), Arg(rest, 0, "Warning"));
                // All three loggers get the same type, and the default message names each class,
                // e.g. "hello from DBLog".
                foreach (AbstractLog log in new AbstractLog[] { new BusinessLog(), new DBLog(), new UILog() })
                {
                    log.Write(type, "Program", Arg(rest, 1, "hello from " + log.GetType().Name));
                    Console.WriteLine(log.GetType().Name.PadRight(15) + "-> " + Path.GetFullPath(log.FileName));
                }
            }
            if (all || cmd == "datatable")
            {
                var dt = new DataTable(Arg(rest, 0, "Orders"));
                dt.Columns.Add("Name", typeof(string));
                dt.Columns.Add("When", typeof(DateTime));
                dt.Rows.Add(Arg(rest, 1, "first"), DateTime.Now);
                dt.Rows.Add(DBNull.Value, DBNull.Value);
                var ds = new DataSet("Example");
                ds.Tables.Add(dt);
                var dtl = new DataTableLog();
                dtl.Write(LogType.Warning, "Program", ds.DataSetName, ds);
                // The path joins FilePath, the set name, the table name and .csv, giving FilePath
                // + "Example.Orders.csv" for the defaults.
                Console.WriteLine("DataTableLog   -> " + Path.GetFullPath(dtl.FilePath + ds.DataSetName + "." + dt.TableName + ".csv"));
            }
            if (all || cmd == "pccarer")
            {
                var platform = new Platform();
                platform.Global.LocalPsn = Arg(rest, 0, "P001");
                var manager = new Evvitor.PCCarer.Client.Framework.Log.LogManager();
                manager.Start(platform);
                manager.PCCarerInfo(Arg(rest, 1, "Orders"), Arg(rest, 2, "Save"), Arg(rest, 3, "id=1"));
                manager.SystemInfo("started with {0}", platform.Global.LocalPsn);
                manager.SystemError("failed", new InvalidOperationException("example error"));
                // log4net's Shutdown flushes and closes all appenders before the paths are
                // printed.
                log4net.LogManager.Shutdown();
                Console.WriteLine("LogManager     -> " + Path.GetFullPath("logs/pccarer.log") + ", " + Path.GetFullPath("logs/system.log"));
            }
            if (all || cmd == "oledb")
                OleDbJob(Arg(rest, 0, "localhost"));
            if (all || cmd == "api")
                ApiJob();
            return 0;
        }

        /// <summary>
        /// COMM.OLEDB against the local PostgreSQL (see README: role and database toolkit).
        /// </summary>
        static void OleDbJob(string server)
        {
            // Only the server comes from the command line, with localhost as the default.
            var p = new COMM.SQLServerPara { ConnectType1 = "SQL Server", UserID1 = "toolkit", Password1 = "toolkit", database1 = "toolkit", SQLServer1 = server };
            COMM.LOG.SetPath(false);
            var db = new COMM.OLEDB(p);
            Console.WriteLine("OLEDB connection string: " + db.GetConnectionString());
            db.sql = "CREATE TABLE IF NOT EXISTS example_log (id serial, text varchar(100))";
            Console.WriteLine("create table -> " + db.ExecuteCommand());
            db.sql = "INSERT INTO example_log (text) VALUES ('from the example')";
            Console.WriteLine("insert       -> " + db.ExecuteCommand());
            db.sql = "SELECT count(*) AS n FROM example_log";
            // The count is read from row 0, column n, of the first table that FillTable left in
            // db.ds.
            Console.WriteLine("fill         -> " + db.FillTable() + ", rows in example_log: " + db.ds.Tables[0].Rows[0]["n"]);
            db.sql = "CREATE OR REPLACE FUNCTION example_add() RETURNS void AS $$ INSERT INTO example_log (text) VALUES ('from a function') $$ LANGUAGE sql";
            db.ExecuteCommand();
            var proc = new COMM.OLEDB(p);
            proc.sql = "example_add";
            proc.ExecuteStoredProc();
            db.sql = "SELECT text FROM example_log ORDER BY id DESC LIMIT 1";
            db.FillTable(db.ds.Tables[0]);
            Console.WriteLine("stored proc  -> last row: " + db.ds.Tables[0].Rows[0]["text"]);
            // Built from db's connection string, this one object runs a committed insert and then
            // a rolled-back one.
            var tx = new COMM.OLEDB(db.GetConnectionString());
            tx.BeginTransaction();
            tx.sql = "INSERT INTO example_log (text) VALUES ('committed')";
            Console.WriteLine("insert in transaction -> " + tx.ExecuteCommand(true) + ", committed");
            tx.Commit();
            tx.BeginTransaction();
            tx.sql = "INSERT INTO example_log (text) VALUES ('rolled back')";
            Console.WriteLine("insert in transaction -> " + tx.ExecuteCommand(true) + ", rolled back");
            tx.Rollback();
            db.sql = "SELECT * FROM no_such_table";
            // A query on a missing table is sent on purpose, and the message points at the COMM
            // day log.
            Console.WriteLine("bad sql      -> " + db.FillTable() + " (see " + Day(Application.StartupPath, "COMM") + ")");
        }

        static void ApiJob()
        {
            var sa = new COMM.API.SECURITY_ATTRIBUTES();
            // The semaphore starts with one count out of a maximum of two, so the first 100 ms
            // wait takes that count and the second times out.
            int sem = COMM.API.CreateSemaphore(ref sa, 1, 2, "example");
            Console.WriteLine("semaphore: first wait " + COMM.API.WaitForSingleObject(sem, 100) + ", second wait " + COMM.API.WaitForSingleObject(sem, 100));
            int previous = 0;
            // The count from before the release goes into previous, which is 0 after the two waits
            // above.
            COMM.API.ReleaseSemaphore(sem, 1, ref previous);
            // Creating the same name again opens the existing semaphore, so GetLastError then
            // reports that it already existed.
            int again = COMM.API.CreateSemaphore(ref sa, 1, 2, "example");
            Console.WriteLine("semaphore: previous count " + previous + ", second create GetLastError " + COMM.API.GetLastError());
            COMM.API.CloseHandle(again);
            COMM.API.CloseHandle(sem);
            // This unnamed manual-reset event starts unsignalled, so the first wait times out;
            // after SetEvent the wait succeeds and the event stays signalled.
            int ev = COMM.API.CreateEvent(ref sa, 1, 0, null);
            Console.WriteLine("event: wait while reset " + COMM.API.WaitForSingleObject(ev, 50));
            COMM.API.SetEvent(ev);
            Console.WriteLine("event: wait after SetEvent " + COMM.API.WaitForSingleObject(ev, 50));
            COMM.API.CloseHandle(ev);
        }
    }
}
