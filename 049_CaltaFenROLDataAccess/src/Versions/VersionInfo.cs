/*
 * Immutable version records built in three layers: VersionInfoCondition holds the task id, data
 * area and master keys that identify whose versions are meant, VersionInfoBase adds kind, title,
 * description and deadline, and VersionInfo adds version id and creation time. Every field is
 * readonly and set only in a constructor, and each constructor passes the shared values up to its
 * base. Equality and hashing are defined on the condition layer alone.
 */
using System;
using com.miletra.expression.common;

namespace CaltaFen.ROL.DataAccess.Versions
{
    public class VersionInfoCondition
    {
        #region 変数定義

        /// <summary>
        /// 任务ID
        /// </summary>
        public readonly int TaskId;
        /// <summary>
        /// 数据域
        /// </summary>
        public readonly string DataArea;
        /// <summary>
        /// 主键
        /// </summary>
        public readonly INameValueProvider MasterKeys;

        #endregion
        #region constructor

        public VersionInfoCondition(int taskId, string dataArea, INameValueProvider masterKeys)
        {
            TaskId = taskId;
            DataArea = dataArea;
            MasterKeys = masterKeys;
        }

        #endregion end constructor

        #region method

        /// <summary>
        /// The type test is exact, so an obj whose runtime type is VersionInfoBase or VersionInfo
        /// returns false here even when its three condition fields match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != typeof(VersionInfoCondition))
            {
                return false;
            }
            return Equals((VersionInfoCondition)obj);
        }

        public bool Equals(VersionInfoCondition other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Compares only TaskId, DataArea and MasterKeys, so fields added by subclasses are
            // ignored; static Equals treats two nulls as equal and otherwise defers to the
            // instance's own Equals.
            return other.TaskId == TaskId && Equals(other.DataArea, DataArea) && Equals(other.MasterKeys, MasterKeys);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap instead of throwing in a checked context;
            // for TaskId 5 with null DataArea and MasterKeys, 5*397=1985, then 1985*397=788045.
            unchecked
            {
                int result = TaskId;
                result = (result * 397) ^ (DataArea != null ? DataArea.GetHashCode() : 0);
                result = (result * 397) ^ (MasterKeys != null ? MasterKeys.GetHashCode() : 0);
                return result;
            }
        }

        #endregion
    }

    public class VersionInfoBase : VersionInfoCondition
    {
        #region 変数定義

        /// <summary>
        /// 版本类型
        /// </summary>
        public readonly DataVersionKind VersionKind;
        /// <summary>
        /// 版本标题
        /// </summary>
        public readonly string VersionTitle;
        /// <summary>
        /// 版本备注
        /// </summary>
        public readonly string VersionDesc;
        /// <summary>
        /// 版本截止日期
        /// </summary>
        public readonly DateTime VersionDeadTime;

        #endregion

        #region constructor

        public VersionInfoBase(int taskId, string dataArea, INameValueProvider masterKeys,
            DataVersionKind versionKind, string versionTitle, string versionDesc, DateTime versionDeadTime)
            : base(taskId, dataArea, masterKeys)
        {
            VersionKind = versionKind;
            VersionTitle = versionTitle;
            VersionDesc = versionDesc;
            VersionDeadTime = versionDeadTime;
        }

        #endregion end constructor
    }

    /// <summary>
    /// VersionId and CreateTime take no part in equality or in the hash code.
    /// </summary>
    public class VersionInfo : VersionInfoBase
    {
        #region 変数定義

        /// <summary>
        /// 版本标识
        /// </summary>
        public readonly int VersionId;
        /// <summary>
        /// 版本创建时间
        /// </summary>
        public readonly DateTime CreateTime;

        #endregion

        #region constructor

        public VersionInfo(int taskId, string dataArea, INameValueProvider masterKeys,
            DataVersionKind versionKind, string versionTitle, string versionDesc, DateTime versionDeadTime,
            int versionId, DateTime createTime)
            : base(taskId, dataArea, masterKeys, versionKind, versionTitle, versionDesc, versionDeadTime)
        {
            VersionId = versionId;
            CreateTime = createTime;
        }

        #endregion end constructor
    }
}
