namespace CaltaFen.ROL.UserService.Setting
{
    /// <summary>
    /// 部署模式
    /// </summary>
    public enum UserServiceMode
    {
        /// <summary>
        /// 单机
        /// </summary>
        Local,

        /// <summary>
        /// 服务器
        /// </summary>
        RemoteServer,
    }
}
