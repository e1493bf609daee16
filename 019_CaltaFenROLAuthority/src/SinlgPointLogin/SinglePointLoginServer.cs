/*
 * Holds one user-association row as four string properties, ID, YH_ID, YH_NAME and YHGL_ID, each
 * backed by its own field with no validation. SinglePointLoginDao fills them from query columns by
 * index and binds them as named parameters on update. On insert the DAO ignores ID and uses a
 * sequence value instead.
 */
namespace CaltaFen.ROL.Authority.SinlgPointLogin
{
    /// <summary>
    /// SinlePointLoginServer
    /// </summary>
    /// <remarks>
    /// 单点登陆用户信息存储类
    /// </remarks>
    public class SinglePointLoginServer
    {
        #region Primitive Properties
        private string _id;

        /// <summary>
        /// ID
        /// </summary>
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _yhid;

        /// <summary>
        /// 用户ID
        /// </summary>
        public string YH_ID
        {
            get { return _yhid; }
            set { _yhid = value; }
        }

        private string _yhname;

        /// <summary>
        /// 用户名
        /// </summary>
        public string YH_NAME
        {
            get { return _yhname; }
            set { _yhname = value; }
        }

        private string _yhglid;

        /// <summary>
        /// 关联ID
        /// </summary>
        public string YHGL_ID
        {
            get { return _yhglid; }
            set { _yhglid = value; }
        }
        #endregion
    }
}
