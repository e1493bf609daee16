namespace CaltaFen.ROL.UserService
{
    /// <summary>
    /// Login records are keyed by a string ukey, while users and tenant links use an int user key;
    /// this contract never converts between the two. Insert, Update and Delete report their outcome
    /// as a bool.
    /// </summary>
    public interface IRoLoginInfoManager
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="roLoginInfo"></param>
        /// <returns></returns>
        bool Insert(RoLoginInfo roLoginInfo);

        /// <summary>
        /// 通过guid查找信息
        /// </summary>
        /// <param name="ukey"></param>
        /// <returns></returns>
        RoLoginInfo FindByUkey(string ukey);

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="roLoginInfo"></param>
        /// <returns></returns>
        bool Update(RoLoginInfo roLoginInfo);

        /// <summary>
        /// 删除登陆信息
        /// </summary>
        /// <param name="ukey"></param>
        /// <returns></returns>
        bool Delete(string ukey);
    }
}
