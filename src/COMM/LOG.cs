/*
 * Appends timestamped lines to one log file per day in a shared directory, and deletes the file
 * from a fixed number of days earlier each time it writes. Set_debug switches writing on or off,
 * and SetPath picks the directory. Each Add overload builds today's file name and the expiring
 * file name before calling _Add, which does the file work. Nothing is written while the debug
 * level is still "0", its starting value.
 */
using System;
using System.IO;

namespace COMM
{
    /// <summary>
    /// 系统日志
    /// </summary>
    public class LOG
    {
        private static string _debug="0";
        /// <summary>
        /// Per-thread, so that Add calls on different threads cannot overwrite each other's names
        /// between the moment Add sets them and the moment _Add uses them.
        /// </summary>
        [ThreadStatic] private static string _file;
        [ThreadStatic] private static string _fileold;
        private static string _path = "C:\\LOG";
        public static int recday = 15;
        /// <summary>
        /// 设置日志路径
        /// </summary>
        /// <param name="isweb"></param>
        public static void SetPath(bool isweb)
        {
            try
            {
                // In a web host the folder is LOG under the current request's directory; with no
                // current request the lookup throws and the catch falls back to c:\LOG.
                if (isweb)
                {
                    _path = System.Web.HttpContext.Current.Server.MapPath(".");
                    _path = Path.Combine(_path, @"LOG\");
                }
                else
                {
                    _path = Path.GetFullPath(System.Windows.Forms.Application.UserAppDataPath);
                    _path = Path.Combine(System.Windows.Forms.Application.StartupPath, @"LOG\");
                }
            }
            catch
            {
                _path = "c:\\LOG";
            }
        }
        /// <summary>
        /// 设置调试信息级别
        /// </summary>
        /// <param name="debug"></param>
        public static void Set_debug(string debug)
        {
            _debug = debug;
        }
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="title"></param>
        /// <param name="text"></param>
        private static void _Add(string title,string text)
        {
            string logstring;
            StreamWriter logfile;

            // Each entry is the time of day to the millisecond, then title and text, each
            // separated by four spaces, ending in CRLF.
            logstring = DateTime.Now.ToString("HH:mm:ss.fff") + "    " + title + "    " + text + "    \r\n";
            try
            {
                // Only the file dated exactly recday days back is deleted; with recday 15 that is
                // the file from 15 days before today. If the folder is missing this block throws,
                // and the catch creates the folder and writes once more.
                File.Delete(_fileold);
                logfile = new StreamWriter(_file, true);
                logfile.Write(logstring);
                logfile.Close();
            }
            catch
            {
                // A failure here is ignored, so writing a log line never throws to the caller.
                try
                {
                    Directory.CreateDirectory(_path);  //若PATH目录不存在则建立
                    logfile = new StreamWriter(_file, true);
                    logfile.Write(logstring);
                    logfile.Close();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="thread"></param>
        /// <param name="title">类别</param>
        /// <param name="text"></param>
        public static void Add(string thread ,string title, string text)
        {

            if (_debug == "0")//不写日志
                return;
            // With thread "COMM" the name is the yyyy-MM-dd date followed directly by COMM.LOG;
            // the two-argument overload leaves the thread part out.
            _fileold = Path.Combine(_path, DateTime.Today.AddDays(-recday).ToString("yyyy-MM-dd") + thread + ".LOG");
            _file = Path.Combine(_path, DateTime.Today.ToString("yyyy-MM-dd") + thread + ".LOG");
            _Add(title, text);
        }
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="title">类别</param>
        /// <param name="text"></param>
        public static void Add(string title, string text)
        {

            if (_debug == "0")//不写日志
                return;
            _fileold = Path.Combine(_path, DateTime.Today.AddDays(-recday).ToString("yyyy-MM-dd") + ".LOG");
            _file = Path.Combine(_path, DateTime.Today.ToString("yyyy-MM-dd") + ".LOG");
            _Add(title,text);
        }


    }
}
