/// <summary>
/// 定义异常描述的文本或者文本ID
/// </summary>
namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Holds error message texts as constants; C# inlines const values into callers when they
    /// compile, so callers must be rebuilt to see a changed text.
    /// </summary>
    public class BLLExceptionDescribe
    {
        public const string FormFileQueryError = "获取附件信息出错";
        public const string FormFileSaveError = "保存附件信息出错";
        public const string FormToHtmlStringError = "表单生成静态文件出错";

        public const string SystemPermillageError = "设置千分位系统选项后，重新生成静态html页面出错";
    }
}
