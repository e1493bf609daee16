using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 负责执行发布的主要控制类
    /// </summary>
    /// <remarks>
    /// 在发布参数时的说明：
    /// 要对发布的数据进行限制可以通过下面的标记。
    /// PublisAssignedAreaOnly, SyncUnactiveDataArea.
    /// 
    /// 上述属性可以和下列的动作配合组合
    /// 1、发布多任务、多表单
    /// 2、表的发布以TableID为主、而不是TableCode。TableCode为辅。
    /// </remarks> 
    /// <example>
    /// 如果用户发布了多个任务、多个表。使用方式和下面这个动作一样
    /// List<TaskDefine> taskList = taskDefineController.QueryPublishedTask();
    /// IParameterPublish parameterPublish = ContainerDefine.GetConatiner().Resolve<IParameterPublish>();
    /// return parameterPublish.ParameterPublishByTask(taskList);
    /// </example>
    public interface IParameterPublish 
    {
        #region "指定数据的发布"

        /// <summary>
        /// 指定任务的发布
        /// </summary>
        /// <param name="taskDefines">任务的集合</param>
        /// <returns>发布ID</returns>
        /// <remarks>这种类型的发布，影响整个系统的数据（）数据域除外</remarks>
        Guid ParameterPublishByTask(List<TaskDefine> taskDefines, List<DataAreaDefine> areaDefines);

        /// <summary>
        /// 指定表单的发布
        /// </summary>
        /// <param name="formDefines">表单的集合</param>
        /// <returns>发布ID</returns>
        Guid ParameterPublishByForm(List<FormDefine> formDefines, List<DataAreaDefine> areaDefines);

        /// <summary>
        /// 指定数据表的发布
        /// </summary>
        /// <param name="formDefines">数据表的集合</param>
        /// <returns>发布ID</returns>
        Guid ParameterPublishByTable(List<TableDefine> tableDefines, List<DataAreaDefine> areaDefines);

        /// <summary>
        /// 整体参数发布
        /// </summary>
        /// <returns></returns>
        Guid ParameterPublish();

        /// <summary>
        /// 数据区的发部
        /// </summary>
        /// <remarks>将其他没有发布的数据进行发布，发布的数据只包含在本数据区内</remarks>
        Guid PublishParameterToDataArea(DataAreaDefine areaDefine);

        /// <summary>
        /// 服务器发布，IT服务器进行发布
        /// </summary>
        /// <param name="server">server实体</param>
        /// <returns></returns>
        /// <remarks>发布服务器中指定的任务和公式方案的参数</remarks>
        Guid PublishParameterByServer(List<Server> servers);

        #endregion

        #region "控制发布的判断"

        /// <summary>
        /// 判断参数的操作是否可以继续
        /// </summary>
        /// <param name="operateType">ParameterOperateType实体</param>
        /// <returns>true，可以操作；否则false</returns>
        /// <remarks>在进入发布时，会参照这个主控的返回结果进行动作。这是一个主要依据性。<BR/>
        /// 当该函数返回false时，那么Publish函数将不会再有任何动作和继续。</remarks>
        bool CanParameterOperate(ParameterOperateType operateType);

        /// <summary>
        /// 将指定记录数据发布到运行状态下
        /// </summary>
        void SyncAssignedParameterRecord(ParamTableType tableType, int id);
        /// <summary>
        /// 将指定的组关联记录数据发布到运行状态下
        /// </summary>
        void SyncAssignedParameterGroupLinkRecord(ParamTableType tableType, int id, int groupId);
        #endregion

        #region "发布相关查询属性"

        /// <summary>
        /// 取得主要的错误和警告信息
        /// </summary>
        /// <returns>String类型</returns>
        /// <remarks>这是发布以后进行的。如果在发布之前进行调用。将抛出异常。</remarks>
        string GetPublishErrorAndWarningMessage();

        /// <summary>
        /// 本次发布是否只发布指定数据区的数据
        /// </summary>
        /// <remarks>默认发布包含整个真实区域的数据。否则当发布其他区域如果它的一些参数有损坏、将导致本次发布失败</remarks>
        bool PublisAssignedAreaOnly
        {
            // When true, publishing covers only the specified data area. The default covers the
            // whole real area, where damaged parameters in other areas can make the publish fail.
            get;
            set;
        }

        /// <summary>
        /// 是否将非激活的区域进行清除
        /// </summary>
        bool SyncUnactiveDataArea
        {
            // Controls whether inactive areas are cleared during publishing.
            get;
            set;
        }

        /// <summary>
        /// Clears the data of one data area and returns whether this succeeded.
        /// </summary>
        bool ClearDataArea(DataAreaDefine areaDefine);
        /// <summary>
        /// 删除参数表
        /// </summary>
        bool IsDropTable
        {
            // Controls whether parameter tables are dropped during publishing.
            get;
            set;
        }

        /// <summary>
        /// 重建字典表
        /// </summary>
        /// <param name="tableCode">字典表编码</param>
        /// <returns>true 成功；false 失败</returns>
        bool ReconstructDictionaryTable(string tableCode, bool isDeleteTable);

        /// <summary>
        /// 是否覆盖编辑区的数据
        /// </summary>
        /// <param name="masterType">表单类型</param>
        /// <param name="tableID">表ID</param> 
        /// <returns>true 覆盖；false 不覆盖</returns>
        bool CoverData(ParamType masterType, int tableID);

        /// <summary>
        /// 是否同步参数
        /// </summary>
        bool NoSyncParameter
        {
            // Controls whether parameter synchronisation takes place during publishing.
            get;
            set;
        }
        #endregion
        /// <summary>
        /// 发布公式和直接拷贝方案
        /// </summary>
        /// <returns></returns>
        Guid PublishFormulaAndPrint(DirectCopyCollection dataItem);
    }
}
