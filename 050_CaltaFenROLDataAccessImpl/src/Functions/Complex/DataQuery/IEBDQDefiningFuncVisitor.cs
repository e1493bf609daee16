namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
  /// <summary>
  /// 数据查询函数定义的访问接口
  /// </summary>
  internal interface IEBDQDefiningFuncVisitor
  {
    /// <summary>
    /// 访问定义一个数据查询定义
    /// </summary>
		/// <param name="queryDefineNode"></param>
    void OnDefineDataQuery(DefineDataQueryNode queryDefineNode);
    /// <summary>
    /// 访问添加单值引用字段
    /// </summary>
		/// <param name="addFieldNode">添加字段对象</param>
    void OnAddField(DQ_AddFieldNode addFieldNode);
    /// <summary>
    /// 访问添加多值引用字段
    /// </summary>
		/// <param name="addFieldsNode">添加字段对象</param>
    void OnAddFields(DQ_AddFieldsNode addFieldsNode);
    /// <summary>
    /// 访问设置汇总字段
    /// </summary>
		/// <param name="groupByNode">汇总字段对象</param>
    void OnSetGroupByFields(DQ_SetGroupByFieldsNode groupByNode);
    /// <summary>
    /// 访问设置主关键值
    /// </summary>
		/// <param name="masterKeyNode">主关键值对象</param>
    void OnSetMasterKey(DQ_SetMasterKeyNode masterKeyNode);
    /// <summary>
    /// 访问设置过滤条件
    /// </summary>
		/// <param name="rowFilterNode">过滤条件对象</param>
    void OnSetRowFilter(DQ_SetRowFilterNode rowFilterNode);
    /// <summary>
    /// 访问设置维度筛选范围
    /// </summary>
		/// <param name="entityScopeNode">维度筛选范围对象</param>
    void OnSetEntityScope(DQ_SetEntityScopeNode entityScopeNode);
    /// <summary>
    /// 访问设置数据范围的相关设置
    /// </summary>
		/// <param name="summarizingMethodNode">数据范围设置对象</param>
    void OnSetSummarizingMethod(DQ_SetSummarizingMethodNode summarizingMethodNode);
    /// <summary>
    /// 访问设置字段的汇总方式
    /// </summary>
		/// <param name="fieldGatherTypeNode">字段的汇总方式对象</param>
    void OnSetFieldGatherType(DQ_SetFieldGatherTypeNode fieldGatherTypeNode);
	}

}
