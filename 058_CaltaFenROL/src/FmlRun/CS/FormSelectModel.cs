/*
 * Defines two serializable data holders for choosing reports. The first is a list entry carrying
 * an integer id, a display title, a string key and an untyped tag. The second is a filter saying
 * which form types to include, what authority level to check and whether to filter on form
 * formulas. The filter's parameterless constructor supplies defaults, while the other constructor
 * stores the caller's values as given.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.ModelHelper.NC;

namespace CaltaFen.ROL.FmlRun.CS
{
    /// <summary>
    /// 按分组选择*此组中能权限能看到的报表
    /// </summary>
    [Serializable]
    public class ListBoxFormItem
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public string Key { get; set;}
        /// <summary>
        /// 多维影射口径（出出入出）
        /// </summary>
        public object Tag { get; set; }
        public ListBoxFormItem()
        {
            
        }
        public ListBoxFormItem(int id, string title, string key, object tag = null)
        {
            this.Id = id;
            this.Title = title;
            this.Key = key;
            this.Tag = tag;
        }

        /// <summary>
        /// Returns Title, so anything that renders the item through ToString shows the display
        /// name; a null Title gives null.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
    }
    [Serializable]
    public class FormSelectFilter
    {
        /// <summary>
        /// 筛选报表的类型
        /// </summary>
        public Dictionary<FormType, bool> FormTypes { get; set; }
        /// <summary>
        /// 筛选权限时的选项
        /// </summary>
        public AuthorityOptions AuthorityOption { get; set; }
        /// <summary>
        /// 是否筛选报表自带的计算公式
        /// </summary>
        public bool HasFormFormula { get; set; }

        /// <summary>
        /// The defaults admit only fixed and float forms, require read authority and leave the
        /// formula flag off. Every other listed type is present in the dictionary but set to false.
        /// </summary>
        public FormSelectFilter()
        {
            FormTypes = new Dictionary<FormType, bool>();
            FormTypes.Add(FormType.Fixed, true);
            FormTypes.Add(FormType.Float, true);
            FormTypes.Add(FormType.MutilDimention, false);
            FormTypes.Add(FormType.Empty, false);
            FormTypes.Add(FormType.Virtual, false);

            AuthorityOption = AuthorityOptions.CanRead;

            HasFormFormula = false;
        }

        public FormSelectFilter(Dictionary<FormType, bool> formTypes, AuthorityOptions option, bool hasFormFormula)
        {
            // Keeps the caller's dictionary reference, so later changes to that dictionary show
            // through this filter; a null argument leaves FormTypes null.
            FormTypes = formTypes;
            AuthorityOption = option;
            HasFormFormula = hasFormFormula;
        }
    }
}
