/*
 * Constant texts for Asi upload logs. Texts without braces are used as they stand. The others go
 * through string.Format, which throws FormatException when given fewer arguments than the highest
 * placeholder index needs, so each call must supply the count listed in its comment.
 */
namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// Asi 上传的日志标题与内容。带 {n} 的按各处 string.Format 的参数顺序填写。
    /// </summary>
    public static class ResAsiUpTransfer
    {
        public const string AsiUp = "Asi数据上传";
        public const string UpdateForm = "更新报表";
        public const string UpdateEntity = "更新单位";
        /// <summary>{0}：表名；{1}：新增条数；{2}：用时</summary>
        public const string UpdateEntityFinished = "表{0}更新完成，新增{1}条，用时{2}。";
        /// <summary>{0}：单位主键；{1}：错误信息</summary>
        public const string UpdateEntityError = "单位{0}更新失败：{1}";
        /// <summary>{0}：表名；{1}：删除条数；{2}：新增条数；{3}：用时</summary>
        public const string UpdateFormFinish = "表{0}更新完成，删除{1}条，新增{2}条，用时{3}。";
        /// <summary>{0}：单位代码；{1}：先出现的行；{2}：重复的行</summary>
        public const string EntityConflictInAsiFile = "单位{0}在Asi文件第{1}行与第{2}行重复，后者已略过。";
        /// <summary>{0}：单位代码</summary>
        public const string EntityNotChoosed = "单位{0}未被选中，已略过。";
        /// <summary>
        /// Fixed text with no placeholders.
        /// </summary>
        public const string NoAnyDwCanImport = "没有可导入的单位。";
        /// <summary>{0}：行号</summary>
        public const string CanntFindDwzdmInRowIndex = "第{0}行找不到单位代码。";
        /// <summary>{0}：行号；{1}：值个数；{2}：字段个数</summary>
        public const string FieldCountNotEqualValueCountInRow = "第{0}行的值个数{1}与字段个数{2}不一致。";
    }
}
