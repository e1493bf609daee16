/*
 * Describes one saved data version for a task, data area and master-key string, with its index,
 * title and timestamps. CopyFrom overwrites this instance from another.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    [Serializable]
    public class DataVersionDefine
    {
        public int VersionId { get; internal set; }

        public int TaskId { get; set; }

        public string DataAreaCode { get; set; }

        public string MasterKeys { get; set; }

        /// <summary>
        /// 数据版本索引
        /// </summary>
        public int VersionIndex { get; internal set; }

        /// <summary>
        /// 版本时间
        /// </summary>
        public DateTime VersionTime { get; set; }

        /// <summary>
        /// 版本名字
        /// </summary>
        public string VersionTitle { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }


        #region ===方法：CopyFrom(DataVersionDefine obj)===
        /// <summary>
        /// 从指定对象复制数据
        /// </summary>
        /// <param name="obj">被复制的数据对象实例</param>
        public void CopyFrom(DataVersionDefine obj)
        {
            // Value fields are always copied, but each string field is copied only when the
            // source's value is non-null. A null DataAreaCode, MasterKeys or VersionTitle in obj
            // keeps this instance's current value. A null obj throws NullReferenceException here.
            VersionId = obj.VersionId;
            TaskId = obj.TaskId;
            if (obj.DataAreaCode != null)
            {
                DataAreaCode = obj.DataAreaCode;
            }
            if (obj.MasterKeys != null)
            {
                MasterKeys = obj.MasterKeys;
            }
            VersionIndex = obj.VersionIndex;
            VersionTime = obj.VersionTime;
            if (obj.VersionTitle != null)
            {
                VersionTitle = obj.VersionTitle;
            }
            UpdateTime = obj.UpdateTime;
        }
        #endregion
    }
}
