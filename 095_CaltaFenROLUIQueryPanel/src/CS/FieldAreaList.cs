/*
 * A serializable description of the rectangular field areas on one page. Each area has edge
 * coordinates, a title and a cell-setting flag, and the two getters split Areas into two lists by
 * that flag.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    [Serializable]
    public class FieldAreaList
    {
        public FieldAreaList()
        {
            // Starts with an empty array, so both getters return empty lists until Areas is
            // assigned.
            Areas = new FieldArea[0];
        }

        public int PageIndex { get; set; }

        public FieldArea[] Areas { get; set; }

        public List<FieldArea> GetCellSettingAreas()
        {
            return _getAreas(true);
        }

        public List<FieldArea> GetNotCellSettingAreas()
        {
            return _getAreas(false);
        }

        /// <summary>
        /// Keeps the order of Areas. A null Areas yields an empty list.
        /// </summary>
        private List<FieldArea> _getAreas(bool cellSetting)
        {
            var ret = new List<FieldArea>();
            if (Areas != null)
            {
                foreach (var f in Areas)
                {
                    if (f.IsCellSetting == cellSetting)
                    {
                        ret.Add(f);
                    }
                }
            }
            return ret;
        }
    }

    [Serializable]
    public class FieldArea
    {
        public FieldArea() { }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Left { get; set; }

        public string Title { get; set; }

        public bool IsCellSetting { get; set; }
    }
}
