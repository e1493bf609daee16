/*
 * Implements the float-region setting service on the client by forwarding each operation to the
 * FormService SOAP proxy held in one field. Before the call, arguments are converted with
 * FRSettingConvert, or IList<int> ids are turned into int arrays. Replies come back through
 * FRSettingConvert, or through ViewTypeConvert for data regions. Every add, remove, update and
 * delete method reads the returned HasErr flag and rethrows ErrMessage as a plain Exception, so
 * service-side failures surface without a more specific exception type. Create and query methods
 * return the converted reply directly.
 */
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Client.Webservice.Convent;

namespace CaltaFen.ROL.Client.DefinitionWSImpl {
    public class FloatRegionSettingWSImpl : IFloatRegionSettingService {

        /// <summary>
        /// Bound to the url given at construction and shared by every call on this instance.
        /// </summary>
        Webservice.FormService.FloatRegionSettingWS _service;

        /// <summary>
        /// The url is assigned as given, with no fallback to the proxy's default endpoint, so the
        /// caller decides the endpoint.
        /// </summary>
        public FloatRegionSettingWSImpl(string url) {
            _service = new Webservice.FormService.FloatRegionSettingWS();
            _service.Url = url;
        }


        #region IFloatRegionSettingService 成员

        public void AddFloatRegionGroup(FloatRegionGroup floatRegionGroup) {
            // Wraps the single group in a one-element array and reuses the batch endpoint. A null
            // group is converted to null and sent as that array's only element.
            var result = _service.AddFloatRegionGroups(new Webservice.FormService.FloatRegionGroup[] { FRSettingConvert.ConvertToWSFloatRegionGroup(floatRegionGroup) });
            if (result.HasErr) {
                throw new Exception(result.ErrMessage);
            }
        }

        public void AddFloatRegionGroups(IList<FloatRegionGroup> floatRegionGroups) {
            // The converter reads Count first, so a null list throws before the service is called.
            var result = _service.AddFloatRegionGroups(FRSettingConvert.ConvertToWSFloatRegionGroups(floatRegionGroups));
            if (result.HasErr) {
                throw new Exception(result.ErrMessage);
            }
        }

        public void AddFloatRegionSetting(IList<FloatRegionSetting> settings) {
            var result = _service.AddFloatRegionSetting(FRSettingConvert.ConvertToWSFloatReigonSettings(settings));
            if (result.HasErr) {
                throw new Exception(result.ErrMessage);
            }
        }

        public void AddFloatReigonScheme(FloatRegionScheme floatRegionScheme) {
            var result = _service.AddFloatReigonScheme(FRSettingConvert.ConvertToWSFloatRegionScheme(floatRegionScheme));
            if (result.HasErr) {
                throw new Exception(result.ErrMessage);
            }
        }

        public void AddRegionToGroup(IList<int> regionId, int groupId) {
            // ToArray copies the ids in list order because the proxy takes an int array; a null
            // list throws ArgumentNullException before the remote call.
            var result = _service.AddRegionToGroup(regionId.ToArray<int>(), groupId);
            if (result.HasErr) {
                throw new Exception(result.ErrMessage);
            }
        }

        public FloatRegionGroup CreateFloatRegionGroup() {
            // The new group comes from the service rather than being built locally, then is
            // converted; a null reply becomes null.
            return FRSettingConvert.ConvertToDBFloatRegionGroup(_service.CreateFloatRegionGroup());
        }

        public FloatRegionScheme CreateFloatRegionScheme() {
            return FRSettingConvert.ConvertToDBFloatRegionScheme(_service.CreateFloatRegionScheme());
        }

        public void DeleteReionGroups(IList<int> groupIds) {
            var result = _service.DeleteReionGroups(groupIds.ToArray<int>());
            if (result.HasErr) {
                throw new Exception(result.ErrMessage);
            }
        }

        public FloatRegionGroup GetFloatRegionGroupByNameInTask(string title, int taskId) {
            // Returns null when the service replies with null, through the converter's null check.
            return FRSettingConvert.ConvertToDBFloatRegionGroup(_service.GetFloatRegionGroupByNameInTask(title, taskId));
        }

        public IList<FloatRegionGroup> GetFloatRegionGroupByTaskId(int taskId) {
            // The reply array is converted as it comes; the converter reads its Length, so it must
            // not be null.
            return FRSettingConvert.ConvertToDBFloatRegionGroups(_service.GetFloatRegionGroupByTaskId(taskId));
        }

        public FloatRegionScheme GetFloatRegionSchemeByNameInTask(string title, int taskId) {
            return FRSettingConvert.ConvertToDBFloatRegionScheme(_service.GetFloatRegionSchemeByNameInTask(title, taskId));
        }

        public IList<FloatRegionScheme> GetFloatRegionSchemeByTask(int taskId) {
            return FRSettingConvert.ConvertToDBFloatRegionSchemes(_service.GetFloatRegionSchemeByTask(taskId));
        }

        public IList<FloatRegionSetting> GetFloatRegionSettingBySchemeId(int schemeId) {
            // Settings for one scheme, converted one for one in the service's order.
            return FRSettingConvert.ConvertToDBFloatRegionSettings(_service.GetFloatRegionSettingBySchemeId(schemeId));
        }

        public IList<DataRegionDefine> GetRegionInGroup(int groupId) {
            // Data regions go through ViewTypeConvert rather than FRSettingConvert, because the
            // reply holds region definitions, not group or scheme objects.
            return ViewTypeConvert.ToDBDataRegions(_service.GetRegionInGroup(groupId));
        }

        public IList<DataRegionDefine> GetRegionNotInAnyGroupByTask(int taskId) {
            return ViewTypeConvert.ToDBDataRegions(_service.GetRegionNotInAnyGroupByTask(taskId));
        }

        public void RemoveFloatRegionScheme(int schemeId) {
            var result = _service.RemoveFloatRegionScheme(schemeId);
            if (result.HasErr) {
                throw new Exception(result.ErrMessage);
            }
        }

        public void RemoveFloatRegionSettings(IList<FloatRegionSetting> settings) {
            // Removal sends whole setting objects rather than ids, converted exactly as for add
            // and update.
            var result = _service.RemoveFloatRegionSettings(FRSettingConvert.ConvertToWSFloatReigonSettings(settings));
            if (result.HasErr) {
                throw new Exception(result.ErrMessage);
            }
        }

        public void RemoveRegionFromGroup(IList<int> regionId, int groupId) {
            // Same array conversion as AddRegionToGroup; all listed regions go to the service in
            // one call for the single groupId.
            var result = _service.RemoveRegionFromGroup(regionId.ToArray<int>(), groupId);
            if (result.HasErr) {
                throw new Exception(result.ErrMessage);
            }
        }

        public void UpdateFloatRegionSetting(IList<FloatRegionSetting> settings) {
            var result = _service.UpdateFloatRegionSetting(FRSettingConvert.ConvertToWSFloatReigonSettings(settings));
            if (result.HasErr) {
                throw new Exception(result.ErrMessage);
            }
        }

        public void RemoveAllRegionInGroup(IList<int> groupIds) {
            // All group ids go in one remote call, so a failure is reported once for the whole
            // batch through HasErr.
            var result = _service.RemoveAllRegionInGroup(groupIds.ToArray<int>());
            if (result.HasErr) {
                throw new Exception(result.ErrMessage);
            }
        }

        public FloatRegionGroup GetFloatRegionGroupByRegionId(int regionId) {
            throw new NotImplementedException();
        }

        #endregion
    }
}
