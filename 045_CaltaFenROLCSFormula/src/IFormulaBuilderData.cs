#region using


using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

#endregion

namespace CaltaFen.ROL.CS.Formula
{
    /// <summary>
    /// Read-only lookups a formula builder needs from the reporting system. Every member only
    /// queries by id or position and takes no writes, so an implementation can be swapped without
    /// touching formula building.
    /// </summary>
    public interface IFormulaBuilderData
    {
        #region 公式
        /// <summary>
        /// 查询所有任务
        /// </summary>
        /// <returns></returns>
        IList<TaskDefine> GetAllTaskDefines();
        #endregion

        #region 表单信息
        /// <summary>
        /// 查询所有表单
        /// </summary>
        /// <returns></returns>
        IList<FormDefine> QueryAllFormDefines();

        /// <summary>
        /// 通过任务查询附带表单
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns></returns>
        IList<FormDefine> QueryAllFormDefinesByTask(int taskid);
        #endregion

        #region 表单模版管理
        /// <summary>
        /// 查询某个表单里所包含的链接
        /// </summary>
        /// <param name="formid">表单id</param>
        /// <returns></returns>
        IList<DataLinkDefine> GetAllLinksInForm(int formid);
        #endregion

        #region 数据管理
        /// <summary>
        /// Looks up one field definition by its id, for formulas that refer to a single field.
        /// </summary>
        FieldDefine QueryFieldDefine(int id);

        /// <summary>
        /// 查询所有根节点字段组
        /// </summary>
        /// <returns></returns>
        IList<FieldGroup> QueryAllRootFieldGroups();

        /// <summary>
        /// 查询某个字段组下的子字段组
        /// </summary>
        /// <returns></returns>
        IList<FieldGroup> GetChildFieldGroups(int groupid);



        /// <summary>
        /// 根据分组的ID查询此分组下的子表集合
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        IList<TableDefine> QueryTableDefineByGroupId(int groupid);


        /// <summary>
        /// Looks up one field group by its id; pair with GetChildFieldGroups to walk down from
        /// QueryAllRootFieldGroups.
        /// </summary>
        FieldGroup QueryFieldGroup(int id);

        /// <summary>
        /// 获取某个字段组下的所有底层的字段
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        List<FieldDefine> GetAllFieldsInGroup(int id);

        /// <summary>
        /// 获取某个表下的所有底层的字段
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        List<FieldDefine> GetAllFieldsInTable(int id);

        /// <summary>
        /// 查询所有表单组中的根节点
        /// </summary>
        /// <returns></returns>
        List<FormGroup> QueryRootGroups();

        /// <summary>
        /// 通过任务查询所有表单组中的根节点
        /// </summary>
        /// <param name="taskid"></param>
        /// <returns></returns>
        List<FormGroup> QueryRootGroupsByTask(int taskid);

        /// <summary>
        /// 获取表单分组下的表单
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        IList<FormDefine> GetAllFormsInGroup(int groupid, bool flag);

        /// <summary>
        /// Finds the data link placed at one cell of a form, so a formula can be built from a
        /// clicked position. The form id and both coordinates are needed together; the same cell in
        /// another form is a different link.
        /// </summary>
        DataLinkDefine QueryDataLinkDefine(int formid, int posX, int posY);

        /// <summary>
        /// 查询>数据区域定义   : 查询单个数据区域定义
        /// </summary>
        /// <param name="dataRegionid"></param>
        /// <returns></returns>
        DataRegionDefine QueryDataRegionDefine(int dataRegionid); 
        #endregion

    }
}
