/*
 * Describes one rule group within a consolidation system. It holds its own id, the system id, a
 * parent group id that lets groups nest, and a title, note and sort key. Every member is a plain
 * get/set pair over a private field, and nothing here validates the links between ids.
 */
using System;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 规则组实体类
    /// </summary>
	[Serializable]
    public class CFSRuleGroup
    {
        private int _id;
        /// <summary>
        /// 编号
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private int _sysid;
        /// <summary>
        /// 合并体系编号
        /// </summary>
        public int SYSID
        {
            get { return _sysid; }
            set { _sysid = value; }
        }

        /// <summary>
        /// Stored as a plain int, so a new group gets 0 here unless a caller sets it.
        /// </summary>
        private int _parentGroupId;
        /// <summary>
        /// 父规则组编号
        /// </summary>
        public int ParentGroupID
        {
            get { return _parentGroupId; }
            set { _parentGroupId = value; }
        }

        private string _title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private string _desc;
        /// <summary>
        /// 备注
        /// </summary>
        public string Desc
        {
            get { return _desc; }
            set { _desc = value; }
        }

        /// <summary>
        /// A string, so any ordering done on it is textual: "10" sorts before "9".
        /// </summary>
        private string _order;
        /// <summary>
        /// 自定义排序
        /// </summary>
        public string Order
        {
            get { return _order; }
            set { _order = value; }
        }

    }
}
