/*
 * Groups a form id, data region id and data link id with DiffData, a dictionary from int keys to
 * strings that starts empty. Its setter replaces the whole dictionary and also accepts null.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.BLL
{
    [Serializable]
    public class FixedDataDiffDefine
    {
        /// <summary>
        /// 完整报表ID
        /// </summary>
        public int FormId
        {
            get;
            set;
        }

        public int DataRegionId
        {
            get;
            set;
        }

        /// <summary>
        /// 数据关联ID
        /// </summary>
        public int DataLinkId
        {
            get;
            set;
        }

        /// <summary>
        /// 对应相临版本的增量更新的数据集会进行保存。
        /// </summary>
        private Dictionary<int, string> _diffData = new Dictionary<int, string>();

        public Dictionary<int, string> DiffData
        {
            get { return _diffData; }
            set { _diffData = value; }
        }
    }
}
