namespace CaltaFen.ROL.UserService
{
    using System;
    using com.miletra.authority.actors;
    using com.miletra.authority.resources;

    /// <summary>
    /// Summary description for User.
    /// </summary>
    public interface IUser : IResource, IResItem
    {
        /// <summary>
        /// 获取或设置
        /// </summary>
        int Key { get; set; }

        /// <summary>
        /// 获取
        /// </summary>
        object ResKey { get; }

        /// <summary>
        /// 获取或设置
        /// </summary>
        string Code { get; set; }

        /// <summary>
        /// 获取或设置
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// 获取或设置
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// 获取或设置
        /// </summary>
        bool IsLocked { get; set; }

        /// <summary>
        /// 获取或设置
        /// </summary>
        DateTime LockTime { get; set; }

        /// <summary>
        /// 获取或设置
        /// </summary>
        int LoginErrorTimes { get; set; }

        /// <summary>
        /// 获取或设置
        /// </summary>
        DateTime ActiveStartTime { get; set; }

        /// <summary>
        /// 获取或设置
        /// </summary>
        DateTime ActiveStopTime { get; set; }

        /// <summary>
        /// 获取或设置
        /// </summary>
        string BindClients { get; set; }

        /// <summary>
        /// 获取或设置
        /// </summary>
        string MemberLink { get; set; }

        /// <summary>
        /// 获取或设置
        /// </summary>
        bool AllowChangePwd { get; set; }

        /// <summary>
        /// 获取
        /// </summary>
        string Order { get; }

        /// <summary>
        /// 方法
        /// </summary>
        /// <param name="oldUser">oldUser</param>
        void assignCrucialProperties(User oldUser);

        /// <summary>
        /// 方法
        /// </summary>
        void hideSecretProperties();

        /// <summary>
        /// 方法
        /// </summary>
        void check();

        /// <summary>
        /// 方法
        /// </summary>
        /// <returns></returns>
        bool canLoginFrom(string clients);

        /// <summary>
        /// 手机号
        /// </summary>
        string MobilePhone { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        string EmailAddress { get; set; }

    }
}
