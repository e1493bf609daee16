/*
 * Shared constants for definitions: separators for enum code structures and for general lists,
 * length limits for common properties, group ids and column codes for dictionary data, formula
 * templates for dictionary trees, and the default data area's values. The tree templates are
 * String.Format patterns, and their function names match Dict_Tree_FmlName and
 * Dict_Tree_Level_FmlName.
 */
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 基础定义常量类
    /// </summary>
    public class DefinitionConst
    {
        /// <summary>
        /// 枚举可信结构分隔符
        /// </summary>
        public const char DefEnumCodeStuctSpliter = ',';
        /// <summary>
        /// General separator, distinct from the comma used inside enum code structures.
        /// SortFieldsParser writes the same character as a literal.
        /// </summary>
        public const char DefSpliter = ';';
        #region 基础定义检查长度常量

        public const int CommonVersionLen = 32;
        /// <summary>
        /// 标识长度
        /// </summary>
        public const int CommonIdLen = 10;
        /// <summary>
        /// 排序长度
        /// </summary>
        public const int CommonOrderLen = 10;
        /// <summary>
        /// 编码长度
        /// </summary>
        public const int CommonCodeLen = 20;
        /// <summary>
        /// 编码长度
        /// </summary>
        public const int CommonCodeLenEx = 50;
        /// <summary>
        /// 标题长度
        /// </summary>
        public const int CommonTitleLen = 300;
        /// <summary>
        /// 描述长度
        /// </summary>
        public const int CommonDescLen = 1000;
        /// <summary>
        /// 公式长度
        /// </summary>
        public const int CommonFmlLen = 4000;

        #endregion

        #region 字典维度相关
        /// <summary>
        /// Fixed group ids for the dictionary and entity kinds.
        /// </summary>
        public const int DefGroup_ID_Dict = 9999999;
        public const int DefGroup_ID_Entity = 9999998;
        /// <summary>
        /// Item and column separators for dictionary data, given as character codes: one splits
        /// items, the other splits columns within an item.
        /// </summary>
        public const char Dict_ItemSpliter = (char)10;
        public const char Dict_ColumnSpliter = (char)96;
       /// <summary>
       /// 字典数据列字段代码
       /// </summary>
        public const string Dict_ColumnCode_Code = "CODE";
        /// <summary>
        /// 字典数据名称 
        /// </summary>
        public const string Dict_ColumnCode_Title = "TITLE";
        /// <summary>
        /// 字典数据父级编码 
        /// </summary>
        public const string Dict_ColumnCode_PCode = "PCODE";
        /// <summary>
        /// 字典数据层级前缀
        /// </summary>
        public const string Dict_ColumnCode_PLevel = "LV_";
        /// <summary>
        /// 排序字段代码
        /// </summary>
        public const string OrderField_Code = "ORDER";
        /// <summary>
        /// 字典树父级编码公式
        /// </summary>
        public const string Dict_Tree_PCode_Fml = "GetUpperLevelCode([{0}], \"{1}\",{2})";
        /// <summary>
        /// 字典树层级编码公式
        /// </summary>
        public const string Dict_Tree_Level_Fml = "GetLevelCode([{0}], \"{1}\", {2}, {3})";
        /// <summary>
        /// Names of the functions used in the two tree formula templates above, so those formulas
        /// can be recognised by name.
        /// </summary>
        public const string Dict_Tree_FmlName = "GetUpperLevelCode";
        public const string Dict_Tree_Level_FmlName = "GetLevelCode";
        #endregion

        #region 默认数据分区
        /// <summary>
        /// The default data area has id -1 and a fixed title and description.
        /// </summary>
        public const int DefaultDataAreaId = -1;
        public const string DefaultDataAreaCode = "";
        public const string DefaultDataAreaTitle = "默认数据分区";
        public const string DefaultDataAreaDescription = "默认数据分区";
        #endregion
    }
}
