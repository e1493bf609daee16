/*
 * Holds the state of a query screen in properties that the designer binds to the provider source
 * of the ModelNQueryDataCtrl model, and runs that model's actions by name. QueryAction wraps each
 * action in a progress display. Around the action it also parks the form data and entity view
 * finders in the Tmp fields, or restores them from there. GetSelectEntitys and GetSelectPeriods
 * read the current query block and collect the codes selected on the first row or column drag
 * whose view matches the one the period cache gives for the first task id. They set AlertMessage
 * when there is no block or no such drag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.QueryPanel.CS;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.CommonControl;
using System.Runtime.Remoting.Messaging;
using CaltaFen.JavaLib.SerializerMateria;

namespace CaltaFen.ROL.Client.Query
{
    public partial class QueryDataCtrl : UIControl
    {

        #region 属性参见先

        /// <summary>
        /// Every property from here down to IsAllowNullEntitys is listed in the designer's
        /// bindings, except PrintActions, IsPostBack, TmpFormDatas, TmpEntityViewFinders and
        /// CurrentQueryItem. IsTranslate, ModelName, EntityViewId and PeriodViewId are not bound.
        /// </summary>
        public int ModalId { get; set; }
        public int CurrentQueryIndex { get; set; }
        public List<QueryBlockItem> QueryItems { get; set; }
        /// <summary>
        /// Reads through to the embedded print control's Actions, which the designer sets to null,
        /// so this can return null.
        /// </summary>
        public List<Dictionary<string, object>> PrintActions { get { return formPrint.Actions; } }
        public bool IsPostBack;
        public Dictionary<int, FormData> TmpFormDatas;
        public Dictionary<int, string> GridDatas { get; set; }
        public byte[] ExcelData { get; set; }
        public Dictionary<int, int> TotalCounts { get; set; }
        public Dictionary<int, int> PageCounts { get; set; }
        public Dictionary<int, int> PageIndexs { get; set; }
        public string AlertMessage { get; set; }
        public QueryInfo QueryItemInfo { get; set; }
        public Dictionary<int, List<QuerySelectFieldItem>> SelectFields { get; set; }
        public int GroupId { get; set; }
        public string ModalName { get; set; }
        public Dictionary<int, FormData> FormDatas { get; set; }
        public int FunType { get; set; }
        public Dictionary<int, Dictionary<string, string>> EntityViewFinders { get; set; }
        public Dictionary<int, Dictionary<string, string>> TmpEntityViewFinders;
        
        public FieldAreaList ModifyedAreas { get; set; }
        public QueryBlockItem CurrentQueryItem
        {
            get
            {
                // Returns null instead of throwing when the index is negative or at or past the
                // end; e.g. with 2 items, index 2 gives null. The setter has no such check, so an
                // out-of-range index there makes the List indexer throw.
                if (QueryItems.Count == 0||QueryItems.Count<=CurrentQueryIndex || CurrentQueryIndex < 0)
                {
                    return null;
                }
                else
                {
                    return QueryItems[CurrentQueryIndex];
                }
            }
            set
            {
                QueryItems[CurrentQueryIndex] = value;
            }
        }
        public Dictionary<int, Dictionary<int, string>> ConditionDrags { get; set; }
        public List<CaltaFen.ROL.UI.QueryPanel.MSG.InformationData> Information { get; set; }
        public Dictionary<int, int> PerPageCounts { get; set; }
        public bool IsModifyed { get; set; }
        public bool IsDataModifyed { get; set; }
        public List<ComboBoxItem> DataAreaList { get; set; }
        public bool IsAllowNullEntitys { get; set; }
        public bool IsTranslate { get; set; }
        public string ModelName { get; set; }
        public int EntityViewId { get; set; }
        public int PeriodViewId { get; set; }

        #endregion 

        public QueryDataCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the named action of the ModelNQueryDataCtrl model, which the designer wires to
        /// providerQueryData, while a progress display shows dlgText.
        /// </summary>
        public void QueryAction(string modelName, string dlgText, bool isQueryData)
        {
            // Created here so GridDatas is non-null when the action runs.
            if (this.GridDatas == null)
            {
                this.GridDatas = new Dictionary<int, string>();
            }

            ShowGIFProc.Start("", dlgText);

            try
            {
                // When FunType is non-zero, the form data and finders parked by an earlier query
                // call are put back before the action runs, so the provider sees them.
                if (this.FunType != 0)
                {
                    this.FormDatas = this.TmpFormDatas;
                    this.EntityViewFinders = this.TmpEntityViewFinders;
                }


                this.Action("ModelNQueryDataCtrl." + modelName);

                // After a query action, the form data and finders move into the Tmp fields and the
                // bound ones are cleared to null; a later call with non-zero FunType restores
                // them. If the action throws, this step is skipped.
                if (isQueryData)
                {
                    this.TmpFormDatas = this.FormDatas;
                    this.TmpEntityViewFinders = this.EntityViewFinders;

                    this.FormDatas = null;
                    this.EntityViewFinders = null;
                }

            }  
            finally
            {
                // Reactivates the parent window if it is a UIForm, and closes the progress
                // display, even when the action throws.
                if (this.ParentWindow != null)
                {
                    UIForm form = this.ParentWindow as UIForm;
                    if (form != null)
                    {
                        form.Activate();
                    }
                }
                ShowGIFProc.End();
            }

        }

        /// <summary>
        /// Returns null and sets an alert when no block is current. If the matching drag has no
        /// selection, it returns an empty list. If no drag matches, it returns an empty list and
        /// sets an alert. Otherwise it returns the distinct selected codes.
        /// </summary>
        public List<string> GetSelectEntitys()
        {
            QueryBlockItem block = this.CurrentQueryItem;

            if (block != null)
            {
                bool rtn = false;
                List<string> sl = new List<string>();
                // Only the first task id is used to find the unit view.
                int ReportEntityViewId = CacheMgr.PeriodCache.GetEntityViewIdOfEntity(this.QueryItemInfo.TaskIds[0]);

                foreach (QueryDragDefine drag in block.QueryDrags)
                {
                    // Drags laid out as form definitions are skipped; of the rest, only the first
                    // row or column drag on the unit view counts, because of the break below.
                    if (drag.LayoutType != QueryLayoutType.FormDefine)
                    {
                        if (drag.DragType == QueryDragType.RowDrag || drag.DragType == QueryDragType.ColDrag)
                        {
                            
                            if (drag.ViewId == ReportEntityViewId)
                            {
                                this.EntityViewId = drag.ViewId;
                                if (drag.SelectItems != null && drag.SelectItems.Length > 0 && drag.HasSelectItem == true)
                                {
                                    for (int i = 0; i < drag.SelectItems.Length; i++)
                                    {
                                        // Duplicate codes are dropped while their order is kept:
                                        // selections A, B, A yield A, B.
                                        if (sl.Contains(drag.SelectItems[i].Code) == false)
                                        {
                                            sl.Add(drag.SelectItems[i].Code);
                                        }
                                    }
                                }
                                else
                                {
                                    return new List<string>();
                                }
                                rtn = true;
                                break;
                            }
                        }
                    }
                }
                // With no matching drag, sl is still empty here, so callers get an empty list plus
                // the alert rather than null.
                if (rtn == false)
                {
                    this.AlertMessage = "行列维度上没有单位拖拉项。";
                }
                return sl;
            }
            else
            {
                this.AlertMessage = "没有选中任何查询块。";
            }
            return null;
        }

        /// <summary>
        /// Works like GetSelectEntitys, but matches the period view, does not skip form-definition
        /// layouts, records the match in PeriodViewId, and returns the codes as dictionary keys
        /// with empty-string values.
        /// </summary>
        public Dictionary<string, string> GetSelectPeriods()
        {
            QueryBlockItem block = this.CurrentQueryItem;

            if (block != null)
            {
                bool rtn = false;
                Dictionary<string, string> sl = new Dictionary<string, string>();
                int ReportEntityViewId = CacheMgr.PeriodCache.GetEntityViewIdOfPeriod(this.QueryItemInfo.TaskIds[0]);

                foreach (QueryDragDefine drag in block.QueryDrags)
                {
                    // Periods are looked for on both rows and columns, as units are.
                    if (drag.DragType == QueryDragType.RowDrag || drag.DragType == QueryDragType.ColDrag)
                    {
                        if (drag.ViewId == ReportEntityViewId)
                        {
                            this.PeriodViewId = drag.ViewId;
                            if (drag.SelectItems != null && drag.SelectItems.Length > 0 && drag.HasSelectItem == true)
                            {
                                for (int i = 0; i < drag.SelectItems.Length; i++)
                                {
                                    QuerySelectItem item = drag.SelectItems[i];
                                    if (sl.ContainsKey(item.Code) == false)
                                    {
                                        // The keys double as the duplicate check; e.g. codes X, X
                                        // give one key X mapped to an empty string.
                                        sl.Add(item.Code, string.Empty);
                                    }
                                }
                            }
                            else
                            {
                                return new Dictionary<string, string>();
                            }
                            rtn = true;
                            break;
                        }
                    }
                }
                if (rtn == false)
                {
                    this.AlertMessage = "行列维度上没有时期拖拉项。";
                }
                return sl;
            }
            else
            {
                this.AlertMessage = "没有选中任何查询块。";
            }
            return null;
        }
    }
}
