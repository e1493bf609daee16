/*
 * Pairs a key field with a value field for a lookup. ToString renders it as key->value#uid, e.g.
 * T1.CODE#3->T2.NAME#4#9, with an empty side when a field is null.
 */
namespace com.miletra.expression.query
{
    /// <summary>
    /// 关联取值：按键字段的值在值字段所在表中查找，取得值字段的值；ValueNodeUID 标识取得的值。
    /// </summary>
    public class LookupItem
    {
        /// <summary>键字段</summary>
        public QueryField KeyField { get; set; }

        /// <summary>要取的值字段</summary>
        public QueryField ValueField { get; set; }

        /// <summary>取得的值的标识</summary>
        public int ValueNodeUID { get; set; }

        public override string ToString()
        {
            return KeyField + "->" + ValueField + "#" + ValueNodeUID;
        }
    }
}
