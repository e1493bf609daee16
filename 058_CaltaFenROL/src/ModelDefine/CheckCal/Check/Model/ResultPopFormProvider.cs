using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.Model
{
    /// <summary>
    /// 审核结果处理：确定窗口数据提供对象
    /// </summary>
    public class ResultPopFormProvider : WebFromProvider, IResultPopFormProvider
    {
    }
}
