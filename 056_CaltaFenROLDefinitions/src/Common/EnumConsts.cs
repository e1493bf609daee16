namespace CaltaFen.ROL.Definitions.Common
{
    /// <summary>
    /// 枚举集相关常量
    /// </summary>
    public class EnumConst
    {
       /// <summary>
       /// 枚举集按客户隔离字段名称
       /// </summary>
       public const string EnumFilterByCustomerData = "UNITID";
       /// <summary>
       /// 枚举集按客户隔离过滤器名称
       /// </summary>
       public const string EnumFilterTitleKey = "用户数据隔离";

       /// <summary>
       /// 需要进行自动编码的枚举集，存储数据链接属性
       /// </summary>
       public const string EnumAutoKey = "AUTOKEYCODE";
    }

    /// <summary>
    /// 枚举集数据链接相关数据对象
    /// </summary>
    public class EnumSetObject
    {
        /// <summary>
        /// 枚举集数据链接
        /// </summary>
        public DataLinkDefine DataLink { get; set; }
        /// <summary>
        /// 枚举集存储表
        /// </summary>
        public TableDefine Table { get; set; }
        /// <summary>
        /// 枚举集指标
        /// </summary>
        public FieldDefine Field { get; set; }
        /// <summary>
        /// 枚举集的表单
        /// </summary>
        public FormDefine Form { get; set; }

        public EnumSetObject()
        {
            DataLink = new DataLinkDefine();
            Table = new TableDefine();
            Field = new FieldDefine();
            // Every member is created up front, so none of them start out null.
            Form = new FormDefine();
        }
    }
}
