using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.Query.Caliber;





namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Read-only lookups of tasks, forms, regions, data links, fields, tables and entity views for
    /// query design and execution. Some take an IContext, which must be passed through.
    /// </summary>
    public interface IQueryParaController
    {
        #region ------------------增加的工具函数---------------

        /// <summary>
        /// 得到系统中的所有任务定义列表
        /// </summary>
        IList<TaskDefine> getAllTaskDefine(IContext context);
        /// <summary>
        /// 根据指定标识得到任务定义
        /// </summary>
        TaskDefine getTasDefinekById(int taskid, IContext context);

        /// <summary>
        /// 根据任务ID得到下一级的表单组
        /// </summary>
        IList<FormGroup> getFormGroupsbyTask(int taskid);

       /// <summary>
        /// 根据任务ID得到下一级的表单
       /// </summary>
        IList<FormDefine> getAllFormbyTask(int taskid);
        /// <summary>
        /// 根据任务ID得到其顶级的表单
        /// </summary>
        IList<FormDefine> GetAllRootFormsByTask(int taskid);

        /// <summary>
        /// 根据任务ID得到其顶级的表单组
        /// </summary>
        IList<FormGroup> GetAllRootFormGroupsByTask(int taskid);

        /// <summary>
        /// 通过父表单组的ID找到其下面所有的表单组
        /// </summary>
        IList<FormGroup> getFormGroupsByParent(int parentid);

        /// <summary>
        /// 根据表单组ID得到表单组实例
        /// </summary>
        FormGroup getFormGroupById(int id);

        /// <summary>
        /// 根据ID得到表单实例
        /// </summary>
        FormDefine getFormDefineById(int id);

        /// <summary>
        /// Fetches a single region by id, the same element type that getDataRegioByForm lists.
        /// </summary>
        DataRegionDefine getDataRegionDefineById(int id);

        /// <summary>
        /// 通过表单组得到其下面直接的所有表单
        /// </summary>
        IList<FormDefine> getFormDefinesByGroup(int groupid);
        /// <summary>
        /// Companion of getFormDefinesByGroup, which is documented as returning only the group's
        /// direct forms.
        /// </summary>
        IList<FormDefine> getAllFormDefinesByGroup(int groupid);
        /// <summary>
        /// 得到指定表单的所有数据区域(DataRegion)的列表
        /// </summary>
       IList<DataRegionDefine> getDataRegioByForm(int formid);

       /// <summary>
       /// 得到指定数据区域下的数据链接列表
       /// </summary>
       IList<DataLinkDefine> getDataLinkByRegion(int regionid);

       /// <summary>
       /// 根据linkID得到数据链接定义列表
       /// </summary>
       DataLinkDefine getDataLinkById(int linkid);

       /// <summary>
       /// 根据指定的数据链接的id。得到的下面的指标定义
       /// </summary>
        FieldDefine getFieldDefineByDataLink(int linkid);

        /// <summary>
        /// 根据指定的ID得到对应的指标
        /// </summary>
        FieldDefine getfieldDefinebyId(int id);

        /// <summary>
        /// 根据指定的表得到对应的所有指标
        /// </summary>
        IList<FieldDefine> getFieldDefinesByRegion(int regionid);

        /// <summary>
        /// 通过ID得到表格定义
        /// </summary>
        TableDefine getTableDefineById(int id);

        /// <summary>
        /// 根据指定的数据区域（DataReigon）获取该区域下所有可枚举的实体
        /// </summary>
        IList<TableDefine> getEnumTablesByDataRegion(int regionid);

        /// <summary>
        /// 根据指定的表单获取该表单下所有可枚举的实体
        /// </summary>
        IList<TableDefine> getEnumTablesByForm(int formid);
        /// <summary>
        /// 根据指定的任务获取该任务下所有可枚举的实体
        /// </summary>
        IList<TableDefine> getEnumTablesByTask(int taskid);
        /// <summary>
        /// 依据实体(Entity)或视图(View)获取可枚举的实体。
        /// </summary>
        IList<TableDefine> getEnumTablesByEntityView(int viewid);

        /// <summary>
        /// 根据制定视图得到对应的实体
        /// </summary>
        TableDefine getTableDefineByView(int viewid);


        /// <summary>
        ///  域实体和标准数据集（非域实体）中存在的共有数据
        /// </summary>
        List<QueryBaseInfo> getTableDatasFromView(int tableid);

        /// <summary>
        /// 根据制定数据区域（DataRegion）得到相应的可枚举的视图
        /// </summary>
        IList<QEntityView> getEnumViewsByDataRegion(int regionid); 
        /// <summary>
        /// The same enumerable-view lookup as getEnumViewsByDataRegion, at form, form-group and
        /// task scope.
        /// </summary>
        IList<QEntityView> getEnumViewsByForm(int formid);
        IList<QEntityView> getEnumViewsByFormGroup(int groupid);
        IList<QEntityView> getEnumViewsByTask(int taskid);

        /// <summary>
        /// 根据制定实体（EntityView）得到相应的可枚举的视图
        /// </summary>
        IList<QEntityView> getEnumViewsByEntityView(int viewid);
        /// <summary>
        /// 获取可枚举的实体视图
        /// </summary>
        IList<QEntityView> getEntityEnumViewsByTask(int taskid, IContext context);
        /// <summary>
        /// 取得查询任务组的实体视图
        /// </summary>
        IList<QEntityView> getEntityViewByTask(int taskid, IContext contex);

        /// <summary>
        /// Returns a single view, whereas getEntityViewByTask returns a list for the same task and
        /// context.
        /// </summary>
        QEntityView getSQEntityViewByTask(int taskid , IContext contex);

        /// <summary>
        /// Enumerable tables at form-group scope, alongside the region, form and task variants.
        /// </summary>
        IList<TableDefine> getEnumTablesByFormGroup(int groupid);

        /// <summary>
        /// 获取可枚举的实体
        /// </summary>
        IList<TableDefine> getEntityEnumTablesByTask(int taskid, IContext context);
         
        /// <summary>
        /// 域实体和标准数据集（非域实体）中存在的共有数据
        /// </summary>
        IList<QueryBaseInfo> getEntityDataFromView(int viewid);
      
        /// <summary>
        /// 利用 ID 获取 QEntityView 对象
        /// </summary>
        QEntityView GetEntityViewDefineById(int id);

        /// <summary>
        /// 根据指定的实体获取对应的视图定义
        /// </summary>
        IList<QEntityView> GetEntityViewByTable(int tableid);
        /// <summary>
        /// 根据指定的实体获取默认的视图
        /// </summary>
        QEntityView GetDefaultEntityViewByTable(int tableid);

        /// <summary>
        /// 得到系统中的所有的数据范围定义
        /// </summary>
        IList<DataAreaDefine> getAllDataAreaDefines();
        /// <summary>
        /// 通过选择范围得到对应的数据定干任务定义
        /// </summary>
        IList<TaskDefine> GetTasksByParseRange(string range);
        /// <summary>
        /// 通过选择范围得到对应的数据表格定义（DataRegion）
        /// </summary>
        IList<DataRegionDefine> GetAllRegionsByParseRange(string renge);

       /// <summary>
       /// 根据选择范围得到对应的查询任务组
       /// </summary>
        QTaskGroup GetQTaskGroupByRange(string range, bool needdata, IContext context);

       /// <summary>
       /// 根据指定的查询任务组得到相应的选择范围
       /// </summary>
        string GetRangeByQTaskGroup(QTaskGroup taskgroup);

        /// <summary>
        /// 查询录入时，根据用户所选范围获取实体视图
        /// </summary>
        IList<QEntityView> GetEntityViewByQTaskGroup(QTaskGroup taskgroup, IContext context);
        /// <summary>
        /// 查询录入时，根据用户所选范围获取实体视图枚举
        /// </summary>
        IList<QEntityView> GetEntityEnumByQTaskGroup(QTaskGroup taskgroup, IContext context);

        //获取逻辑表的“公共使用”的视图定义
        IList<QEntityView> GetEntityViewsOfPublicLogicTable(IContext context);
        /// <summary>
        /// 根据原任务获取表格枚举
        /// </summary>
        IList<QEntityView> GetRegionEnumByQTaskDefine(QTaskDefine task);
        /// <summary>
        /// 根据任务组获取表格枚举
        /// </summary>
        IList<QEntityView> GetRegionEnumByQTaskGroup(QTaskGroup taskgroup, IContext context);

        /// <summary>
        /// 根据表名得到枚举层级的ID列表
        /// </summary>
        IList<int> GetEnumLevelsByTableId(int tableid);

        /// <summary>
        /// 根据枚举视图得到枚举对应的层级ID列表
        /// </summary>
        IList<int> GetEnumLevelsByEnityView(QEntityView view);

        /// <summary>
        /// 根据枚举视图ID得到对应的枚举层级IDS列表
        /// </summary>
        IList<int> GetEnumLevelsByEnityViewId(int Viewid);
        /// <summary>
        /// 根据表ID得到枚举层级的字段ID列表
        /// </summary>
        IList<int> GetEnumLevelFieldidsByTableId(int tableid);
        /// <summary>
        /// 根据视图Id得到枚举层级的字段ID列表
        /// </summary>
        IList<int> GetEnumLevelFieldidsByEnityViewId(int viewid);

        #endregion
    }


}
