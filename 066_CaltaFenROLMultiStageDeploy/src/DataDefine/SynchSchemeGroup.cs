/*
 * Describes one node in a tree of synchronization scheme groups exposed as a resource group: Id is
 * the key and ParentGroupId links to the parent node. Check applies the same code, title and order
 * rules as SynchScheme. The IResourceGroup members describe a fixed group, with no condition
 * expression and no virtual child root.
 */
using com.miletra.authority.resources;
using com.miletra.util;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using com.miletra.text;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 同步方案分组
    /// </summary>
    public class SynchSchemeGroup : IResourceGroup
    {
        /// <summary>
        /// 方案分组Id
        /// </summary>
        private int _id;

		/// <summary>
		/// 方案分组Id
		/// </summary>
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		/// <summary>
        /// 方案分组编码
        /// </summary>
        private string _code;

		/// <summary>
		/// 方案分组编码
		/// </summary>
		public string Code
		{
			get
			{
				return _code;
			}
			set
			{
				_code = value;
			}
		}

		/// <summary>
        /// 方案分组标题
        /// </summary>
        private string _title;

		/// <summary>
		/// 方案分组标题
		/// </summary>
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}

		/// <summary>
        /// 是否为计划任务
        /// </summary>
        private bool _isSchedulTask;
		/// <summary>
		/// 是否为计划任务
		/// </summary>
		public bool IsSchedulTask
		{
			get
			{
				return _isSchedulTask;
			}
			set
			{
				_isSchedulTask = value;
			}
		}

		/// <summary>
        /// 父方案分组Id
        /// </summary>
        private int _parentGroupId;
		/// <summary>
		/// 父方案分组Id
		/// </summary>
		public int ParentGroupId
		{
			get
			{
				return _parentGroupId;
			}
			set
			{
				_parentGroupId = value;
			}
		}

		/// <summary>
        /// 资源排序值
        /// </summary>
        private string _order;
		/// <summary>
		/// 资源排序值
		/// </summary>
		public string Order
		{
			get
			{
				return _order;
			}
			set
			{
				_order = value;
			}
		}

		/// <summary>
        /// 校验是否同步方案分组，若检验不成功抛出同步异常
        /// </summary>
        public void Check()
        {
            // The code must be non-null and pass StringHelper.isSymbol; otherwise
            // MultiStageException is thrown.
            if ((Code == null) || (!StringHelper.isSymbol(Code)))
            {
                throw new MultiStageException("同步方案分组代码" + Code + "包含无效字符！");
            }
            if (string.IsNullOrEmpty(Title))
            {
                throw new MultiStageException("同步方案分组名称不能为空！");
            }

            // An order is generated only when none is set, so Check can change the group.
            if (string.IsNullOrEmpty(Order))
            {
                Order = OrderGenerator.NewStringOrder();
            }
        }

        #region IResource 成员

        /// <summary>
        /// 资源标识，将用来在存储中产生唯一标识
        /// </summary>
        public object ResKey
        {
            // Returns the same value as Id.
            get { return _id; }
        }

        #endregion

        #region IResourceGroup 成员

        /// <summary>
        /// 父节点标识，如果为null或""，表示本节点为根节点
        /// </summary>
        public object ParentGroupKey
        {
            // This is a boxed int, so it is never null or an empty string; a group whose parent
            // was never set carries 0.
            get { return _parentGroupId; }
        }

        /// <summary>
        /// 子节点条件是否依据ConditionExpression动态查询
        /// </summary>
        public bool IsConditional
        {
            // Returns false, so the null ConditionExpression below applies and the children do not
            // vary with data permissions.
            get { return false; }
        }

        /// <summary>
        /// 子成员查询条件表达式，空表示子节点条件不随数据权限变化
        /// </summary>
        public string ConditionExpression
        {
            get { return null; }
        }

        /// <summary>
        /// IVisualGroup中扩展的子节点虚拟根标识字段
        /// </summary>
        public object VirtualChildrenRootKey
        {
            get { return null; }
        }

        #endregion
    }
}
