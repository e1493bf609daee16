/*
 * Puts subject link information on top of SubjectInfoDao and the runtime view and data-definition
 * controllers. Each database call uses the Dao from the current application context. Plain add,
 * update, delete and query calls pass straight through to the DAO. The form-level methods load
 * every SYS_SUBJECTINFO row, turn each data link into a field ID by parsing the link's
 * LinkExpression as an integer, and keep only the fields that belong to the form. The overload
 * with out parameters also keeps its results in static per-form caches.
 */
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    using System.Collections.Generic;
    using System.Linq;

    using CaltaFen.ROL.Definitions;
    using CaltaFen.Nep;

    /// <summary>
    /// 主题独立信息管理
    /// </summary>
    public class SubjectInfoManager : ISubjectInfoManager
    {
        private readonly SubjectInfoDao _subjectInfoDao;
        /// <summary>
        /// Both controllers are fetched from their factories once for each manager instance, when
        /// the field initializers run, and are reused by every call.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        public SubjectInfoManager()
        {
            this._subjectInfoDao = new SubjectInfoDao();
        }

        /// <summary>
        /// The context is looked up on each access, so every DAO call uses whatever context is
        /// current at the time of that call.
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// 添加主题独立信息
        /// </summary>
        /// <param name="subjectInfoDefine">实体主题独立信息</param>
        /// <returns>true-添加成功   false-添加失败</returns>
        public bool AddSubjectInfo(SubjectInfoDefine subjectInfoDefine)
        {
            return this._subjectInfoDao.InsertSubjectInfo(this.Context.Dao, subjectInfoDefine);
        }

        /// <summary>
        /// 更新主题独立信息
        /// </summary>
        /// <param name="subjectInfoDefine">实体主题独立信息</param>
        /// <returns>true-更新成功   false-更新失败</returns>
        public bool UpdateSubjectInfo(SubjectInfoDefine subjectInfoDefine)
        {
            return this._subjectInfoDao.UpdateSubjectInfo(this.Context.Dao, subjectInfoDefine);
        }
        /// <summary>
        /// 更新主题独立信息
        /// </summary>
        /// <param name="dataLinkId">数据链接ID</param>
        /// <param name="linkFields">关联字段</param>
        /// <returns>true-更新成功   false-更新失败</returns>
        public bool UpdateSubjectInfo(int dataLinkId, string linkFields)
        {
            return this._subjectInfoDao.UpdateSubjectInfo(this.Context.Dao, dataLinkId, linkFields);
        }

        /// <summary>
        /// 删除主题独立信息
        /// </summary>
        /// <param name="subjectInfoDefine">实体主题独立信息</param>
        /// <returns>true-删除成功   false-删除失败</returns>
        public bool DeleteSubjectInfo(SubjectInfoDefine subjectInfoDefine)
        {
            return this._subjectInfoDao.DeleteSubjectInfo(this.Context.Dao, subjectInfoDefine);
        }

        /// <summary>
        /// 删除主题独立信息
        /// </summary>
        /// <param name="dataLinkId">数据链接ID</param>
        /// <returns>true-删除成功   false-删除失败</returns>
        public bool DeleteSubjectInfo(int dataLinkId)
        {
            return this._subjectInfoDao.DeleteSubjectInfo(this.Context.Dao, dataLinkId);
        }

        /// <summary>
        /// 获取所有主题独立信息
        /// </summary>
        /// <returns>实体主题独立信息集合</returns>
        public IList<SubjectInfoDefine> GetAllSubjectInfo()
        {
            return this._subjectInfoDao.GetAllSubjectInfo(this.Context.Dao);
        }

        /// <summary>
        /// 获取表单中的所有主题独立信息
        /// </summary>
        /// <param name="formId">表单ID</param>
        public IList<SubjectInfoDefine> GetSubjectInfosInForm(int formId)
        {
            // Builds the full list of fields reachable through the links in all of the form's data
            // regions, then keeps the subjects whose own data link resolves to one of those
            // fields.
            List<SubjectInfoDefine> result = new List<SubjectInfoDefine>();
            List<FieldDefine> linkFields = new List<FieldDefine>();

            IList<DataRegionDefine> dataRegions = this._runTimeViewController.GetAllRegionsInForm(formId);
            foreach (DataRegionDefine drd in dataRegions)
            {
                linkFields.AddRange(this._runTimeViewController.GetAllFieldsByLinksInRegion(drd.ID));
            }

            var subjects = this._subjectInfoDao.GetAllSubjectInfo(this.Context.Dao);
            foreach (SubjectInfoDefine sid in subjects)
            {
                // The data link's LinkExpression is expected to hold a field ID as text, for
                // example "12"; if it is not numeric, TryParse leaves fieldId at 0 and the subject
                // is skipped.
                var dataLink = this._runTimeViewController.QueryDataLinkDefine(sid.DataLinkId);
                int fieldId;
                int.TryParse(dataLink.LinkExpression, out fieldId);
                if (fieldId != 0)
                {
                    var field = this._dataDefineRuntimeController.QueryFieldDefine(fieldId);
                    // Contains compares with FieldDefine's own equality, so a match depends on how
                    // QueryFieldDefine's result compares with the region fields.
                    if (field != null && linkFields.Contains(field))
                    {
                        result.Add(sid);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取表单中以关联字段存在的字段
        /// </summary>
        public IList<LinkFieldsDefine> GetLinkFieldsInForm(int formId)
        {
            // Follows the same form-field filter as GetSubjectInfosInForm, then also turns each
            // subject's LinkFields string from data link IDs into field IDs.
            List<LinkFieldsDefine> result = new List<LinkFieldsDefine>();
            List<FieldDefine> linkFields = new List<FieldDefine>();

            IList<DataRegionDefine> dataRegions = this._runTimeViewController.GetAllRegionsInForm(formId);
            foreach (DataRegionDefine drd in dataRegions)
            {
                linkFields.AddRange(this._runTimeViewController.GetAllFieldsByLinksInRegion(drd.ID));
            }

            var subjects = this._subjectInfoDao.GetAllSubjectInfo(this.Context.Dao);
            foreach (SubjectInfoDefine sid in subjects)
            {
                // Subjects with no linked fields are skipped before any controller lookups.
                if (!string.IsNullOrEmpty(sid.LinkFields))
                {
                    var dataLink = this._runTimeViewController.QueryDataLinkDefine(sid.DataLinkId);
                    int fieldId;
                    int.TryParse(dataLink.LinkExpression, out fieldId);
                    if (fieldId != 0)
                    {
                        var field = this._dataDefineRuntimeController.QueryFieldDefine(fieldId);
                        if (field != null && linkFields.Contains(field))
                        {
                            string fields = string.Empty;
                            // Each segment is a data link ID. For example, LinkFields "7;9", where
                            // link 7 has LinkExpression "12" and link 9 has "15", produces
                            // "12;15". A segment whose link does not give a nonzero numeric field,
                            // or whose field is not found, is left out without notice.
                            var tempFields = sid.LinkFields.Split(';').ToList();
                            foreach (var tempField in tempFields)
                            {
                                var tempDataLink = this._runTimeViewController.QueryDataLinkDefine(int.Parse(tempField));
                                int tempFieldId;
                                int.TryParse(tempDataLink.LinkExpression, out tempFieldId);
                                if (tempFieldId != 0)
                                {
                                    var tempFieldInfo = this._dataDefineRuntimeController.QueryFieldDefine(tempFieldId);
                                    if (tempFieldInfo != null)
                                    {
                                        fields += tempFieldInfo.ID + ";";
                                    }
                                }
                            }

                            LinkFieldsDefine lfDefine = new LinkFieldsDefine();
                            lfDefine.FieldId = fieldId;
                            // The trailing separator is removed, so an entry whose linked fields
                            // all failed to resolve still appears, with an empty LinkFields.
                            lfDefine.LinkFields = fields.TrimEnd(';');
                            result.Add(lfDefine);
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Per-form caches shared by all instances, filled once per form and never cleared, so
        /// later table changes are not seen for an already cached form. Access is guarded by
        /// _formCacheLock.
        /// </summary>
        private static readonly object _formCacheLock = new object();
        private static Dictionary<int, Dictionary<int, string>> _formSubjectLinkFields;
        /// <summary>
        /// Keyed by form ID and then by field ID. Both outer maps are created together and entries
        /// for a form are added together, so a form present in one map is always present in the
        /// other.
        /// </summary>
        private static Dictionary<int, Dictionary<int, DataLinkDefine>> _formSubjectDataLink;

        /// <summary>
        /// 获取表单中以关联字段存在的字段
        /// </summary>
        public void GetLinkFieldsInForm(int formId, out Dictionary<int, string> subjectLinkFields, out Dictionary<int, DataLinkDefine> subjectDataLink, Dictionary<int, DataLinkDefine> fieldToDataLink)
        {
            // Fresh dictionaries are assigned first so the out parameters always have values, even
            // when they are later replaced by cached ones.
            subjectLinkFields = new Dictionary<int, string>();
            subjectDataLink = new Dictionary<int, DataLinkDefine>();
            lock (_formCacheLock)
            {
                if (_formSubjectLinkFields == null)
                {
                    _formSubjectLinkFields = new Dictionary<int, Dictionary<int, string>>();
                    _formSubjectDataLink = new Dictionary<int, Dictionary<int, DataLinkDefine>>();
                }

                // formId is used only as the cache key: the contents come from fieldToDataLink, so
                // a second call for the same form gets the first call's result even if it passes a
                // different fieldToDataLink.
                if (_formSubjectLinkFields.ContainsKey(formId))
                {
                    // The cached dictionary objects themselves are handed out, so any change a
                    // caller makes to them also changes what later calls for this form receive.
                    subjectLinkFields = _formSubjectLinkFields[formId];
                    subjectDataLink = _formSubjectDataLink[formId];
                    return;
                }
            }
            // The build runs outside the lock, so slow lookups do not block other forms; two calls
            // for the same uncached form can both build, and only the first result is stored.
            var subjects = this._subjectInfoDao.GetAllSubjectInfo(this.Context.Dao);
            foreach (SubjectInfoDefine sid in subjects)
            {
                if (!string.IsNullOrEmpty(sid.LinkFields))
                {
                    var dataLink = this._runTimeViewController.QueryDataLinkDefine(sid.DataLinkId);
                    int fieldId;
                    var isNum = int.TryParse(dataLink.LinkExpression, out fieldId);
                    // Unlike the int-only overload, this accepts any numeric LinkExpression,
                    // including 0, and filters by the caller's fieldToDataLink keys instead of
                    // querying field definitions.
                    if (isNum && fieldToDataLink.ContainsKey(fieldId))
                    {
                        string fields = string.Empty;
                        var tempFields = sid.LinkFields.Split(';').ToList();
                        foreach (var tempField in tempFields)
                        {
                            // int.Parse is used here, not TryParse, so a segment that is not a
                            // number throws FormatException out of this method, and nothing is
                            // cached for the form.
                            var tempDataLink = this._runTimeViewController.QueryDataLinkDefine(int.Parse(tempField));
                            int tempFieldId;
                            isNum = int.TryParse(tempDataLink.LinkExpression, out tempFieldId);
                            if (isNum)
                            {
                                var tempFieldInfo = this._dataDefineRuntimeController.QueryFieldDefine(tempFieldId);
                                if (tempFieldInfo != null)
                                {
                                    fields += tempFieldInfo.ID + ";";
                                }
                            }
                        }

                        // Here the trailing ';' is kept, e.g. "12;15;". Only the first subject
                        // resolving to a given fieldId is kept.
                        if (!subjectLinkFields.ContainsKey(fieldId))
                        {
                            subjectLinkFields.Add(fieldId, fields);
                            subjectDataLink.Add(fieldId, fieldToDataLink[fieldId]);
                        }
                    }
                }
            }

            lock (_formCacheLock)
            {
                // The check is repeated because another call may have stored this form since the
                // first lock was released; in that case this call's dictionaries are returned but
                // not cached.
                if (!_formSubjectLinkFields.ContainsKey(formId))
                {
                    _formSubjectLinkFields.Add(formId, subjectLinkFields);
                    _formSubjectDataLink.Add(formId, subjectDataLink);
                }
            }
        }

        /// <summary>
        /// 获取主题独立信息
        /// </summary>
        /// <param name="dataLinkId">数据链接ID</param>
        /// <returns>实体主题独立信息</returns>
        public SubjectInfoDefine QuerySubjectInfo(int dataLinkId)
        {
            return this._subjectInfoDao.QuerySubjectInfo(this.Context.Dao, dataLinkId);
        }

        /// <summary>
        /// 主题独立信息是否存在
        /// </summary>
        /// <param name="dataLinkId">数据链接ID</param>
        /// <returns>true-存在   false-不存在</returns>
        public bool IsSubjectInfoExist(int dataLinkId)
        {
            return this._subjectInfoDao.IsSubjectInfoExist(this.Context.Dao, dataLinkId);
        }
    }
}
