using System;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.DataState.Type
{
	/// <summary>
	///表的状态记录 
	/// </summary>
	public class InsertRecord
	{
		#region 属性

		/// <summary>
		/// 单位Key
		/// </summary>
		public string EntityKey { get; private set; }

		/// <summary>
		/// 表定义ID
		/// </summary>
		public int FormId { get; private set; }

		/// <summary>
		/// 状态（枚举数值类型）
		/// </summary>
		public int DataState { get; private set; }

		/// <summary>
		/// 状态说明
		/// </summary>
		public string Comment { get; private set; }

		/// <summary>
		/// 审核情况
		/// </summary>
		public int CheckState { get; private set; }

		/// <summary>
		/// 组标识（上下级的该属性是一样的）
		/// </summary>
		public string GroupTag { get; private set; }

        /// <summary>
        /// 附加信息的类型
        /// </summary>
        public int InformationType { get; set; }

        /// <summary>
        /// 附加信息
        /// </summary>
        public string Information { get; set; }
		#endregion

		#region 构造函数

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="entityKey">单位Key</param>
		/// <param name="formId">表定义ID</param>
		/// <param name="dataState">状态</param>
		/// <param name="comment">状态说明</param>
		/// <param name="checkState">审核情况</param>
		/// <param name="groupTag">组标识</param>
		public InsertRecord(string entityKey, int formId, RolDataState dataState, string comment, CaltaFen.ROL.DataState.CheckState checkState, string groupTag)
		{
			EntityKey = entityKey;
			FormId = formId;
			// The state and check-state enums are stored as their integer values.
			DataState = (int)dataState;
			Comment = comment;
			CheckState = (int)checkState;
			GroupTag = groupTag;
			// Validation runs only after every field is assigned. An empty entity key or group tag
			// throws. The form ID and comment are not checked.
			CheckEmpty();
		}

        #region 检查输入数据内容

        private void CheckEmpty()
        {
            if (String.IsNullOrEmpty(EntityKey))
            {
                throw new DataStateDataBaseExeception("单位主代码不能插入空值。");
            }
            if (String.IsNullOrEmpty(GroupTag))
            {
                throw new DataStateDataBaseExeception("分组标识不能插入空值。");
            }
        }

        internal void CheckInformation()
        {
        }

        #endregion 检查输入数据内容

        #endregion
    }
}
