using System.Collections.Generic;
using System.Collections;
using CaltaFen.Nep;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 合并计算接口
    /// </summary>
    public interface ICldCalc
    {

        /// <summary>
        /// 合并计算
        /// </summary>
        /// <param name="iContext">上下文对象</param>
        /// <param name="param">参数对象</param>
        /// <returns>计算过程</returns>
        IEnumerable RunCldCalc(IContext iContext, CalculateParam param);

        /// <summary>
        /// 取消计算
        /// </summary>
        /// <param name="cldCompDWZDM">合并主体</param>
        /// <param name="peroid">会计期间</param>
        /// <param name="taskId">任务id</param>
        /// <param name="dataArea">资料区域</param>
        void CancelCalc(string cldCompDWZDM, string peroid,int taskId, string dataArea);
    }
}
