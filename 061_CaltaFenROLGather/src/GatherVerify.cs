/*
 * Checks whether any of the given entities already hold uploaded or in-editing data for a task and
 * period. The task's run option picks the check: one state per entity, or one state per form in
 * each entity. Both kinds of state are fetched from DataUploadManager, and the first match returns
 * at once.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.Gather
{
    public class GatherVerify
    {
        public enum UploadState
        {
            us_None, us_SomeEntityUpload, us_SomeFormUpload
        }

        /// <summary>
        /// Returns us_None when nothing matches, or when the task's run option is in neither case
        /// group. formIds is used only by the per-form check.
        /// </summary>
        public static UploadState CheckUpload(int taskId, string period, string areaCode
            , List<string> dwzdmList, List<int> formIds)
        {
            TaskDefine task = GatherParamsGetter.FormCtrl.QueryTaskDefine(taskId);
            switch (task.RunOptions)
            {
                case TaskRunOptions.EntityUnReadonly:
                case TaskRunOptions.EntityAndBiz:
                case TaskRunOptions.BizUnReadonly:
                    {
                        // Gets one state per entity in dwzdmList. The first ds_Uploaded or
                        // ds_Editing state returns us_SomeEntityUpload without looking at the
                        // rest.
                        List<RolDataState> dataStates = DataUploadManager.Instance.GetEntitiesState(taskId, period, areaCode, dwzdmList);
                        foreach (RolDataState dataState in dataStates)
                        {
                            if (dataState == RolDataState.ds_Uploaded || dataState == RolDataState.ds_Editing)
                            {
                                return UploadState.us_SomeEntityUpload;
                            }
                        }
                        break;
                    }
                case TaskRunOptions.FormUnReadonly:
                case TaskRunOptions.FormAndAdjust:
                case TaskRunOptions.SplitFormUnReadnoly:
                case TaskRunOptions.SplitFormAndDiff:
                case TaskRunOptions.SplitFormUnreadonlyForCtrl:
                case TaskRunOptions.SplitFormReadonlyForCtrl:
                    {
                        // Maps each entity code to its form states, keyed by form id. The first
                        // uploaded or editing form state in any entity returns us_SomeFormUpload.
                        Dictionary<string, Dictionary<int, RolDataState>> dataStates = DataUploadManager.Instance.GetEachFormStateInEntities(taskId, period, areaCode, dwzdmList, formIds);
                        foreach (Dictionary<int, RolDataState> formStates in dataStates.Values)
                        {
                            foreach (RolDataState state in formStates.Values)
                            {
                                if (state == RolDataState.ds_Uploaded || state == RolDataState.ds_Editing)
                                {
                                    return UploadState.us_SomeFormUpload;
                                }
                            }
                        }
                        break;
                    }
            }

            return UploadState.us_None;
        }
    }
}
