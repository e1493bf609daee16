/*
 * Describes one temporary gather table: its name, its column names and the tree depth it holds.
 * The generator reads these names to create, fill and query the table, so a column name must be
 * set before the table is created.
 */
namespace CaltaFen.ROL.Gather
{
    public class GatherAssistantTable
    {
        private string _Table;

        /// <summary>
        /// 辅助表名
        /// </summary>
        public string Table
        {
            get
            {
                // A name is generated on the first read when none is set, and later reads reuse
                // it, so every statement targets the same table; setting null or empty makes the
                // next read generate a fresh name.
                if (string.IsNullOrEmpty(_Table))
                {
                    _Table = "TMP_GATHER_" + com.miletra.util.OrderGenerator.NewStringOrder();
                }
                return _Table;
            }
            set
            {
                _Table = value;
            }
        }

        /// <summary>
        /// 逐级数据集合的汇总表的树是否为
        /// 逐级数据集合部分有负主体类型
        /// </summary>
        public bool IsMinus { get; set; }

        public string FieldPid = "GT_PID";
        public string FieldId = "GT_ID";

        public string FieldIsMinus = "GT_ISMINUS";
        public string FieldLevel = "GT_LEVEL";

        public string FieldCanWrite = "GT_CANWRITE";
        public string FieldCanRead = "GT_CANREAD";

        public string FieldMinusID = "GT_MINUSID";

        public string FieldOrder = "GT_ORDER";

        public string FieldTitle = "GT_TITLE";

        /// <summary>
        /// 树表的最大层级
        /// </summary>
        public int MaxLevel;
    }
}
