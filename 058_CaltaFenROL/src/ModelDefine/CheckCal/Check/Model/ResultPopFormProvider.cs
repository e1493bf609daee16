using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.Model
{
    /// <summary>
    /// 审核结果处理：确定窗口数据提供对象
    /// </summary>
    public class ResultPopFormProvider : WebFromProvider, IResultPopFormProvider
    {
    }

    /// <summary>
    /// 审核结果处理：确定窗口数据模型接口
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(ResultPopFormProvider))]
    public interface IResultPopFormProvider : IWebFormProvider
    {
    }
}
