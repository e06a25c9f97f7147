/*
 * Lets a component be started with an IPlatform, stopped, and told to refresh its cache.
 */
namespace Evvitor.PCCarer.Client.Framework.Interface
{
    /// <summary>
    /// 由平台启动、停止的组件
    /// </summary>
    public interface IRunable
    {
        void Start(IPlatform platform);
        void Stop();
        void RefreshCache();
    }
}
