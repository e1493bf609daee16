using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Survey.Paras
{
    /// <summary>
    /// 批量更新定义信息
    /// </summary>
     interface IBatchDefinitionsUpdater
    {
        /// <summary>
        /// 开始更新
        /// </summary>
        void BeginUpdate();

        /// <summary>
        /// 结束更新
        /// </summary>
        void EndUpdate();

        #region ======================1.1版任务界面相关的参数与Insert新接口======================
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="taskDefine">任务定义</param>
        void InsertTaskDefine(TaskDefine taskDefine); 
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="formGroup">表单分组定义</param>
        void InsertFormGroup(FormGroup formGroup);
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="formDefine">表单定义</param>
        void InsertFormDefine(FormDefine formDefine);        
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="dataRegionDefine">DataRegion定义</param>
        void InsertDataRegion(DataRegionDefine dataRegionDefine);
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="dataLinkDefine">DataLink定义</param>
        void InsertDataLink(DataLinkDefine dataLinkDefine);
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="fieldGroup">字段分组定义</param>
        void InsertFieldGroup(FieldGroup fieldGroup);
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="tableDefine">表定义</param>
        void InsertTableDefine(TableDefine tableDefine);
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="fieldDefine">字段定义</param>
        void InsertFieldDefine(FieldDefine fieldDefine);
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entityViewDefine">实体视图定义</param>
        void InsertEntityViewDefine(EntityViewDefine entityViewDefine);
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="formId">FormDefine编号</param>
        /// <param name="groupId">Form分组编号</param>
        void InsertForm2Group(int formId, int groupId);
        #endregion


        #region ==================1.1版任务界面相关的参数与Update新接口==================
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="taskDefine">任务定义</param>
        void UpdateTaskDefine(TaskDefine taskDefine); 
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="formGroup">表单分组定义</param>
        void UpdateFormGroup(FormGroup formGroup);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="formDefine">表单定义</param>
        void UpdateFormDefine(FormDefine formDefine);        
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="dataRegionDefine">DataRegion定义</param>
        void UpdateDataRegion(DataRegionDefine dataRegionDefine);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="dataLinkDefine">DataLink定义</param>
        void UpdateDataLink(DataLinkDefine dataLinkDefine);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="fieldGroup">字段分组定义</param>
        void UpdateFieldGroup(FieldGroup fieldGroup);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="tableDefine">表定义</param>
        void UpdateTableDefine(TableDefine tableDefine);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="fieldDefine">字段定义</param>
        void UpdateFieldDefine(FieldDefine fieldDefine);
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entityViewDefine">实体视图定义</param>
        void UpdateEntityViewDefine(EntityViewDefine entityViewDefine);
        #endregion


        #region ==================1.1版任务界面相关的参数与Delete新接口==================
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">任务编号</param>
        void DeleteTaskDefine(int id);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">表单分组编号</param>
        void DeleteFormGroup(int id);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">表单编号</param>
        void DeleteFormDefine(int id);        
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">DataRegion编号</param>
        void DeleteDataRegion(int id);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">DataLink编号</param>
        void DeleteDataLink(int id);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">字段分组编号</param>
        void DeleteFieldGroup(int id);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">表定义编号</param>
        void DeleteTableDefine(int id);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">字段定义编号</param>
        void DeleteFieldDefine(int id);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">实体视图定义编号</param>
        void DeleteEntityViewDefine(int id);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="formId">FormDefine编号</param>
        /// <param name="groupId">Form分组编号</param>
        void RemoveFormFromGroup(int formId, int groupId);
        #endregion
    }
}
