/*
 * Keeps temporary filter conditions, sort rules and a chosen filter plan for data input, one set
 * per form and region. They sit in a dictionary stored in the IPFSServices UserData under one
 * fixed key, so the data outlives each manager instance. The constructor that takes a ModelDomain
 * loads or creates that dictionary and builds the form/region key. The Save, Delete and Has
 * methods then read and change the entry for that key and write the whole dictionary back to
 * UserData. Filter conditions are merged by data link Id, sort rules toggle and renumber their
 * sequence, and a plan Id is accepted only if the user's saved filter profile defines it.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 数据录入-自定义筛选管理器
    /// <para>要考虑筛选方案在数据录入中的应用</para>
    /// </summary>
    public  class DataInputFilterItemDefManager
    {
        /// <summary>
        /// Form and region ids make up the cache key; the user id is only used when reading the
        /// saved filter profile.
        /// </summary>
        public int _formId;     // 表单Id
        public int _regionId;   // 数据域Id
        public int _userId;     // 操作人
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public DataInputFilterItemDefManager()
        {
        }

        /// <summary>
        /// 构造函数，保存操作人、表单Id和数据域Id
        /// <param name="formId">表单Id</param>
        /// <param name="regionId">数据域Id</param>
        /// <param name="userId">操作用户Id</param>
        /// </summary>
        public DataInputFilterItemDefManager(int userId,int formId, int regionId)
        {
            // This constructor does not set up the cache; only the constructor taking a
            // ModelDomain fills the fields that the Save, Delete and Has methods read.
            this._userId = userId;
            this._formId = formId;
            this._regionId = regionId;
        }

        /// 构造函数，保存操作人、表单Id和数据域Id，并重建临时筛选条件缓存
        /// <param name="formId">表单Id</param>
        /// <param name="regionId">数据域Id</param>
        /// <param name="userId">操作用户Id</param>
        public DataInputFilterItemDefManager(int userId, int formId, int regionId, ModelDomain domain)
        {
            this._userId = userId;
            this._formId = formId;
            this._regionId = regionId;
            // The ids must be stored before this call, because the cache key is built from them.
            this.OnInitFilterTempCacheArgs(domain);
        }

        #region DataInput.Filter

        /// <summary>
        /// Fixed UserData key, so every manager on the same IPFSServices shares one dictionary
        /// covering all forms and regions.
        /// </summary>
        private const string FilterTempCacheKey = "DataInputRegFilterTempSetDefCache";

        private IPFSServices _pfsServices;
        /// <summary>
        /// Entries are keyed by _roleKey; every Save or Delete stores this instance back into
        /// UserData.
        /// </summary>
        private Dictionary<string, FilterTempSetDef> _dicFilterTempSetDef;
        /// <summary>
        /// Form id and region id joined by an underscore, e.g. form 12 and region 3 give "12_3";
        /// the user id is not part of it.
        /// </summary>
        private string _roleKey;

        /// <summary>
        /// Resolves the cache in one of three ways. A stored Dictionary&lt;string,
        /// FilterTempSetDef&gt; is reused as is. A stored Dictionary&lt;string, object&gt; with
        /// entries is copied into a new typed dictionary. Anything else yields a new empty
        /// dictionary.
        /// </summary>
        private void OnInitFilterTempCacheArgs(ModelDomain domain)
        {
            //初始化全局变量
            //1、所有者
            //2、域ID
            //3、缓存对象
            this._roleKey = Convert.ToString(this._formId) + "_" + Convert.ToString(this._regionId);
            _pfsServices = domain.FindModel<IPFSServices>();
            if (_pfsServices == null)
            {
                // Without IPFSServices there is no place to keep the cache, so construction fails
                // here.
                throw new Exception("浮动行数据筛选临时过滤条件设置出错！");
            }
            object dicFilterTempSetDef;
            if (_pfsServices.UserData.TryGetValue(FilterTempCacheKey, out dicFilterTempSetDef))
            {
                if (dicFilterTempSetDef != null)
                {
                    this._dicFilterTempSetDef = dicFilterTempSetDef as Dictionary<string, FilterTempSetDef>;

                    if (this._dicFilterTempSetDef != null)
                    {
                        return;
                    }

                    // Values that are not FilterTempSetDef are added under their key as null.
                    Dictionary<string, object> dictionary = dicFilterTempSetDef as Dictionary<string, object>;
                    if (dictionary != null && dictionary.Count > 0)
                    {
                        this._dicFilterTempSetDef = new Dictionary<string, FilterTempSetDef>();
                        FilterTempSetDef setDef;
                        foreach (KeyValuePair<string, object> keyValuePair in dictionary)
                        {
                            setDef = keyValuePair.Value as FilterTempSetDef;
                            this._dicFilterTempSetDef.Add(keyValuePair.Key, setDef);
                        }
                    }
                }
            }

            // Reached for a missing key, a null value, an unknown type or an empty
            // Dictionary<string, object>.
            if (this._dicFilterTempSetDef == null)
                this._dicFilterTempSetDef = new Dictionary<string, FilterTempSetDef>();
        }

        /// <summary>
        /// 保存筛选条件到临时存储器中
        /// </summary>
        /// <param name="newItemDef">临时筛选条件Item</param>
        public void SaveFilterTempItemProfile(FilterItemDef newItemDef)
        {
            FilterTempSetDef filterTempSetDef;
            // exist records whether the key was present; a FilterTempSetDef created below is only
            // local until it is added to the cache when exist is false.
            bool exist = this._dicFilterTempSetDef.TryGetValue(this._roleKey, out filterTempSetDef);
            if (filterTempSetDef == null)
            {
                filterTempSetDef = new FilterTempSetDef();
            }

            Dictionary<string, FilterItemDef> filterDefDic = filterTempSetDef.FilterItemDefs;
            // Passed by ref because AddFilterItemDefs creates the dictionary when the entry has
            // none yet.
            this.AddFilterItemDefs(newItemDef, ref filterDefDic);
            if (!exist)
            {
                filterTempSetDef.FilterItemDefs = filterDefDic;
                this._dicFilterTempSetDef.Add(this._roleKey, filterTempSetDef); ;
            }
            else
            {
                this._dicFilterTempSetDef[this._roleKey].FilterItemDefs = filterDefDic;
            }

            // Writing the dictionary back keeps UserData pointing at it, including when it was
            // copied from a Dictionary<string, object> at load time.
            this._pfsServices.UserData[FilterTempCacheKey] = this._dicFilterTempSetDef;
        }

        /// <summary>
        /// 临时排序方案处理方法
        /// 保存临时排序方案
        /// </summary>
        /// <param name="newItemDef">排序规则</param>
        public void SaveSortTempItemProfile(SortItemDef newItemDef)
        {
            FilterTempSetDef filterTempSetDef;
            bool exist = this._dicFilterTempSetDef.TryGetValue(this._roleKey, out filterTempSetDef);
            if (filterTempSetDef == null)
            {
                filterTempSetDef = new FilterTempSetDef();
            }

            Dictionary<string, SortItemDef> sortItemDic = filterTempSetDef.SortItemDefs;
            // The merge may add the rule, move it to the end or remove it; see AddSortItemDef.
            this.AddSortItemDef(newItemDef, ref sortItemDic);
            if (!exist)
            {
                filterTempSetDef.SortItemDefs = sortItemDic;
                this._dicFilterTempSetDef.Add(this._roleKey, filterTempSetDef); ;
            }
            else
            {
                this._dicFilterTempSetDef[this._roleKey].SortItemDefs = sortItemDic;
            }

            this._pfsServices.UserData[FilterTempCacheKey] = this._dicFilterTempSetDef;
        }

        /// <summary>
        /// 临时筛选方案处理方法
        /// 保存临时筛选方案
        /// </summary>
        /// <param name="planId">方案Id</param>
        public void SaveFilterPlanTempProfile(string planId)
        {
            // Each guard returns quietly, so a blank Id, a missing profile, a profile without
            // plans or an Id the profile does not define leaves the temporary plan unchanged.
            if (string.IsNullOrEmpty(planId))
                return;
            // Reads the saved profile through FilterSetProfileProvider, which only happens for
            // positive form and region ids.
            FilterSetDef filterSetDef = this.GetFilterSetDef();
            if (filterSetDef == null)
                return;
            if (filterSetDef.PlanFilterItemDefs == null || filterSetDef.PlanFilterItemDefs.Count == 0)
                return;
            if (!filterSetDef.PlanFilterItemDefs.ContainsKey(planId))
                return;

            FilterTempSetDef filterTempSetDef;
            bool exist = this._dicFilterTempSetDef.TryGetValue(this._roleKey, out filterTempSetDef);
            if (filterTempSetDef == null)
            {
                filterTempSetDef = new FilterTempSetDef();
            }

            if (!exist)
            {
                filterTempSetDef.UsedPlanId = planId;
                this._dicFilterTempSetDef.Add(this._roleKey, filterTempSetDef); ;
            }
            else
            {
                this._dicFilterTempSetDef[this._roleKey].UsedPlanId = planId;
            }

            this._pfsServices.UserData[FilterTempCacheKey] = this._dicFilterTempSetDef;
        }

        /// <summary>
        /// 删除指定的临时筛选条件
        /// </summary>
        /// <param name="dataLinkId">数据链接Id</param>
        public void DeleteFilterTempItemProfile(string dataLinkId)
        {
            FilterItemDef filterItemDef;
            // The lookup guards the removal: Remove is only reached when the entry, its
            // FilterItemDefs and the data link Id all exist.
            if (!this.HasFilterTempItemProfile(dataLinkId, out filterItemDef))
                return;
            this._dicFilterTempSetDef[this._roleKey].FilterItemDefs.Remove(dataLinkId);
            this._pfsServices.UserData[FilterTempCacheKey] = this._dicFilterTempSetDef;
        }
        
        /// <summary>
        /// 清除当前已选择筛选方案
        /// </summary>
        public void DeleteFilterPlanTempProfile()
        {
            FilterTempSetDef filterTempSetDef;
            bool exist = this._dicFilterTempSetDef.TryGetValue(this._roleKey, out filterTempSetDef);
            if (!exist)
                return;
            // Nothing is written back when no plan is selected.
            if (filterTempSetDef == null || string.IsNullOrEmpty(filterTempSetDef.UsedPlanId))
                return;
            this._dicFilterTempSetDef[this._roleKey].UsedPlanId = null;
            this._pfsServices.UserData[FilterTempCacheKey] = this._dicFilterTempSetDef;
        }

        /// <summary>
        /// 查询；如存在指定的数据链接Id的临时筛选条件，则返回true，否则返回false
        /// filterItemDef是存储临时筛选条件的实体
        /// </summary>
        /// <param name="dataLinkId">数据链接Id</param>
        /// <param name="filterItemDef">找到的临时筛选条件</param>
        /// <returns>如存在指定的数据链接Id的临时筛选条件，则返回true，否则返回false</returns>
        public bool HasFilterTempItemProfile(string dataLinkId, out FilterItemDef filterItemDef)
        {
            filterItemDef = null;
            FilterTempSetDef filterTempSetDef;
            bool exist = this._dicFilterTempSetDef.TryGetValue(this._roleKey, out filterTempSetDef);
            if (!exist)
                return false;
            // An entry with no filter conditions answers false without a lookup.
            if (filterTempSetDef == null || filterTempSetDef.FilterItemDefs == null || filterTempSetDef.FilterItemDefs.Count == 0)
            {
                return false;
            }

            return filterTempSetDef.FilterItemDefs.TryGetValue(dataLinkId, out filterItemDef);
        }

        /// <summary>
        /// 添加Filte条件到Cache对象--适用于Filter条件
        /// </summary>
        /// <param name="newItemDef">新添加的Filter条件</param>
        /// <param name="filterItemDefs">筛选对象</param>
        private void AddFilterItemDefs(FilterItemDef newItemDef, ref Dictionary<string, FilterItemDef> filterItemDefs)
        {
            // Items are keyed by DataLinkId; a new key stores the passed object itself, while an
            // existing key keeps its stored object and only copies values into it.
            if (newItemDef == null)
                return;
            if (filterItemDefs == null)
            {
                filterItemDefs = new Dictionary<string, FilterItemDef>();
            }
            if (filterItemDefs.Count == 0)
            {
                filterItemDefs.Add(newItemDef.DataLinkId, newItemDef);
                return;
            }
            FilterItemDef oldItemDef;
            bool exist = filterItemDefs.TryGetValue(newItemDef.DataLinkId, out oldItemDef);
            if (!exist)
            {
                filterItemDefs.Add(newItemDef.DataLinkId, newItemDef);
                return;
            }
            // FilterKey is not part of this comparison, so a change in FilterKey alone is not
            // copied.
            if (oldItemDef.DataLinkId == newItemDef.DataLinkId
                && oldItemDef.CurrentCondition == newItemDef.CurrentCondition
                && oldItemDef.CurrentShowCondition == newItemDef.CurrentShowCondition)
            {
                return;
            }

            filterItemDefs[oldItemDef.DataLinkId].CurrentCondition = newItemDef.CurrentCondition;
            filterItemDefs[oldItemDef.DataLinkId].CurrentShowCondition = newItemDef.CurrentShowCondition;
            filterItemDefs[oldItemDef.DataLinkId].FilterKey = newItemDef.FilterKey;
        }

        /// <summary>
        /// 添加Sort规则到Cache对象--适用于Sort规则
        /// </summary>
        /// <param name="newItem">排序规则</param>
        /// <param name="sortItemDic">排序规则表</param>
        private void AddSortItemDef(SortItemDef newItem, ref Dictionary<string, SortItemDef> sortItemDic)
        {
            if (newItem == null)
                return;

            if (sortItemDic == null)
            {
                sortItemDic = new Dictionary<string, SortItemDef>();
            }

            SortItemDef sortItemDef;
            bool exist = sortItemDic.TryGetValue(newItem.DataLinkId, out sortItemDef);
            if (exist)
            {
                // Stays true only when no rule has a higher sequence than the one being changed,
                // that is, when it is already last.
                bool controlSequenceFlag = true;//控制排序的flag
                // Closes the gap left by the existing rule. Only the Sequence properties of the
                // stored objects change, not the dictionary, so enumeration stays valid. Example:
                // with A=1, B=2, C=3 and A passed again, B becomes 1 and C becomes 2.
                foreach (KeyValuePair<string, SortItemDef> s in sortItemDic)
                {
                    if (s.Value.Sequence > sortItemDef.Sequence)
                    {
                        sortItemDic[s.Key].Sequence = s.Value.Sequence - 1;
                        controlSequenceFlag = false;
                    }
                }

                // Passing the same expression again removes the rule, so repeating a sort toggles
                // it off; the remaining rules have already moved up by one.
                if (sortItemDef.SortExpr == newItem.SortExpr)
                {
                    sortItemDic.Remove(sortItemDef.DataLinkId);
                    return;
                }


                // A rule that was not last moves to the end. Continuing the example, A still holds
                // 1 and the highest is C=2, so A gets 3 and the order becomes B, C, A.
                if (controlSequenceFlag == false)
                {
                    int sequence = this.GetSortSequence(sortItemDic);
                    sortItemDic[newItem.DataLinkId].Sequence = sequence;
                }

                // The stored object is updated in place; for an existing key newItem itself is
                // never stored.
                sortItemDic[newItem.DataLinkId].SortExpr = newItem.SortExpr;

            }
            else
            {
                // A new rule goes after all others, e.g. existing sequences 1 and 2 give it 3.
                newItem.Sequence = this.GetSortSequence(sortItemDic);
                sortItemDic.Add(newItem.DataLinkId, newItem);
            }
        }

        private int GetSortSequence(Dictionary<string,SortItemDef> sortItemDic)
        {
            // Empty or null gives 1; otherwise the result is one more than the larger of 1 and the
            // highest sequence, e.g. sequences 2 and 5 give 6.
            if (sortItemDic == null || sortItemDic.Count == 0)
                return 1;

            int sequence = 1;
            foreach (KeyValuePair<string, SortItemDef> kvp in sortItemDic)
            {
                if (sequence < kvp.Value.Sequence)
                {
                    sequence = kvp.Value.Sequence;
                }
            }

            return sequence + 1;
        }

        /// <summary>
        /// 获取当前用户在表单和数据域下保存的FilterSetDef
        /// </summary>
        /// <returns></returns>
        private FilterSetDef GetFilterSetDef()
        {

            // Without positive form and region ids no profile is read and null is returned.
            if (this._formId > 0 && this._regionId > 0)
            {
                FilterSetDef filterSetDef = FilterSetProfileProvider.QueryProfile(this._userId, this._formId, this._regionId);
                return filterSetDef;
            }
            return null;
        }
        #endregion
    }
}
