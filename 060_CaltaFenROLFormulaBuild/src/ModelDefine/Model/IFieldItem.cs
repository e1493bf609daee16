namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model {
    interface IFieldItem : IChooseItem {
        /// <summary>
        /// 返回指标代码，如果是数据链接，则返回 "DLfmCodeIndex"
        /// </summary>
        string FieldCode { get; }

        /// <summary>
        /// 返回指标标题
        /// </summary>
        string FieldTitle { get; }

        /// <summary>
        /// 判断是定义单元格还是数据单元格
        /// </summary>
        int FieldType { get; }

        /// <summary>
        /// 返回指标数据公式
        /// </summary>
        string Calculation { get; }

        /// <summary>
        /// 所在表代码
        /// </summary>
        string TableCode { get; }

        /// <summary>
        /// 返回数据库中存储的ID
        /// </summary>
        int FieldId { get; }
    }
}
