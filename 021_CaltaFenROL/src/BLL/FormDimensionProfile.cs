/*
 * Remembers, for each user, the dimension selections last used on a data-entry form, keyed by
 * task, period, entity key and form ID. FormDimensionProfileDefine is one such record.
 * FormDimensionProfileManager keeps all of a user's records as one serialized list in the
 * "DataInput_FormDimension" profile section through ProfileServices. Each operation reads the
 * whole list, changes it in memory and writes it back, so a save or delete replaces the stored
 * list as a whole.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 当前采集系统维度信息
    /// </summary>
    [Serializable]
    public class FormDimensionProfileDefine
    {
        /// <summary>
        /// 任务标识
        /// </summary>
        public int TaskId { get; set; }
        /// <summary>
        /// 时期标识
        /// </summary>
        public string Period { get; set; }
        /// <summary>
        /// 实体标识
        /// </summary>
        public string EntityKey { get; set; }
        /// <summary>
        /// 表单标识
        /// </summary>
        public int FormId { get; set; }
        /// <summary>
        /// 维度名称和码字典
        /// </summary>
        public Dictionary<string, string> DimensionKeyValueDic { get; set; }

        public FormDimensionProfileDefine()
        {
        }

        public FormDimensionProfileDefine( int taskId, string period, string entityKey, int formId, Dictionary<string, string> dimensionKeyValueDic )
        {
            TaskId = taskId;
            Period = period;
            EntityKey = entityKey;
            FormId = formId;
            DimensionKeyValueDic = dimensionKeyValueDic;
        }
    }

    /// <summary>
    /// 用户上次关闭采集系统时维度
    /// </summary>
    public class FormDimensionProfileManager
    {
        /// <summary>
        /// All records share this single section, so the per-user list is the unit that is read and
        /// written.
        /// </summary>
        private const string DefaultProfileSection = "DataInput_FormDimension";
        /// <summary>
        /// Each manager creates its own ProfileServices instance.
        /// </summary>
        private readonly IProfileServices _profileServices = new ProfileServices();


        /// <summary>
        /// 保存采集系统关闭时的信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="entityKey"></param>
        /// <param name="formId"></param>
        /// <param name="dimensionKeyValueDic"></param>
        public void SaveProfile( int userId, int taskId, string period, string entityKey, int formId, Dictionary<string, string> dimensionKeyValueDic )
        {
            // Starts empty, so a user with no stored profile ends up with a one-record list.
            var dimensionProfiles = new List<FormDimensionProfileDefine>();

            var profileDef = new ProfileDef<List<FormDimensionProfileDefine>>
                             {
                                 UserID = userId,
                                 Section = DefaultProfileSection,
                                 IsSerialize = true
                             };
            var dimensionProfile = _profileServices.QueryProfile<List<FormDimensionProfileDefine>>( profileDef );

            if ( dimensionProfile != null )
            {
                dimensionProfiles = dimensionProfile.Contents;
                foreach ( var dp in dimensionProfiles )
                {
                    // Matching uses all four key parts; the dimension values themselves are not
                    // compared.
                    if ( dp.TaskId == taskId && dp.Period == period && dp.EntityKey == entityKey && dp.FormId == formId )
                    {
                        // Only the first match is removed, and the loop breaks at once because
                        // continuing a foreach after removing from its list would throw.
                        dimensionProfiles.Remove( dp );
                        break;
                    }
                }
            }

            var currentDimension = new FormDimensionProfileDefine( taskId, period, entityKey, formId, dimensionKeyValueDic );
            // The new record is appended, so the most recently saved entry sits at the end of the
            // list.
            dimensionProfiles.Add( currentDimension );

            // A fresh ProfileDef carries the full list, so the save rewrites every record, not
            // just the changed one.
            profileDef = new ProfileDef<List<FormDimensionProfileDefine>>
                         {
                             UserID = userId,
                             Section = DefaultProfileSection,
                             IsSerialize = true,
                             Contents = dimensionProfiles
                         };
            _profileServices.SaveProfile( profileDef );
        }

        /// <summary>
        /// 查询个性化信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="entityKey"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public Dictionary<string, string> QueryProfile( int userId, int taskId, string period, string entityKey, int formId )
        {
            var profileDef = new ProfileDef<List<FormDimensionProfileDefine>>
                             {
                                 UserID = userId,
                                 Section = DefaultProfileSection,
                                 IsSerialize = true,
                             };
            var dimensionProfile = _profileServices.QueryProfile<List<FormDimensionProfileDefine>>( profileDef );

            if ( dimensionProfile != null )
            {
                // Returns the first matching record's dictionary; with no match or no stored
                // profile the method returns null.
                foreach ( var dp in dimensionProfile.Contents )
                {
                    if ( dp.TaskId == taskId && dp.Period == period && dp.EntityKey == entityKey && dp.FormId == formId )
                    {
                        return dp.DimensionKeyValueDic;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the record with the given key; if no profile is stored, nothing happens.
        /// </summary>
        public void DeleteProfile( int userId, int taskId, string period, string entityKey, int formId )
        {
            var profileDef = new ProfileDef<List<FormDimensionProfileDefine>>
                             {
                                 UserID = userId,
                                 Section = DefaultProfileSection,
                                 IsSerialize = true,
                             };
            var dimensionProfile = _profileServices.QueryProfile<List<FormDimensionProfileDefine>>( profileDef );

            if ( dimensionProfile != null )
            {
                var dimensionProfiles = dimensionProfile.Contents;

                // As in SaveProfile, the break after Remove keeps the foreach from continuing over
                // a modified list.
                foreach ( var dp in dimensionProfiles )
                {
                    if ( dp.TaskId == taskId && dp.Period == period && dp.EntityKey == entityKey && dp.FormId == formId )
                    {
                        dimensionProfiles.Remove( dp );
                        break;
                    }
                }

                // A non-empty remainder is saved over the stored list; otherwise the whole profile
                // is deleted using the query's ProfileDef, which still names the user and section.
                if ( dimensionProfiles.Count > 0 )
                {
                    profileDef = new ProfileDef<List<FormDimensionProfileDefine>>
                                 {
                                     UserID = userId,
                                     Section = DefaultProfileSection,
                                     IsSerialize = true,
                                     Contents = dimensionProfiles
                                 };
                    _profileServices.SaveProfile( profileDef );
                }
                else
                {
                    _profileServices.DeleteProfile( profileDef );
                }
            }
        }
    }
}
