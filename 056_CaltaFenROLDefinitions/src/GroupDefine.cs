/*
 * Base class for resource groups. ResKey and ParentGroupKey both use the bitwise complement of an
 * id, so a child's ParentGroupKey equals its parent group's ResKey: ParentID 5 and the parent's ID
 * 5 both give -6. A group is never conditional and has no condition expression or virtual children
 * root.
 */
using System;

using com.miletra.authority.resources;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 分组基类
	/// </summary>
	[Serializable]
	public class GroupDefine : BaseDefine, IResourceGroup
	{
		private int _ParentID;
		
		/// <summary>
		/// 父分组标识
		/// </summary>
		public int ParentID
		{
			set { _ParentID = value; }
			get { return _ParentID; }
		}


		#region IResource 成员
		public override object ResKey
		{
			get
			{   
                return ~_ID;
			}
		}
		
		#endregion
		
		#region IResourceGroup 成员
		public virtual object ParentGroupKey
		{
			get 
			{
                return ~_ParentID;
			}
		}

		public bool IsConditional
		{
			get { return false;}
		}

		public string ConditionExpression
		{
			get { return null;}
		}

		public object VirtualChildrenRootKey
		{
			get { return null;}
		}

		#endregion
	}
}
