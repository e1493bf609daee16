namespace CaltaFen.ROL.UserService
{
    using System.Collections.Generic;

    /// <summary>
    /// 邀请码管理类，主要提供邀请码的数据库操作
    /// </summary>
    public interface IRoInviteCodeManager : IRoInviteCodeFind
    {
        /// <summary>
        /// 获取随机的指定位数的邀请码
        /// </summary>
        /// <returns>邀请码</returns>
        string GetInviteCode(int length);

        /// <summary>
        /// 增加数据
        /// </summary>
        /// <param name="roInviteCode">邀请码</param>
        void InsertInviteCode(RoInviteCode roInviteCode);

        /// <summary>
        /// 根据Id删除邀请码记录
        /// </summary>
        /// <param name="id">id</param>
        void DeleteById(string id);

        /// <summary>
        /// 更新邀请码记录
        /// </summary>
        /// <param name="roInviteCode">邀请码</param>
        void Update(RoInviteCode roInviteCode);

        /// <summary>
        /// 根据tid查询
        /// </summary>
        List<RoInviteCode> FindByTid(string tid);

        /// <summary>
        /// 根据tid和ukey查询
        /// </summary>
        List<RoInviteCode> FindByTidUkey(string tid,int userKey);
    }
}
