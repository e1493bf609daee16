namespace CaltaFen.ROL.UserService
{
    using System.Collections;
    using System.Collections.Generic;
    using com.miletra.authority.actors;
    using CaltaFen.ROL.UserService.Setting;

    /// <summary>
    /// Summary description for UserManager.
    /// </summary>
    public interface IUserManager : com.miletra.authority.actors.UserManager
    {
        /// <summary>
        /// 获取下一个key
        /// </summary>
        /// <returns></returns>
        int GetNextKey();

        /// <summary>
        /// 查询用户集合
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        IList findUsers(string code);


        /// <summary>
        /// Title, key and row number each find at most one user here, while findUsers and
        /// findUsersByCodeInGlobal take a code and return a list.
        /// </summary>
        IUser FindByTitle(string title);
        IUser FindByKey(int key);
        IUser NewUserObj(int key, string code, string title);
        List<IUser> GetUsersByKeys(IList keys);
        IUser FindByRowNum(int rownum);
        /// <summary>
        /// Returns int user keys, not user objects; GetUsersByKeys turns a key list into users.
        /// </summary>
        List<int> GetFlitrateUserKeys(string FlitrateString);
        /// <summary>
        /// Takes a tenant code, which findUsersByCodeInGlobal does not.
        /// </summary>
        void SetTenantCode(string code);

        /// <summary>
        /// 获得绑定账户
        /// </summary>
        /// <param name="userKey"></param>
        /// <returns></returns>
        List<IUser> GetBindUsers(int userKey);

        /// <summary>
        /// 全局查询usercode
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        IList findUsersByCodeInGlobal(string code);
    }
}
