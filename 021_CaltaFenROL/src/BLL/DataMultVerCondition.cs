/*
 * Holds the settings a multi-version data operation works under: version number, operation type,
 * caller context, task, period, data area, master keys, and the form and data region being
 * handled. It also holds lookup tables keyed by int. It only stores values: every property is an
 * auto-property with no default, so the reference-typed ones, including all four dictionaries,
 * stay null until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    public class DataMultVerCondition
    {
        public int Ver
        { get; set; }

        /// <summary>
        /// 数据操作类型，如：界面加载，点击保存按键等等
        /// </summary>
        public string OperateType
        {
            get;
            set;
        }

       
        public IContext Context
        {
            get;
            set;
        }
        public int TaskId
        {
            get;
            set;
        }

        public string Period
        {
            get;
            set;
        }
       
        public string DataAreaCode
        {
            get;
            set;
        }

        public NameValueSet MasterKeys
        {
            get;
            set;
        }

        public int FormId
        {
            get;
            set;
        }

        public int DataRegId
        {
            get;
            set;
        }

        public DataRegionKind DataRegionKind
        {
            get;
            set;
        }

        /// <summary>
        /// 字段对应的数据关联ID的ListIndex
        /// Key：FieldId
        /// Value：DataLinkList.Index
        /// </summary>
        public Dictionary<int, int> DataLinkIndex
        {
            get;
            set;
        }
        public Dictionary<int, int> CaptionLookupColumn
        {
            get;
            set;
        }
        /// <summary>
        /// 字段对应的关联ID
        /// Key：FieldId
        /// Value：DataLinkId对应的IList数组
        /// 因为字段可以同时指向多个DataLink
        /// </summary>
        public Dictionary<int, IList<DataLinkDefine>> FieldDataLinksIndex
        {
            // DataLinkIndex maps a field to one int, but this maps it to a whole list of link
            // definitions.
            get;
            set;
        }

        public Dictionary<int, string> FieldOriginalData
        {
            get;
            set;
        }
    }
}
