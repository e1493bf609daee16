/*
 * Serves client requests that fill the shared Provider with form data. Action dispatches by name
 * to four jobs: building a form's definition package, loading one page of floating rows, listing
 * forms per top-level group, and collecting read-only and write-only authority item ids. The
 * paging job takes its run info from a per-session entry in the ASP.NET runtime cache, or else
 * from the "ModelNFormEditor" model. It edits that run info's paging settings before reloading the
 * region. FormEditRunInfoProviderDefImpl is a plain property-bag run info whose CopyFrom takes the
 * loading settings of another provider. Inputs such as FormId, EntityKeys, RegionDataLoadInfo,
 * AreaCode and TaskId must be in Provider before the matching action runs.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.UI.DataInput.New.SubFunctionCommon;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.UI2;
using com.miletra.grid;
using System.Web;
using System.Web.Caching;
using com.miletra.dataQuery;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    public class CsFormEditorHelper : CaltaFen.ROL.UI.Core.Model
    {
        /// <summary>
        /// Any name not listed here is ignored and leaves Provider unchanged.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "GetFormParas":
                    Provider["FormPara"] = GetFormParas();
                    break;
                case "GetFloatDatas":
                    AddFloatDatas();
                    break;
                case "GetAllForms":
                    GetAllForms();
                    break;
                case "GetAllAuthorityItem":
                    GetAllAuthorityItems();
                    break;
            }

        }

        /// <summary>
        /// Runs the same three queries twice on one provider, switching its Authority in between,
        /// so the two result sets differ only by the authority option.
        /// </summary>
        private void GetAllAuthorityItems()
        {
            IRunTimeViewCtlWithAuthority provider = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            provider.Authority = AuthorityOptions.ReadExcludeWrite;
            IList<FormGroup> criticalPathFormGroups = provider.GetAllGroupsInGroup(0);
            IList<FormDefine> criticalPathFormDefines = provider.GetAllFormDefines();
            List<TaskDefine> criticalPathTaskDefines = provider.GetAllTaskDefines();
            Provider["OnlyReadAuthItems"] = GetAuthItems(criticalPathFormGroups, criticalPathFormDefines, criticalPathTaskDefines);

            provider.Authority = AuthorityOptions.WriteExcludeRead;
            criticalPathFormGroups = provider.GetAllGroupsInGroup(0);
            criticalPathFormDefines = provider.GetAllFormDefines();
            criticalPathTaskDefines = provider.GetAllTaskDefines();
            Provider["OnlyWriteAuthItems"] = GetAuthItems(criticalPathFormGroups, criticalPathFormDefines, criticalPathTaskDefines);
        }

        /// <summary>
        /// Flattens groups, forms and tasks into one id array: groups get a "G" prefix, forms "F",
        /// and tasks none. For example, groups 5 and 7, form 9 and task 3 give
        /// ["G5","G7","F9","3"]. Null lists count as empty.
        /// </summary>
        string[] GetAuthItems(IList<FormGroup> formGroups, IList<FormDefine> formDefines, List<TaskDefine> taskDefines) {
            if (formGroups == null) formGroups = new List<FormGroup>(0);
            if (formDefines == null) formDefines = new List<FormDefine>(0);
            if (taskDefines == null) taskDefines = new List<TaskDefine>(0);
            string[] arr = new string[formGroups.Count + formDefines.Count + taskDefines.Count];
            int i = 0;
            foreach (FormGroup group in formGroups) {
                arr[i++] = "G" + group.ID;
            }
            foreach (FormDefine form in formDefines) {
                arr[i++] = "F" + form.ID.ToString();
            }
            foreach (TaskDefine task in taskDefines)
            {
                arr[i++] = task.ID.ToString();
            }
            return arr;
        }

        /// <summary>
        /// Loads the next page of one region's floating rows and moves the paging state forward for
        /// the following call.
        /// </summary>
        private void AddFloatDatas()
        {
            var provider = OnLineCache.Cache.Get(this.Domain.Session.Id);
            IFormEditRunInfoProvider iprovider = provider as IFormEditRunInfoProvider;
            // With no cached run info for this session, the form editor model is used instead,
            // primed with the entity keys and form id that Provider must already hold.
            if (iprovider == null)
            {
                IModel vmodel = Domain.FindModel("ModelNFormEditor");
                FormEditorBase exiEditor = vmodel.Origin<FormEditorBase>();
                exiEditor.EntityKeys = (NameValueSet)Provider["EntityKeys"];
                exiEditor.FormId = (int)Provider["FormId"];
                exiEditor.IsForPrint = false;
                iprovider = exiEditor;
            }
            else
            {
                (iprovider as FormEditRunInfoProviderDefImpl).Context = Context;
            }

            // The paging entry for the region, keyed by region id as a string, is edited in place
            // so the reload uses the requested page size and page.
            RegionDataLoadInfo rPagingInfo = (RegionDataLoadInfo)Provider["RegionDataLoadInfo"];
            Regions paging = iprovider.LoadDataSetting.Paging;

            com.miletra.grid.PagingInfo p = (com.miletra.grid.PagingInfo)(Dictionary<string, object>)paging[rPagingInfo.RegionId.ToString()];
            p.PageSize = rPagingInfo.NewPageSize.ToString();
            p.CurrentPage = (rPagingInfo.CurPageIdx).ToString();
               
            
            string DataAreaCode = (string)Provider["AreaCode"];
            int TaskId = (int)Provider["TaskId"];
            FormEditorBaseHelper helper = new FormEditorBaseHelper(false);
            helper.RunInfo = iprovider;
            DataRegionDefine region = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataRegionDefine(rPagingInfo.RegionId);
            FormData formfb = helper.GetRegData(DataAreaCode, TaskId, region);

            // A null result returns at once, leaving FloatDatas and RegionDataLoadInfo as they
            // were.
            if (formfb == null) return;
            //普通浮动行部分
            if (formfb.HasFload)
            {
                FormDataFload floads = (FormDataFload)(Dictionary<string, object>)(formfb.Fload);
                FormDataFloadRegion floadRegion = (FormDataFloadRegion)floads[rPagingInfo.RegionId.ToString()];
                // On the first page of a paged request, up to RecRemain leading rows are dropped,
                // but at least one row is kept. For example, with RecRemain 3 and 2 rows, one row
                // is removed and the loop stops at 1.
                if (rPagingInfo.PageStart == rPagingInfo.CurPageIdx)
                {
                    for (int k = 0; k < rPagingInfo.RecRemain; k++)
                    {
                        if (floadRegion.Count > 1)
                            floadRegion.RemoveAt(0);
                    }
                }
                Provider["FloatDatas"] = ((Dictionary<string, object>)formfb.Fload)[rPagingInfo.RegionId.ToString()];
            }
            else
            {
                Provider["FloatDatas"] =null;
            }
            // The region's page-count tag comes from the fixed tag data and gives the total page
            // count; the page index then moves up by one so the next request fetches the following
            // page.
            PageCountTag tag = (PageCountTag)(Dictionary<string, object>)((FormDataFixed)(Dictionary<string, object>)formfb.Tags)[rPagingInfo.RegionId.ToString()];
            rPagingInfo.PageCount = int.Parse(tag.PageCount);
            rPagingInfo.CurPageIdx += 1;

            Provider["RegionDataLoadInfo"] = rPagingInfo;

        }

        /// <summary>
        /// Builds the definition package for the form id in Provider. It returns null for an
        /// unparsable or zero id, for an unknown form, or when any query throws.
        /// </summary>
        private FormParaPackage GetFormParas()
        {
            try
            {
                int formId;

                if (!int.TryParse(Provider["FormId"].ToString(), out formId) || formId == 0) return null;

                FormParaPackage para = new FormParaPackage();
                IRunTimeViewController view = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                para.FormDefine = view.QueryFormById(formId);
                if (para.FormDefine == null)
                    return null;

                IDataDefinitionsRuntimeController dataDefinationController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                IEntityViewRuntimeController entityViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

                foreach (DataRegionDefine region in view.GetAllRegionsInForm(formId))
                {
                    para.Regions.Add(region.ID, region);
                    Dictionary<int, FieldDefine> fields = view.GetFieldsDictionaryByLinksInRegion(region.ID);

                    foreach (var item in fields)
                    {
                        FieldDefine field = item.Value;
                        // A field linked from several regions is processed only once.
                        if (!para.Fields.ContainsKey(field.ID))
                        {
                            para.Fields.Add(field.ID, field);

                            // For a reference field, the default entity view of the referenced
                            // field's table is stored under this dictionary key, unless that key
                            // already has a view.
                            if (field.ReferField > 0)
                            {
                                FieldDefine refField = dataDefinationController.QueryFieldDefine(field.ReferField);
                                if (refField != null)
                                {
                                    EntityViewDefine refViewDefine = entityViewController.GetDefaultEntityViewByTable(refField.OwnerTableID);
                                    if (refViewDefine != null && !para.EnityViews.ContainsKey(item.Key))
                                    {
                                        para.EnityViews.Add(item.Key, refViewDefine.ID);

                                    }
                                }
                            }

                            // Each owner table is queried once, however many fields point at it.
                            if (!para.Tables.ContainsKey(field.OwnerTableID))
                            {
                                TableDefine table = dataDefinationController.QueryTableDefine(field.OwnerTableID);
                                para.Tables.Add(field.OwnerTableID, table);
                            }
                        }
                    }
                }

                // Links are stored as copies. A link with a selector view sets EnityViews under
                // its own id and overwrites any view the field loop stored under the same key.
                foreach (DataLinkDefine item in view.GetAllLinksInForm(formId))
                {
                    DataLinkDefine fItem = new DataLinkDefine();
                    fItem.CopyFrom(item);
                    para.DataLinks.Add(item.ID, fItem);

                    if (fItem.SelectorViewID > 0)
                    {
                        if (!para.EnityViews.ContainsKey(fItem.ID))
                        {
                            para.EnityViews.Add(fItem.ID, fItem.SelectorViewID);
                        }
                        else
                        {
                            para.EnityViews[fItem.ID] = fItem.SelectorViewID;
                        }
                    }
                }

                return para;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Maps each top-level group (parent 0) to its forms; a repeated group id would make Add
        /// throw.
        /// </summary>
        private void GetAllForms()
        {
            IRunTimeViewCtlWithAuthority provider = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            IList<FormGroup> groups = provider.GetAllGroupsInGroup(0);
            Dictionary<int, IList<FormDefine>> resultForms = new Dictionary<int, IList<FormDefine>>();
            foreach (FormGroup group in groups)
            {
                resultForms.Add(group.ID, provider.GetAllFormsInGroup(group.ID));
            }

            Provider["ResultForms"] = resultForms;
        }
    }

    #region 
    /// <summary>
    /// Lazily keeps a reference to the process-wide ASP.NET HttpRuntime cache, where run info is
    /// looked up by session id.
    /// </summary>
    class OnLineCache
    {
        static Cache _cache;
        public static Cache Cache
        {
            get
            {
                if (_cache == null)
                {
                    _cache = System.Web.HttpRuntime.Cache;
                }
                return _cache;
            }
        }
    }


    #region
    /// <summary>
    /// Holds run info as plain settable properties. IsFormReadOnly always returns false, and
    /// SetDataLinkReadOnly and LogOperate do nothing.
    /// </summary>
    class FormEditRunInfoProviderDefImpl : IFormEditRunInfoProvider
    {
        public CaltaFen.Nep.IContext Context
        {
            get;set;
        }

        public string DataAreaCode
        {
            get;
            set;
        }          
        public TaskDefine WorkingTask
        {
            get;
            set;
        }       
        public string WorkPeriod
        {
            get;
            set;
        }

        public com.miletra.expression.common.NameValueSet EntityKeys
        {
            get;
            set;
        }
        
        public int DataVer
        {
            get;
            set;
        }
        public int FormId
        {
            get;
            set;
        }
        public com.miletra.grid.FormSetting LoadDataSetting
        {
            get;
            set;
        }
        
        public bool CanFilterFlag
        {
            get;
            set;
        }
      
        public string[] FilterContent
        {
            get;
            set;
        }
        
        public bool IsForPrint
        {
            get;
            set;
        }
        
        
        
        public Dictionary<string, object> CellAttrs
        {
            get;
            set;
        }

        public bool IsFormReadOnly(int formId)
        {
            return false;
        }

        public void SetDataLinkReadOnly(int dataLinkId, bool isReadOnly)
        {

        }

        public Dictionary<int, string> RowFilter
        {
            get;set;
        }

        public Dictionary<int, bool> RegNewRecordMark
        {
            get;
            set;
        }
         

        /// <summary>
        /// These two properties have private setters that nothing in this class assigns, so they
        /// stay null.
        /// </summary>
        public List<MultiDimItem> MultiDimSet
        {
            get;
            private set;
        }

        public Dictionary<int, string> DataRegRowKeys
        {
            get;
            private set;
        }

        public void LogOperate()
        {
      
        }
        

        /// <summary>
        /// Reads the current user's saved page, filter, total or sort profile for a form and
        /// region; any other setType leaves profile null.
        /// </summary>
        public void GetDataInputProfile(string setType, int formId, int dataRegId, out object profile)
        {
            profile = null;
            switch (setType)
            {
                case "PageSet":
                    profile = PageSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                    break;
                case "FilterSet":
                    profile = FilterSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                    break;
                case "TotalSet":
                    profile = TotalSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                    break;
                case "SortSet":
                    profile = SortSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                    break;
            }
        }

        

        

        public Dictionary<string, object> UserData
        {
            get;
            set;
        }

        public Dictionary<string, CellColorAttr> ColorChangedCells
        {
            get;set;
        }

        /// <summary>
        /// Takes the data-loading settings from another provider but not its Context. Print mode is
        /// forced off, CellAttrs is cleared, and UserData and ColorChangedCells start as new empty
        /// dictionaries.
        /// </summary>
        public void CopyFrom(IFormEditRunInfoProvider formEditRunInfoProvider)
        {
            this.DataAreaCode = formEditRunInfoProvider.DataAreaCode;
            this.WorkingTask = formEditRunInfoProvider.WorkingTask;
            this.WorkPeriod = formEditRunInfoProvider.WorkPeriod;
            this.EntityKeys = formEditRunInfoProvider.EntityKeys;
            this.DataVer = formEditRunInfoProvider.DataVer;
            this.FormId = formEditRunInfoProvider.FormId;
            this.LoadDataSetting = formEditRunInfoProvider.LoadDataSetting;
            this.RowFilter = formEditRunInfoProvider.RowFilter;
            this.CanFilterFlag = formEditRunInfoProvider.CanFilterFlag;
            this.FilterContent = formEditRunInfoProvider.FilterContent;
            this.IsForPrint = false;
            this.CellAttrs = null;
            this.UserData = new Dictionary<string, object>();
            this.ColorChangedCells = new Dictionary<string, CellColorAttr>();
        }
    }
    
    #endregion
    #endregion
}
