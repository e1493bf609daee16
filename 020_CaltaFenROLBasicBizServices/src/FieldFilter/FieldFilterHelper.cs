/*
 * Validates task and period arguments and turns the comma-joined ID lists kept by FieldFilterDao
 * into FieldDefine objects, optionally grouped by the form that shows each field. Save and delete
 * check for an existing row first and then update, insert or delete that one row, while
 * ClearFilterFields empties the whole table. Reading runs QueryRecord, then
 * GetFilterFields(IEnumerable<string>), which parses each ID and loads its definition from the
 * data definitions runtime controller, then ClassifyFields, which maps fields to form IDs through
 * data links and data regions from the view runtime controller. The public readers return empty
 * lists or dictionaries instead of null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BasicBizServices.FieldFilter
{
    /// <summary>
    /// 指标过滤帮助类。
    /// </summary>
    public sealed class FieldFilterHelper
    {
        #region properties

        /// <summary>
        /// FieldFilter Dao
        /// </summary>
        private FieldFilterDao Dao
        {
            get
            {
                // Each access creates a new FieldFilterDao; the DAO holds no state, so separate
                // accesses within one method just use separate instances.
                return new FieldFilterDao();
            }
        } 
        #endregion

        #region public methods
        /// <summary>
        /// 保存给定任务的指标过滤列表。
        /// </summary>
        /// <param name="context">NEP Context 对象。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期码。</param>
        /// <param name="dataArea">数据分区编码。</param>
        /// <param name="fieldIds">指标 ID 列表。</param>
        /// <returns>是否成功。</returns>
        /// <exception cref="System.ArgumentNullException">
        /// <para>
        /// context 参数 为 <c>null</c>。
        /// </para>
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>
        /// taskId 参数小于 1。
        /// </para>
        /// <para>-或-</para>
        /// <para>
        /// period 参数为 <c>null</c> 或空字符串。
        /// </para>
        /// </exception>
        internal bool SaveFilterFields(IContext context, int taskId, string period, string dataArea, IList<string> fieldIds)
        {
            // This guard recurs in each public entry point: context must be non-null, taskId at
            // least 1 and period non-empty; dataArea is not checked, because the DAO maps null or
            // empty to "default".
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId < 1)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }
            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentOutOfRangeException("period");
            }

            // A null or empty list returns true without touching the database, so saving nothing
            // leaves any existing row unchanged instead of clearing it.
            if (fieldIds == null || fieldIds.Count == 0)
            {
                return true;
            }

            // On the insert path the key is checked twice, here and again inside InsertRecord,
            // which throws DataException if a row appeared in between.
            bool exist = this.Dao.IsRecordExist(context, taskId, period, dataArea);

            // An existing row has only its FF_FIELDS replaced; the new list fully overwrites the
            // old one.
            if (exist)
            {
                this.Dao.UpdateRecord(context, taskId, period, dataArea, fieldIds);
            }
            else
            {
                this.Dao.InsertRecord(context, taskId, period, dataArea, fieldIds);
            }

            return true;
        }

        /// <summary>
        /// 删除给定任务和时期的指标过滤列表。
        /// </summary>
        /// <param name="context">NEP Context 对象。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期码。</param>
        /// <param name="dataArea">数据分区ID</param>
        /// <returns>是否成功。</returns>
        /// <exception cref="System.ArgumentNullException">
        /// <para>
        /// context 参数 为 <c>null</c>。
        /// </para>
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>
        /// taskId 参数小于 1。
        /// </para>
        /// <para>-或-</para>
        /// <para>
        /// period 参数为 <c>null</c> 或空字符串。
        /// </para>
        /// </exception>
        internal bool DeleteFilterFields(IContext context, int taskId, string period, string dataArea)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId < 1)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }
            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentOutOfRangeException("period");
            }

            // Returns true whether or not a row existed; only an existing row is deleted.
            bool exist = this.Dao.IsRecordExist(context, taskId, period, dataArea);
            if (!exist)
            {
                return true;
            }

            this.Dao.DeleteRecord(context, taskId, period, dataArea);

            return true;
        }

        /// <summary>
        /// Removes the filter rows of every task, period and data area at once; only context is
        /// validated, and the result is true whenever no exception is thrown.
        /// </summary>
        internal static bool ClearFilterFields(IContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            FieldFilterDao.DeleteAllRecords(context);

            return true;
        }

        /// <summary>
        /// 获取给定任务和时期的指标过滤列表。
        /// </summary>
        /// <param name="context">NEP Context 对象。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期码。</param>
        /// <param name="dataArea">数据分区编码。</param>
        /// <exception cref="System.ArgumentNullException">
        /// <para>
        /// context 参数 为 <c>null</c>。
        /// </para>
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>
        /// taskId 参数小于 1。
        /// </para>
        /// <para>-或-</para>
        /// <para>
        /// period 参数为 <c>null</c> 或空字符串。
        /// </para>
        /// </exception>
        public IList<FieldDefine> GetFilterFields(IContext context, int taskId, string period, string dataArea)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId < 1)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }
            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentOutOfRangeException("period");
            }

            List<FieldDefine> fields = new List<FieldDefine>();
            // QueryRecord may return null; both null and an empty list lead to an empty, non-null
            // result.
            IList<string> fieldIds = this.Dao.QueryRecord(context, taskId, period, dataArea);
            if (fieldIds == null || fieldIds.Count == 0)
            {
                return fields;
            }

            // The cast succeeds because the IEnumerable overload builds a List<FieldDefine>; IDs
            // that fail to parse or resolve are left out, so the result can be shorter than
            // fieldIds.
            fields = GetFilterFields(fieldIds) as List<FieldDefine>;
            return fields;
        }

        /// <summary>
        /// 获取给定任务和时期的与录入表相关的指标过滤列表的字典。
        /// </summary>
        /// <param name="context">NEP Context 对象。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期码。</param>
        /// <param name="dataArea">数据分区编码。</param>
        /// <exception cref="System.ArgumentNullException">
        /// <para>
        /// context 参数 为 <c>null</c>。
        /// </para>
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>
        /// taskId 参数小于 1。
        /// </para>
        /// <para>-或-</para>
        /// <para>
        /// period 参数为 <c>null</c> 或空字符串。
        /// </para>
        /// </exception>
        public IDictionary<int, IList<FieldDefine>> GetFormFilterFields(IContext context, int taskId, string period, string dataArea)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId < 1)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }
            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentOutOfRangeException("period");
            }

            IDictionary<int, IList<FieldDefine>> formFilterFields = new Dictionary<int, IList<FieldDefine>>();
            // A null ID list is passed on as is, since GetFilterFields(IEnumerable<string>)
            // returns an empty list for null, which then yields an empty dictionary.
            IList<string> fieldIds = this.Dao.QueryRecord(context, taskId, period, dataArea);
            IList<FieldDefine> fields = GetFilterFields(fieldIds);
            if (fields == null || fields.Count == 0)
            {
                return formFilterFields;
            }

            // Keys of the result are form IDs; a field shown on several forms appears under each
            // of them.
            formFilterFields = ClassifyFields(fields, taskId);

            return formFilterFields;
        }

        /// <summary>
        /// 获取给定任务、时期 和 报表ID列表的指标过滤列表。<c>formIds</c> 可以为 <c>null</c> 或空列表，
        /// 此时，获取任务下的所有指标过滤列表。
        /// </summary>
        /// <param name="context">NEP Context 对象。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期码。</param>
        /// <param name="dataArea">数据分区编码。</param>
        /// <param name="formIds">指标所在录入表的ID列表。</param>
        /// <returns>指标过滤列表。</returns>
        public IList<FieldDefine> GetFormFilterFields(IContext context, int taskId, string period, string dataArea, IList<int> formIds)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId < 1)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }
            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentOutOfRangeException("period");
            }

            IList<FieldDefine> filterFields;
            // With no form IDs the flat list for the task is returned directly, skipping the
            // data-link and data-region lookups.
            if (formIds == null || !formIds.Any())      //获取任务下的所有指标过滤列表
            {
                filterFields = GetFilterFields(context, taskId, period, dataArea);
            }
            else
            {
                // Otherwise all fields are grouped by form first and then narrowed to the
                // requested forms.
                IDictionary<int, IList<FieldDefine>> formFilterFields = GetFormFilterFields(context, taskId, period, dataArea);
                filterFields = GetFormFilterFields(formFilterFields, formIds);
            }

            return filterFields;
        } 
        #endregion

        #region non-public methods
        /// <summary>
        /// 获取指定录入表的指标过滤列表。
        /// </summary>
        /// <param name="formFilterFields">指标过滤列表的字典。</param>
        /// <param name="formIds">获取字典中相关指标列表的录入表ID。</param>
        /// <returns>指标过滤列表。</returns>
        internal static IList<FieldDefine> GetFormFilterFields(IDictionary<int, IList<FieldDefine>> formFilterFields, IList<int> formIds)
        {
            IList<FieldDefine> fields = new List<FieldDefine>();

            if (formFilterFields == null)
            {
                return fields;
            }

            // With no form IDs every list is merged, and Contains, which uses FieldDefine's
            // default equality, drops repeats, so a field listed under forms 10 and 11 is returned
            // once.
            if (formIds == null || !formIds.Any())      //返回任务下所有的指标过滤列表
            {
                foreach (var kvp in formFilterFields)
                {
                    if (kvp.Value == null || kvp.Value.Count == 0)
                    {
                        continue;
                    }

                    foreach (var field in kvp.Value)
                    {
                        if (!fields.Contains(field))
                        {
                            fields.Add(field);
                        }
                    }
                }
                return fields;
            }

            IList<FieldDefine> curFilterFields;
            // With form IDs there is no repeat check: a field on two requested forms, or a form ID
            // given twice, is added more than once, and IDs absent from the dictionary are
            // skipped.
            foreach (var formId in formIds)
            {
                if (formFilterFields.TryGetValue(formId, out curFilterFields))
                {
                    foreach (var field in curFilterFields)
                    {
                        fields.Add(field);
                    }
                }
            }
            return fields;
        }

        /// <summary>
        /// 根据指标 ID 列表，获取指标定义列表。
        /// </summary>
        /// <param name="fieldIds">指标 ID 列表。</param>
        /// <returns>指标定义列表。</returns>
        internal static IList<FieldDefine> GetFilterFields(IEnumerable<string> fieldIds)
        {
            // The runtime controller is fetched before the null check, so it is obtained even when
            // fieldIds is null.
            IDataDefinitionsRuntimeController dataRCtlr =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            List<FieldDefine> fields = new List<FieldDefine>();
            if (fieldIds == null)
            {
                return fields;
            }

            foreach (var fieldId in fieldIds)
            {
                int fieldDefId;
                // Non-numeric entries are skipped silently, e.g. ["5","x","9"] queries only 5 and
                // 9.
                if (!int.TryParse(fieldId, out fieldDefId))
                {
                    continue;
                }

                FieldDefine queryFieldDefine = dataRCtlr.QueryFieldDefine(fieldDefId);
                // IDs that parse but have no definition are dropped as well.
                if (queryFieldDefine != null)
                {
                    fields.Add(queryFieldDefine);
                }
            }

            return fields;
        }

        /// <summary>
        /// 将指标分类到不同的录入表里。
        /// </summary>
        /// <param name="fieldDefines">指标列表。</param>
        /// <param name="taskId">任务定义ID。</param>
        /// <returns>指标过滤列表的字典。</returns>
        internal static IDictionary<int, IList<FieldDefine>> ClassifyFields(IList<FieldDefine> fieldDefines, int taskId)
        {
            Dictionary<int, IList<FieldDefine>> formFilterFields = new Dictionary<int, IList<FieldDefine>>();
            
            IRunTimeViewController viewRTCtlr = 
                ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            // The returned dictionary is read as keyed by field ID: each key is looked up in map
            // below, so a key that is not the ID of a field in fieldDefines throws
            // KeyNotFoundException.
            Dictionary<int, List<DataLinkDefine>> dataLinks = viewRTCtlr.GetDataLinkByField(fieldDefines.ToList(), taskId);
            if (dataLinks == null || dataLinks.Count == 0)
            {
                return formFilterFields;
            }

            // ToDictionary throws ArgumentException if two definitions share an ID, so
            // fieldDefines must hold distinct IDs.
            Dictionary<int, FieldDefine> map = fieldDefines.ToDictionary(fieldDefine => fieldDefine.ID);
            
            foreach (var kvp in dataLinks)
            {
                if (kvp.Value == null || kvp.Value.Count == 0)
                {
                    continue;
                }

                foreach (var dataLink in kvp.Value)
                {
                    // Each data link names a data region whose FormID decides the group; links
                    // whose region is not found are skipped.
                    DataRegionDefine dataRegion = viewRTCtlr.QueryDataRegionDefine(dataLink.DataRegionID);
                    if (dataRegion == null)
                    {
                        continue;
                    }

                    // A field is appended once per link, so two links of field 5 into regions of
                    // form 10 give form 10 the list [f5, f5], while links into forms 10 and 11
                    // give {10:[f5], 11:[f5]}.
                    if (formFilterFields.ContainsKey(dataRegion.FormID))
                    {
                        formFilterFields[dataRegion.FormID].Add(map[kvp.Key]);
                    }
                    else
                    {
                        List<FieldDefine> fieldDefs = new List<FieldDefine>{map[kvp.Key]};
                        formFilterFields.Add(dataRegion.FormID, fieldDefs);
                    }
                }
            }
            return formFilterFields;
        } 
        #endregion
    }
}
