/*
 * Holds the settings for a user import, and can copy itself and check its password.
 */
using System;

namespace CaltaFen.ROL.Authority.ImportUsers
{
    /// <summary>
    /// 导入用户参数类
    /// </summary>
    public class ImportUserParamter : ICloneable
    {
        /// <summary>
        /// 导入用户的密码
        /// </summary>
        public string Password;
        /// <summary>
        /// 如果用户已存在是否更新用户
        /// </summary>
        public bool UpdateIfCodeExists = true;

        /// <summary>
        /// 如果用户已存在是否关联用户
        /// </summary>
        public bool AddUserLinkIfCodeExists = true;

        #region ICloneable 成员

        /// <summary>
        /// 克隆
        /// </summary>
        public object Clone()
        {
            // A shallow copy is enough here: the fields are a string and booleans, so changing the
            // copy's fields leaves the original unchanged.
            return this.MemberwiseClone();  //支持浅拷贝
        }

        internal void Check()
        {
            // With no password there is nothing to check.
            if (null == Password)
                return;

            var passwordManage = new PasswordManage();
            try
            {
                passwordManage.CheckPwd(Password);
            }
            catch (PwdErrorException e)
            {
                // A password rule failure comes out as ImportUserException carrying the same
                // message.
                throw new ImportUserException(e.Message);
            }
        }

        #endregion
    }
}
