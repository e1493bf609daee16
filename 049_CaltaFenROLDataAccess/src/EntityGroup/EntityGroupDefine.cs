/*
 * Describes one entity group, a node in a tree of groups over an entity table, and exposes it to
 * the authority resources framework. The tree is held twice: once by the number in ParentID and
 * once by the Parent and Childs object references, and this class does not keep the two in step. A
 * group is either automatic, selecting entities through FilterExp, or manual, holding entity keys
 * in Entitys. Check validates and normalises a definition, and the interface members at the end
 * map ID, Name, IsAuto, FilterExp and ParentID onto resource keys, titles and conditions.
 */
using System;
using System.Collections.Generic;
using com.miletra.authority.resources;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataAccess.EntityGroup
{
    /// <summary>
    /// 实体分组项信息
    /// 实体分组对应认证管理相关资源，其中D_KEY为ID，
    /// </summary>
    [Serializable()]
    public class EntityGroupDefine : IResource, IResourceGroup, IResItem
    {
        #region 属性
        /// <summary>
        /// 实体分组项ID
        /// </summary>
        private int id;
        /// <summary>
        /// ResKey uses this value as the resource key, boxed as an int. The constructor sets it to
        /// 0.
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 实体分组项名
        /// </summary>
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 实体分组项的说明
        /// </summary>
        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// 实体分组项的父ID编号
        /// </summary>
        private int parentid;
        /// <summary>
        /// ParentGroupKey reports this value boxed. The constructor sets it to 0.
        /// </summary>
        public int ParentID
        {
            get { return parentid; }
            set { parentid = value; }
        }
        
        /// <summary>
        /// 是否自动
        /// </summary>
        private bool isAuto;

        /// <summary>
        /// When this is true, Check requires a non-empty FilterExp; when it is false, Check clears
        /// FilterExp.
        /// </summary>
        public bool IsAuto
        {
            get { return isAuto; }
            set { isAuto = value; }
        }

        /// <summary>
        /// 过滤表达式
        /// </summary>
        private string filterExp;

        /// <summary>
        /// Exposed as ConditionExpression. It becomes an empty string after Check runs on a manual
        /// group.
        /// </summary>
        public string FilterExp
        {
            get { return filterExp; }
            set { filterExp = value; }
        }

        /// <summary>
        /// 所属实体表ID
        /// </summary>
        private int entityTableID;
        /// <summary>
        /// Check rejects values of zero or less, so this must be set before the group passes
        /// validation.
        /// </summary>
        public int EntityTableID
        {
            get { return entityTableID; }
            set { entityTableID = value; }
        }

        /// <summary>
        /// 所属实体视图ID，0表示不关联任意视图
        /// </summary>
        private int entityViewID;
        public int EntityViewID
        {
            get { return entityViewID; }
            set { entityViewID = value; }
        }

        /// <summary>
        /// 服务器编号
        /// </summary>
        private string serverCode;
        public string ServerCode
        {
            get { return serverCode; }
            set { serverCode = value; }
        }

        private DateTime updateTime;
        public DateTime UpdateTime
        {
            get
            {
                return this.updateTime;
            }
            set
            {
                this.updateTime = value;
            }
        }

        /// <summary>
        /// 父实体分组项
        /// </summary>
        private EntityGroupDefine parent;
        /// <summary>
        /// This object link is separate from ParentID, and nothing in this class fills or checks
        /// it.
        /// </summary>
        public EntityGroupDefine Parent {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// 子实体分组项
        /// </summary> 
        private IList<EntityGroupDefine> childs;
        /// <summary>
        /// Null unless a caller assigns a list.
        /// </summary>
        public IList<EntityGroupDefine> Childs {
            get { return childs; }
            set { childs = value; }
        }

        /// <summary>
        /// 实体key列表
        /// </summary>
        private IList<string> entitys;
        /// <summary>
        /// Null unless a caller assigns a list.
        /// </summary>
        public IList<string> Entitys {
            get { return entitys; }
            set { entitys = value; }
        }


        private string order;
        public string Order
        {
            get { return order; }
            set{order = value;}
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityGroupDefine"/> class.
        /// </summary>
        public EntityGroupDefine()
        {
            // These lines repeat the int defaults; ParentID 0 is what ParentGroupKey reports for a
            // new group.
            this.ParentID = 0;
            this.ID = 0;
            this.EntityViewID = 0;
        }

        /// <summary>
        /// 检查定义完整性
        /// </summary>
        /// <returns>true 检查通过</returns>
        public bool Check()
        {
            // Check never returns false: it either throws ROLDataException with the reason or
            // returns true. A table ID of zero or less fails first; for example, a new group whose
            // EntityTableID was never set fails here.
            if (this.EntityTableID <= 0)
            {
                throw new ROLDataException("分组所属实体表不能为空");
            }
            // An automatic group with a null or empty filter has nothing to select entities by, so
            // it is rejected.
            if (this.IsAuto == true && string.IsNullOrEmpty(this.FilterExp))
            {
                throw new ROLDataException("自动分组过滤条件不能为空");
            }
            // For a manual group, any leftover filter is replaced by an empty string, so Check
            // changes the object as well as validating it.
            if ( this.IsAuto == false )
            {
                this.FilterExp = string.Empty;
            }

            return true;
        }

        #region IResource Members

        public object ResKey
        {
            get
            {
                // A boxed int. EntityGroupResourceCategory adds this value to key lists and reads
                // such keys back with Convert.ToInt32.
                return this.ID;
            }
        }

        public string Title 
        {
            get { return this.Name; }
        }

        public bool IsConditional
        {
            // A group counts as conditional exactly when it is automatic, and FilterExp is then
            // its condition.
            get { return IsAuto; }
        }

        public string ConditionExpression
        {
            get { return FilterExp; }
        }

        public object VirtualChildrenRootKey
        {
            // Always null, so groups offer no virtual children root.
            get { return null; }
        }

        #endregion

        #region IResourceGroup Members

        public object ParentGroupKey
        {
            // Boxed ParentID, which is 0 for a new group.
            get { return ParentID; }
        }

        #endregion
    }
}
