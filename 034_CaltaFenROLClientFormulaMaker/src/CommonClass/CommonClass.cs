using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BM.BusinessInterface;

namespace CaltaFen.ROL.Client.FormulaMaker.CommonClass
{
    /// <summary>
    /// 申报选择界面加载树方法名
    /// </summary>
    public delegate void LoadTreeView(TreeNodeCollection Treenodes, int viewid);

     /// <summary>
    /// 申报选择界面加载树方法名
    /// </summary>
    public delegate bool LoadTreeViewByField(TreeNodeCollection Treenodes, int field);

    /// <summary>
    /// 根据组的id获取组下所有的表
    /// </summary>
    public delegate IList<FormDefine> GetAllFormsInGroup(int groupid, bool flag);

    /// <summary>
    /// 根据ID获取字段的详细信息
    /// </summary>
    /// <param name="id">字段的ID</param>
    /// <returns>返回字段所对应的数据对象</returns>
    public delegate FieldDefine QueryFieldDefine(int id);

    /// <summary>
    /// 根据表的id获取表下所有的字段集合
    /// </summary>
    public delegate List<FieldDefine> GetAllFieldsInForm(int formId);
    /// <summary>
    /// 根据组的id获取组下所有的字段集合
    /// </summary>
    public delegate List<FieldDefine> GetAllFieldsInGroup(int id);

    /// <summary>
    ///根据表的id获取表下所有的字段集合
    /// </summary>
         public delegate List<FieldDefine> GetAllFieldsInTable(int id);

    /// <summary>
    /// 获取所有的任务信息
    /// </summary>
    /// <returns>返回任务列表</returns>
    public delegate IList<TaskDefine> GetAllTaskDefines();

    /// <summary>
    /// 根据任务获取所有的表
    /// </summary>
    public delegate IList<FormDefine> QueryAllFormDefinesByTask(int taskid);

    /// <summary>
    /// 查询任务链上的任务
    /// </summary>
    public delegate List<TaskDefine> QueryLinkTasksByTask(int currentTaskId, ref List<int> linkId);

    /// <summary>
    /// 根据当前任务查询根组
    /// </summary>
    public delegate List<FormGroup> QueryRootGroupsByTask(int taskid);

    /// <summary>
    /// 查询所有根组
    /// </summary>
    public delegate List<FormGroup> QueryRootGroups();

    /// <summary>
    /// 查询表与实体类的所有关系
    /// </summary>
    public delegate IList<DataLinkDefine> GetAllLinksInForm(int formid);

    /// <summary>
    /// 根据表单的ID和单元格的坐标获取某个单元格的信息
    /// </summary>
    public delegate DataLinkDefine QueryDataLinkDefine(int formid, int posX, int posY);

    /// <summary>
    /// 根据数据域的ID创建并获取数据域的对象
    /// </summary>
    /// <param name="dataRegionid">数据域的ID</param>
    /// <returns>返回指定ID的数据域对象</returns>
    public delegate DataRegionDefine QueryDataRegionDefine(int dataRegionid);        

    /// <summary>
    /// 定义的用于进行公式检查的方法
    /// </summary>    
    public delegate string AnalFetchFormulaCheck(int taskId, int formId, string formulaExpression, bool analFetch);

    /// <summary>
    /// 公式检查方法
    /// </summary>
    /// <param name="exprType">当前要检查公式的类型</param>
    /// <param name="taskId">当前任务ID</param>
    /// <param name="formId">当前表单ID</param>
    /// <param name="mainExpression">当前主公式的表达式，检查子公式若主公式表达式不存在则传入空字符串</param>
    /// <param name="subExpression">当前子公式的表达式，检查主公式是传入空字符串</param>
    public delegate string CheckFormula(CheckExprType exprType, int taskId, int formId, string mainExpression, string subExpression);

    /// <summary>
    /// 获取报表数据的方法
    /// </summary>
    public delegate string GetReportDataFromForm(int formId);

    /// <summary>
    /// The host supplies this callback with no arguments, so how the returned FormulaDefine is
    /// built and filled is decided entirely on the host side.
    /// </summary>
    public delegate CaltaFen.ROL.Definitions.FormulaDefine CreateFormulaDefine();

    /// <summary>
    /// 加载公式函数的委托
    /// </summary>
    public delegate List<FormulaFunItem> LoadFormulaFun();

    /// <summary>
    /// 查询所有表定义
    /// </summary>
    public delegate List<TableDefine> GetAllTableDefine();

    /// <summary>
    /// 查询所有字段组/表组定义
    /// </summary>
    /// <returns>返回所有的字段组列表</returns>
    public delegate List<FieldGroup> QueryAllFieldGroups();

    /// <summary>
    /// Unlike QueryAllFormDefinesByTask and GetAllFormsInGroup, this takes no task or group id, so
    /// the host alone decides which forms are returned.
    /// </summary>
    public delegate IList<FormDefine> QueryAllFormDefines();
}
