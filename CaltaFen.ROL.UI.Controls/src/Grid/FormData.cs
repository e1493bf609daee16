/*
 * Gives typed access to a grid form's JSON data. Each property reads or writes one fixed key of
 * the underlying JsonObject. The object-valued parts go through FormDataView.Child, which turns a
 * stored plain dictionary into its typed view and puts that view back under the same key. Reading
 * such a part therefore changes the object: it adds an empty part when none is stored, while
 * HasFixed and HasFload only look. Scalars are read loosely, with a null value giving null, false
 * or 0.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 表格表单的数据，是其 JSON 对象的带类型视图：固定区域数据（Fixed）、浮动区域数据（Fload）、
    /// 单元格标记（Tags）、单元格定义（Definitions）、区域数据（Regions）、表单号（FormID）
    /// 和是否由粘贴得到（IsPaste）。各部分取时不存在则建立。
    /// </summary>
    [Serializable]
    public class FormData : JsonObject
    {
        /// <summary>
        /// Key names in the JSON object; every getter and setter below goes through them, so
        /// changing one changes which key is read and written.
        /// </summary>
        public const string FixedName = "Fixed";
        public const string FloadName = "Fload";
        public const string TagsName = "Tags";
        public const string DefinitionsName = "Definitions";
        public const string RegionsName = "Regions";
        public const string FormIDName = "FormID";
        public const string IsPasteName = "IsPaste";
        public const string CurPeriodName = "CurPeriod";
        public const string StateName = "State";

        public FormData()
        {
        }

        /// <summary>以给定表单数据对象的内容建立视图</summary>
        public FormData(IDictionary<String, Object> values)
            : base(values)
        {
        }

        /// <summary>固定区域数据</summary>
        public FormDataFixed Fixed
        {
            get { return FormDataView.Child(this, FixedName, d => new FormDataFixed(d)); }
            set { base[FixedName] = value; }
        }

        /// <summary>浮动区域数据</summary>
        public FormDataFload Fload
        {
            get { return FormDataView.Child(this, FloadName, d => new FormDataFload(d)); }
            set { base[FloadName] = value; }
        }

        /// <summary>单元格标记，按区域存放</summary>
        public FormDataFixed Tags
        {
            // Tags and Definitions use the same view type as Fixed, so each is wrapped and stored
            // back the same way on first read.
            get { return FormDataView.Child(this, TagsName, d => new FormDataFixed(d)); }
            set { base[TagsName] = value; }
        }

        /// <summary>单元格定义，按区域存放</summary>
        public FormDataFixed Definitions
        {
            get { return FormDataView.Child(this, DefinitionsName, d => new FormDataFixed(d)); }
            set { base[DefinitionsName] = value; }
        }

        /// <summary>区域数据，按区域号存放</summary>
        public FormDataRegions Regions
        {
            get { return FormDataView.Child(this, RegionsName, d => new FormDataRegions(d)); }
            set { base[RegionsName] = value; }
        }

        /// <summary>是否有固定区域数据</summary>
        public bool HasFixed
        {
            get
            {
                // Both a null value and an empty dictionary count as no data; unlike the Fixed
                // getter, this neither creates nor wraps the part.
                IDictionary<String, Object> values = base[FixedName] as IDictionary<String, Object>;
                return values != null && values.Count > 0;
            }
        }

        /// <summary>是否有浮动区域数据</summary>
        public bool HasFload
        {
            get
            {
                // Same test as HasFixed, for the floating part.
                IDictionary<String, Object> values = base[FloadName] as IDictionary<String, Object>;
                return values != null && values.Count > 0;
            }
        }

        /// <summary>表单号</summary>
        public string FormID
        {
            // A non-string value such as a number is turned into invariant-culture text.
            get { return FormDataView.AsString(base[FormIDName]); }
            set { base[FormIDName] = value; }
        }

        /// <summary>数据是否由粘贴得到</summary>
        public bool IsPaste
        {
            get
            {
                object value = base[IsPasteName];
                // Convert.ToBoolean accepts a bool, a number (1 gives true, 0 false) or the text
                // True/False; other text such as "1" throws FormatException.
                return value != null && Convert.ToBoolean(value);
            }
            set { base[IsPasteName] = value; }
        }

        /// <summary>数据的时期</summary>
        public string CurPeriod
        {
            get { return FormDataView.AsString(base[CurPeriodName]); }
            set { base[CurPeriodName] = value; }
        }

        /// <summary>数据的状态：1 为保存失败（页面保留所填的数据）</summary>
        public int State
        {
            get
            {
                object value = base[StateName];
                // A null value reads as 0; a stored string such as "1" is parsed with the current
                // culture, giving 1.
                return value == null ? 0 : Convert.ToInt32(value);
            }
            set { base[StateName] = value; }
        }
    }
}
