namespace CaltaFen.ROL.Client.FieldSelector.CommonClass
{
    using CaltaFen.ROL.Definitions;

    /// <summary>
    /// 指标选择器返回的字段信息（与公式编辑器 Comm.ReturnFieldsInfo 同样的字段，所属类型为本命名空间的 FieldsOwnerType）
    /// </summary>
    public class ReturnFieldsInfo
    {
        /// <summary>
        /// 字段ID（链接时为链接ID）
        /// </summary>
        public int FieldId = 0;

        /// <summary>
        /// 所属对象类型
        /// </summary>
        public FieldsOwnerType FieldOwner;

        /// <summary>
        /// 所属对象ID
        /// </summary>
        public int OwnerId;

        /// <summary>
        /// 所属对象Code
        /// </summary>
        public string OwnerCode;

        /// <summary>
        /// 字段在公式中的写法，如"{B1[A01]}"
        /// </summary>
        public string FieldCodeStr = "";

        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName = "";

        /// <summary>
        /// 字段代码（链接时为链接表达式）
        /// </summary>
        public string FieldCode = "";

        /// <summary>
        /// 所属对象名称
        /// </summary>
        public string OwnerName = "";

        /// <summary>
        /// 字段对象；链接没有字段对象，为null
        /// </summary>
        public FieldDefine Field = null;

        /// <summary>
        /// 初始化属性：各字段回到初始值
        /// </summary>
        public void Clear()
        {
            FieldId = 0;
            FieldOwner = default(FieldsOwnerType);
            OwnerId = 0;
            OwnerCode = null;
            FieldCodeStr = "";
            FieldName = "";
            FieldCode = "";
            OwnerName = "";
            Field = null;
        }
    }
}
