/*
 * Holds the log title and message texts for importing or updating entity data. Texts with
 * placeholders are format strings. The argument list passed to string.Format must reach the
 * highest index used, or a FormatException is thrown.
 */
namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 导入（更新）实体数据的日志标题与内容。带 {n} 的按各处 string.Format 的参数顺序填写。
    /// </summary>
    public static class ResImportEntity
    {
        /// <summary>
        /// Has no placeholder, so it is written as it is.
        /// </summary>
        public const string ImportEntity = "导入实体数据";
        /// <summary>{0}：行键</summary>
        public const string CanntFindNewEntityToSetAuth = "行键为【{0}】的行在存储表中没有找到可以设置权限的新增实体。";
        /// <summary>{0}：存储表代码，{1}：行键，{2}：指标ID，{3}：指标代码，{4}：值，{5}：异常信息</summary>
        public const string SetValueHasException = "存储表【{0}】中行键为【{1}】的行，指标（ID：{2}，代码：{3}）设置值【{4}】时发生异常：{5}";
        /// <summary>{0}：存储表代码，{1}：异常信息</summary>
        public const string CommitTableHasException = "存储表【{0}】提交修改数据到数据库时发生异常：{1}";
        /// <summary>{0}：当前行的值，{1}：值的个数，{2}：主代码列位置</summary>
        public const string DwzdmIndexLowerTotalColLen = "行【{0}】只有{1}个值，主代码列位置{2}越界。";
        /// <summary>{0}：当前行的值，{1}：主代码列位置</summary>
        public const string DwzdmIsEmptyInColumn = "行【{0}】在主代码列位置{1}上的值为空。";
        /// <summary>{0}：存储表代码</summary>
        public const string UpdateEntityFinishedWithError = "更新实体数据完成，存储表【{0}】中有无法增加的实体，详见日志。";
        /// <summary>
        /// Plain text with no placeholder.
        /// </summary>
        public const string UpdateEntitySuccess = "成功更新实体数据。";
        /// <summary>{0}：行键，{1}：异常信息</summary>
        public const string SetEntityAuthorityWithEx = "给行键为【{0}】的实体设置权限时发生异常：{1}";
    }
}
