namespace Evvitor.PCCarer.Client.Framework.Interface
{
    /// <summary>
    /// 平台，由宿主交给各组件
    /// </summary>
    public interface IPlatform
    {
        Global Global { get; }
    }

    /// <summary>
    /// 平台全局信息
    /// </summary>
    public class Global
    {
        /// <summary>
        /// 本机登录工号
        /// </summary>
        public string LocalPsn { get; set; }
    }
}
