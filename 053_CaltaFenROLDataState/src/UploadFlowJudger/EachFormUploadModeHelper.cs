/*
 * Reduces the states of a task's forms to one entity state, using the same rules in three
 * overloads that differ in how the states arrive and which form list sets the total. The total
 * comes from DataUploadManageUtil.GetAllFormIds, and every form without an Uploaded, Confirmed or
 * Rejected state counts as original. The checks run in a fixed order: any original form gives
 * Original, then all Confirmed, then all Rejected, then all Uploaded or Confirmed, and otherwise
 * PartialRejected.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState.DataUploadManageImpl;

namespace CaltaFen.ROL.DataState.UploadFlowJudger
{
    /// <summary>
    /// 每张表上下级关系判断
    /// </summary>
    class EachFormUploadModeHelper
    {
        #region 公共方法

        /// <summary>
        /// 通过所有报表状态来计算单位状态（超级状态）
        /// </summary>
        /// <param name="formSatates">报表状态</param>
        /// <param name="taskid">任务ID</param>
        /// <returns>计算生成的单位超级状态</returns>
        internal static RolDataState CalculateEntityState(IEnumerable<RolDataState> formSatates, int taskid)
        {
            int dataOriginal = 0;
            int dataUpload = 0;
            int dataConfirm = 0;
            int dataReject = 0;

            // The total is every form of the task, and each state passed in is counted whatever
            // form it belongs to.
            int tableCount = DataUploadManageUtil.GetAllFormIds(taskid).Count;
            foreach (RolDataState each in formSatates)
            {
                switch (each)
                {
                    case RolDataState.Uploaded:
                        dataUpload++;
                        break;
                    case RolDataState.Confirmed:
                        dataConfirm++;
                        break;
                    case RolDataState.Rejected:
                        dataReject++;
                        break;
                    // Any other state, including Original, is not counted here and so ends up in
                    // the original count by subtraction.
                    default:
                        break;
                }
            }

            // Example with five forms: three Confirmed and two Uploaded leave 0 original, fail the
            // all-Confirmed and all-Rejected checks, and give Uploaded. Four Confirmed and one
            // Rejected give PartialRejected. Only four states for five forms leave 1 original and
            // give Original.
            dataOriginal = tableCount - dataUpload - dataConfirm - dataReject;
            if (dataOriginal > 0)
            {
                return RolDataState.Original;
            }
            // Checked before the Uploaded rule because an all-Confirmed set also satisfies
            // dataUpload + dataConfirm == tableCount.
            if (dataConfirm == tableCount)
            {
                return RolDataState.Confirmed;
            }
            if (dataReject == tableCount)
            {
                return RolDataState.Rejected;
            }
            if (dataUpload + dataConfirm == tableCount)
            {
                return RolDataState.Uploaded;
            }
            // Reached when every form has a counted state but Rejected is mixed with Uploaded or
            // Confirmed.
            return RolDataState.PartialRejected;
        }

        /// <summary>
        /// 通过所有报表状态来计算单位状态（超级状态）
        /// </summary>
        /// <param name="formSatateDic">报表状态字典</param>
        /// <param name="taskid">任务ID</param>
        /// <returns>计算生成的单位超级状态</returns>
        internal static RolDataState CalculateEntityState(Dictionary<int, RolDataState> formSatateDic, int taskid)
        {
            int dataOriginal = 0;
            int dataUpload = 0;
            int dataConfirm = 0;
            int dataReject = 0;

            int tableCount = DataUploadManageUtil.GetAllFormIds(taskid).Count;
            // Same counting as the overload above, taking states from the dictionary values; the
            // form IDs in the keys are not consulted.
            foreach (KeyValuePair<int, RolDataState> each in formSatateDic)
            {
                switch (each.Value)
                {
                    case RolDataState.Uploaded:
                        dataUpload++;
                        break;
                    case RolDataState.Confirmed:
                        dataConfirm++;
                        break;
                    case RolDataState.Rejected:
                        dataReject++;
                        break;
                    default:
                        break;
                }
            }

            dataOriginal = tableCount - dataUpload - dataConfirm - dataReject;
            if (dataOriginal > 0)
            {
                return RolDataState.Original;
            }
            if (dataConfirm == tableCount)
            {
                return RolDataState.Confirmed;
            }
            if (dataReject == tableCount)
            {
                return RolDataState.Rejected;
            }
            if (dataUpload + dataConfirm == tableCount)
            {
                return RolDataState.Uploaded;
            }
            return RolDataState.PartialRejected;
        }

        /// <summary>
        /// 传入单位主代码、任务ID,时间，计算单位对应的表的状态
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="entityKey">单位主代码</param>
        /// <param name="period">时间</param>
        /// <param name="dataArea">数据区域</param>
        /// <param name="formSatates">（表Id、状态）字典</param>
        /// <returns>单位状态</returns>
        internal static RolDataState CalculateEntityState(int taskid, string entityKey, string period, string dataArea, IDictionary<int, RolDataState> formSatates)
        {
            // An empty dictionary returns Original at once, before the form list is fetched.
            if (formSatates.Count == 0)
            {
                return RolDataState.Original;
            }
            int dataOriginal = 0;   //原始状态的表的个数
            int dataUploaded = 0;   //已经上报状态的表的个数
            int dataConfirmed = 0;  //已经审核通过状态的表的个数
            int dataRejected = 0;   //已退回状态的表的个数

            // Here the total is the form list for this entity, period and data area rather than
            // every form of the task.
            List<int> formIds = DataUploadManageUtil.GetAllFormIds(taskid, entityKey, period, dataArea);
            int tableCount = formIds.Count;//所有报表的个数
            foreach (int formid in formSatates.Keys)
            {
                //先判断formid是否属于所需统计的报表的id列表
                if (formIds.Contains(formid))
                {
                    RolDataState tmpState = formSatates[formid];
                    switch (tmpState)
                    {
                        case RolDataState.Uploaded:
                            dataUploaded++;
                            break;
                        case RolDataState.Confirmed:
                            dataConfirmed++;
                            break;
                        case RolDataState.Rejected:
                            dataRejected++;
                            break;
                        default:
                            break;
                    }
                }
            }

            dataOriginal = tableCount - dataUploaded - dataConfirmed - dataRejected;
            if (dataOriginal > 0)
            {
                return RolDataState.Original;
            }
            if (dataConfirmed == tableCount)
            {
                return RolDataState.Confirmed;
            }
            if (dataRejected == tableCount)
            {
                return RolDataState.Rejected;
            }
            // All forms are Uploaded or Confirmed, with at least one Uploaded, since the
            // all-Confirmed case has already returned.
            if (dataUploaded + dataConfirmed == tableCount)
            {
                return RolDataState.Uploaded;
            }
            return RolDataState.PartialRejected;
        }
        #endregion //公共方法
    }
}
