using System.Web.UI;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 承载模型的页面用户控件；它使用的模型以 [UsingModels] 声明在控件类上。
    /// </summary>
    public class ModelUserControl : UserControl
    {
    }
}
