/*
 * Decides whether a field or a data link counts as EFDC for a given task, period, data area and
 * unit. A field is mapped to its first data link, and the link is followed through its data region
 * to its form. The result is whether the extraction helper's link list for that task, period,
 * area, unit and form contains the link. Field links are cached per task and field, and extraction
 * lists per full key, for the whole life of the instance. Init can preload field links in one
 * call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CaltaFen.ROL.CWExtractionInterface.Extraction;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Query.Common
{
    public class EFDCCellJudge
    {
        private IContext _context = null;
        private IRunTimeViewCtlWithAuthority _runTimeViewCtlWithAuthority = null;
        private ISimpleAccess _simpleAccess = null;

        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        private IExtraction _cwExtractionApi =ExtractionFactory.CreateExtractionHelper();
        IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// Extraction results keyed by CreateKey. Entries are never removed, so one instance
        /// answers from its first query for each key.
        /// </summary>
        private Dictionary<string, List<int>> _wfdcDataLinksCache = new Dictionary<string, List<int>>();

        /// <summary>
        /// Data links per field, keyed "taskId_fieldId", filled by getDataLinks and Init.
        /// </summary>
        Dictionary<string, List<DataLinkDefine>> _field_DataLinksDic = new Dictionary<string, List<DataLinkDefine>>();

        /// <summary>
        /// For example, task 3, period "P1", area "A", unit "U" and form 7 give "3_P1_A_U_7".
        /// </summary>
        private string CreateKey(int taskId, string period, string dataAreaCode, string unit, int formId)
        {
            return string.Format("{0}_{1}_{2}_{3}_{4}", taskId, period, dataAreaCode, unit, formId);
        }


        /// <summary>
        /// Returns the cached list when there is one. Otherwise it asks the controller for this one
        /// field and caches every field id in the answer. A field that the answer omits gets an
        /// empty list that is not cached, so it is queried again next time.
        /// </summary>
        private List<DataLinkDefine> getDataLinks(FieldDefine fieldDefine, int taskId)
        {
            List<DataLinkDefine> dataLinkDefineList;

            if (_field_DataLinksDic.TryGetValue(taskId + "_" + fieldDefine.ID, out dataLinkDefineList))
            {
                return dataLinkDefineList;
            }

            List<FieldDefine> fieldDeinfes = new List<FieldDefine>();
            fieldDeinfes.Add(fieldDefine);
            Dictionary<int, List<DataLinkDefine>> m_field_DataLinksDic = controller.GetDataLinkByField(fieldDeinfes, taskId);
            foreach (KeyValuePair<int, List<DataLinkDefine>> field_dataLinkDefines in m_field_DataLinksDic)
            {

                _field_DataLinksDic.Add(taskId + "_" + field_dataLinkDefines.Key, field_dataLinkDefines.Value);
                if (field_dataLinkDefines.Key == fieldDefine.ID)
                {
                    dataLinkDefineList = field_dataLinkDefines.Value;
                }

            }
            if (dataLinkDefineList == null)
            {
                dataLinkDefineList = new List<DataLinkDefine>();
            }
            return dataLinkDefineList;

        }

        /// <summary>
        /// Collects the fields that have no cached links for the task and fetches all of them in a
        /// single controller call. A later getDataLinks call then answers from the cache.
        /// </summary>
        public void Init(List<FieldDefine> _fieldDefines,int taskId)
        {


            List<FieldDefine> newFieldDefines = new List<FieldDefine>();
            for (int i = 0; i < _fieldDefines.Count; i++)
            {
              
                if (!_field_DataLinksDic.ContainsKey(taskId + "_" + _fieldDefines[i].ID))
                {
                    newFieldDefines.Add(_fieldDefines[i]);
                }
   
            }
            Dictionary<int, List<DataLinkDefine>> m_field_DataLinksDic = controller.GetDataLinkByField(newFieldDefines, taskId);

               foreach (KeyValuePair<int, List<DataLinkDefine>> field_dataLinkDefines in m_field_DataLinksDic)
               {
                   
                    _field_DataLinksDic.Add(taskId + "_" + field_dataLinkDefines.Key, field_dataLinkDefines.Value);
                  

               }
           
        }

        /// <summary>
        /// Calls GetCwDataLinks once per key and caches the result even when it is null.
        /// IsEfdcDataLink treats a null list as containing no links.
        /// </summary>
        private List<int> GetDataLinks(int taskId, string period, string dataAreaCode, string unit, int formId)
        {
            string key = CreateKey(taskId, period, dataAreaCode, unit, formId);
            if (_wfdcDataLinksCache.ContainsKey(key))
            {
                return _wfdcDataLinksCache[key];
            }
            else
            {
                List<int> dataLinks = _cwExtractionApi.GetCwDataLinks(taskId, period, dataAreaCode, unit, formId);
                _wfdcDataLinksCache.Add(key, dataLinks);
                return dataLinks;
            }

        }

        /// <summary>
        /// Walks from the data link to its region, then from the region to its form, through the
        /// runtime view controller. The caller treats a null form as not EFDC.
        /// </summary>
        private FormDefine GetFormDefineByDataLinkId(int dataLinkId)
        {
            DataLinkDefine dataLinkDefine = _runTimeViewController.QueryDataLinkDefine(dataLinkId);
            DataRegionDefine dataRegionDefine = _runTimeViewController.QueryDataRegionDefine(dataLinkDefine.DataRegionID);
            return _runTimeViewController.QueryFormById(dataRegionDefine.FormID);
        }



        /// <summary>
        /// Uses only the first data link the field has for the task. Returns -1 when the field has
        /// no links.
        /// </summary>
        private int ConvertFieldIdToDataLinkId(int fieldId, int taskId)
        {
            FieldDefine fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
            List<DataLinkDefine> dataLinkDefines = getDataLinks(fieldDefine, taskId);
            if (dataLinkDefines != null && dataLinkDefines.Count > 0)
            {
                return dataLinkDefines[0].ID;
            }
            return -1;
        }

        #region 初始化构造函数

        /// <summary>
        /// Creates the IRunTimeViewCtlWithAuthority and ISimpleAccess objects for the context. It
        /// also sets the context on the extraction helper before any GetCwDataLinks call.
        /// </summary>
        public EFDCCellJudge(IContext context)
        {
            _context = context;
            _runTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_context);
            _simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(_context);
            _cwExtractionApi.ExtractionContext = _context;
        }


        #endregion

        /// <summary>
        /// Returns false when no link id above zero is found. Otherwise the first link decides; for
        /// example, a field with links 12 and 15 is judged by 12 alone.
        /// </summary>
        public bool IsEfdcField(int taskId, string period, string dataAreaCode, string unit, int fieldId)
        {
            int dataLinkId = ConvertFieldIdToDataLinkId(fieldId, taskId);
            if (dataLinkId <= 0)
            {
                return false;
            }
            return IsEfdcDataLink(taskId, period, dataAreaCode, unit, dataLinkId);
        }

        /// <summary>
        /// True only when the form is found and the cached list for the task, period, area, unit
        /// and that form's ID contains dataLinkId.
        /// </summary>
        public bool IsEfdcDataLink(int taskId, string period, string dataAreaCode, string unit, int dataLinkId)
        {

            FormDefine formDefine = GetFormDefineByDataLinkId(dataLinkId);
            if (formDefine == null)
            {
                return false;
            }
            List<int> dataLinks = GetDataLinks(taskId, period, dataAreaCode, unit, formDefine.ID);
            return dataLinks != null && dataLinks.Contains(dataLinkId);
        }


    }
}
