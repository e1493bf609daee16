using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.ParamCheck.ParamCheck
{
    /// <summary>
    /// 缓存管理
    /// </summary>
    public interface IDesignTimeCache
    {
        /// <summary>
        /// 根据栏位编号获取栏位对象
        /// </summary>
        Dictionary<Int32, FieldDefine> FieldById();
        /// <summary>
        /// Counterpart of FieldById, kept as a separate method.
        /// </summary>
        Dictionary<Int32, FieldDefine> AllFieldById();

        /// <summary>
        /// 根据表编号获取栏位列表
        /// </summary>
        Dictionary<Int32, List<FieldDefine>> FieldByTableId();
        /// <summary>
        /// Fields grouped by field group id; each value is the list for one group.
        /// </summary>
        Dictionary<Int32, List<FieldDefine>> FieldByFieldGroupId();
        /// <summary>
        /// 根据表单编号获取栏位列表
        /// </summary>
        Dictionary<Int32, List<FieldDefine>> FieldByFormId();

        /// <summary>
        /// 根据表编号从栏位列表中获取栏位
        /// </summary>
        Dictionary<Int32, FieldDefine> GetFieldByTableId(Int32 tableID);

        /// <summary>
        /// 先根据栏位编号获取栏位定义，在获取该栏位所属的栏位列表
        /// </summary>
        Dictionary<Int32, FieldDefine> GetFieldsInSameTable(Int32 fieldID);

        /// <summary>
        /// 先根据表编号获取栏位列表后，将栏位列表以栏位编码分组后返回
        /// </summary>
        Dictionary<string,FieldDefine> GetFieldsIndexByCodeGroupByTableId(Int32 tableId);

        /// <summary>
        /// 获取被栏位引用的栏位列表
        /// </summary>
        Dictionary<Int32,FieldDefine> FieldUsedAsRefFields(); 

        /// <summary>
        /// 获取引用栏位编号不为0的栏位
        /// </summary>
        Dictionary<Int32, FieldDefine> FieldRefNotZero(); 

        /// <summary>
        /// 根据栏位组编号获取栏位组对象
        /// </summary>
        Dictionary<Int32, FieldGroup> FieldGroupById();

        /// <summary>
        /// 根据表编号获取表对象
        /// </summary>
        Dictionary<Int32, TableDefine> TableById();

        /// <summary>
        /// 根据表编码获取表对象
        /// </summary>
        Dictionary<String, TableDefine> TableByCode();

        /// <summary>
        /// 根据表单id获取表对象列表
        /// </summary>
        Dictionary<Int32, List<TableDefine>> TableByFormId();
        /// <summary>
        /// 根据栏位组id获取表对象列表
        /// </summary>
        Dictionary<Int32, List<TableDefine>> TableByFieldGroup();

        /// <summary>
        /// 根据表单编号获取表单对象
        /// </summary>
        Dictionary<int, FormDefine> FormById();

        /// <summary>
        /// 根据表单编码获取表单对象
        /// </summary>
        Dictionary<String, List<FormDefine>> FormByCode();

        /// <summary>
        /// 根据任务编号获取表单列表
        /// </summary>
        Dictionary<Int32, List<FormDefine>> FormByTaskId();
        /// <summary>
        /// Single-task form of the dictionary overload above.
        /// </summary>
        List<FormDefine> FormByTaskId(Int32 taskId);

        /// <summary>
        /// 根据表单组编号获取表单列表
        /// </summary>
        Dictionary<Int32, List<FormDefine>> FormByFormGroupId();
        /// <summary>
        /// Single-group form of the dictionary overload above.
        /// </summary>
        List<FormDefine> FormByFormGroupId(Int32 groupId);

        /// <summary>
        /// 根据任务编号获取表单组
        /// </summary>
        Dictionary<Int32, List<FormGroup>> FormGroupByTaskId();
        /// <summary>
        /// Single-task form of the dictionary overload above.
        /// </summary>
        List<FormGroup> FormGroupByTaskId(Int32 taskId);

        /// <summary>
        /// 根据表单组编号获取表单组
        /// </summary>
        Dictionary<Int32, FormGroup> FormGroupById();

        /// <summary>
        /// 根据表单组编号、任务编号、视图编号生成链接组编号后获取链接组
        /// </summary>
        Dictionary<string, GroupDefine> GroupDefineById();

        /// <summary>
        /// 打印模板
        /// </summary>
        Dictionary<Int32, PrintTemplet> PrintById();

        /// <summary>
        /// 打印模板
        /// </summary>
        Dictionary<Int32, List<PrintTemplet>> PrintByFormId();

        /// <summary>
        /// 打印模板组
        /// </summary>
        Dictionary<Int32, PrintTempletGroup> PrintTempletGroupByID();

        /// <summary>
        /// 打印模板
        /// </summary>
        Dictionary<Int32, List<PrintTemplet>> PrintTempletByPTGroupID();

        /// <summary>
        /// 根据公式编号获取公式对象
        /// </summary>
        Dictionary<Int32, FormulaDefine> FormulaById();

        /// <summary>
        /// 根据公式编码获取公式对象
        /// </summary>
        Dictionary<String, List<FormulaDefine>> FormulaByCode();

        /// <summary>
        /// 根据公式方案编号获取公式列表
        /// </summary>
        Dictionary<Int32, List<FormulaDefine>> FormulaBySchemeId();

        /// <summary>
        /// 根据表单编号获取公式列表
        /// </summary>
        Dictionary<Int32, List<FormulaDefine>> FormulaByFormId();
        /// <summary>
        /// 根据公式方案编号获取公式方案对象
        /// </summary>
        Dictionary<Int32, FormulaSchemeDefine> FormulaSchemeById();

        /// <summary>
        /// 根据任务计划编号获取公式方案列表
        /// </summary>
        Dictionary<Int32, List<FormulaSchemeDefine>> FormulaSchemeByTaskId();

        /// <summary>
        /// 根据编号获取任务对象
        /// </summary>
        Dictionary<Int32, TaskDefine> TaskById();

        /// <summary>
        /// 根据编号获取数据区域对象
        /// </summary>
        Dictionary<Int32, DataRegionDefine> RegionById();

        /// <summary>
        /// 根据表单编号获取数据区域列表
        /// </summary>
        List<DataRegionDefine> RegionByFormId(Int32 formId);

        /// <summary>
        /// 根据编号获取数据链接对象
        /// </summary>
        Dictionary<Int32, DataLinkDefine> DataLinkById();

        /// <summary>
        /// 根据编号获取所有数据链接对象
        /// </summary>
        Dictionary<Int32, DataLinkDefine> AllDataLinkById();

        /// <summary>
        /// 根据表单编号获取数据链接对象
        /// </summary>
        Dictionary<Int32, List<DataLinkDefine>> DataLinkByFormId();

        /// <summary>
        /// 根据数据区域编号获取数据链接对象
        /// </summary>
        Dictionary<Int32, List<DataLinkDefine>> DataLinkByRegionId();

        /// <summary>
        /// 根据数据区域编号获取数据链接
        /// </summary>
        Dictionary<Int32, DataLinkDefine> GetDataLinkByRegionID(Int32 regionID);
        /// <summary>
        /// 根据链接所属区域编号获取所有链接
        /// </summary>
        Dictionary<Int32, DataLinkDefine> GetDataLinkInSameRegion(string linkExp);
        /// <summary>
        /// 根据视图编号获取区域下所有链接
        /// </summary>
        Dictionary<Int32, DataLinkDefine> GetDataLinkInSameRegionByViewID(Int32 viewID);
        /// <summary>
        /// 根据编号获取视图对象
        /// </summary>
        Dictionary<Int32, EntityViewDefine> EntityViewById();

        /// <summary>
        /// 根据表编号获取视图对象
        /// </summary>
        Dictionary<Int32, List<EntityViewDefine>> EntityViewByTableId();

        /// <summary>
        /// 根据编号获取任务链接对象
        /// </summary>
        Dictionary<Int32, TaskLinkDefine> TaskLinkById();
        /// <summary>
        /// 根据任务编号获取被引用任务
        /// </summary>
        Dictionary<Int32, List<TaskDefine>> TaskDefineByCurTaskID();
        /// <summary>
        /// 根据目标任务编号获取任务与当前编号任务存在任务链接的任务
        /// </summary>
        Dictionary<Int32, List<TaskDefine>> TaskDefineAsTargetTaskID();

        /// <summary>
        /// 根据表编号获取表权限对象
        /// </summary>
        Dictionary<Int32, TableAuthorityDefine> TableAuthorityDefineByID();

        /// <summary>
        /// Outer key is an Int32 id; the inner map is keyed by string, matching
        /// RelationShipBase.RelationTaskPerionDurs.
        /// </summary>
        Dictionary<Int32, Dictionary<String, TaskPeriodDurDefine>> TaskPeriodDic();
        /// <summary>
        /// Supplies the data behind RelationShipBase.RelationFormulaScript.
        /// </summary>
        Dictionary<Int32, FormulaScriptDefine> TaskScriptDic();
    }
}
