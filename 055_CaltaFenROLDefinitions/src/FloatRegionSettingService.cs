/*
 * Exposes floating-region groups, schemes, settings and region-to-group links as one service and
 * forwards each call to the matching DAO. All four DAOs are built with ParamType.Runtime, so this
 * service reads and writes the runtime tables, not the DES_ ones. List operations loop and make
 * one DAO call per item. Deleting groups removes the dependent rows before the group rows.
 */
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Definitions
{
    using System.Collections.Generic;
    using CaltaFen.ROL.Definitions;

    public class FloatRegionSettingService : IFloatRegionSettingService
    {
        private IFloatRegionGroupDAO _groupDao;
        private IFloatRegionSettingDAO _settingDao;
        private IFloatRegionSchemeDAO _schemeDao;
        private IRegionGroupLinkDAO _rgLinkDao;

        /// <summary>
        /// Constructing the group and scheme DAOs also creates their ID sequences when they are
        /// missing, so creating a service instance can change the database.
        /// </summary>
        public FloatRegionSettingService()
        {
            _groupDao = new FloatRegionGroupDAO(ParamType.Runtime);
            _rgLinkDao = new RegionGroupLinkDAO(ParamType.Runtime);
            _schemeDao = new FloatRegionSchemeDAO(ParamType.Runtime);
            _settingDao = new FloatRegionSettingDAO(ParamType.Runtime);
        }

        /// <summary>
        /// Any group with an ID below 1 gets a sequence ID, which the DAO writes back into the
        /// caller's object.
        /// </summary>
        public void AddFloatRegionGroup(FloatRegionGroup floatRegionGroup)
        {
            _groupDao.InsertFloatRegionGroup(floatRegionGroup);

        }

        public void AddFloatRegionGroups(IList<FloatRegionGroup> floatRegionGroups)
        {
            foreach (FloatRegionGroup floatRegionGroup in floatRegionGroups)
            {
                AddFloatRegionGroup(floatRegionGroup);
            }
        }

        /// <summary>
        /// Each setting is inserted with its own Id and SchemeId; none are generated.
        /// </summary>
        public void AddFloatRegionSetting(IList<FloatRegionSetting> settings)
        {
            foreach (FloatRegionSetting floatRegionSetting in settings)
            {
                _settingDao.InsertFloatRegionSetting(floatRegionSetting);
            }

        }

        public void AddFloatReigonScheme(FloatRegionScheme floatRegionScheme)
        {
            _schemeDao.InsertFloatReigonScheme(floatRegionScheme);

        }

        /// <summary>
        /// Links each listed region ID to the same group, one link-DAO call per region.
        /// </summary>
        public void AddRegionToGroup(IList<int> regionId, int groupId)
        {
            foreach (int regionIdItem in regionId)
            {
                _rgLinkDao.AddRegionToGroup(regionIdItem, groupId);
            }

        }

        public FloatRegionGroup CreateFloatRegionGroup()
        {
            return _groupDao.CreateFloatRegionGroup();
        }

        public FloatRegionScheme CreateFloatRegionScheme()
        {
            return _schemeDao.CreateFloatRegionScheme();
        }

        /// <summary>
        /// The order matters: the group settings for these IDs go first, then all region links of
        /// the groups, then the group rows. This way no settings or links are left keyed to a group
        /// ID that no longer exists.
        /// </summary>
        public void DeleteReionGroups(IList<int> groupIds)
        {
            _settingDao.RemoveFloatRegionSettingsByGroup(groupIds);
            _rgLinkDao.RemoveAllRegionInGroup(groupIds);
            foreach (int id in groupIds)
            {
                _groupDao.DeleteReionGroup(id);
            }

        }

        public FloatRegionGroup GetFloatRegionGroupByNameInTask(string title, int taskId)
        {
            return _groupDao.GetFloatRegionGroupByNameInTask(title, taskId);
        }

        public IList<FloatRegionGroup> GetFloatRegionGroupByTaskId(int taskId)
        {
            return _groupDao.GetFloatRegionGroupByTaskId(taskId);
        }

        public FloatRegionScheme GetFloatRegionSchemeByNameInTask(string title, int taskId)
        {
            return _schemeDao.GetFloatRegionSchemeByNameInTask(title, taskId);            
        }

        public IList<FloatRegionScheme> GetFloatRegionSchemeByTask(int taskId)
        {
            return _schemeDao.GetFloatRegionSchemeByTask(taskId);
        }

        public IList<FloatRegionSetting> GetFloatRegionSettingBySchemeId(int schemeId)
        {
            return _settingDao.GetFloatRegionSettingBySchemeId(schemeId);
        }

        public IList<DataRegionDefine> GetRegionInGroup(int groupId)
        {
            return _rgLinkDao.GetRegionInGroup(groupId);
        }

        public IList<DataRegionDefine> GetRegionNotInAnyGroupByTask(int taskId)
        {
            return _rgLinkDao.GetRegionNotInAnyGroupByTask(taskId);
        }

        public void RemoveFloatRegionScheme(int schemeId)
        {
            _schemeDao.RemoveFloatRegionScheme(schemeId);

        }

        public void RemoveFloatRegionSettings(IList<FloatRegionSetting> settings)
        {
            _settingDao.RemoveFloatRegionSettings(settings);

        }

        /// <summary>
        /// Unlinks each listed region from the one group, one link-DAO call per region.
        /// </summary>
        public void RemoveRegionFromGroup(IList<int> regionId, int groupId)
        {
            foreach (int regionIdItem in regionId)
            {
                _rgLinkDao.RemoveRegionFromGroup(regionIdItem, groupId);
            }

        }

        public void RemoveAllRegionInGroup(IList<int> groupIds)
        {
            _rgLinkDao.RemoveAllRegionInGroup(groupIds);
        }

        public void UpdateFloatRegionSetting(IList<FloatRegionSetting> settings)
        {
            _settingDao.UpdateFloatRegionSetting(settings);

        }

        public FloatRegionGroup GetFloatRegionGroupByRegionId(int regionId)
        {
            return _rgLinkDao.GetFloatRegionGroupByRegionId(regionId);
        }
    }
}
