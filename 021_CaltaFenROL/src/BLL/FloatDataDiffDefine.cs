/*
 * Groups a form id and data region id with DiffData, a two-level map that starts empty: each int
 * key leads to an inner map from string to int. The setter swaps the whole map, so any code still
 * holding the old reference no longer sees later changes.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.BLL
{
    [Serializable]
    public class FloatDataDiffDefine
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
        /// 对应相临版本的增量更新的数据集会进行保存。
        /// <param name="FloatDataIncrmtDefine.RowKeys">行标识(用分号隔开)</param> 
        /// <param name="i">FloatDataIncrmtDefine.OperateType的数值</param>
        /// <param name="j">FloatDataIncrmtDefine.DataFromVerId的值</param>
        /// </summary>
        private Dictionary<int, Dictionary<string, int>> _diffData = new Dictionary<int, Dictionary<string, int>>();

        public Dictionary<int, Dictionary<string, int>> DiffData
        {
            get { return _diffData; }
            set { _diffData = value; }
        }
    }
}
