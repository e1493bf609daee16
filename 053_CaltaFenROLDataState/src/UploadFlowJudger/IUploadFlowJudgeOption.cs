/*
 * Contract for one upload-flow judger; returning Unknow passes the decision on to the next
 * lower-priority judger.
 */
namespace CaltaFen.ROL.DataState.UploadFlowJudger
{
    public interface IUploadFlowJudgeOption
    {
        /// <summary>
        /// 通过任务说明及数据实体判断数据上报方式
        /// </summary>
        /// <param name="parameter">任务及数据实体</param>
        /// <returns>数据上报方式</returns>
        UploadFlowType GetUploadFlowType(UploadFlowJudgeParameter parameter);
    }
}
