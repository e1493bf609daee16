/*
 * Hosts a grid control inside a form-editor user control and connects it to a FormGridEditor,
 * which does the record, link and colour lookups for it. The constructor only registers the base
 * class's before-load, before-save and after-save hooks. InitGrid must run before any loading,
 * drawing or selection, because it creates the grid and the editor and subscribes to their events.
 * Those events are turned into the base class's OnCellFocus, OnDataChange and DataModified
 * notifications. Loading pushes colours, editability and ParaHelper into the editor, and
 * floating-region rows arrive later through BackGroundLoadData. Saving first checks required
 * fields, and then the after-save hook may blank the data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CaltaFen.ROL.Client.GridEditor;
using CaltaFen.JavaLib.src.grid.convertor;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.CS.DataInput.FormEditor;
using CaltaFen.ROL.UI.DataInput.Plugins;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Plugin;
using JQGridViewControl;
using CaltaFen.CommonControl;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using com.miletra.grid;
using com.miletra.text;

namespace CaltaFen.ROL.CS.DataInput {
	/// <summary>
	/// Most members forward to _formGridEditor, so they throw a NullReferenceException if InitGrid
	/// has not yet been called.
	/// </summary>
	public class FormGridEditorCtrl : FormEditorCtrlBase {

		/// <summary>
		/// Created in InitGrid, not in InitializeComponent, so it stays null until InitGrid runs.
		/// </summary>
		private AxJQGridViewControl.AxJQGridView axJQGridView1;
		string _areaCode;
		int _taskId;
		com.miletra.expression.common.NameValueSet _entityKeys;
		/// <summary>
		/// Rebuilt on every AfterSelectCell. It is null when the selected cell has no record info
		/// or when nobody listens to OnCellFocus.
		/// </summary>
		private CellInfoImpl _curCellInfo;
		private FormGridEditor _formGridEditor;
		private ICellInfo _oldCellInfo;
		private System.ComponentModel.IContainer components = null;
    	/// <summary>
    	/// Lets RefreshGrid send itself to the UI thread through Control.Invoke.
    	/// </summary>
    	private delegate void DeleRefreshGrid();
    	FormEditorHelper _dataHelper = new FormEditorHelper();

    	/// <summary>
    	/// The first entry registered under a key wins, and later entries with the same key are
    	/// ignored. To replace one, call ClearColorInfo first; DoLoadData also clears the set on
    	/// every load.
    	/// </summary>
    	public void SetColorInfo(CaltaFen.ROL.UI.DataInput.GridColorInfo colorInfo) {
			if (!_colorInfo.ContainsKey(colorInfo.Key)) {
				_colorInfo.Add(colorInfo.Key, colorInfo);
			}
    	}
    	public void ClearColorInfo() {
    		_colorInfo.Clear();
    	}
    	/// <summary>
    	/// Colour rules keyed by GridColorInfo.Key. BeforeDrawCell reads them only for floating
    	/// rows that are not in state 9.
    	/// </summary>
    	private Dictionary<string, GridColorInfo> _colorInfo = new Dictionary<string, GridColorInfo>();
    	/// <summary>
    	/// Passed together with the action name to base.Action in BackGroundLoadData. It maps
    	/// "ModelNFormEditor" to the property name BackLoaderFormData.
    	/// </summary>
    	private Dictionary<string, HashSet<string>> _exceptPropery =
    			new Dictionary<string, HashSet<string>>() {
	    				{"ModelNFormEditor", new HashSet<string> {"BackLoaderFormData" }}
    	};

        private Dictionary<int, object> _treeBuilderFinder = new Dictionary<int, object>();
		/// <summary>
		/// Adds the default hooks to the base class's lists once per instance. The grid itself is
		/// not built here.
		/// </summary>
		public FormGridEditorCtrl() {
    		InitializeComponent();
    		BeforeDataLoad.Add(DefaultBeforeDataLoad);
    		AfterDataSave.Add(DefaultAterDataSave);
    		BeforeDataSave.Add(DefaultBeforeDataSave);
			this.LostFocus += FormGridEditorCtrl_LostFocus;
    	}
		
		void FormGridEditorCtrl_LostFocus(object sender, EventArgs e) {
        }


    	/// <summary>
    	/// Builds the grid, docks it to fill the control and wraps it in a new FormGridEditor. It
    	/// then installs the background provider and subscribes to the editor's and the grid's
    	/// events. Each call adds another grid control and replaces both stored references.
    	/// </summary>
    	public void InitGrid() {
			this.axJQGridView1 = new AxJQGridViewControl.AxJQGridView();
			((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).BeginInit();
			this.Controls.Add(this.axJQGridView1);
            axJQGridView1.Dock = DockStyle.Fill;
			((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).EndInit();     		
			
			// Every record, link and cell-data lookup in this class goes through this editor.
			this._formGridEditor = new CaltaFen.ROL.CS.DataInput.FormGridEditor(axJQGridView1);
			
			// DefaultBeforeDataLoad clears this provider and DoLoadData installs it again. No
			// background load can therefore start while a load is beginning.
			this._formGridEditor.BackGroundDataProvder = new CaltaFen.ROL.Client.GridEditor.DelegateBackGroundDataProvider(this.BackGroundLoadData);
			
			InitGridEvent();
			this._formGridEditor.AfterDataChange += new AfterDataChange(_formGridEditor_AfterDataChange);
			this._formGridEditor.AfterSelectCell += new AfterSelectCell(_formGridEditor_AfterSelectCell);

			this.axJQGridView1.BeforeDrawCell += new AxJQGridViewControl.IJQGridViewEvents_BeforeDrawCellEventHandler(this.axJQGridView1_BeforeDrawCell);
			this.axJQGridView1.AfterSelectField += new AxJQGridViewControl.IJQGridViewEvents_AfterSelectFieldEventHandler(this.axJQGridView1_AfterSelectField);
				
			this.axJQGridView1.OnDblClick += axJQGridView1_OnDblClick;
    	}
    	
		/// <summary>
		/// Backing field for the public event. The custom add/remove accessors just forward to it.
		/// </summary>
		event OnClickAttachedFilesButtonHandler _onClickAttachedFilesButton;
		
		public event OnClickAttachedFilesButtonHandler OnClickAttachedFilesButton {
			add{
				this._onClickAttachedFilesButton += value;
			}
			remove{
				this._onClickAttachedFilesButton -= value;
			}
		}
    	
		/// <summary>
		/// Handles a double-click. It finds the merged cell under the grid's cursor, its record and
		/// the link id at the record's link position. If the id parses as a positive integer and
		/// the link's edit mode is cmAdjunct, it raises OnClickAttachedFilesButton with the row key
		/// and the editability flag.
		/// </summary>
		void axJQGridView1_OnDblClick(object sender, EventArgs e) {
			if(this._formGridEditor == null){
				return;
			}
			
			// GetCell takes (col, row) and returns the merged cell, whose CellTop/CellLeft give
			// its top-left corner. GetRecInfo takes (row, col).
			JQGridCell jQGridCell = this.axJQGridView1.GridData.GetCell(this.axJQGridView1.CurCol, this.axJQGridView1.CurRow);
			IRecInfo info = this._formGridEditor.GetRecInfo(jQGridCell.CellTop, jQGridCell.CellLeft);
			
			if(info == null){
				return;
			}
			
			// A zero LinkCol or LinkRow falls back to the merged cell's corner. For example,
			// LinkCol 0 with CellLeft 3 gives Col 3, while LinkRow 7 is used as it is.
			string linkId = this._formGridEditor.GetLinkId(new LinkPos{
				Col = info.LinkCol == 0 ? jQGridCell.CellLeft : info.LinkCol,
				Row = info.LinkRow == 0 ? jQGridCell.CellTop : info.LinkRow
			});
			
			int dataLinkId = 0;
			// An empty or non-numeric link id ends the handler without raising anything.
			if(string.IsNullOrEmpty(linkId) || !int.TryParse(linkId, out dataLinkId)){
				return;
			}
			
			EditMode editMode = this._formGridEditor.GetEditModeByLinkId(linkId);
			if(editMode == EditMode.cmAdjunct && dataLinkId > 0){
				
				// The record passed to listeners is looked up at the editor's current row/col, not
				// at the clicked merged cell.
				IRecInfo cellInfo = this._formGridEditor.GetRecInfo(this._formGridEditor.CurRow, this._formGridEditor.CurCol);
				if(cellInfo != null){
					string rowKeyData = this.GetRowKeyData(cellInfo);
					bool editable = false;
					// Editability defaults to false. It becomes true only when the stored value's
					// ToString parses as a bool "true".
					if(this._formGridEditor.DataLinkEditable != null && this._formGridEditor.DataLinkEditable.ContainsKey(linkId)){
						bool.TryParse(this._formGridEditor.DataLinkEditable[linkId].ToString(), out editable);
					}
					
		            if(this._onClickAttachedFilesButton != null){
		            	this._onClickAttachedFilesButton(dataLinkId, cellInfo.IsFixed, rowKeyData, cellInfo, editable);
		            }   
				}
			}
		}
		
		/// <summary>
		/// Returns the key of the floating row. It returns an empty string for fixed cells, for
		/// region data that is not FormDataFloadRegionData, or for an empty key.
		/// </summary>
		private string GetRowKeyData(IRecInfo cellInfo){
			if(cellInfo.IsFixed){
				return string.Empty;
			}
			
			FormDataFloadRegionData rowKeyData = cellInfo.RegionData as FormDataFloadRegionData;
			if(rowKeyData != null){
				if(string.IsNullOrEmpty(rowKeyData.Key)){
					return string.Empty;
				}
				return rowKeyData.Key;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Reports the focus change with the form data but no cell info.
		/// </summary>
		void axJQGridView1_AfterSelectField(object sender, AxJQGridViewControl.IJQGridViewEvents_AfterSelectFieldEvent e) {
			if (OnCellFocus != null) {
				OnCellFocus.Invoke(new object[] { this._formGridEditor.FormData, null, null });
			}
		}

		/// <summary>
		/// Clears the current region, data link and cell info first. These values are rebuilt only
		/// when OnCellFocus has a listener, so without one they stay at 0/null after every
		/// selection.
		/// </summary>
		void _formGridEditor_AfterSelectCell(object sender, SelectCellEventArg e) {
			this.CurRegionId = 0;
			this.CurrentDataLink = CurFocusedDataLink = 0;
			_curCellInfo = null;
            if (OnCellFocus != null) {
            	IRecInfo info;
            	// cellInfo is null exactly when there is no record info at (e.Row, e.Col).
            	CellInfoImpl cellInfo = ((info = _formGridEditor.GetRecInfo(e.Row, e.Col)) != null) ? new CellInfoImpl() : null;
                _curCellInfo = cellInfo;
            	if (info != null) {
            		cellInfo.IsLoading = info.IsLoading;
            		// FloatDataInfo and FixedDataInfo are filled from the same RegionData
            		// depending on IsFixed. At most one is set, and both stay null if the cast
            		// fails.
            		cellInfo.FloatDataInfo = (info.IsFixed) ? null : info.RegionData as FormDataFloadRegionData;
            		cellInfo.FixedDataInfo = (info.IsFixed) ? info.RegionData as FormDataFixedRegion : null;
            		LinkPos linkPos = _formGridEditor.GetLinkPos(info, e.Col, e.Row, false);
            		DataLinkDefine defByPos = ParaHelper.GetDataLinkDefineByPos(linkPos.Col, linkPos.Row);
            		// DataLinkId is 0 when no data link is defined at the link position. RegionId
            		// must be numeric here, because Int32.Parse throws on empty or non-numeric
            		// text.
            		cellInfo.ParaInfo = new CellParaInfoImpl() {
            			DataLinkId = (defByPos == null) ? 0 : defByPos.ID, 
                        DataRegionId = Int32.Parse(info.RegionId)
            		};
                    if (defByPos != null) {
                        CellInputTypeWrapper type = _formGridEditor.GetCellEditorType(defByPos.ID.ToString());
                        // Attachment (cmAdjunct) cells get no Value or Title, so those stay at
                        // their defaults.
                        if (type.EditMode != EditMode.cmAdjunct) {
                            cellInfo.Value = _formGridEditor.GetCellData(info, defByPos.ID.ToString());
                        	cellInfo.Title = _formGridEditor.GetCellTitle(info, defByPos.ID.ToString());
                        }
                    } else {
                    	cellInfo.Value = null;
                    	cellInfo.Title = null;
                    }
                    cellInfo.RegionId = Convert.ToInt32(info.RegionId);
            	}
                // The region is 0 when there is no record or its RegionId is empty.
                this.CurRegionId = (info == null || String.IsNullOrEmpty(info.RegionId)) ? 0 : Int32.Parse(info.RegionId);
                // CurFocusedDataLink and CurrentDataLink both get the link id, or 0 when there is
                // no cell info.
                CurFocusedDataLink = this.CurrentDataLink = cellInfo == null ? 0 : cellInfo.ParaInfo.DataLinkId;
                OnCellFocus.Invoke(new object[] { this._formGridEditor.FormData, cellInfo, null });
            }
        }

		/// <summary>
		/// Any edit in the editor marks the form as modified and forwards a three-slot array of
		/// nulls to OnDataChange listeners.
		/// </summary>
		void _formGridEditor_AfterDataChange(object sender, EventArgs e) {
            DataModified = true;
            if (OnDataChange != null) {
                OnDataChange.Invoke(new object[3]);
            }
        }

        /// <summary>
        /// Colours only floating-region rows, and only after Loaded is set. Rows in state 9 get one
        /// of four background colours chosen from the number in their key. Other rows take colours
        /// from the matching GridColorInfo entries. Any exception stops processing for that cell
        /// and is not rethrown.
        /// </summary>
        void axJQGridView1_BeforeDrawCell(object sender, AxJQGridViewControl.IJQGridViewEvents_BeforeDrawCellEvent e) {
			if (!Loaded) {
				return;
			}

            try
            {
            	// Cells that are still loading or have no record keep the grid's own colours.
            	IRecInfo rec = this._formGridEditor.GetRecInfo(e.cell.RowNum, e.cell.ColNum);
				
				if (rec == null || rec.IsLoading) {
                    return;
                }
				
                if (rec.IsFixed) {
					return;
				} else  {//target=y 浮动区域下使用FormDataFloadRegionData
					var floatRegionData = rec.RegionData as FormDataFloadRegionData;
					if(floatRegionData == null){
						return;
					}
					
					if(floatRegionData.State == 9) {
						if(!string.IsNullOrEmpty(floatRegionData.Key)) {
							// The number parsed is the text after the first "}" in the key. If the
							// "}" is at position 0, or there is none, no colour is set.
							int pos = floatRegionData.Key.IndexOf("}");
							if(pos > 0) {
								int n;
								int.TryParse(floatRegionData.Key.Substring(pos + 1), out n);
								// For example, the key suffix "7" gives 7 % 4 = 3, so the
								// background is 0xC0C0C0. A suffix that does not parse gives n = 0
								// and 0xE0E0E0. A negative n gives a negative remainder, which
								// matches no case.
								switch(n % 4) {
								case 1:
									e.cell.BackColor = 0x666666;
									break;
								case 2:
									e.cell.BackColor = 0x808080;
									break;
								case 3:
									e.cell.BackColor = 0xC0C0C0;
									break;
								case 0:
									e.cell.BackColor = 0xE0E0E0;
									break;
								}
							}
						}
					} else {
						
						//设置自定义颜色信息
						foreach (GridColorInfo colorInfo in this._colorInfo.Values) {
							// Only GridColorType.Key rules are applied. When several entries match
							// the row key, each later assignment overwrites the earlier one.
							switch (colorInfo.Type) {
								case GridColorType.Key:
									if (!string.IsNullOrEmpty(floatRegionData.Key) && colorInfo.ColorFinder.ContainsKey(floatRegionData.Key)) {
				                        if (!string.IsNullOrEmpty(colorInfo.FontColor)) {
				                            // The font and back colours are set independently. An
				                            // empty colour string leaves that attribute as it is.
				                            e.cell.FontColor = GridColorConverter.HtmlColorToUint(colorInfo.FontColor);
				                        }
				
				                        if (!string.IsNullOrEmpty(colorInfo.BackColor)) {
				                            e.cell.BackColor = GridColorConverter.HtmlColorToUint(colorInfo.BackColor);
				                        }
									}
									break;
							}
						}
					}
				}
			} catch  {
				
			}
        }
		
		/// <summary>
		/// Background provider for floating-region data. A null dataloadinfo only repaints the
		/// grid. A request for another form id is cancelled. Otherwise BackLoadRegionInfo is
		/// exposed to the base action, the action fills BackLoaderFormData, and the requested
		/// region is taken from its Fload part.
		/// </summary>
		private FormDataFloadRegion BackGroundLoadData(RegionDataLoadInfo dataloadinfo, bool refresh, out bool canceled) {
			canceled = false;
			if (dataloadinfo == null) {
				RefreshGrid();
				return null;
			}
			
			if (dataloadinfo.FormId != this.FormId) {
				canceled = true;
				return null;
			}
			
			this.BackLoadRegionInfo = dataloadinfo;
			
			try {
				base.Action("ModelNFormEditor." + ModelTypeConst.FormEditorBase.FuncBackLoadData, this._exceptPropery);
            	// The action must have set BackLoaderFormData with floating data; otherwise this
            	// cast or dereference throws, and the finally block still runs.
            	FormDataFload floatData = (FormDataFload)BackLoaderFormData.Fload;
            	FormDataFloadRegion floatRegionData = (FormDataFloadRegion)floatData[dataloadinfo.RegionId.ToString()];
            	// Cleared once the region is taken out, so the next background load starts from
            	// null.
            	this.BackLoaderFormData = null;
            	if(refresh){
            		RefreshGrid();
            	}				
	            return floatRegionData; 
			} finally {
 				// Runs even when the action throws, so BackLoadRegionInfo is set only for the
 				// length of one load.
 				this.BackLoadRegionInfo = null;
			} 
		}

        /// <summary>
        /// Can be called from any thread. Off the UI thread it re-enters itself through a blocking
        /// Invoke.
        /// </summary>
        private void RefreshGrid() {
            if (this.InvokeRequired) {
                this.Invoke(new DeleRefreshGrid(RefreshGrid));
                return;
            }
            // BeginGridUpdate/EndGridUpdate are paired by try/finally, so an exception during the
            // repaint still ends the update.
            this._formGridEditor.BeginGridUpdate();
            try {
                this.axJQGridView1.Refresh();
                // Pumps pending messages so the repaint shows before the caller goes on.
                Application.DoEvents();
            } finally {
            	this._formGridEditor.EndGridUpdate();
            }
        }

        /// <summary>
        /// Null until InitGrid runs.
        /// </summary>
        public FormGridEditor GridEditor {
            get { return _formGridEditor; }
        }

        private void InitGridEvent() {
        }

        /// <summary>
        /// Always returns -1.
        /// </summary>
        protected override int DoGetCurDataLink() {
            return -1;
        }

        /// <summary>
        /// True when the editor's current cell belongs to a floating region and has row data.
        /// </summary>
        public bool HasSeletFloat{
        	get{
        		IRecInfo cellInfo = this._formGridEditor.GetRecInfo(this._formGridEditor.CurRow, this._formGridEditor.CurCol);
        		return cellInfo != null && !cellInfo.IsFixed && cellInfo.RegionData != null;
        	}
        }

        /// <summary>
        /// True when the current cell is in a floating region whose RegionExtInfo names a card
        /// input form with an id above 0.
        /// </summary>
        public bool HasCardInputForm{
        	get{
        		IRecInfo cellInfo = this._formGridEditor.GetRecInfo(this._formGridEditor.CurRow, this._formGridEditor.CurCol);
        		if(cellInfo != null && !cellInfo.IsFixed){
        			RegionExtInfo regionInfo = this._formGridEditor.GetRegionInfo(cellInfo.RegionId);
        			if(regionInfo != null && regionInfo.CardInputFormID > 0){
        				return true;
        			}
        		}
        		return false;
        	}
        }

        /// <summary>
        /// Analysis text from the editor takes priority. Otherwise, for a cell with a data link
        /// whose LinkExpression is a field id, it returns "[row,col][code]title". For example,
        /// RowNum 5, ColNum 2, code A01 and title Sales give "[5,2][A01]Sales".
        /// </summary>
        public string GetCellInfoShowStr(ICellInfo cellInfo) {
            string analysis = this._formGridEditor.GetAnalysisData();
            if (!string.IsNullOrEmpty(analysis)) {
                return analysis;
            }

            if (cellInfo == null || cellInfo.ParaInfo == null || cellInfo.ParaInfo.DataLinkId == 0) {
                return null;
            }

            DataLinkDefine linkDefine = ParaHelper.GetDataLinkDefine(cellInfo.ParaInfo.DataLinkId);
            int fieldId;
            // A LinkExpression that is not a plain integer field id gives null.
            if (!int.TryParse(linkDefine.LinkExpression, out fieldId)) {
                return null;
            }
            FieldDefine fieldDefine = ParaHelper.GetFieldDefine(fieldId);
            TableDefine tableDefine = ParaHelper.GetTableDefine(fieldDefine.OwnerTableID);
            return string.Format("[{0},{1}][{2}]{3}", linkDefine.RowNum, linkDefine.ColNum, fieldDefine.Code, fieldDefine.Title);
        }

        /// <summary>
        /// After-save hook. It acts only for a delete form whose AlertMessage contains the
        /// deletion-success text. In that case it blanks the Value and Title of every fixed cell
        /// and clears every floating region's rows, so the grid no longer shows the deleted data.
        /// </summary>
        private void DefaultAterDataSave(int formid, com.miletra.expression.common.NameValueSet masterkeys) {
            if (!this.IsDeleteForm){
            	return;
            }
            
            if (string.IsNullOrEmpty(this.AlertMessage) || this.AlertMessage.IndexOf("删除成功") < 0){
	            return;
            }
            
            FormDataFixed fixeds = (FormDataFixed)_formGridEditor.FormData.Fixed;
            foreach (string regionId in _formGridEditor.FormData.Fixed.Keys) {
                FormDataFixedRegion region = (FormDataFixedRegion)fixeds[regionId];
                foreach (string linkId in region.DataLinks) {
                    FormDataCell cell = region[linkId];
                    cell.Title = cell.Value = null;
                }
            }

            if (_formGridEditor.FormData.HasFload) {
                FormDataFload floats = (FormDataFload)_formGridEditor.FormData.Fload;
                foreach (string regionId in floats.Regions) {
                    FormDataFloadRegion region = (FormDataFloadRegion)floats[regionId];
                    region.Clear();
                }
            }
        }
		
        /// <summary>
        /// Before-save hook. It stops any editing, removes highlight colours, skips checks for
        /// delete forms, and then scans for required fields. The first empty required cell is
        /// painted with the error colour (or "#FF0000" as a fallback) and reported by throwing an
        /// exception, which ends the scan.
        /// </summary>
        private void DefaultBeforeDataSave(int formid, com.miletra.expression.common.NameValueSet masterkeys) {
			this._formGridEditor.GridView.Editing = false;
			ClearColor();
        	if(this.IsDeleteForm){
        		return;
        	}
        	
        	//为空性校验
        	bool bFlag = true;
        	// bFlag stays true only when no region is of kind drFixed. That case uses a row-by-row
        	// scan; otherwise the scan goes column by column. The order decides which empty cell
        	// is reported first.
        	foreach (DataRegionDefine region in ParaHelper.Regions.Values){
        		if (region.RegionKind == DataRegionKind.drFixed){
        			bFlag = false;
        			break; 
        		}
        	}   
        	
		    if (bFlag) {
		        for (int row = 0; row < this.axJQGridView1.RowCount; row++) {
		            for (int col = 0; col < this.axJQGridView1.ColCount; col++) {
			            JQGridCell cellInfo = this.axJQGridView1.GridData.GetCell(col, row);
			            // Skips read-only cells and the non-corner parts of merged cells, so each
			            // merged cell is checked once, at its top-left.
			            if(!cellInfo.CanModify || cellInfo.CellLeft != col || cellInfo.CellTop != row){
			            	continue;
			            }
			            IRecInfo info = this._formGridEditor.GetRecInfo(row, col);
			            if(info == null || info.IsLoading){
			            	// This break ends only the inner loop, so the rest of the current row
			            	// is skipped and the scan goes on with the next row.
			            	break;
			            }
			            
			            if(!info.IsFixed){
				            FormDataFloadRegionData floatRegionData = info.RegionData as FormDataFloadRegionData;
				            // Floating rows are checked only in state 1 or 2; any other state
				            // skips the rest of that row.
				            if(floatRegionData == null || (floatRegionData.State != 1 && floatRegionData.State != 2)){
				            	break;
				            }
			            }
			            
			            int fieldId;
			            // In the row-by-row scan, the link is looked up at the cell's column and
			            // the record's LinkRow.
			            DataLinkDefine dataDefine = ParaHelper.GetDataLinkDefineByPos(col, info.LinkRow);
			            if(dataDefine == null || !int.TryParse(dataDefine.LinkExpression, out fieldId)){
			            	continue;
			            }
			            FieldDefine fieldDefine = ParaHelper.GetFieldDefine(fieldId);
			            if(fieldDefine == null){
			            	continue;
			            }
			            string cellData = _formGridEditor.GetCellData(info, dataDefine.ID.ToString());
			            
			            // A field counts as required when it is not Nullable and has no default
			            // value and no calculation. An empty cell value then fails the check.
			            if(!fieldDefine.Nullable && string.IsNullOrEmpty(fieldDefine.DefaultValue) && string.IsNullOrEmpty(fieldDefine.Calculation) && string.IsNullOrEmpty(cellData)){
			            	this._formGridEditor.SetCellColor(axJQGridView1.GridData.GetCell(col, row), null, GridColorConverter.GetFixedColor(
							                                  CheckSysOption.ErrorColor,"#FF0000"), true);
			            	throw new Exception(string.Format("指标[{0}]{1}不能为空", fieldDefine.Code, fieldDefine.Title));
			            }
		            }
		        }
		    } else {
		        // Column-by-column scan. Here a break skips the rest of the current column.
		        for (int col = 0; col < this.axJQGridView1.ColCount; col++) {
		            for (int row = 0; row < this.axJQGridView1.RowCount; row++) {
			            JQGridCell cellInfo = this.axJQGridView1.GridData.GetCell(col, row);
			            if(!cellInfo.CanModify || cellInfo.CellLeft != col || cellInfo.CellTop != row){
			            	continue;
			            }
			            IRecInfo info = this._formGridEditor.GetRecInfo(row, col);
			            if(info == null || info.IsLoading){
			            	break;
			            }
			            
			            if(!info.IsFixed){
				            FormDataFloadRegionData floatRegionData = info.RegionData as FormDataFloadRegionData;
				            if(floatRegionData == null || (floatRegionData.State != 1 && floatRegionData.State != 2)){
				            	break;
				            }
			            }
			            
			            int fieldId;
			            // In the column-by-column scan, the link is looked up at the record's
			            // LinkCol and the cell's row.
			            DataLinkDefine dataDefine = ParaHelper.GetDataLinkDefineByPos(info.LinkCol, row);
			            if(dataDefine == null || !int.TryParse(dataDefine.LinkExpression, out fieldId)){
			            	continue;
			            }
			            FieldDefine fieldDefine = ParaHelper.GetFieldDefine(fieldId);
			            if(fieldDefine == null){
			            	continue;
			            }
			            string cellData = _formGridEditor.GetCellData(info, dataDefine.ID.ToString());
			            
			            if(!fieldDefine.Nullable && string.IsNullOrEmpty(fieldDefine.DefaultValue) && string.IsNullOrEmpty(fieldDefine.Calculation) && string.IsNullOrEmpty(cellData)){
			            	this._formGridEditor.SetCellColor(axJQGridView1.GridData.GetCell(col, row), null, GridColorConverter.GetFixedColor(
							                                  CheckSysOption.ErrorColor,"#FF0000"), true);
			            	throw new Exception(string.Format("指标[{0}]{1}不能为空", fieldDefine.Code, fieldDefine.Title));
			            }
		            }
		        }
		    }
        }
        
        /// <summary>
        /// Before-load hook. It detaches the background provider, which DoLoadData installs again,
        /// and drops the old highlight colours.
        /// </summary>
        private void DefaultBeforeDataLoad(int formid, com.miletra.expression.common.NameValueSet masterkeys){
        	_formGridEditor.BackGroundDataProvder = null;
        	_oldCellInfo = null;
        	_formGridEditor.ClearColor();
        }

        /// <summary>
        /// Loads form data into the grid. A null formData with a pending alert shows only the form
        /// layout plus the warning. Otherwise the editor gets colours, editability, ParaHelper and
        /// the provider before Load. In every case a shown alert is cleared and bit 8 of ActOptions
        /// is cleared; with no alert, bit 8 is set.
        /// </summary>
        public override void DoLoadData(FormData formData) {
        	ClearColorInfo();
			if(formData == null){
				if(!string.IsNullOrEmpty(AlertMessage)){
                    this.axJQGridView1.SetWebGrid(Base64.byteArrayToBase64(ParaHelper.FormDefine.BinaryData));
                    CommonMsgDlg.WarnDlg(AlertMessage);
                    // Clears only bit 8. For example, 0x1FF & ~0x100 gives 0x0FF.
                    this.axJQGridView1.ActOptions = this.axJQGridView1.ActOptions & (~(1 << 8));
                    AlertMessage = null;
				}
				return;
			}
			
			// Editing is stopped before the grid is refilled.
			this._formGridEditor.Editing = false;
			
			this._formGridEditor.BeginGridUpdate();
            try {
				this._formGridEditor.DataLinkFontColor = this.DataLinkFontColor;
				this._formGridEditor.DataLinkBackgroundColor = this.DataLinkBackgroundColor;
				this._formGridEditor.DataLinkEditable = this.DataLinkEditable;
                this._formGridEditor.ParaHelper = this.ParaHelper;

				this._formGridEditor.BackGroundDataProvder = new CaltaFen.ROL.Client.GridEditor.DelegateBackGroundDataProvider(this.BackGroundLoadData);

				// The layout passed is the form definition's binary data encoded as Base64.
				this._formGridEditor.Load(formData, Base64.byteArrayToBase64(ParaHelper.FormDefine.BinaryData));
            } finally {
            	this._formGridEditor.EndGridUpdate();
            	// Runs after EndGridUpdate even if Load throws, so a pending alert is still shown
            	// and cleared.
            	if(!string.IsNullOrEmpty(AlertMessage)){
	                CommonMsgDlg.WarnDlg(AlertMessage);
	                this.axJQGridView1.ActOptions = this.axJQGridView1.ActOptions & (~(1 << 8));
	                AlertMessage = null;
	            }else{
	            	this.axJQGridView1.ActOptions = this.axJQGridView1.ActOptions | (1 << 8);
	            }
            }
        }

        public override void DoClearData() {
            
        }

        public void RefreshData() {
            
        }

		public void SetCellColor(int col, int row, string backColor, string foreColor) {
		}
        
		public bool SetCellColorByDataLink(string regionId, string linkId, string rowKey, string fontColor, string backColor, bool focus) {
			if(string.IsNullOrEmpty(regionId) && string.IsNullOrEmpty(linkId)){
				return false;
			}
			
			if(string.IsNullOrEmpty(regionId)){
				DataLinkDefine dataLinkDefine = ParaHelper.GetDataLinkDefine(int.Parse(linkId));
				if(dataLinkDefine == null){
					return false;
				}
				regionId = dataLinkDefine.DataRegionID.ToString();
			}
			
			if(!string.IsNullOrEmpty(rowKey) && rowKey.StartsWith("@")){
				// "@-1", a form without floating data, or an index outside 1..Count-1 all give a
				// null row key. The text after "@" must parse as an integer, or int.Parse throws.
				if(rowKey.Substring(1).Equals("-1") || !this.FormData.HasFload){
					rowKey = null;
				}else{
					FormDataFload formFload = (FormDataFload) this.FormData.Fload;
					FormDataFloadRegion region = (FormDataFloadRegion)formFload[regionId];
					int index = int.Parse(rowKey.Substring(1));
					if (index > 0 && index < region.Count){
	            		FormDataFloadRegionData regionData = (FormDataFloadRegionData)region[index];
	            		rowKey = regionData.Key;
					}else{
						rowKey = null;
					}
				}
		   	}
			return _formGridEditor.SetColorCommon(regionId, linkId, rowKey, fontColor, backColor, focus);
		}
        public void ClearColor() {
            this._formGridEditor.ClearColor();
        }

        public void InsertRow(int curIdx, int rowCount, bool before) {
            
        }

        public void InsertCol(int curIdx, int colCount, bool before) {
            
        }

        public void SetPageInfo(object sender, PagingInfo pageInfo) {
            
        }

        public void SetSortInfo(object sender, SortingInfo sortingInfo) {
            
        }

        public void SetTotalInfo(object sender, TotalingInfo sortingInfo) {
            
        }

        public void SetFilterInfo(object sender, FilterInfo sortingInfo) {
            
        }

        public void SetSetingOutline(object sender, SetingOutline sortingInfo) {
            
        }

        public void SetFormSeting(object sender, FormSetting formSetting) {
            
        }

        public bool OnBeforeFormChange(string oldCode, string newCode) {
            return false;
        }

        public int GetFocusDataLink() {
			return -1;
        }

        public void ChangeDataLinkColor(int regionId, int dataLinkId, string frontColor, string backColor, string rowKey, bool focus) {
            
        }

        public void OnFormStyleLoaded() {
            
        }

        public void OnSetted() {
            
        }

        /// <summary>
        /// Stops editing first, then stores the flag in the base property and in the editor.
        /// </summary>
        public override void SetDataWritable(bool value) {
			this._formGridEditor.Editing = false;
            this._formGridEditor.DataWritable = (DataWritable = value);
        }

        public void OnFormDataFinish() {
            
        }

        public void OnFormDataLoaded() {
            
        }

        public void SetPrint() {
            
        }

        public void OnDestroy() {
            
        }
        #region FormEditorCtrlBase Member

        /// <summary>
        /// Inserts count records at the editor's current cell. The change is reported and the form
        /// marked modified only when the editor says at least one row was inserted.
        /// </summary>
        public override void AppendRec(int count) {
            if (_formGridEditor.InsertRec(_formGridEditor.CurRow, _formGridEditor.CurCol, count, false) > 0) {
                if (OnDataChange != null) {
                    OnDataChange.Invoke(new object[3]);
                }
                DataModified = true;
            }
        }

        /// <summary>
        /// Refuses to delete when the selection spans more than one region. Errors are shown as
        /// warnings instead of being thrown to the caller.
        /// </summary>
        public override void DeleteSelectedRows(){
            try {
            	this._formGridEditor.Editing = false;
 	        	string regionId;
            	if (!this._formGridEditor.IsOnlySelectedOneRegion(out regionId)){
            		CommonMsgDlg.MsgDlg("不允许同时删除多个区域数据");
            		return;
            	}
            	
                if (_formGridEditor.DelSelectRec() > 0) {
                    if (OnDataChange != null) {
                        OnDataChange.Invoke(new object[3]);
                    }
                    DataModified = true;
                }
            } catch (System.Exception ex) {
            	CommonMsgDlg.WarnDlg(ex.Message);
            }
        }

        /// <summary>
        /// Kept out of designer-generated code, because the getter reads _formGridEditor, which is
        /// null until InitGrid.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override EnterDirection EnterDirection {
            get {
                return this._formGridEditor.EnterDirection;
            }
            set {
                this._formGridEditor.EnterDirection = value;
            }
        }



        /// <summary>
        /// Reads the page tag for a region from FormData.Tags. A failed cast, a missing key or a
        /// null value returns null.
        /// </summary>
        public override PageCountTag GetPageSetting(int regionId) {
            try {
                FormDataFixed fixeds = (FormDataFixed)this._formGridEditor.FormData.Tags;
                PageCountTag tag = (PageCountTag)fixeds[regionId.ToString()];
                return tag;
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Builds one CellInfoImpl for each selected cell, filled the same way as in
        /// AfterSelectCell. The array has the selection's length, so null selected cells leave null
        /// slots at the end. A null selection gives an empty array.
        /// </summary>
        public override ICellInfo[] GetSelectCellInfos() {
            JQGridCell[] selectCells = this._formGridEditor.GetSelectCells();
            if (selectCells != null) {
                int index = 0;
                ICellInfo[] infoArray = new ICellInfo[selectCells.Length];

                foreach (JQGridCell cell in selectCells) {
                    if (cell != null) {
                        IRecInfo info = this._formGridEditor.GetRecInfo(cell.RowNum, cell.ColNum);
                        // An empty RegionId maps to region 0.
                        int regionId = string.IsNullOrEmpty(info.RegionId) ? 0 : Int32.Parse(info.RegionId);

            			var cellInfo = new CellInfoImpl();
            			cellInfo.IsLoading = info.IsLoading;
            			cellInfo.FloatDataInfo = (info.IsFixed) ? null : info.RegionData as FormDataFloadRegionData;
            			cellInfo.FixedDataInfo = (info.IsFixed) ? info.RegionData as FormDataFixedRegion : null;
            			LinkPos linkPos = this._formGridEditor.GetLinkPos(info, cell.ColNum, cell.RowNum, false);
            			DataLinkDefine dataLinkDefine = ParaHelper.GetDataLinkDefineByPos(linkPos.Col, linkPos.Row);
                    	cellInfo.ParaInfo = new CellParaInfoImpl() {
                    		DataLinkId = dataLinkDefine == null ? 0 : dataLinkDefine.ID,
                            DataRegionId = regionId 
                    	};
                    	
                    	cellInfo.Value = dataLinkDefine == null ? null : this._formGridEditor.GetCellData(info, dataLinkDefine.ID.ToString());
                    	cellInfo.Title = dataLinkDefine == null ? null : this._formGridEditor.GetCellTitle(info, dataLinkDefine.ID.ToString());
                        infoArray[index++] = cellInfo;
                    }
                }
                return infoArray;
            }
            return new ICellInfo[0];
        }

        public override string[] GetSelectedColTitles() {
            return this._formGridEditor.GetSelectedColTitles();
        }

        public override string[] GetSelectedData() {
            return this._formGridEditor.GetSelectedData();
        }

        public override FormDataFloadRegionData[] GetSelectedFloadDatas() {
            return this._formGridEditor.GetSelectedFloadDatas();
        }

        public override string[] GetSelectedRowTitles() {
            return this._formGridEditor.GetSelectedRowTitles();
        }

        public override void InsertRec(int count, bool after) {
            // after=true is passed to the editor as false, and after=false as true. DataModified
            // is set whether or not a row was inserted.
            this._formGridEditor.InsertRec(count, after ? false : true);
            DataModified = true;
        }

        /// <summary>
        /// regionId is -1 when the editor returns no region text; otherwise the text must parse as
        /// an integer.
        /// </summary>
        public override bool IsOnlySelectedOneRegion(out int regionId) {
            string regionString;
            bool flag = this._formGridEditor.IsOnlySelectedOneRegion(out regionString);
            if (string.IsNullOrEmpty(regionString)) {
                regionId = -1;
            } else {
                regionId = int.Parse(regionString);
            }
            return flag;
        }

        public override void Lock() {
            // Locks at the editor's current row and column, while UnLock calls the same Lock with
            // the fixed position 1,1.
            this._formGridEditor.Lock(this._formGridEditor.CurRow, this._formGridEditor.CurCol);
        }

        /// <summary>
        /// Asks whether to save modified data. Cancel returns false. No drops the modified flag and
        /// returns true. Yes saves, and on success (an empty message or one containing the success
        /// text) reloads. On failure it highlights the cell named in CellAttrs and warns. After Yes
        /// the method returns false either way, and AlertMessage is always cleared in finally.
        /// </summary>
        public override bool OnSaveConfirm(bool alert) {
            try {
                if (!this.DataModified) return true;
                IsAlert = alert;
                DialogResult answer = CommonMsgDlg.YesNoCancelDlg("表单数据已经修改, 是否保存数据?");
                switch (answer) {
                    case DialogResult.Cancel:
                        return false;
                    case DialogResult.No:
                        this.DataModified = false;
                        return true;
                    case DialogResult.Yes:
                        SaveData();
                        if (string.IsNullOrEmpty(AlertMessage) || AlertMessage.IndexOf("成功") > -1) {
                            if (IsAlert){
                                CommonMsgDlg.MsgDlg(AlertMessage);
                            }
                            AlertMessage = null;
                            DataModified = false;
                            LoadData();
                        } else {
                            ClearColor();
                            if (CellAttrs != null){
                            	object vindex;
                               // A missing "index" entry becomes "-1", which
                               // SetCellColorByDataLink turns into a null row key.
                               string index = CellAttrs.TryGetValue("index", out vindex) ? vindex.ToString() : "-1";
                               SetCellColorByDataLink(CellAttrs["rid"].ToString(), CellAttrs["lid"].ToString(), "@" + index, null, CheckSysOption.ErrorColor, true);
                            }
                            CommonMsgDlg.WarnDlg(AlertMessage);
                            AlertMessage = null;
                        }
                        return false;
                }
            } catch (System.Exception exp) {
                CommonMsgDlg.WarnDlg("保存出错：" + exp.Message);
				return false;
            }finally{
            	this.AlertMessage = null;
            }
			return false;
        }

        public override void UnLock(){
            this._formGridEditor.Lock(1, 1);
        }
        #endregion

		public override void SetSelectedCell(int col, int row) {
			// The editor takes row first, so the arguments are swapped here.
			this._formGridEditor.SetCurPos(row,col);

		}
		
		/// <summary>
		/// Cut, Paste and Copy pass withProp directly to the grid's clipboard operations.
		/// </summary>
		public void Cut(bool withProp){
			this.axJQGridView1.CutToClipboard(withProp);
		}
		public void Paste(bool withProp){
			this.axJQGridView1.PasteFromClipboard(withProp);
		}
		public void Copy(bool withProp){
			this.axJQGridView1.CopyToClipBoard(withProp);
		}
		public void SetFocus(){
			this.axJQGridView1.Focus();
		}

		/// <summary>
		/// Disposes the designer components container when there is one, then defers to the base
		/// class.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets up only the user control's scaling, name and size; the grid is added later by
		/// InitGrid.
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "FormGridEditorCtrl";
			this.Size = new System.Drawing.Size(768, 511);
			this.ResumeLayout(false);
		}
	}
}
