/*
 * Platform log service for module actions, errors with their exception, and information given as a
 * format string with arguments.
 */
using System;

namespace Evvitor.PCCarer.Client.Framework.Interface.Log
{
    /// <summary>
    /// 平台日志服务
    /// </summary>
    public interface ILogManager
    {
        void PCCarerInfo(string module, string action, string param);
        void SystemError(string message, Exception e);
        void SystemInfo(string format, params object[] args);
    }
}
