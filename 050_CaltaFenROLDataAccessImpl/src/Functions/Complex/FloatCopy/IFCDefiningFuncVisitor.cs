namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
	/// <summary>
	/// Each method receives one part of a float copy definition; the full definition is only
	/// complete after all of its parts have been visited.
	/// </summary>
	internal interface IFCDefiningFuncVisitor
	{
		/// <summary>
		/// 访问定义数据浮动复制
		/// </summary>
		/// <param name="defineFloatCopyNode"></param>
		void OnDefineFloatCopy(DefineFloatCopyNode defineFloatCopyNode);

		/// <summary>
		/// 访问指定源数据条件
		/// </summary>
		/// <param name="conditionNode"></param>
		void OnCondition(FC_ConditionNode conditionNode);

		/// <summary>
		/// 访问指定操作方法
		/// </summary>
		/// <param name="methodNode"></param>
		void OnMethod(FC_MethodNode methodNode);

		/// <summary>
		/// 访问指定关键字段
		/// </summary>
		/// <param name="keyFieldsNode"></param>
		void OnKeyFields(FC_KeyFieldsNode keyFieldsNode);

		/// <summary>
		/// 访问指定字段映射
		/// </summary>
		/// <param name="fieldMapNode"></param>
		void OnFieldMap(FC_FieldMapNode fieldMapNode);

		/// <summary>
		/// 访问指定自动匹配的字段，例如相同字段名的字段进行映射等
		/// </summary>
		/// <param name="autoMapFieldsNode"></param>
		void OnAutoMapFields(FC_AutoMapFieldsNode autoMapFieldsNode);

		/// <summary>
		/// 访问表示 Plus 方法时，是否先清除再复制
		/// </summary>
		/// <param name="clearFirstlyNode"></param>
		void OnClearFirstly(FC_ClearFirstlyNode clearFirstlyNode);

		/// <summary>
		/// 访问为浮动双方的时段过滤数据
		/// </summary>
		/// <param name="srcPeriodNode"></param>
		void OnSrcPeriod(FC_SrcPeriodNode srcPeriodNode);

		/// <summary>
		/// 访问添加源数据的排序项
		/// </summary>
		/// <param name="addSrcOrderByNode"></param>
		void OnAddSrcOrderBy(FC_AddSrcOrderByNode addSrcOrderByNode);
	}
}
