using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Design-time operations for print templates and their groups, plus deletion and
    /// synchronisation against the runtime library.
    /// </summary>
    public interface IPrintTempletDesignController
    {
        #region 单一打印模板定义
        /// <summary>
        /// 创建打印模板
        /// </summary>
        /// <returns>打印模板实例</returns>
        PrintTemplet CreatePrintTemplet();

        /// <summary>
        /// 添加打印模板
        /// </summary>
        /// <param name="printTemplet">打印模板</param>
        /// <returns>添加的打印模板Id</returns>
        int InsertPrintTemplet(PrintTemplet printTemplet);

        /// <summary>
        /// 更新打印模板
        /// </summary>
        /// <param name="printTemplet">待更新打印模板</param>
        void UpdatePrintTemplet(PrintTemplet printTemplet);

        /// <summary>
        /// 删除打印模板
        /// </summary>
        /// <param name="printTempletId">打印模板ID</param>
        void DelPrintTempletById(int printTempletId);

        /// <summary>
        /// 删除打印模板
        /// </summary>
        /// <param name="groupId">打印模板分组ID</param>
        /// <param name="formId">表单ID</param>
        void DelPrintTempletByFormId(int groupId, int formId);

        /// <summary>
        /// 查询打印模板
        /// </summary>
        /// <param name="printTempletId">指定的打印模板ID</param>
        /// <returns></returns>
        PrintTemplet QueryPrintTempletById(int printTempletId);

        /// <summary>
        /// 根据表单ID查询打印模板
        /// </summary>
        /// <param name="groupId">打印模板分组ID</param>
        /// <param name="formId">表单ID</param>
        ///<returns>打印模板</returns>
        PrintTemplet QueryPrintTempletByFormId(int groupId, int formId);

        /// <summary>
        /// 根据打印模板分组ID查询组内所有的打印模板
        /// </summary>
        /// <param name="printTempletGroupId">打印模板分组ID</param>
        /// <returns>打印模板集合</returns>
        List<PrintTemplet> GetPrintTempletByGroup(int printTempletGroupId);

        /// <summary>
        /// 根据打印模板分组ID查询组内所有的打印模板，不带模板数据
        /// </summary>
        /// <param name="printTempletGroupId">打印模板分组ID</param>
        /// <returns>打印模板集合</returns>
        List<PrintTemplet> GetPrintTempletByGroupWithoutPrintData(int printTempletGroupId);

        /// <summary>
        /// 插人一组模板
        /// </summary>
        /// <param name="printTemplets">模板信息数组</param>
        /// <returns>添加的打印模板ID</returns>
        List<int> InsertPrintTemplets(PrintTemplet[] printTemplets);

        /// <summary>
        /// 更新一组模板
        /// </summary>
        /// <param name="printTemplets">待更新的打印模板信息数组</param>
        void UpdatePrintTemplets(PrintTemplet[] printTemplets);

        /// <summary>
        /// 删除一组模板
        /// </summary>
        /// <param name="printTempletIds">模板ID信息数组</param>
        void DeletePrintTemplets(int[] printTempletIds);

        /// <summary>
        /// 创建指定个数的模板
        /// </summary>
        /// <param name="count">创建数据个数</param>
        /// <returns>创建好的模板集合</returns>
        List<PrintTemplet> CreatePrintTemplets(int count);

        /// <summary>
        /// 根据打印模板分组ID删除模板
        /// </summary>
        /// <param name="groupId"></param>
        void DelPrintTempletByGroupId(int groupId);

        /// <summary>
        /// 根据表单ID删除模板
        /// </summary>
        /// <param name="formId"></param>
        void DelAllPrintTempletByFormId(int formId);

        /// <summary>
        /// Deletes every print template of the task, across all groups.
        /// </summary>
        void DelAllPrintTempletByTaskId(int taskId);

        /// <summary>
        /// Batch form of DelAllPrintTempletByFormId, covering every group for each form.
        /// </summary>
        void DelAllPrintTempletByFormIds(int[] formIds);
        /// <summary>
        /// 获取当前表单的模板
        /// </summary>
        /// <param name="printTempletGroupId">打印模板分组ID</param>
        /// <param name="formIds">表单ID集合</param>
        /// <param name="hasData">是否有模板数据</param>
        /// <returns>打印模板集合</returns>
        List<PrintTemplet> GetPrintTempletInGroupByFormId(int printTempletGroupId, int[] formIds, bool hasData);
        #endregion

        #region 打印模板组定义
        /// <summary>
        /// 创建打印模板分组
        /// </summary>
        /// <returns>打印模板分组实例</returns>
        PrintTempletGroup CreatePrintTempletGroup();

        /// <summary>
        /// 添加打印模板分组
        /// </summary>
        /// <param name="printTemplet">打印模板分组</param>
        /// <returns>添加的打印模板分组Id</returns>
        int InsertPrintTempletGroup(PrintTempletGroup printTempletGroup);

        /// <summary>
        /// 更新打印模板分组
        /// </summary>
        /// <param name="printTemplet">待更新打印模板分组</param>
        void UpdatePrintTempletGroup(PrintTempletGroup printTempletGroup);

        /// <summary>
        /// 删除打印模板分组
        /// </summary>
        /// <param name="printTempletId">打印模板分组ID</param>
        void DelPrintTempletGroup(int printTempletGroupId);

        /// <summary>
        /// 查询指定的打印模板组
        /// </summary>
        /// <param name="printTempletGroupId">指定的打印模板组ID</param>
        PrintTempletGroup QueryPrintTempletGroupById(int printTempletGroupId);

        /// <summary>
        /// 获取所有的打印模板组
        /// </summary>
        /// <returns>所有的打印模板组</returns>
        List<PrintTempletGroup> GetAllPrintTempletGroup();
        #endregion

        #region  运行库的删除

        /// <summary>
        /// 根据表单ID删除模板
        /// </summary>
        /// <param name="groupId">打扫模板分组ID</param>
        /// <param name="formId">表单ID</param>
        void DelRuntimePrintTempletByFormId(int groupId, int formId);        

        #endregion

        #region 与运行库的同步方法
        
        /// <summary>
        /// 与运行库的打印模板同步
        /// </summary>
        /// <param name="printTemplet">指定的打印模板</param>
        int SynchonousPrintTemplet(PrintTemplet printTemplet);

        /// <summary>
        /// 与运行库的打印模板同步
        /// </summary>
        /// <param name="printTemplet">指定的打印模板</param>
        int SynchonousPrintTemplets(int printTempletGroupId, int[] nullForms, PrintTemplet[] printTemplets);

        /// <summary>
        /// 与运行库的打印模板分组同步
        /// </summary>
        /// <param name="printTemplet">指定的打印模板</param>
        int SynchonousPrintTempletGroup(PrintTempletGroup printTempletGroup);

        /// <summary>
        /// 同步所有方案
        /// </summary>
        int SynchonousAllSchemes();

        #endregion



    }
}
