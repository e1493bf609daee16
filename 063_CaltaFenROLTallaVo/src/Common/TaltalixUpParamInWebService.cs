using System;

namespace CaltaFen.ROL.TallaVo.Common
{
    /// <summary>
    /// 通过WebService请求JIO上传时的上传参数（ITaltalixService.RequestUpTaltalix）。
    /// 目前没有实现者读取其中的参数，所以没有成员。
    /// </summary>
    [Serializable]
    public class TaltalixUpParamInWebService
    {
    }
}
