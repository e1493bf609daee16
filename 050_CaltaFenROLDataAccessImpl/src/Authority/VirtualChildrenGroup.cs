/*
 * Virtual, always conditional resource group standing for all descendants of an entity, with the
 * entity key kept in VirtualChildrenRootKey. Int keys are stored as their complement and string
 * keys get the "vg__" prefix; GenerateVirtualResKey applies the same rule on its own.
 */
using com.miletra.authority.resources;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Authority;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
	/// <summary>
	/// 用于 ResAuthority.isChecked() 方法传递动态的上级资源组信息的虚拟资源组.
	/// </summary>
	public class VirtualChildrenGroup : IResourceGroup
	{
	    /// <summary>
	    /// Root parent for int-keyed groups whose parent key is 0 or below, as AllResCode is for
	    /// string keys.
	    /// </summary>
	    public const int AllResId = int.MaxValue;
		public const string VirtualGroupPrefix = "vg__";
		public const string AllResCode = "vg__all";

		#region 构造函数

		public VirtualChildrenGroup()
		{
		}

		public VirtualChildrenGroup(object entityKey, string title, object parentKey)
		{
            if (entityKey is int)
            {
                // Entity 5 gives key -6; parent 9 gives -10 and parent 0 gives AllResId. parentKey
                // must be a boxed int here and a string or null in the other branch.
                this.ResKey = ~(int)entityKey;
                this.ParentGroupKey = (int)parentKey > 0 ? ~(int)parentKey : AllResId;
            }
            else
            {
                this.ResKey = VirtualGroupPrefix + entityKey;
                this.ParentGroupKey = !string.IsNullOrEmpty((string)parentKey) ? VirtualGroupPrefix + parentKey : AllResCode;
            }
			this.Title = title + " 所有下级";
		    this.VirtualChildrenRootKey = entityKey;
		}

		#endregion

		#region IResourceGroup 成员

		#region IResItem 成员

		public object ResKey { get; set; }

		public string Title { get; set; }


		public object ParentGroupKey { get; set; }

        public bool IsConditional
        {
            get { return true; }
        }

        public string ConditionExpression
        {
            get { return null; }
        }

        public object VirtualChildrenRootKey { get; set; }

		#endregion

		#endregion

        internal static object GenerateVirtualResKey(object entityKey)
        {
            if (entityKey is int)
            {
                return ~(int)entityKey;
            }
            return VirtualGroupPrefix + entityKey;
        }
    }
}
