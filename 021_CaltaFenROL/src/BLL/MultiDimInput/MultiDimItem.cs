/*
 * Describes one dimension shown in a multi-dimension data input form: its code, name, value,
 * title, control style, default values, options, and the data links, regions and fields it belongs
 * to. Items are equal and hash by dimension code alone, so collections treat two items with the
 * same code as one. SetItemStyle picks the control style from the collected default values and the
 * referenced view. InitDataRegToFields fills the region list from the fields' data links for a
 * task. GetOwnerRegInfo groups the item's data links by the region that owns each link.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.miletra.expression.common;
using com.miletra.expression;

using CaltaFen.Nep;
using CaltaFen.Nep.Orm;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.BLL.MultiDimInput
{
    /// <summary>
    /// 多维录入时使用的的项实体类
    /// </summary>
    [Serializable]
    public sealed class MultiDimItem
    {
        /// <summary> 构造函数 </summary>
        public MultiDimItem()
        {
            // All lists start empty rather than null, so callers can add to them at once; the
            // action type starts as None.
            DataLinkIds = new List<int>();
            DataRegIds = new List<int>();
            FieldIds = new List<int>();
            DefValues = new List<string>();
            DimOptions = new List<string>();
            ActionType = MultiDimInput.ActionType.None;
        }

        /// <summary> 构造函数 </summary>
        /// <param name="dimCode">维度标识</param>
        /// <param name="defValue">默认值</param>
        public MultiDimItem(string dimCode, string defValue)
        {
            // Equality and hashing rely on the code, so a null or empty code is rejected with
            // ArgumentOutOfRangeException.
            if (string.IsNullOrEmpty(dimCode))
            {
                throw new ArgumentOutOfRangeException(dimCode);
            }
            DataLinkIds = new List<int>();
            DataRegIds = new List<int>();
            FieldIds = new List<int>();
            DefValues = new List<string>();
            DimOptions = new List<string>();
            ActionType = MultiDimInput.ActionType.None;
            this.DimCode = dimCode;

            // A null or empty default value is ignored, which leaves DefValues empty.
            if (!string.IsNullOrEmpty(defValue) && !DefValues.Contains(defValue))
            {
                DefValues.Add(defValue);
            }
        }

        /// <summary> 维度标识 </summary>
        public string DimCode { get; set; }
        /// <summary> 维度名称 </summary>
        public string DimName { get; set; }
        /// <summary> 维度值 </summary>
        public string DimValue { get; set; }
        /// <summary> 维度标题 </summary>
        public string DimTitle { get; set; }
        /// <summary> 维度控件类型 </summary>
        public string ItemStyle { get; set; }
        /// <summary> 维度所属数据链标识 </summary>
        public IList<int> DataLinkIds { get; set; }
        /// <summary> 维度所属区域标识 </summary>
        public IList<int> DataRegIds { get; set; }
        /// <summary> 维度数据字段标识 </summary>
        public IList<int> FieldIds { get; set; }
        /// <summary> 维度关联视图标识 </summary>
        public int ReferViewId { get; set; }
        /// <summary> 维度默认值 </summary>
        public IList<string> DefValues { get; set; }
        /// <summary> 维度选项 </summary>
        public IList<string> DimOptions { get; set; }
        /// <summary> 维度控件所支持的动作类型 </summary>
        public ActionType ActionType { get; set; }

        /// <summary>
        /// 维度当前临时值的键值对
        /// </summary>
        public KeyValuePair<string, string>? TempKeyValue { get; set; }

        /// <summary> 添加维度默认值 </summary>
        /// <param name="defValue">默认值</param>
        public void AddDefValue(string defValue)
        {
            // Empty values are skipped, but duplicates are not filtered here, so adding "A" twice
            // leaves two entries.
            if (string.IsNullOrEmpty(defValue))
            {
                return;
            }
            if (DefValues == null)
            {
                DefValues = new List<string>();
            }
            DefValues.Add(defValue);
        }

        /// <summary> 设置维度控件类型 </summary>
        /// <param name="fieldDefine">对应的字段定义</param>
        public void SetItemStyle(FieldDefine fieldDefine)
        {
            if (fieldDefine == null)
            {
                return;
            }
            // The count of default values takes precedence over the referenced view. One value
            // gives "text" and two or more give "select". With no values, ReferViewId 5 gives
            // "statictree", and no referenced view gives "select".
            if (DefValues.Count > 0)
            {
                ItemStyle = DefValues.Count == 1 ? "text" : "select";
            }
            else if (ReferViewId > 0)
            {
                ItemStyle = "statictree";
            }
            else
            {
                ItemStyle = "select";
            }
        }

        /// <summary> 初始化维度的所有数据区域 </summary>
        /// <param name="taskId">任务标识</param>
        public void InitDataRegToFields(int taskId)
        {
            // With no fields there is nothing to map, and DataRegIds is left as it is.
            if (FieldIds == null || FieldIds.Count == 0)
            {
                return;
            }
            if (DataRegIds == null)
            {
                DataRegIds = new List<int>();
            }

            foreach (int fieldId in FieldIds)
            {                
                IDataDefinitionsRuntimeController designTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                FieldDefine field = designTimeController.QueryFieldDefine(fieldId);

                IRunTimeViewController vc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                // Links are looked up for this single field within the task, and the result is
                // read back by the field's id.
                IDictionary<int, List<DataLinkDefine>> fieldLinkDefine = vc.GetDataLinkByField(new List<FieldDefine> {field}, taskId);

                foreach (DataLinkDefine linkDefine in fieldLinkDefine[fieldId])
                {
                    // Only links already listed in DataLinkIds count. For each field at most one
                    // region is added: the first one not yet in DataRegIds. The loop then moves on
                    // to the next field.
                    if (DataLinkIds.Contains(linkDefine.ID) && !DataRegIds.Contains(linkDefine.DataRegionID))
                    {
                        DataRegIds.Add(linkDefine.DataRegionID);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 获得维度所对应的数据区域与数据链的对应关系
        /// </summary>
        public IDictionary<int, IList<int>> GetOwnerRegInfo()
        {
            // Maps region id to its link ids; for example, links 10 and 11 in region 4 and link 12
            // in region 7 give {4: [10, 11], 7: [12]}. With no links, the empty dictionary is
            // returned.
            IDictionary<int, IList<int>> dictOwner = new Dictionary<int, IList<int>>();
            if (DataLinkIds == null || DataLinkIds.Count == 0)
            {
                return dictOwner;
            }

            IRunTimeViewController vc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            foreach (int dataLinkId in DataLinkIds)
            {
                DataLinkDefine linkDefine = vc.QueryDataLinkDefine(dataLinkId);
                if (dictOwner.ContainsKey(linkDefine.DataRegionID))
                {
                    dictOwner[linkDefine.DataRegionID].Add(dataLinkId);
                }
                else
                {
                    dictOwner.Add(linkDefine.DataRegionID, new List<int>() { dataLinkId });
                }
            }

            return dictOwner;
        }       

        public override int GetHashCode()
        {
            return DimCode.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            // An exact type match is required before the codes are compared.
            if (this.GetType() != obj.GetType()) { return false; }

            MultiDimItem item = (MultiDimItem)obj;

            // Only DimCode is compared; values, lists and style play no part in equality.
            if (item.DimCode == this.DimCode)
            {
                return true;
            }

            return false;
        }
    }
}
