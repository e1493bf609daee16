using System;

namespace CaltaFen.ROL.BLL
{
    [Serializable]
    public class FixedDataIncrmtDefine
    {
        /// <summary>
        /// 数据初始版本id
        /// </summary>
        public int VersionId
        {
            get;
            set;
        }

        /// <summary>
        /// 表单ID
        /// </summary>
        public int FormId
        {
            get;
            set;
        }

        /// <summary>
        /// 数据区域Id
        /// </summary>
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

        public string DimensionData
        {
            get;
            set;
        }

        /// <summary>
        /// 批注数据:初始为Null,可以被更新
        /// </summary>
        public string OriginalData
        {
            get;
            set;
        }

        /// <summary>
        ///批注的详细信息 
        /// </summary>
        public string DescData
        {
            get;
            set;
        }

        /// <summary>
        /// 记录属于哪个版本的数据
        /// </summary>
        public int DataFromVerId
        {
            get;
            internal set;
        }

        /// <summary>
        /// 更新时间,主键
        /// </summary>
        public DateTime UpdateTime
        {
            get;
            set;
        }

        #region ===方法：CopyFrom(FixedDataIncrmtDefine obj)===
        /// <summary>
        /// 从指定对象复制数据
        /// </summary>
        /// <param name="obj">被复制的数据对象实例</param>
        public void CopyFrom(FixedDataIncrmtDefine obj)
        {
            // Only the version, form, data region, data link, original data and update time are copied.
            // DimensionData, DescData and DataFromVerId keep the target's values.
            VersionId = obj.VersionId;
            FormId = obj.FormId;
            DataRegionId = obj.DataRegionId;
            DataLinkId = obj.DataLinkId;

            // A null source leaves the existing note data in place, so copying cannot clear it.
            if (obj.OriginalData != null)
            {
                OriginalData = obj.OriginalData;
            }

            UpdateTime = obj.UpdateTime;
        }
        #endregion
    }
}
