using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.Nep;

namespace CaltaFen.ROL.TallaVo.Common
{
    /// <summary>
    /// The string and byte[] overloads take the same order number in two forms. A number returned
    /// by RequestUpTaltalix is then used to query and release the upload.
    /// </summary>
    internal interface ITaltalixService
    {
        /// <summary>
        /// 请求JIO上级
        /// </summary>
        /// <param name="context">Nep的Context</param>
        /// <param name="taltalixUpParamInWebService">上传参数</param>
        /// <returns>返回结果</returns>
        ReturnResult RequestUpTaltalix(IContext context, TaltalixUpParamInWebService taltalixUpParamInWebService);

        /// <summary>
        /// 根据文件顺序号查询文件是否上传完毕
        /// </summary>
        /// <param name="context">Nep的Context</param>
        /// <param name="taskOrder">上传产生的顺序号</param>
        /// <param name="isGetLog">是否获取日志</param>
        /// <returns>JIO查询结果</returns>
        QueryResultInfo QueryUpTaltalixInfo(IContext context, string taskOrder, bool isGetLog);

        QueryResultInfo QueryUpTaltalixInfo(IContext context, byte[] taskOrder, bool isGetLog);

        /// <summary>
        /// 释放JIO上传产生的临时文件
        /// </summary>
        /// <param name="context">Nep的Context</param>
        /// <param name="order">上传产生的顺序号</param>
        /// <returns>返回释放结果</returns>
        ReturnResult ReleaseUpTaltalixInfo(IContext context, string order);

        ReturnResult ReleaseUpTaltalixInfo(IContext context, byte[] order);
    }
}
