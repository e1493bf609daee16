/*
 * Encodes and decodes a two-character entity status string: the first character holds a
 * FilterPower value and the second a RolDataState value. The decoded parts decide whether an
 * entity may be uploaded, downloaded, or counts as newly created. GetEntityStatus builds the
 * string, and GetEntityAuthorityStatus and GetEntityLoadStatus read single characters back by
 * fixed position. The ServerEntityInfo overloads and GetNewEntitys run those decoders on each
 * entity's EntityStatus. All members are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.DataTransfer.Interface;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    /// <summary>
    /// 实体状态
    /// </summary>
    public class ParseEntityStatus
    {
        /// <summary>
        /// 默认实体状态
        /// </summary>
        public const string DefaultEntityStatus = "00";

        /// <summary>
        /// 可写权限的位置
        /// </summary>
        public const int CanWritePlace = 0;
        /// <summary>
        /// 上报状态的位置
        /// </summary>
        public const int UpLoadStatePlace = 1;
        /// <summary>
        /// 有意义的位数
        /// </summary>
        public const int StateCount = 2;

        /// <summary>
        /// 获取上报状态
        /// </summary>
        /// <param name="entityStatus">实体状态</param>
        /// <returns>上报状态</returns>
        public static RolDataState GetEntityLoadStatus(string entityStatus)
        {
            // Reads only the character at position 1; a status shorter than two characters makes
            // Substring throw, and a non-digit character makes Convert.ToInt32 throw a
            // FormatException.
            var state = entityStatus.Substring(UpLoadStatePlace, 1);
            return (RolDataState)Convert.ToInt32(state);
        }

        /// <summary>
        /// 获取实体状态
        /// </summary>
        /// <param name="isCanWrite">对应实体的写权限</param>
        /// <param name="dataState">上报状态</param>
        /// <returns>实体状态</returns>
        public static string GetEntityStatus(FilterPower isCanWrite, RolDataState dataState)
        {
            StringBuilder builder = new StringBuilder(StateCount);
            // Appending the numeric byte writes its decimal digits, so the write permission comes
            // first, where GetEntityAuthorityStatus reads it back.
            builder.Append((byte)isCanWrite);
            builder.Append(((int)dataState).ToString());
            return builder.ToString();
        }

        /// <summary>
        /// 获取实体权限
        /// </summary>
        /// <param name="entityStatus">实体状态</param>
        /// <returns>实体权限</returns>
        public static FilterPower GetEntityAuthorityStatus(string entityStatus)
        {
            // Same single-character read as GetEntityLoadStatus but at position 0, with the same
            // exceptions on short or non-numeric input.
            var state = entityStatus.Substring(CanWritePlace, 1);
            return (FilterPower)Convert.ToInt32(state);
        }

        /// <summary>
        /// 判断是否可以传
        /// </summary>
        /// <param name="serverEntityInfo">要判断的实体</param>
        /// <param name="isEnforceReport">是否强制上报</param>
        /// <returns>true表示可以传</returns>
        public static bool JudgeCanTransfer(ServerEntityInfo serverEntityInfo, bool isEnforceReport)
        {
            // Decodes the status string once per position, then defers to the overload that
            // applies the rules.
            return JudgeCanTransfer(GetEntityAuthorityStatus(serverEntityInfo.EntityStatus), GetEntityLoadStatus(serverEntityInfo.EntityStatus), isEnforceReport);
        }

        /// <summary>
        /// 判断是否可以下载
        /// </summary>
        /// <param name="serverEntityInfo">要下载的实体</param>
        /// <returns>true表示可以传</returns>
        public static bool JudgeCanDownLoad(ServerEntityInfo serverEntityInfo)
        {
            // Only the Read permission allows download; New and every other value return false.
            return GetEntityAuthorityStatus(serverEntityInfo.EntityStatus)
                == FilterPower.Read;
        }


        /// <summary>
        /// 判断是否可以传
        /// </summary>
        /// <param name="canWrite">对应实体的写权限</param>
        /// <param name="dataState">上报状态</param>
        /// <param name="isEnforceReport">是否强制上报</param>
        /// <returns>true表示可以传</returns>
        public static bool JudgeCanTransfer(FilterPower canWrite, RolDataState dataState, bool isEnforceReport)
        {
            // Checked first, so a newly created entity is sent even when its state is OutBound or
            // Confirm and without forcing.
            if (canWrite == FilterPower.New)
            {
                return true;
            }

            // The zero value of FilterPower blocks transfer, and isEnforceReport cannot override
            // it because it is tested afterwards.
            if (canWrite == default(FilterPower))
            {
                return false;
            }

            // Forced reporting skips the state check below.
            if (isEnforceReport)
            {
                return true;
            }

            // Without forcing, entities already in OutBound or Confirm state are not resent; any
            // other state passes.
            return dataState != RolDataState.OutBound && dataState != RolDataState.Confirm;
        }

        /// <summary>
        /// 获取不可操作的实体状态
        /// </summary>
        /// <returns>不可操作的实体状态</returns>
        public static string GetDefaultReadStatus()
        {
            // Uses the same layout as GetEntityStatus, permission digit then state digit, fixed to
            // Read and Init.
            return string.Format("{0}{1}", (int)FilterPower.Read, (int)RolDataState.Init);
        }


        /// <summary>
        /// 取出新创建的数据
        /// </summary>
        /// <param name="serverEntityInfos">要取出的实体信息</param>
        /// <returns>新创建的数据</returns>
        public static List<ServerEntityInfo> GetNewEntitys(List<ServerEntityInfo> serverEntityInfos)
        {
            // Null and empty input both return null, while non-empty input with no new entities
            // returns an empty list.
            if (serverEntityInfos == null || serverEntityInfos.Count == 0)
            {
                return null;
            }

            List<ServerEntityInfo> newEntitys = new List<ServerEntityInfo>(serverEntityInfos.Count);
            foreach (var serverEntityInfo in serverEntityInfos)
            {
                // Each entity's status is decoded here, so one malformed EntityStatus throws and
                // aborts the whole scan.
                if (GetEntityAuthorityStatus(serverEntityInfo.EntityStatus) == FilterPower.New)
                {
                    newEntitys.Add(serverEntityInfo);
                }
            }
            return newEntitys;
        }

    }
}
