/*
 * Two message classes each wrap one string id, set only in the constructor and exposed through a
 * getter with no setter, so a receiver reads the value the sender passed.
 */
using System.Web;

namespace CaltaFen.ROL.Authority.MSG
{
    #region 组织机构树状控件通道
    /// <summary>
    /// 组织改变消息
    /// </summary>
    public class MSGOrgSelectedChanged
    {
        string id;
        /// <summary>
        /// NewId is stored as given, with null or empty accepted.
        /// </summary>
        public MSGOrgSelectedChanged(string NewId)
        {
            this.id = NewId;
        }

        /// <summary>
        /// 新的组织Id
        /// </summary>
        public string NewOrgId { get { return id; } }
    }
    #endregion

    # region 角色树状控件通道
    /// <summary>
    /// 角色初始化消息
    /// </summary>
    public class MSGRoleSelectedInit
    {
        string id;
        /// <summary>
        /// Same pattern as the organization message; a null id is kept and returned as null.
        /// </summary>
        public MSGRoleSelectedInit(string id)
        {
            this.id = id;
        }

        public string Id { get { return id; } }
    }
    #endregion
}
