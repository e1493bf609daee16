namespace CaltaFen.ROL.Client.FormulaMaker.Comm
{
    using CaltaFen.ROL.Definitions;

    /// <summary>
    /// 返回的字段信息
    /// </summary>
    public class ReturnFieldsInfo
    {
        /// <summary>
        /// 字段ID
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
        /// 字段编号
        /// </summary>
        public string FieldCodeStr = "";

        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName = "";

        /// <summary>
        /// 字段代码
        /// </summary>
        public string FieldCode = "";

        /// <summary>
        /// 字段X坐标
        /// </summary>
        public int FieldPosX = -1;

        /// <summary>
        /// 字段Y坐标
        /// </summary>
        public int FieldPosY = -1;

        /// <summary>
        /// 所属对象
        /// </summary>
        public string OwnerName = "";

        /// <summary>
        /// 字段对象
        /// </summary>
        public FieldDefine field = null;

        /// <summary>
        /// 数据表链接对象，可能有值，可能为null
        /// </summary>
        public DataLinkDefine link = null;

        /// <summary>
        /// Set by callers and never read in this class; defaults to 0 like any int field.
        /// </summary>
        public int TaskID;
    }
}
