using System.Collections;
using CaltaFen.ROL.DataAccess;
using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Synchronises uploaded report data for a task, period and data area.
    /// </summary>
    public interface IUploadSynData
    {
        /// <summary>
        /// Numeric code for the sync action; its values are not defined by this contract.
        /// </summary>
        int DataSynAction
        {
            get;
        }

        /// <param name="context"></param>
        /// <param name="task"></param>
        /// <param name="period"></param>
        /// <param name="dataarea"></param>
        /// <param name="entityKeys"></param>
        /// <param name="dwzdmlen"></param>
        /// <returns>0:存在已上报单位;1:不存在已上报单位;2:数据上报同步不成功;3:数据上报业务数据包不能为空;4:业务数据包格式错误;5:整体下发的数据区不符;6:子表不一致,更新终止;7:数据区不存在,更新终止</returns>
        int SynUploadData(IContext context, int task, string period, string dataarea, List<string> entityKeys, int dwzdmlen);

        /// <summary>
        /// 获得单位编码等于compcode和向上级汇总单位有直接关系的单位所组成的字符串
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">数据库连接</param>
        /// <param name="compcode">单位编码</param>
        /// <returns>返回的所有实体的字符串。par:"'编码1','编码2'"</returns>
        IList<string> FindUnit(int taskId, IContext rolContext, string compcode);

        /// <summary>
        /// Checks a task against a category whose name is kept in the member name as given.
        /// </summary>
        bool CheckIsWstzTask(int taskId);

    }
}
