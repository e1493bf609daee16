using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.Nep;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.ProBar;
using CaltaFen.ROL.ParamCheck;


namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// Imports consolidation parameters and creates group schemes in bulk, with progress reported
    /// through the message getters rather than return values. GetImportMessage and
    /// GetInsertCfsSysMessage are polled while work runs, and CancelImport stops it.
    /// ClearStaticsVari resets state held in static fields. Call it before a new import, or
    /// messages left from the previous run stay visible to the next poll.
    /// </summary>
    public interface IParaHandler
    {
        /// <summary>
        /// 合并参数进度条
        /// </summary>
        /// <param name="treeNodes"></param>
        /// <param name="relativeTask"></param>
        /// <param name="adjustTableFields"></param>
        void ImportCfsParaToDataBase(List<CfsParaTreeNode> treeNodes, RelativeTask relativeTask,
            List<FieldDefineInfo> adjustTableFields);

        /// <summary>
        /// 获取批量创建集团信息的注册消息
        /// </summary>
        /// <returns></returns>
        ParamCheck.ParamCheck.JobStateWapper[] GetInsertCfsSysMessage();

        /// <summary>
        /// 获取参数导入信息
        /// </summary>
        /// <returns></returns>
        CfsParaHandlerResultInfo[] GetImportMessage();

        /// <summary>
        /// 取消导入
        /// </summary>
        void CancelImport();

        /// <summary>
        /// 清除所有静态变量
        /// </summary>
        void ClearStaticsVari();

        /// <summary>
        /// 插入集团参数进度条
        /// </summary>
        /// <param name="system">集团方案</param>
        /// <param name="adjustTableFields">输入项调整表</param>
        /// <param name="userName">用户</param>
        /// <param name="rolContext"></param>
        void InsertCfsSystem(CldSystem system, List<FieldDefineInfo> adjustTableFields,string userName, IContext rolContext);

       
    }
}
