/*
 * Holds a form definition together with a list of region entries, where each entry pairs a data
 * region with optional filter formula text. The list starts empty and can be replaced through its
 * setter. Two checks read the list: one asks whether a region with the same ID is already present,
 * the other whether any entry carries a filter. Both scan entries in list order and stop at the
 * first hit.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Class DetachedFormDefine
    /// </summary>
    [Serializable]
    public class DetachedFormDefine
    {
        #region "Property"
        private IList<RegionData> _regionDatas = new List<RegionData>();

        /// <summary>
        /// The class RegionData defined by DetachedFormDefine，为了获取DetachedFormDefine中的FilterFormular对象而定义的内部类
        /// </summary>
        [Serializable]
        public class RegionData
        {
            /// <summary>
            /// Property FilterFormular
            /// </summary>
            public string FilterFormular { get; set; }

            /// <summary>
            /// Property DataRegion
            /// </summary>
            public DataRegionDefine DataRegion { get; set; }

            /// <summary>
            /// Property IsExistedFilterString
            /// </summary>
            public bool IsExistedFilterString
            {
                get
                {
                    // Both null and an empty string count as having no filter, while text made
                    // only of spaces counts as a filter.
                    if (!string.IsNullOrEmpty(this.FilterFormular))
                    {
                        return true;
                    }
                    return false;
                }
            }
        }


        /// <summary>
        /// Property Table
        /// </summary>
        public FormDefine Table { get; set; }

        /// <summary>
        /// Property RegionDatas
        /// </summary>
        public IList<RegionData> RegionDatas
        {
            get { return _regionDatas; }
            set { _regionDatas = value; }
        }

        /// <summary>
        /// Method IsExistedDataRegion
        /// </summary>
        /// <param name="regionData"></param>
        public bool IsExistedDataRegion(RegionData regionData)
        {
            foreach (RegionData data in this._regionDatas)
            {
                // Regions match by ID, not by reference, so a different object with the same ID
                // counts as present. Both entries need a DataRegion set.
                if (data.DataRegion.ID == regionData.DataRegion.ID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Property IsExistedFilterString
        /// </summary>
        public bool IsExistedFilterString
        {
            get
            {
                // Stops at the first entry with a non-empty formula, and an empty list gives
                // false.
                foreach (RegionData data in this._regionDatas)
                {
                    if (!string.IsNullOrEmpty(data.FilterFormular))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        #endregion
    }
}
