/*
 * Maps float-region groups, settings and schemes between the client definition types and the
 * FormService proxy types by copying each value field by field. Groups and settings map in both
 * directions; schemes map to the proxy type singly and come back singly or as a list. Each
 * single-object converter returns null for null input. The collection converters call them per
 * element, so a null element becomes a null entry in the result rather than being skipped. The
 * collection converters read Count or Length first, so they need a non-null collection.
 * FloatRegionSettingWSImpl uses these to build request arguments and to turn service replies back
 * into client objects.
 */
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;

namespace CaltaFen.ROL.Client.DefinitionWSImpl {
    /// <summary>
    /// Has no access modifier, so it is internal to this assembly; every member is static and the
    /// class keeps no state.
    /// </summary>
    class FRSettingConvert {
        /// <summary>
        /// Copies exactly three values, ID, Title and TasId, into a fresh proxy object.
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormService.FloatRegionGroup ConvertToWSFloatRegionGroup(FloatRegionGroup group) {
            if (group == null) {
                return null;
            }

            var wGroup = new Webservice.FormService.FloatRegionGroup();
            wGroup.ID = group.ID;
            wGroup.Title = group.Title;
            wGroup.TasId = group.TasId;
            return wGroup;
        }

        /// <summary>
        /// Mirror of ConvertToWSFloatRegionGroup, so a group converted out and back keeps the same
        /// ID, Title and TasId.
        /// </summary>
        public static FloatRegionGroup ConvertToDBFloatRegionGroup(Webservice.FormService.FloatRegionGroup wsGroup) {
            if (wsGroup == null) {
                return null;
            }

            var dbGroup = new FloatRegionGroup();
            dbGroup.ID = wsGroup.ID;
            dbGroup.Title = wsGroup.Title;
            dbGroup.TasId = wsGroup.TasId;
            return dbGroup;
        }

        public static CaltaFen.ROL.Client.Webservice.FormService.FloatRegionGroup[] ConvertToWSFloatRegionGroups(IList<FloatRegionGroup> groups) {
            // The array gets groups.Count slots, filled in index order. For example, three groups
            // with a null second entry give a three-slot array with null at index 1.
            var arrGroup = new Webservice.FormService.FloatRegionGroup[groups.Count];
            for (int i = 0; i < groups.Count; i++) {
                arrGroup[i] = ConvertToWSFloatRegionGroup(groups[i]);
            }

            return arrGroup;
        }

        /// <summary>
        /// Appends in array order to a new List; a null wsGroups throws when Length is read.
        /// </summary>
        public static IList<FloatRegionGroup> ConvertToDBFloatRegionGroups(Webservice.FormService.FloatRegionGroup[] wsGroups) {
            IList<FloatRegionGroup> groups = new List<FloatRegionGroup>();
            for (int i = 0; i < wsGroups.Length; i++) {
                groups.Add(ConvertToDBFloatRegionGroup(wsGroups[i]));
            }

            return groups;
        }

        /// <summary>
        /// Copies Id, SchemeId, the gather and filter values and both flags as they stand, with no
        /// checks, so whatever the caller set is what the service receives.
        /// </summary>
        public static Webservice.FormService.FloatRegionSetting ConvertToWSFloatReigonSetting(FloatRegionSetting setting) {
            if (setting == null) {
                return null;
            }

            var wSetting = new Webservice.FormService.FloatRegionSetting();
            wSetting.Id = setting.Id;
            wSetting.SchemeId = setting.SchemeId;
            wSetting.GatherFields = setting.GatherFields;
            wSetting.GatherSetting = setting.GatherSetting;
            wSetting.FilterCondition = setting.FilterCondition;
            wSetting.IsOnlyDisplayGatherNumber = setting.IsOnlyDisplayGatherNumber;
            wSetting.IsGroupSetting = setting.IsGroupSetting;
            return wSetting;
        }

        /// <summary>
        /// Mirror of ConvertToWSFloatReigonSetting over the same seven values.
        /// </summary>
        public static FloatRegionSetting ConvertToDBFloatRegionSetting(Webservice.FormService.FloatRegionSetting wSetting) {
            if (wSetting == null) {
                return null;
            }

            var setting = new FloatRegionSetting();
            setting.Id = wSetting.Id;
            setting.SchemeId = wSetting.SchemeId;
            setting.GatherFields = wSetting.GatherFields;
            setting.GatherSetting = wSetting.GatherSetting;
            setting.FilterCondition = wSetting.FilterCondition;
            setting.IsOnlyDisplayGatherNumber = wSetting.IsOnlyDisplayGatherNumber;
            setting.IsGroupSetting = wSetting.IsGroupSetting;
            return setting;
        }

        public static Webservice.FormService.FloatRegionSetting[] ConvertToWSFloatReigonSettings(IList<FloatRegionSetting> settings) {
            // Sized from settings.Count and filled by index, so positions and nulls carry over one
            // for one.
            Webservice.FormService.FloatRegionSetting[] wSettings = new Webservice.FormService.FloatRegionSetting[settings.Count];
            for (int i = 0; i < settings.Count; i++) {
                wSettings[i] = ConvertToWSFloatReigonSetting(settings[i]);
            }

            return wSettings;
        }

        public static IList<FloatRegionSetting> ConvertToDBFloatRegionSettings(Webservice.FormService.FloatRegionSetting[] wSettings) {
            IList<FloatRegionSetting> settings = new List<FloatRegionSetting>();
            // Iterates with foreach instead of an index, but the outcome matches the other list
            // converters: one entry per element, in order, nulls kept.
            foreach (Webservice.FormService.FloatRegionSetting setting in wSettings) {
                settings.Add(ConvertToDBFloatRegionSetting(setting));
            }

            return settings;
        }

        /// <summary>
        /// Same three-value copy as the group converter, applied to schemes.
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormService.FloatRegionScheme ConvertToWSFloatRegionScheme(FloatRegionScheme floatRegionScheme) {
            if (floatRegionScheme == null) {
                return null;
            }

            var wsScheme = new Webservice.FormService.FloatRegionScheme();
            wsScheme.ID = floatRegionScheme.ID;
            wsScheme.Title = floatRegionScheme.Title;
            wsScheme.TasId = floatRegionScheme.TasId;
            return wsScheme;
        }

        /// <summary>
        /// Returns null for a null reply so single-scheme lookups can report "not found" as null.
        /// </summary>
        public static FloatRegionScheme ConvertToDBFloatRegionScheme(Webservice.FormService.FloatRegionScheme wScheme) {
            if (wScheme == null) {
                return null;
            }

            var scheme = new FloatRegionScheme();
            scheme.ID = wScheme.ID;
            scheme.Title = wScheme.Title;
            scheme.TasId = wScheme.TasId;
            return scheme;
        }

        /// <summary>
        /// One converted scheme per array element in order; a null array throws on Length.
        /// </summary>
        public static IList<FloatRegionScheme> ConvertToDBFloatRegionSchemes(Webservice.FormService.FloatRegionScheme[] wSchemes) {
            IList<FloatRegionScheme> schemes = new List<FloatRegionScheme>();
            for (int i = 0; i < wSchemes.Length; i++) {
                schemes.Add(ConvertToDBFloatRegionScheme(wSchemes[i]));
            }

            return schemes;
        }
    }
}
