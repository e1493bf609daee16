/*
 * Data holders for the filter and sort settings of an input page. FilterSetDef is the object the
 * filter strategy saves with serialization on; it groups named conditions, organized filter plans
 * and the key of the plan in use. FilterTempSetDef groups per-link filter and sort items with a
 * chosen plan id. The dictionary properties never return null: when no dictionary has been
 * assigned, their getters return a new empty one. Expressions are kept as plain text, and these
 * classes do no checking.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CaltaFen.ROL.BLL
{
    public class FilterSetDef
    {
        /// <summary>
        /// A public constant holding a semicolon; it is not referenced anywhere in these classes.
        /// </summary>
        public const char ConditionSplitMark = ';';


        private Dictionary<string, UserFormulaItem> _filterCondition;

        private Dictionary<string, PlanFilterItemDef> _planFilterItemDefs;

        public Dictionary<string, UserFormulaItem> FilterCondition
        {
            get
            {
                // The empty dictionary returned here is not stored in the field, so entries added
                // to it are lost. Assign a dictionary through the setter before filling it.
                if (_filterCondition == null)
                {
                    return new Dictionary<string, UserFormulaItem>();
                }
                return _filterCondition;
            }
            set
            {
                _filterCondition = value;
            }
        }
        /// <summary>
        /// 已组织的过滤方案（包括系统+个人）：Key（DataLinkId,带,分割）
        /// </summary>
        public Dictionary<string, PlanFilterItemDef> PlanFilterItemDefs
        {
            get
            {
                // Same rule as FilterCondition: assign a dictionary first, then add plans to it.
                if (_planFilterItemDefs == null)
                {
                    return new Dictionary<string, PlanFilterItemDef>();
                }
                return _planFilterItemDefs;
            }
            set
            {
                _planFilterItemDefs = value;
            }
        }
        /// <summary>
        /// 最在使用的方案
        /// </summary>
        public string CurrentKey
        {
            get;
            set;
        }
        /// <summary>
        /// 是否是汇总过滤
        /// </summary>
        public bool IsTotal
        {
            get;
            set;
        }

    }

    public class FilterTempSetDef
    {
        private Dictionary<string, FilterItemDef> _filterItemDefs;
        private Dictionary<string, SortItemDef> _sortItemDefs;

        public Dictionary<string, FilterItemDef> FilterItemDefs
        {
            get
            {
                // An unset collection reads as a new empty dictionary every time, and that
                // dictionary is not kept, so assign one before adding items.
                if (_filterItemDefs == null)
                {
                    return new Dictionary<string, FilterItemDef>();
                }
                return _filterItemDefs;
            }
            set
            {
                _filterItemDefs = value;
            }
        }

        public Dictionary<string, SortItemDef> SortItemDefs
        {
            get
            {
                if (_sortItemDefs == null)
                {
                    // Same as FilterItemDefs: adding to the returned empty dictionary has no
                    // lasting effect until a dictionary is assigned.
                    return new Dictionary<string, SortItemDef>();
                }
                return _sortItemDefs;
            }
            set
            {
                _sortItemDefs = value;
            }
        }

        public string UsedPlanId { get; set; }
    }


    public class FilterItemDef
    {
        public string CurrentCondition
        {
            get;
            set;
        }
        public string CurrentShowCondition
        {
            get;
            set;
        }
        public string DataType
        {
            get;
            set;
        }

        public string DataLinkId
        {
            get;
            set;
        }

        public string FilterKey
        {
            get;
            set;
        }
    }

    public class PlanFilterItemDef
    {
        public string PlanId
        {
            get;
            set;
        }
        public string PlanName
        {
            get;
            set;
        }
        public string PlanFilterExpr
        {
            get;
            set;
        }
        public string PlanSortExpr
        {
            get;
            set;
        }
        /// <summary>
        /// 方案顺序（依次变大）
        /// </summary>
        public string PlanIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves every property null, for code that fills the properties one at a time.
        /// </summary>
        public PlanFilterItemDef()
        { }
        /// <param name="id"></param>
        /// <param name="index">顺序值</param>
        /// <param name="name"></param>
        /// <param name="filterExpr"></param>
        /// <param name="sortExpr"></param>
        public PlanFilterItemDef(string id,string index, string name, string filterExpr, string sortExpr)
        {
            // The arguments come in the order id, index, name, filter, sort, which differs from
            // the property order. Swapping index and name still compiles, because both are
            // strings.
            PlanId = id;
            PlanIndex = index;
            PlanName = name;
            PlanFilterExpr = filterExpr;
            PlanSortExpr = sortExpr;
        }
    }

    public class SortItemDef
    {
        /// <summary>
        /// 排序表达式
        /// </summary>
        public string SortExpr
        {
            get;
            set;
        }
        /// <summary>
        /// 排序链接ID
        /// </summary>
        public string DataLinkId
        {
            get;
            set;
        }
        /// <summary>
        /// 顺序
        /// </summary>
        public int Sequence
        {
            get;
            set;
        }

        /// <summary>
        /// Sequence starts at 0 and must be set separately for items to carry an order.
        /// </summary>
        public SortItemDef(string sortExpr, string dataLinkId)
        {
            SortExpr = sortExpr;
            DataLinkId = dataLinkId;
            Sequence = 0;
        }

        public SortItemDef()
        { }
    }

}
