/*
 * Records one incremental change to a row of a data region within a version: version, form,
 * region, row keys, operation type, annotation data and source version. The update time is stored
 * as an encoded long. CopyFrom overwrites this record from another one.
 */
using System;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.BLL
{
    [Serializable]
    public class FloatDataIncrmtDefine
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
        /// 行标识
        /// </summary>
        public string RowKeys
        {
            get;
            set;
        }

        /// <summary>
        /// 默认为新增
        /// </summary>
        public OperateType OperateType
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
        /// 记录属于哪个版本的数据
        /// </summary>
        public int DataFromVerId
        {
            get;
            internal set;
        }

        /// <summary>
        /// Stores the update time in the encoded form that DateTime.FromBinary reads. UpdateTime
        /// decodes it on every get and is marked ScriptIgnore, so JavaScriptSerializer writes and
        /// reads only this number.
        /// </summary>
        public long UpdateTimeLong
        {
            get;
            set;
        }
        /// <summary>
        /// 更新时间,主键
        /// </summary>
        [ScriptIgnore]
        public DateTime UpdateTime { get{return DateTime.FromBinary(UpdateTimeLong);} }
        
        #region ===方法：CopyFrom(FloatDataIncrmtDefine obj)===
        /// <summary>
        /// 从指定对象复制数据
        /// </summary>
        /// <param name="obj">被复制的数据对象实例</param>
        public void CopyFrom(FloatDataIncrmtDefine obj)
        {
            // DataFromVerId is not copied, and a null RowKeys or OriginalData in obj keeps the
            // current value. Copying UpdateTimeLong is enough for UpdateTime to match, since
            // UpdateTime has no storage of its own.
            VersionId = obj.VersionId;
            FormId = obj.FormId;
            DataRegionId = obj.DataRegionId;
            if (obj.RowKeys != null)
            {
                RowKeys = obj.RowKeys;
            }
            OperateType = obj.OperateType;
            if (obj.OriginalData != null)
            {
                OriginalData = obj.OriginalData;
            }
            UpdateTimeLong = obj.UpdateTimeLong;
        }
        #endregion
    }
}
