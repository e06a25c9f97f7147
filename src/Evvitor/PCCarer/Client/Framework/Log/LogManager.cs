/*
 * Routes platform logging to two log4net loggers: "PCCarer" for user-action records and "System"
 * for errors and debug text. Start must run first, because it loads the configuration, fetches
 * both loggers and stores the platform that PCCarerInfo reads.
 */
using System;
using Evvitor.PCCarer.Client.Framework.Interface.Log;
using Evvitor.PCCarer.Client.Framework.Interface;

namespace Evvitor.PCCarer.Client.Framework.Log
{
    public sealed class LogManager : MarshalByRefObject,
        ILogManager,
        IRunable
    {
        private log4net.ILog pccarerlogger;
        private log4net.ILog systemlogger;
        private IPlatform platform;

        #region ILogManager 成员

        public void PCCarerInfo(string module, string action, string param)
        {
            //日志字符串格式：
            //工号$模块名称$操作名称$参数

            pccarerlogger.InfoFormat("{0}${1}${2}${3}",
                platform.Global.LocalPsn,module, action, param);
        }

        public void SystemError(string message, Exception e)
        {
            systemlogger.Error(message, e);
        }

        public void SystemInfo(string format, params object[] args)
        {
            // This is written at Debug level, so it appears only if the "System" logger's
            // configured level allows Debug.
            systemlogger.DebugFormat(format, args);
        }

        #endregion
        #region IRunable 成员

        public void Start(IPlatform platform)
        {
            log4net.Config.XmlConfigurator.Configure();

            pccarerlogger = log4net.LogManager.GetLogger("PCCarer");
            systemlogger = log4net.LogManager.GetLogger("System");
            this.platform = platform;
        }

        public void Stop()
        {
        }

        public void RefreshCache()
        {
        }

        public override object InitializeLifetimeService()
        {
            // Returning null gives this remoted object an unlimited lease, so its lease never
            // expires while proxies refer to it.
            return null;
        }

        #endregion
    }
}
