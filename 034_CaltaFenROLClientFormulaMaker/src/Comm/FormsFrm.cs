/*
 * Hosts a JQGrid control that the caller supplies, placed under a strip of tabs with one tab per
 * report form of a group, and turns grid cells into field and link descriptions. Forms come from
 * the constructor or, when none were passed, from the GetAllFormsInGroup delegate on load.
 * LoadFromToTab adds tabs in batches, and choosing a tab runs ChangeFormSel and FillAxJQGridView,
 * which fetch the form's links, fields and layout through the other delegates and per-form caches.
 * Each field or link cell gets a CellScript of "Field,fieldId,linkIndex" or "Link,linkIndex", and
 * the selection, click, double-click and GetAllCellsInfo paths parse it back to index the current
 * link list and field map. Cell handlers set CurFieldInfo and the IfFieldCell/IfLinkCell flags
 * before raising the public events, so subscribers read those members. load and FillAxJQGridView
 * use GV_Form and the delegates directly, so all of them must be assigned before the Load event.
 */
#region 引用

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.Definitions;
using System.Text.RegularExpressions;
using CaltaFen.ROL.Client.FormulaMaker.CommonClass;
#endregion

namespace CaltaFen.ROL.Client.FormulaMaker.Comm
{
	/// <summary>
	/// 工具公式菜单界面类
	/// </summary>
	public class FormsFrm : Form
	{
        /// <summary>
        /// JQGrid控件
        /// </summary>
        public AxJQGridViewControl.AxJQGridView GV_Form { get; set; }
		/// <summary>
		/// 有没有初始化Form
		/// </summary>
		public bool HasLoadForms { get; set; }
		/// <summary>
		/// 要显示的Form组ID
		/// </summary>
		public int OwnerGroupId { get; set; }

		/// <summary>
		/// 当前选中的Form索引
		/// </summary>
		public int FormSelIndex { get { return this.tabControl_form.SelectedIndex; } }

		/// <summary>
		/// 查询字段定义
		/// </summary>
		public QueryFieldDefine QueryFieldDefine { get; set; }

		/// <summary>
		/// 根据FormId获取所有此Form中的所有链接
		/// </summary>
		public GetAllLinksInForm GetAllLinksInForm { get; set; }

		/// <summary>
		/// 根据组Id获取所有Form
		/// </summary>
		public GetAllFormsInGroup GetAllFormsInGroup { get; set; }

		/// <summary>
		/// 根据Formid获取报表数据
		/// </summary>
		public GetReportDataFromForm GetReportDataFromForm { get; set; }

		/// <summary>
		/// 获取某Form中所有字段
		/// </summary>
		public GetAllFieldsInForm GetAllFieldsInForm { get; set; }

        /// <summary>
        /// 每页的form上限数量
        /// </summary>
        public const int LoadNumber = 100;

		/// <summary>
		/// 过滤描述
		/// </summary>
		private const string FilterString = "GETROWNUM(1,1,\"\")";

		/// <summary>
		/// 是否需要访问数据库
		/// </summary>
		private bool _ifNeedVisitDataBase;

		/// <summary>
		/// 表单定义列表
		/// </summary>
		private IList<FormDefine> _formDefines;

		/// <summary>
		/// 任务Id
		/// </summary>
		private int _taskId;

		/// <summary>
		/// 表定义列表
		/// </summary>
		private Dictionary<int, TableDefine> _Tables;

		/// <summary>
		/// 当前form中的按范围定义数据集合
		/// </summary>
		private IList<DataRegionDefine> _dataRegionDefinesInCurrentForm;

		/// <summary>
		/// 当前form中的数据链接集合
		/// </summary>
		private IList<DataLinkDefine> _dataLinkDefinesInCurrentForm;

        /// <summary>
        /// 当前Form中的字段列表
        /// </summary>
        private Dictionary<int, FieldDefine> _fieldDefinesInCurrentForm;

		/// <summary>
		/// 根据FormId把某form中所有字段放入cache
		/// </summary>
		private Dictionary<int, List<FieldDefine>> _fieldDefinesByForms = new Dictionary<int, List<FieldDefine>>();

		/// <summary>
		/// 根据FormId把该Form中所有的链接放入cache
		/// </summary>
		private Dictionary<int, IList<DataLinkDefine>> _dataLinksByFroms = new Dictionary<int, IList<DataLinkDefine>>();

		/// <summary>
		/// 标签
		/// </summary>
		private FormShowContent _formShowContent;

		/// <summary>
		/// 最近一次选择的标签数据
		/// </summary>
		private FormShowContent _oldFormShowContent;

		/// <summary>
		/// 字段显示方式
		/// </summary>
		private FieldShowMode _fieldShowMode;

		/// <summary>
		/// 是否要显示行0
		/// </summary>
		private bool _ifShowRowZero = true;

		/// <summary>
		/// 是否要显示列0
		/// </summary>
		private bool _ifShowColZero = true;

		/// <summary>
		/// Grid单元格上返回的字段信息引用
		/// </summary>
		public ReturnFieldsInfo CurFieldInfo;

		/// <summary>
		/// 格子的数据不带链接
		/// </summary>
		public String CellDataWithoutLink = "";//格子的数据不带链接

		/// <summary>
		/// 是否是字段
		/// </summary>
		public bool IfFieldCell;

		/// <summary>
		/// 是否是链接
		/// </summary>
		public bool IfLinkCell;

		/// <summary>
		/// TabPage列表
		/// </summary>
		private List<TabPage> pages;

		/// <summary>
		/// 选中格子的信息
		/// </summary>
		private List<ReturnFieldsInfo> _selectedFieldsInfo;

		/// <summary>
		/// 所有格子的信息
		/// </summary>
		private List<ReturnFieldsInfo> _allFieldsInfo;

		/// <summary>
		/// 是否点击了Alt和Ctrl键
		/// </summary>
		public bool isAltAndCtrl;//是否点击了Alt和Ctrl键

		/// <summary>
		/// 点击的按钮
		/// </summary>
		public Keys keyEnsure;//点击鼠标同时按下按键

        /// <summary>
        ///双击单元格事件
        /// </summary>
        public event System.EventHandler CellDoubleClick;

        /// <summary>
        ///  单元格选择事件
        /// </summary>
        public event System.EventHandler AfterSelectCell;

        /// <summary>
        ///  单元格单击事件
        /// </summary>
        public event System.EventHandler CellClick;

        /// <summary>
        ///按键按下事件
        /// </summary>
        public event System.EventHandler KeyDown;

        /// <summary>
        ///按键按上事件
        /// </summary>
        public event System.EventHandler KeyUp;

        /// <summary>
        ///tab页双击事件
        /// </summary>
        public event System.EventHandler TabClick;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="tables"></param>
		/// <param name="taskId"></param>
		/// <param name="formDefines"></param>
		/// <param name="formShowContent"></param>
		/// <param name="fieldShowMode"></param>
		/// <param name="ownerGroupId"></param>
		public FormsFrm( List<TableDefine> tables, int taskId, IList<FormDefine> formDefines, FormShowContent formShowContent, FieldShowMode fieldShowMode, int ownerGroupId)
		{
			// HasLoadForms starts false, so load fetches forms through GetAllFormsInGroup only
			// when formDefines was passed as null.
			HasLoadForms = false;
			// InitializeForms touches only fields, not controls, so it can run before
			// InitializeComponent creates them; the grid and tabs are filled later by load.
			InitializeForms( tables, taskId, formDefines, formShowContent, fieldShowMode, ownerGroupId);
			InitializeComponent();
		}

		/// <summary>
		/// 窗体加载
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FormsFrm_Load(object sender, EventArgs e)
		{
			// Tabs and grid are built here, not in the constructor, so the caller can still assign
			// GV_Form and the data delegates after construction.
			load();
		}

		/// <summary>
		/// 初始化绑定数据
		/// </summary>
		/// <param name="tables"></param>
		/// <param name="taskId"></param>
		/// <param name="formDefines"></param>
		/// <param name="formShowContent"></param>
		/// <param name="fieldShowMode"></param>
		/// <param name="ownerGroupId"></param>
		public void InitializeForms( List<TableDefine> tables, int taskId, IList<FormDefine> formDefines, FormShowContent formShowContent, FieldShowMode fieldShowMode, int ownerGroupId)
		{
			OwnerGroupId = ownerGroupId;
			_ifNeedVisitDataBase = false;
			_taskId = taskId;
			_formDefines = new List<FormDefine>();
			// The list passed in is kept by reference; load later removes non-report forms from
			// this same list in place.
			_formDefines = formDefines;
			_formShowContent = formShowContent;
			_fieldShowMode = fieldShowMode;
			pages = new List<TabPage>();
			_Tables = new Dictionary<int, TableDefine>();
			// Tables are keyed by ID so setFieldInfo can find a field's owner table;
			// Dictionary.Add throws ArgumentException if two tables share an ID.
			foreach ( var table in tables )
			{
				_Tables.Add(table.ID, table);
			}
		}

		/// <summary>
		/// 绑定数据
		/// </summary>
		public void load()
		{
			#region gridview

			// GV_Form is created outside this class; here it is reparented into the lower panel
			// and docked to fill it.
			if (GV_Form != null)
			{
				GV_Form.Parent = panel_leftInMain_down;
                panel_leftInMain_down.Controls.Add(GV_Form);
                GV_Form.Dock = DockStyle.Fill;
			}
			
			#endregion

			// Selection and field state is reset on every load, so nothing from a previous form
			// group survives.
			CurFieldInfo = new ReturnFieldsInfo();
			_selectedFieldsInfo = new List<ReturnFieldsInfo>();
			_allFieldsInfo = new List<ReturnFieldsInfo>();
			_fieldDefinesInCurrentForm = new Dictionary<int, FieldDefine>();

			//获取报表
			if ((_formDefines == null) && !HasLoadForms)
			{
                // Reached only when no list was passed in and nothing was fetched before; the
                // second argument true is handed to the delegate unchanged.
                _formDefines = GetAllFormsInGroup(OwnerGroupId, true);
                GV_Form.Visible = true;
				HasLoadForms = true;
			}
			//过滤掉不是报表的Form
			for ( var i = 0; i < _formDefines.Count; i++ )
			{
				// Walks forwards and steps i back after each RemoveAt so the item shifted into
				// slot i is checked too; e.g. types [Report, Other, Other, BaseReport] lose both
				// middle entries and keep two.
				if ( _formDefines[ i ].FormType != FormType.ft_Report && _formDefines[ i ].FormType != FormType.ft_BaseReport )
				{
					_formDefines.RemoveAt( i );
					i--;
				}
			}
			// With fewer than LoadNumber reports every tab is loaded at once, otherwise only the
			// first batch; e.g. 99 reports give 99 tabs, while 250 give 101 tabs at first.
			if ( _formDefines.Count > 0 )
			{
				//如果有已经加载的Form则清空
				tabControl_form.TabPages.Clear();
				//重置Form加载List
				pages.Clear();
				//加载form
				LoadFromToTab(_formDefines.Count < LoadNumber);

				// Records the label mode used for the new tabs, so SetFormShowContent relabels
				// only when the mode really changes.
				_oldFormShowContent = _formShowContent;

				if ( _formDefines.Count > 0 )
				{
					// The first report's grid is filled directly, so the grid shows content
					// without waiting for a tab selection change.
					FillAxJQGridView( _formDefines[ 0 ] );
				}
				// Grid option bits are adjusted after the grid is filled; see SetAllReadOnly and
				// SetAllCanReSize.
				SetAllReadOnly();
				SetAllCanReSize();
			}
			else
			{
				// With no report forms both the grid and the tab strip are hidden rather than left
				// empty.
				GV_Form.Visible = false;
			    tabControl_form.Visible = false;
			}

			// Set true on both branches, so a later load with a null list will not fetch again.
			HasLoadForms = true;
		}

		/// <summary>
		/// 重新加载Form
		/// </summary>
		/// <param name="forms"></param>
		public void Reload( IList<FormDefine> forms )
		{
			// index walks pages in step with _formDefines and relies on page i belonging to
			// _formDefines[i].
			var index = 0;
			foreach ( var formDefine in _formDefines )
			{
				// Pages exist only for tabs loaded so far; forms beyond them are not visited.
				if ( index >= pages.Count )
				{
					break;
				}
				// Forms in the argument list are shown again, and TabPages.Add appends, so a page
				// re-added here goes to the end of the strip; other pages are removed from the
				// control but kept in pages so they can return.
				if ( forms.IndexOf( formDefine ) >= 0 )
				{
					if ( !tabControl_form.TabPages.Contains( pages[ index ] ) )
					{
						tabControl_form.TabPages.Add( pages[ index ] );
					}
				}
				else
				{
					tabControl_form.TabPages.Remove( pages[ index ] );
				}
				index++;
			}
		}

		/// <summary>
		/// 设置Form显示的文本
		/// </summary>
		/// <param name="formShowContent"></param>
		public void SetFormShowContent( FormShowContent formShowContent, bool ResetTab )
		{
			// The new mode is stored even when ResetTab is false; a later call with ResetTab true
			// still relabels, because _oldFormShowContent keeps the old mode.
			_formShowContent = formShowContent;
			//刷新显示的标签内容
			if ( ResetTab && _oldFormShowContent != _formShowContent )
			{
				Cursor.Current = Cursors.WaitCursor;
				// The tab strip is disabled and a wait cursor shown while labels change; both are
				// restored afterwards.
				tabControl_form.Enabled = false;
				if ( tabControl_form.TabCount > 0 )
				{
					if ( _formShowContent == FormShowContent.fsc_Code )
					{
						for ( var i = 0; i < tabControl_form.TabCount; i++ )
						{
							tabControl_form.TabPages[ i ].Text = _formDefines[ i ].Code;
						}
					}
					else if ( _formShowContent == FormShowContent.fsc_Title )
					{
						for ( var i = 0; i < tabControl_form.TabCount; i++ )
						{
							tabControl_form.TabPages[ i ].Text = _formDefines[ i ].Title;
						}
					}
					else if ( _formShowContent == FormShowContent.fsc_CodeAndTitle )
					{
						for ( var i = 0; i < tabControl_form.TabCount; i++ )
						{
							// e.g. Code "R01" and Title "Balance" give "[R01] Balance", the same
							// text LoadFromToTab uses as its default label.
							tabControl_form.TabPages[ i ].Text = "[" + _formDefines[ i ].Code + "] " + _formDefines[ i ].Title;
						}
					}
				}
				tabControl_form.Enabled = true;
				Cursor.Current = Cursors.Default;
				_oldFormShowContent = _formShowContent;
			}
		}

		/// <summary>
		/// 设置字段显示方式
		/// </summary>
		/// <param name="fieldShowMode"></param>
		public void SetFieldShowMode( FieldShowMode fieldShowMode, bool restGrid )
		{
			// Without restGrid only the mode is stored, and the grid is repainted on the next
			// FillAxJQGridView.
			_fieldShowMode = fieldShowMode;
			if ( restGrid )
			{
				FillFieldsInAxJQGridView();
			}
		}

		/// <summary>
		/// 设置列0可见性
		/// </summary>
		/// <param name="flag"></param>
		public void SetColZeroVisible( bool flag )
		{
			// Read only by FillAxJQGridView, so the change shows when the next form is drawn.
			_ifShowColZero = flag;
		}
		/// <summary>
		/// 设置行0可见性
		/// </summary>
		/// <param name="flag"></param>
		public void SetRowZeroVisible( bool flag )
		{
			// Like the column flag, this takes effect on the next FillAxJQGridView.
			_ifShowRowZero = flag;
		}

		/// <summary>
		/// 获取选中的单元格信息
		/// </summary>
		/// <returns></returns>
		public List<ReturnFieldsInfo> GetCellsSelectedInfo()
		{
			// The same list instance is cleared and refilled on each call, so a list returned
			// earlier changes too.
			if (_selectedFieldsInfo != null)
			{
				_selectedFieldsInfo.Clear();
			}
			// Each selected field is a rectangle with inclusive Top, Bottom, Left and Right
			// bounds, and every cell inside is visited; e.g. Left 2, Right 3, Top 5, Bottom 5
			// visits (2,5) and (3,5).
			var cellRangeCount = GV_Form.GetSelectedFieldCount();
            JQGridViewControl.GridField cellRange = new JQGridViewControl.GridField();
            JQGridViewControl.JQGridCell cell = new JQGridViewControl.JQGridCellClass();	
			for (var i = 0; i < cellRangeCount; i++)
			{
				cellRange = GV_Form.GetSelectedField(i);
				for (var j = cellRange.Top; j <= cellRange.Bottom; j++)
				{
					for (var k = cellRange.Left; k <= cellRange.Right; k++)
					{
						// GetCell takes the column first, then the row.
						cell = GV_Form.GridData.GetCell( k, j );
						if (cell.CellScript != null)
						{
							var script = cell.CellScript;
							// Scripts are written by FillFieldsInAxJQGridView as
							// "Field,fieldId,linkIndex" or "Link,linkIndex"; cells without a
							// script are skipped.
							var scripts = script.Split(',');
							if (scripts.Length >= 2)
							{
								if ( scripts[ 0 ].Equals( "Field" ) )
								{
									var fieldId = Convert.ToInt32(scripts[1]);
									var fieldInfo = new ReturnFieldsInfo();
									// scripts[2] is the index into _dataLinkDefinesInCurrentForm
									// and is passed on as linkid.
									setFieldInfo(fieldInfo, fieldId, cell.CellData, cell.ColNum, cell.RowNum, Convert.ToInt32(scripts[2]));
									_selectedFieldsInfo.Add(fieldInfo);
								}
								if (scripts[0].Equals("Link"))
								{
									var linkId = Convert.ToInt32(scripts[1]);
									var linkInfo = new ReturnFieldsInfo();
									// For links scripts[1] is the list index, not a database ID,
									// and setLinkInfo uses it as an index.
									setLinkInfo(linkInfo, linkId, cell.CellData, cell.ColNum, cell.RowNum);
									_selectedFieldsInfo.Add(linkInfo);
								}
							}
						}
					}
				}
			}
			return _selectedFieldsInfo;
		}

		/// <summary>
		/// 获取当前Form中的所有字段信息
		/// </summary>
		/// <returns></returns>
		public List<ReturnFieldsInfo> GetAllCellsInfo()
		{
			// Produces one entry per link in the current form, in list order; a link whose cell
			// has no script yields an entry with nothing set.
			_allFieldsInfo.Clear();

			for ( var i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++ )
			{
				var info = new ReturnFieldsInfo();

				// The loop index i matches the link index that FillFieldsInAxJQGridView wrote into
				// each script, so it is passed on as linkid.
				var cellData = GV_Form.GridData.GetCell( _dataLinkDefinesInCurrentForm[ i ].PosX, _dataLinkDefinesInCurrentForm[ i ].PosY ).CellData;

				var script = GV_Form.GridData.GetCell( _dataLinkDefinesInCurrentForm[ i ].PosX, _dataLinkDefinesInCurrentForm[ i ].PosY ).CellScript;
                if (script != null)
                {
                    var scripts = script.Split(',');
                    if (scripts.Length >= 2)
                    {
                        if (scripts[0].Equals("Field"))
                        {
                            var fieldId = Convert.ToInt32(scripts[1]);
                            setFieldInfo(info, fieldId, cellData, _dataLinkDefinesInCurrentForm[i].PosX, _dataLinkDefinesInCurrentForm[i].PosY, i);
                        }
                        if (scripts[0].Equals("Link"))
                        {
                            var linkId = Convert.ToInt32(scripts[1]);
                            setLinkInfo(info, linkId, cellData, _dataLinkDefinesInCurrentForm[i].PosX, _dataLinkDefinesInCurrentForm[i].PosY);
                        }
                    }
                }
				_allFieldsInfo.Add( info );
			}

			return _allFieldsInfo;
		}

		/// <summary>
		/// 获取当前选中的Form信息
		/// </summary>
		/// <returns></returns>
		public FormDefine GetSelectedTabInfo()
		{
			// Null when no tab is selected, e.g. when no report forms were loaded.
			FormDefine selectedForm = null;

			if (tabControl_form.SelectedIndex >= 0)
			{
				// LoadFromToTab sets every tab's Tag to its FormDefine.
				selectedForm = (FormDefine)tabControl_form.SelectedTab.Tag;
			}

			return selectedForm;
		}

		/// <summary>
		/// 根据输入的索引选中Tab
		/// </summary>
		/// <param name="index"></param>
		public void ChooseForm(int index)
		{
            //加载所有form
            if (tabControl_form.TabCount < _formDefines.Count)
            {
                // All remaining tabs are loaded first so any index up to _formDefines.Count - 1
                // can be chosen; an index outside the tabs is ignored.
                LoadFromToTab(true);
            }

            if (index >= 0 && tabControl_form.TabCount > index)
            {
                // A change of SelectedIndex fires SelectedIndexChanged, which refills the grid
                // through ChangeFormSel.
                tabControl_form.SelectedIndex = index;
            }
		}

		/// <summary>
		/// 加载Grid
		/// </summary>
		/// <param name="currentFormDefine"></param>
		private void FillAxJQGridView( FormDefine currentFormDefine )
		{
			#region 设置grid显示
            // The grid is reparented and docked here just as in load.
            if (GV_Form != null)
            {
                GV_Form.Parent = panel_leftInMain_down;
                panel_leftInMain_down.Controls.Add(GV_Form);
                GV_Form.Dock = DockStyle.Fill;
            }
			#endregion

			Cursor.Current = Cursors.WaitCursor;
			//得到当前Form部分信息
			try
			{
				// The returned list is the cached instance, so links removed below are removed
				// from the cache too; a link with PosX or PosY 0, e.g. PosX 0 and PosY 4, is
				// dropped.
				_dataLinkDefinesInCurrentForm = GetAllLinksInFormFromCache( currentFormDefine.ID );
				// The step back after RemoveAt keeps consecutive zero-position links from being
				// skipped.
				for ( var i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++ )
				{
					if ( _dataLinkDefinesInCurrentForm[ i ].PosX == 0 || _dataLinkDefinesInCurrentForm[ i ].PosY == 0 )
					{
						_dataLinkDefinesInCurrentForm.RemoveAt( i );
						i--;
					}
				}
			}
			catch ( Exception ex )
			{
				throw ex;
			}

			//设置Grid
			if ( currentFormDefine.BinaryData == null )
			{
				// Any failure while fetching or decoding leaves BinaryData null, which takes the
				// clearing branch below.
				try
				{
					// The layout arrives as a Base64 string once per form and is stored decoded on
					// the FormDefine, so later selections of the same form skip the delegate.
					var strXMLData = GetReportDataFromForm(currentFormDefine.ID);
                    if (strXMLData != null) currentFormDefine.BinaryData = Convert.FromBase64String(strXMLData);
				}
				catch ( Exception )
				{
				}
			}
            // BeginUpdate and EndUpdate bracket the layout change, and again the field painting
            // further down.
            GV_Form.GridData.BeginUpdate();
			if ( currentFormDefine.BinaryData != null )
			{
                GV_Form.Visible = true;
                // The stored bytes are re-encoded to Base64 because SetWebGrid takes a string.
                GV_Form.SetWebGrid(Convert.ToBase64String(currentFormDefine.BinaryData));

			}
			else
			{
                // Without a layout, cells from column 1, row 1 to the last column and row are
                // cleared and the grid is reset with the arguments 9 and 19.
                GV_Form.GridData.Clear(1,1,GV_Form.ColCount-1,GV_Form.RowCount-1,true);
                GV_Form.GridData.Reset(9,19);
			}

            // The field map is rebuilt for each form so IDs from the previous form cannot match.
            _fieldDefinesInCurrentForm.Clear();
			
			#region 设置左侧字段显示

            // Column 0 and row 0 visibility follows the flags set through SetColZeroVisible and
            // SetRowZeroVisible.
            if (!_ifShowColZero)
            {
                GV_Form.set_ColVisible(0,false);
            }
            else
            {
                GV_Form.set_ColVisible(0,true);
            }

            if (!_ifShowRowZero)
            {
                GV_Form.set_RowVisible(0,false);
            }
            else
            {
                GV_Form.set_RowVisible(0,true);
            }

			#endregion
            GV_Form.GridData.EndUpdate();

			// Fields come from the per-form cache; Dictionary.Add throws ArgumentException if a
			// form lists the same field ID twice.
			var fieldDefinesInForm = GetAllFieldsInFormFromCache(currentFormDefine.ID);
			foreach ( var fieldDefine in fieldDefinesInForm )
			{
				_fieldDefinesInCurrentForm.Add( fieldDefine.ID, fieldDefine );
			}

            GV_Form.GridData.BeginUpdate();
			// Painting runs after both the link list and field map are ready, because
			// FillFieldsInAxJQGridView needs both.
			FillFieldsInAxJQGridView();
            GV_Form.GridData.EndUpdate();

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// 在Grid上加载字段和链接
		/// </summary>
		private void FillFieldsInAxJQGridView()
		{
			// Does nothing until a form has been prepared, since FillAxJQGridView or
			// ResetCurrentFormCache sets both collections.
			if ( _fieldDefinesInCurrentForm != null && _dataLinkDefinesInCurrentForm != null )
			{
                var cell = new JQGridViewControl.JQGridCell();
				// noFormLinkStr collects "[PosX,PosY]" for each link whose numeric expression
				// names a field missing from this form, e.g. "[3,4][7,2]".
				var noFormLinkStr = "";
				// The three branches differ only in the text shown for a field cell; links and
				// unmatched fields are handled alike in all of them, and any other mode leaves the
				// cells unchanged.
				if ( _fieldShowMode == FieldShowMode.fsm_LinkNum )
				{
					for ( var i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++ )
					{
						cell = GV_Form.GridData.GetCell( _dataLinkDefinesInCurrentForm[ i ].PosX, _dataLinkDefinesInCurrentForm[ i ].PosY );
						int fieldId;
						// A LinkExpression that parses as an integer is taken as a field ID; any
						// other text is treated as a link expression.
						if ( int.TryParse( _dataLinkDefinesInCurrentForm[ i ].LinkExpression, out fieldId ) )
						{
							if ( _fieldDefinesInCurrentForm.ContainsKey( fieldId ) )
							{
								// With both RowNum and ColNum nonzero the cell shows
								// "[RowNum,ColNum]", e.g. RowNum 5 and ColNum 2 give "[5,2]";
								// otherwise it shows the field code in brackets.
								if ( _dataLinkDefinesInCurrentForm[ i ].ColNum != 0 && _dataLinkDefinesInCurrentForm[ i ].RowNum != 0 )
								{
									cell.CellData = "[" + _dataLinkDefinesInCurrentForm[ i ].RowNum + "," + _dataLinkDefinesInCurrentForm[ i ].ColNum + "]";
									// The script keeps both the field ID and the link index i,
									// which later lookups use to find both definitions.
									cell.CellScript = "Field," + fieldId + "," + i;
								}
								else
								{
									cell.CellData = "[" + _fieldDefinesInCurrentForm[ fieldId ].Code + "]";
									cell.CellScript = "Field," + fieldId + "," + i;
								}
							}
							else
							{
								noFormLinkStr += "[" + _dataLinkDefinesInCurrentForm[ i ].PosX + "," + _dataLinkDefinesInCurrentForm[ i ].PosY + "]";
								cell.CellData = "";
							}
						}
						else
						{
							if ( !string.IsNullOrEmpty( _dataLinkDefinesInCurrentForm[ i ].LinkExpression ) )
							{
								// An expression equal to FilterString is left alone: no text or
								// script is written for that cell.
								if ( !_dataLinkDefinesInCurrentForm[ i ].LinkExpression.Equals( FilterString ) )
								{
									// e.g. expression "A1+B2" at index 3 gives the text "[A1+B2]"
									// and the script "Link,3".
									cell.CellData = "[" + _dataLinkDefinesInCurrentForm[ i ].LinkExpression + "]";
									cell.CellScript = "Link," + i;
								}
							}
							else
							{
								cell.CellData = "";
							}
						}
					}
				}
				else if ( _fieldShowMode == FieldShowMode.fsm_Code )
				{
					for ( var i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++ )
					{
						cell = GV_Form.GridData.GetCell( _dataLinkDefinesInCurrentForm[ i ].PosX, _dataLinkDefinesInCurrentForm[ i ].PosY );
						int fieldId;
						if ( int.TryParse( _dataLinkDefinesInCurrentForm[ i ].LinkExpression, out fieldId ) )
						{
							if ( _fieldDefinesInCurrentForm.ContainsKey( fieldId ) )
							{
								// Code mode always shows "[code]", even for links that carry row
								// and column numbers.
								cell.CellData = "[" + _fieldDefinesInCurrentForm[ fieldId ].Code + "]";
								cell.CellScript = "Field," + fieldId + "," + i;
							}
							else
							{
								noFormLinkStr += "[" + _dataLinkDefinesInCurrentForm[ i ].PosX + "," + _dataLinkDefinesInCurrentForm[ i ].PosY + "]";
								cell.CellData = "";
							}
						}
						else
						{
							if ( !string.IsNullOrEmpty( _dataLinkDefinesInCurrentForm[ i ].LinkExpression ) )
							{
								if ( !_dataLinkDefinesInCurrentForm[ i ].LinkExpression.Equals( FilterString ) )
								{
									cell.CellData = "[" + _dataLinkDefinesInCurrentForm[ i ].LinkExpression + "]";
									cell.CellScript = "Link," + i;
								}
							}
							else
							{
								cell.CellData = "";
							}
						}
					}
				}
				else if ( _fieldShowMode == FieldShowMode.fsm_Title )
				{
					for ( var i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++ )
					{
						cell = GV_Form.GridData.GetCell( _dataLinkDefinesInCurrentForm[ i ].PosX, _dataLinkDefinesInCurrentForm[ i ].PosY );
						int fieldId;
						if ( int.TryParse( _dataLinkDefinesInCurrentForm[ i ].LinkExpression, out fieldId ) )
						{
							if ( _fieldDefinesInCurrentForm.ContainsKey( fieldId ) )
							{
								// Title mode shows the bare title, without brackets.
								cell.CellData = _fieldDefinesInCurrentForm[ fieldId ].Title;
								cell.CellScript = "Field," + fieldId + "," + i;
							}
							else
							{
								noFormLinkStr += "[" + _dataLinkDefinesInCurrentForm[ i ].PosX + "," + _dataLinkDefinesInCurrentForm[ i ].PosY + "]";
								cell.CellData = "";
							}
						}
						else
						{
							if ( !string.IsNullOrEmpty( _dataLinkDefinesInCurrentForm[ i ].LinkExpression ) )
							{
								if ( !_dataLinkDefinesInCurrentForm[ i ].LinkExpression.Equals( FilterString ) )
								{
									cell.CellData = "[" + _dataLinkDefinesInCurrentForm[ i ].LinkExpression + "]";
									cell.CellScript = "Link," + i;
								}
							}
							else
							{
								cell.CellData = "";
							}
						}
					}
				}

				if ( _dataLinkDefinesInCurrentForm.Count > 0 )
				{
					// The current cell moves to the first link's position whenever the form has
					// any links.
					GV_Form.SetCurrent( _dataLinkDefinesInCurrentForm[ 0 ].PosX, _dataLinkDefinesInCurrentForm[ 0 ].PosY );
				}
			}
		}

		/// <summary>
		/// 设置单元格只读属性
		/// </summary>
		private void SetAllReadOnly()
		{
			// Clears the bit with value 256 in ActOptions and leaves every other option bit as it
			// was.
			GV_Form.ActOptions &= ~256;
		}

		/// <summary>
		/// 单元格具有可改变大小的属性
		/// </summary>
		private void SetAllCanReSize()
		{
			// Sets the bits 2048 and 4096 in ActOptions; both are ORed in, so other bits are kept
			// and repeating the call changes nothing.
			GV_Form.ActOptions |= 2048;
			GV_Form.ActOptions |= 4096;
		}

		/// <summary>
		/// 根据FormId从cache中获取某Form中所有链接
		/// </summary>
		/// <param name="formid"></param>
		/// <returns></returns>
		private IList<DataLinkDefine> GetAllLinksInFormFromCache(int formid)
		{
			IList<DataLinkDefine> datalinks = null;
			// The GetAllLinksInForm delegate runs only on a miss; after that the same list object
			// is returned for the form, with any changes callers made to it. If the delegate
			// throws, nothing is cached.
			if ( !_dataLinksByFroms.TryGetValue( formid, out datalinks ) )
			{
				datalinks = GetAllLinksInForm(formid);
				_dataLinksByFroms.Add( formid, datalinks );
			}
			return datalinks;
		}

		/// <summary>
		/// 根据FormId从cache中获取某Form中所有字段
		/// </summary>
		/// <param name="formid"></param>
		/// <returns></returns>
		private List<FieldDefine> GetAllFieldsInFormFromCache(int formid)
		{
			List<FieldDefine> fieldDefines = null;
			// Same caching as the link lookup: one delegate call per form ID, then the stored list
			// is reused.
			if ( !_fieldDefinesByForms.TryGetValue( formid, out fieldDefines ) )
			{
				fieldDefines = GetAllFieldsInForm(formid);
				_fieldDefinesByForms.Add( formid, fieldDefines );
			}
			return fieldDefines;
		}

		/// <summary>
		/// 设置Cache中某Form中设置的字段和链接
		/// </summary>
		/// <param name="currentFormDefine"></param>
		private void ResetCurrentFormCache(FormDefine currentFormDefine)
		{
			// Rebuilds the current link list and field map from the caches without repainting; the
			// delegates are called only for a form not cached yet.
			_dataLinkDefinesInCurrentForm = GetAllLinksInFormFromCache(currentFormDefine.ID);
			for ( var i = 0; i < _dataLinkDefinesInCurrentForm.Count; i++ )
			{
				if ( _dataLinkDefinesInCurrentForm[ i ].PosX == 0 || _dataLinkDefinesInCurrentForm[ i ].PosY == 0 )
				{
					_dataLinkDefinesInCurrentForm.RemoveAt( i );
					i--;
				}
			}

			_fieldDefinesInCurrentForm.Clear();
			var fieldDefinesInForm = GetAllFieldsInFormFromCache(currentFormDefine.ID);
			foreach ( var fieldDefine in fieldDefinesInForm )
			{
				_fieldDefinesInCurrentForm.Add( fieldDefine.ID, fieldDefine );
			}
		}

		/// <summary>
		/// 判断是否是整数
		/// </summary>
		/// <param name="itemValue"></param>
		/// <returns></returns>
		bool IsNumber( string itemValue )
		{
			// Null returns false; otherwise the pattern needs one or more digits and nothing else,
			// so "007" passes while "-1" and "" fail.
			if ( itemValue != null )
			{
				return IsRegEx( "^[0-9]\\d*$", itemValue );
			}
			return false;
		}

		/// <summary>
		/// 根据正则表达式判断输入字符串是否匹配，返回结果
		/// </summary>
		/// <param name="regExValue"></param>
		/// <param name="itemValue"></param>
		/// <returns></returns>
		bool IsRegEx( string regExValue, string itemValue )
		{
			// An invalid pattern makes the Regex constructor throw ArgumentException, which is
			// caught and reported as no match.
			try
			{
				var regEx = new Regex( regExValue );
				if ( regEx.IsMatch( itemValue ) )
				{
					return true;
				}
				return false;
			}
			catch ( Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// 设置分组子项合计行
		/// </summary>
		private void SetDataRegion()
		{
			// For each sum region, the column 0 cell of the region's bottom row is drawn red, bold
			// and underlined; other region kinds are skipped.
			foreach ( var dataRegionDefine in _dataRegionDefinesInCurrentForm )
			{
				if ( dataRegionDefine.RegionKind == DataRegionKind.drk_sum )
				{
					GV_Form.GridData.GetCell( 0, dataRegionDefine.RegionBottom ).FontColor = colorToUint( Color.Red );
					GV_Form.GridData.GetCell( 0, dataRegionDefine.RegionBottom ).FontBold = true;
					GV_Form.GridData.GetCell( 0, dataRegionDefine.RegionBottom ).FontUnderLine = true;
				}
			}
		}

		/// <summary>
		/// 得到GridControl颜色
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		private uint colorToUint(Color c)
		{
            // Red goes into the low byte, green into the next and blue into the third, so
            // Color.Red (255,0,0) gives 255 and Color.Blue (0,0,255) gives 16711680.
            uint r = c.R;
            uint g = (uint)c.G << 8;
            uint b = (uint)c.B << 16;
            return r + g + b;
		}

		/// <summary>
		/// 选择某Form
		/// </summary>
		/// <param name="formId"></param>
		public void SelectForm(int formId)
		{
			// All remaining tabs are loaded first so the search below covers every report form.
			if ( _formDefines != null && this.tabControl_form.TabPages.Count < _formDefines.Count )
			{
				LoadFromToTab(true);
			}

			for ( var i = 0; i < tabControl_form.TabPages.Count; i++ )
			{
				// Linear search by form ID through each tab's Tag; the first match is selected,
				// and an unknown ID selects nothing.
				if ( ( (FormDefine)tabControl_form.TabPages[ i ].Tag ).ID == formId )
				{
					tabControl_form.SelectedIndex = i;
					break;
				}
			}
		}

		/// <summary>
		/// 选择一个tabForm
		/// </summary>
		/// <param name="clearCache"></param>
		public void ChangeFormSel(bool clearCache)
		{
			// Only the next batch is loaded here, not all forms, so one selection change adds at
			// most LoadNumber + 1 tabs.
			if ( tabControl_form.TabPages.Count < _formDefines.Count )
			{
				LoadFromToTab(false);
			}
			if ( tabControl_form.SelectedIndex >= 0 )
			{
				// The selected tab's Tag holds its FormDefine.
				var currentFormDefine = (FormDefine)tabControl_form.SelectedTab.Tag;
				// With clearCache the link list and field map are re-read from the caches first;
				// FillAxJQGridView then reads them again itself.
				if ( clearCache )
				{
					ResetCurrentFormCache( currentFormDefine );
				}
				FillAxJQGridView( currentFormDefine );
			}
        }

        /// <summary>
        /// 加载form到tab
        /// </summary>
        /// <param name="loadAll"></param>
        public void LoadFromToTab(bool loadAll)
        {
            // Starts from the number of tabs already present, so repeated calls add consecutive
            // forms.
            int fromNum = tabControl_form.TabPages.Count;
            int toNum = fromNum + LoadNumber;

            // toNum is an inclusive last index, capped at the last form, and loadAll moves it
            // straight there; e.g. 250 forms and no tabs load indices 0 to 100 (101 tabs), the
            // next call 101 to 201, the third 202 to 249.
            if (loadAll || toNum > _formDefines.Count - 1)
            {
                toNum = _formDefines.Count - 1;
            }
            // Nothing is added once every form has a tab.
            if (fromNum <= toNum)
            {
                var newPages = new List<TabPage>();
                // The tab control is disabled while the batch is built and enabled again after all
                // pages go in through one AddRange.
                tabControl_form.Enabled = false;
                string pageText = null;
                for (var i = fromNum; i < toNum + 1; i++)
                {
                    var curFormDefine = _formDefines[i];
                    // After load has filtered _formDefines this check skips nothing, so tab i
                    // stays paired with _formDefines[i]. SetFormShowContent indexes _formDefines
                    // by tab position on that basis.
                    if (curFormDefine.FormType == FormType.ft_BaseReport || curFormDefine.FormType == FormType.ft_Report)
                    {
                        switch (_formShowContent)
                        {
                            case FormShowContent.fsc_Title:
                                pageText = curFormDefine.Title;
                                break;
                            case FormShowContent.fsc_Code:
                                pageText = curFormDefine.Code;
                                break;
                            default:
                                pageText = "[" + curFormDefine.Code + "] " + curFormDefine.Title;
                                break;
                        }
                        var formPage = new TabPage(pageText);
                        // The Tag carries the FormDefine that GetSelectedTabInfo, SelectForm and
                        // ChangeFormSel read back.
                        formPage.Tag = curFormDefine;
                        newPages.Add(formPage);
                    }
                }
                // pages mirrors the loaded tabs in form order, so Reload can put removed pages
                // back.
                this.pages.AddRange(newPages);
                this.tabControl_form.TabPages.AddRange( newPages.ToArray());
                tabControl_form.Enabled = true;
            }
        }

		/// <summary>
		/// 触发CellDoubleClick事件
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCellDoubleClick(EventArgs e)
		{
			// Raises the event only when there are subscribers; the other raisers below follow the
			// same pattern.
			if ( CellDoubleClick != null )
			{
				CellDoubleClick(this, e);
			}
		}

		/// <summary>
		/// 触发AfterSelect事件
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnAfterSelectCell(EventArgs e)
		{
			if ( AfterSelectCell != null )
			{
				AfterSelectCell(this, e);
			}
		}

		/// <summary>
		/// 触发CellClick事件
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCellClik(EventArgs e)
		{
			if ( CellClick != null )
			{
				CellClick(this, e);
			}
		}

		/// <summary>
		/// 触发KeyDown事件
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnKeyDown(EventArgs e)
		{
			// This class declares its own KeyDown and KeyUp events, which hide the inherited
			// Control events of those names; these raisers pass a plain EventArgs.
			if ( KeyDown != null )
			{
				KeyDown(this, e);
			}
		}

		/// <summary>
		/// 触发KeyUP事件
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnKeyUp(EventArgs e)
		{
			if ( KeyUp != null )
			{
				KeyUp(this, e);
			}
		}

		/// <summary>
		/// 触发TabClick事件
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnTabClick(EventArgs e)
		{
			if ( TabClick != null )
			{
				TabClick(this, e);
			}
		}

        /// <summary>
        /// 单元格双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void axJQGridView1_OnDblClick(object sender, EventArgs e)
        {
            // The flags are cleared first, so a cell without a script reports neither a field nor
            // a link.
            IfFieldCell = false;
            IfLinkCell = false;
            var cell = new JQGridViewControl.JQGridCell();
            // Reads the grid's current cell rather than an event argument.
            cell = GV_Form.GridData.GetCell(GV_Form.CurCol, GV_Form.CurRow);
            if (cell.CellScript != null)
            {
                var script = cell.CellScript;
                var scripts = script.Split(',');
                if (scripts.Length >= 2)
                {
                    // Only the flags are set here and CurFieldInfo is not changed, so subscribers
                    // see what the last selection or Ctrl+Alt click stored.
                    if ( scripts[ 0 ].Equals( "Field" ) )
                    {
                        var fieldId = Convert.ToInt32(scripts[1]);
                        IfFieldCell = true;
                    }
                    if ( scripts[ 0 ].Equals( "Link" ) )
                    {
                        var linkId = Convert.ToInt32(scripts[1]);
                        IfLinkCell = true;
                    }
                    // The event is raised only when the script splits into at least two parts; a
                    // shorter script raises nothing.
                    OnCellDoubleClick( new EventArgs() );
                }
            }
            else
            {
            	// For a plain cell its text goes into CellDataWithoutLink before the event; for
            	// field and link cells that member keeps its old value.
            	CellDataWithoutLink = cell.CellData;
                OnCellDoubleClick(new EventArgs());
            }
        }

        /// <summary>
        /// 单元格点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void axJQGridView1_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e )
        {
            //判断是字段还是链接，并设置其界面显示信息
            var cell = new JQGridViewControl.JQGridCell();
            cell = GV_Form.GridData.GetCell(GV_Form.CurCol, GV_Form.CurRow);

            // CurFieldInfo and the flags are updated only while both Ctrl and Alt are held; the
            // flags are not cleared here, so a plain click leaves the values from the last
            // selection.
            if (((Control.ModifierKeys & Keys.Control) == Keys.Control) && (((Control.ModifierKeys & Keys.Alt) == Keys.Alt)))
            {
                if (cell.CellScript != null)
                {
                    var script = cell.CellScript;
                    var scripts = script.Split(',');
                    if (scripts.Length >= 2)
                    {
                        if ( scripts[ 0 ].Equals( "Field" ) )
                        {
                            var fieldId = Convert.ToInt32(scripts[1]);
                            IfFieldCell = true;
                            setFieldInfo(CurFieldInfo, fieldId, cell.CellData, cell.ColNum, cell.RowNum, Convert.ToInt32(scripts[2]));
                        }
                        if ( scripts[ 0 ].Equals( "Link" ) )
                        {
                            var linkId = Convert.ToInt32(scripts[1]);
                            IfLinkCell = true;
                            setLinkInfo(CurFieldInfo, linkId, cell.CellData, cell.ColNum, cell.RowNum);
                        }
                    }
                }
            }

            // keyEnsure records the modifiers held at click time for subscribers, whichever branch
            // ran.
            keyEnsure = Control.ModifierKeys;
            OnCellClik(new EventArgs());
        }

        /// <summary>
        /// 选中单元格触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void axJQGridView1_AfterSelectCell(object sender, AxJQGridViewControl.IJQGridViewEvents_AfterSelectCellEvent e )
        {
            IfFieldCell = false;
            IfLinkCell = false;
            var cell = new JQGridViewControl.JQGridCell();
            // Uses the column and row from the event arguments, not the grid's current cell.
            cell = GV_Form.GridData.GetCell(e.colNum, e.rowNum);
            if (cell.CellScript != null)
            {
                var script = cell.CellScript;
                var scripts = script.Split(',');
                if (scripts.Length >= 2)
                {
                    if ( scripts[ 0 ].Equals( "Field" ) )
                    {
                        var fieldId = Convert.ToInt32(scripts[1]);
                        IfFieldCell = true;
                        // CurFieldInfo is one shared instance, so each selection overwrites its
                        // properties.
                        setFieldInfo(CurFieldInfo, fieldId, cell.CellData, cell.ColNum, cell.RowNum, Convert.ToInt32(scripts[2]));
                    }
                    if ( scripts[ 0 ].Equals( "Link" ) )
                    {
                        var linkId = Convert.ToInt32(scripts[1]);
                        IfLinkCell = true;
                        setLinkInfo(CurFieldInfo, linkId, cell.CellData, cell.ColNum, cell.RowNum);
                    }
                }
            }
            OnAfterSelectCell( new EventArgs() );
        }

        /// <summary>
        /// 按键按上触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void axJQGridView1_OnKeyUp(object sender, AxJQGridViewControl.IJQGridViewEvents_OnKeyUpEvent e )
        {
            // isAltAndCtrl is cleared as soon as Alt or Ctrl is no longer held, and keyEnsure is
            // updated only then; the KeyUp event is raised in every case.
            if (((Control.ModifierKeys & Keys.Alt) != Keys.Alt) || ((Control.ModifierKeys & Keys.Control) != Keys.Control))
            {
                isAltAndCtrl = false;
                keyEnsure = Control.ModifierKeys;
            }
            OnKeyUp(new EventArgs());
        }

        /// <summary>
        /// 按键按下触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void axJQGridView1_OnKeyDown(object sender, AxJQGridViewControl.IJQGridViewEvents_OnKeyDownEvent e )
        {
            // Set only when both keys are held at key-down; the KeyDown event is raised in every
            // case.
            if (((Control.ModifierKeys & Keys.Alt) == Keys.Alt) && ((Control.ModifierKeys & Keys.Control) == Keys.Control))
            {
                isAltAndCtrl = true;
                keyEnsure = Control.ModifierKeys;
            }
            OnKeyDown(new EventArgs());
        }

		/// <summary>
		/// 设置字段信息
		/// </summary>
		/// <param name="fieldsInfo"></param>
		/// <param name="i"></param>
		/// <param name="cellData"></param>
		/// <param name="PosX"></param>
		/// <param name="PosY"></param>
		private void setFieldInfo(ReturnFieldsInfo fieldsInfo, int i, string cellData, int PosX, int PosY, int linkid)
		{
			// i is a field ID key, and the dictionary indexer throws KeyNotFoundException if this
			// form has no such field; linkid is the third part of the cell script.
			if ( _fieldDefinesInCurrentForm[ i ] != null )
			{
				var ownerForm = GetSelectedTabInfo();
				fieldsInfo.FieldCode = _fieldDefinesInCurrentForm[ i ].Code;
				fieldsInfo.FieldId = _fieldDefinesInCurrentForm[i].ID;
				fieldsInfo.FieldName = _fieldDefinesInCurrentForm[ i ].Title;
				fieldsInfo.FieldPosX = PosX;
				fieldsInfo.FieldPosY = PosY ;
				fieldsInfo.field = _fieldDefinesInCurrentForm[ i ];
				fieldsInfo.link = _dataLinkDefinesInCurrentForm[ linkid ];
				TableDefine table = null;
				// The owner table is optional; without it the text below starts with no table
				// code.
				if ( _Tables.ContainsKey( fieldsInfo.field.OwnerTableID ) )
					table = _Tables[ fieldsInfo.field.OwnerTableID ];

				switch ( _fieldShowMode )
				{
					case FieldShowMode.fsm_LinkNum:
						// In link-number mode, RowNum and ColNum both 0 give "table code[field
						// code]", e.g. "T1[F9]"; otherwise the text is "form code[row,col]", e.g.
						// form "R01" with RowNum 3 and ColNum 4 gives "R01[3,4]".
						if (_dataLinkDefinesInCurrentForm[linkid].RowNum == 0 && _dataLinkDefinesInCurrentForm[linkid].ColNum == 0)
						{
							if ( table != null )
								fieldsInfo.FieldCodeStr = table.Code;
							fieldsInfo.FieldCodeStr += "[" + _fieldDefinesInCurrentForm[ i ].Code + "]";
						}
						else
						{
							fieldsInfo.FieldCodeStr = ownerForm.Code + "[" + _dataLinkDefinesInCurrentForm[linkid].RowNum + "," + _dataLinkDefinesInCurrentForm[linkid].ColNum + "]";
						}
						break;
					case FieldShowMode.fsm_Code:
						if ( table != null )
							fieldsInfo.FieldCodeStr = table.Code;
						fieldsInfo.FieldCodeStr += "[" + _fieldDefinesInCurrentForm[ i ].Code + "]";
						break;
					case FieldShowMode.fsm_Title:
						if ( table != null )
							fieldsInfo.FieldCodeStr = table.Code;
						// Title mode quotes the title, e.g. T1["Sales"].
						fieldsInfo.FieldCodeStr += "[\"" + fieldsInfo.field.Title + "\"]";
						break;
				}
				fieldsInfo.FieldOwner = FieldsOwnerType.fot_Form;
				// Owner values come from the selected tab's form, held in its Tag.
				fieldsInfo.OwnerCode = ownerForm.Code;
				fieldsInfo.OwnerId = ownerForm.ID;
				fieldsInfo.OwnerName = ownerForm.Title;
				fieldsInfo.TaskID = ownerForm.TaskId;
			}
		}

		/// <summary>
		/// 设置链接信息
		/// </summary>
		/// <param name="fieldsInfo"></param>
		/// <param name="i"></param>
		/// <param name="cellData"></param>
		/// <param name="PosX"></param>
		/// <param name="PosY"></param>
		private void setLinkInfo(ReturnFieldsInfo fieldsInfo, int i, string cellData, int PosX, int PosY)
		{
			// i is the list index from the "Link,i" script, not the link's ID.
			if ( _dataLinkDefinesInCurrentForm[ i ] != null )
			{
				var ownerForm = GetSelectedTabInfo();
				fieldsInfo.FieldCode = _dataLinkDefinesInCurrentForm[ i ].LinkExpression;
				fieldsInfo.FieldId = _dataLinkDefinesInCurrentForm[i].ID;
				fieldsInfo.FieldName = _dataLinkDefinesInCurrentForm[ i ].Title;
				fieldsInfo.FieldPosX = PosX;
				fieldsInfo.FieldPosY = PosY;
				fieldsInfo.link = _dataLinkDefinesInCurrentForm[ i ];
				// FieldCodeStr starts from the form code and gets one bracket part: the expression
				// when RowNum and ColNum are both 0, else "[row,col]", e.g. "R01[2,6]".
				fieldsInfo.FieldCodeStr = ownerForm.Code;

				if (_dataLinkDefinesInCurrentForm[i].RowNum == 0 && _dataLinkDefinesInCurrentForm[i].ColNum == 0)
				{
					fieldsInfo.FieldCodeStr += "[" + _dataLinkDefinesInCurrentForm[ i ].LinkExpression + "]";
				}
				else
				{
					fieldsInfo.FieldCodeStr += "[" + _dataLinkDefinesInCurrentForm[ i ].RowNum + "," + _dataLinkDefinesInCurrentForm[ i ].ColNum + "]";
				}
				fieldsInfo.FieldOwner = FieldsOwnerType.fot_Form;
				fieldsInfo.OwnerCode = ownerForm.Code;
				fieldsInfo.OwnerId = ownerForm.ID;
				fieldsInfo.OwnerName = ownerForm.Title;
				fieldsInfo.TaskID = ownerForm.TaskId;
			}
		}

		/// <summary>
		/// 选中标签改变事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tabControl_form_SelectedIndexChanged(object sender, EventArgs e)
		{
			//加载数据
			ChangeFormSel(false);
		}

		/// <summary>
        /// 标签点击事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tabControl_form_Click(object sender, EventArgs e)
		{
			// TabClick is raised only for Ctrl+Alt clicks on a tab that carries a FormDefine.
			if ( tabControl_form.SelectedTab.Tag != null )
			{
				if ( ( ( Control.ModifierKeys & Keys.Control ) == Keys.Control ) && ( ( ( Control.ModifierKeys & Keys.Alt ) == Keys.Alt ) ) )
				{
					var curFormDefine = (FormDefine)tabControl_form.SelectedTab.Tag;
					OnTabClick( new EventArgs() );
				}
			}
		}

		/// <summary>
		/// 选中第一个Form
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_chooseFirst_Click(object sender, EventArgs e)
		{
			if ( tabControl_form.TabCount > 0 )
			{
				// Selecting tab 0 fires SelectedIndexChanged only if another tab was selected
				// before.
				tabControl_form.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// 选中一个Form
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_chooseOneForm_Click(object sender, EventArgs e)
		{
			// The list dialog gets every report form, including those without a tab yet, with this
			// form as its Owner; ShowDialog blocks until it closes.
			var frm = new FormListFrm( _formDefines );
			frm.Owner = this;
			frm.ShowDialog();
		}

		/// <summary>
		/// 选中最后一个Form
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_chooseLast_Click(object sender, EventArgs e)
		{
			//加载所有form
			if ( tabControl_form.TabCount < _formDefines.Count )
			{
				// All tabs are loaded first, so the last tab is the last report form rather than
				// the end of the current batch.
				LoadFromToTab(true);
			}

			if ( tabControl_form.TabCount > 0 )
			{
				tabControl_form.SelectedIndex = tabControl_form.TabCount - 1;
			}
		}

		/// <summary>
		/// Grid鼠标按下事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void GV_Form_OnMouseDown(object sender, AxJQGridViewControl.IJQGridViewEvents_OnMouseDownEvent e)
		{
			// The context menu opens at the mouse position when the button value is 1.
			if ( (int)e.button == 1 )
			{
				CMS_GridLeft.Show(Cursor.Position);
			}
		}

		/// <summary>
		/// 显式隐藏的行和列
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void 显示隐藏行列ToolStripMenuItem_Click(object sender, EventArgs e)
		{
            // Rows 1 to RowCount and columns 1 to ColCount are made visible; row 0 and column 0
            // keep the visibility set from the zero flags.
            for (var i = 1; i <= GV_Form.RowCount; i++) GV_Form.set_RowVisible(i,true);
            for (var i = 1; i <= GV_Form.ColCount; i++) GV_Form.set_ColVisible(i,true);
		}

		private void GV_Form_Enter( object sender, EventArgs e )
		{

		}

		/// <summary>
		/// Offsets come from the first link only: the return value is PosX minus RowNum and diffCol
		/// becomes PosY minus ColNum, e.g. PosX 5 and RowNum 2 return 3. With no links it returns 0
		/// and leaves diffCol as passed.
		/// </summary>
		public int GetDataLinkPosDiff( ref int diffCol )
		{
			int diffRow = 0;
			if ( _dataLinkDefinesInCurrentForm.Count > 0 )
			{
				int i = 0;
				diffRow = _dataLinkDefinesInCurrentForm[ i ].PosX - _dataLinkDefinesInCurrentForm[ i ].RowNum;
				diffCol = _dataLinkDefinesInCurrentForm[ i ].PosY - _dataLinkDefinesInCurrentForm[ i ].ColNum;
			}
			return diffRow;
		}

		#region 窗体设计器生成的代码

		/// <summary>
		/// 必需的设计器变量
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The upper panel holds the tab strip and the three navigation buttons; the lower panel
		/// receives GV_Form in load and FillAxJQGridView.
		/// </summary>
		private Panel panel_leftInMain;
		private Panel panel_leftInMain_down;
		private Panel panel_leftInMain_up;
		private Panel panel_leftInMain_up_left;
		private TabControl tabControl_form;
		private Panel panel_leftInMain_up_right;
		private Button button_chooseLast;
		private Button button_chooseOneForm;
		private Button button_chooseFirst;
		private ContextMenuStrip CMS_GridLeft;
		private ToolStripMenuItem 显示隐藏行列ToolStripMenuItem;

		/// <summary>
		/// 清理所有正在使用的资源
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			// components holds the context menu created with it, so disposing components also
			// disposes CMS_GridLeft.
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// 设计器支持所需的方法
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panel_leftInMain = new Panel();
			this.panel_leftInMain_down = new Panel();
			this.panel_leftInMain_up = new Panel();
			this.panel_leftInMain_up_left = new Panel();
			this.tabControl_form = new TabControl();
			this.panel_leftInMain_up_right = new Panel();
			this.button_chooseLast = new Button();
			this.button_chooseOneForm = new Button();
			this.button_chooseFirst = new Button();
			this.CMS_GridLeft = new ContextMenuStrip( this.components );
			this.显示隐藏行列ToolStripMenuItem = new ToolStripMenuItem();
			this.panel_leftInMain.SuspendLayout();
			this.panel_leftInMain_up.SuspendLayout();
			this.panel_leftInMain_up_left.SuspendLayout();
			this.panel_leftInMain_up_right.SuspendLayout();
			this.CMS_GridLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel_leftInMain
			// 
			this.panel_leftInMain.Controls.Add( this.panel_leftInMain_down );
			this.panel_leftInMain.Controls.Add( this.panel_leftInMain_up );
			this.panel_leftInMain.Dock = DockStyle.Fill;
			this.panel_leftInMain.Location = new Point( 0, 0 );
			this.panel_leftInMain.Name = "panel_leftInMain";
			this.panel_leftInMain.Size = new Size( 891, 665 );
			this.panel_leftInMain.TabIndex = 1;
			// 
			// panel_leftInMain_down
			// 
			this.panel_leftInMain_down.Dock = DockStyle.Fill;
			this.panel_leftInMain_down.Location = new Point( 0, 27 );
			this.panel_leftInMain_down.Name = "panel_leftInMain_down";
			this.panel_leftInMain_down.Padding = new Padding( 2 );
			this.panel_leftInMain_down.Size = new Size( 891, 638 );
			this.panel_leftInMain_down.TabIndex = 0;
			// 
			// panel_leftInMain_up
			// 
			this.panel_leftInMain_up.Controls.Add( this.panel_leftInMain_up_left );
			this.panel_leftInMain_up.Controls.Add( this.panel_leftInMain_up_right );
			this.panel_leftInMain_up.Dock = DockStyle.Top;
			this.panel_leftInMain_up.Location = new Point( 0, 0 );
			this.panel_leftInMain_up.Name = "panel_leftInMain_up";
			this.panel_leftInMain_up.Size = new Size( 891, 27 );
			this.panel_leftInMain_up.TabIndex = 0;
			// 
			// panel_leftInMain_up_left
			// 
			this.panel_leftInMain_up_left.Controls.Add( this.tabControl_form );
			this.panel_leftInMain_up_left.Dock = DockStyle.Fill;
			this.panel_leftInMain_up_left.Location = new Point( 0, 0 );
			this.panel_leftInMain_up_left.Name = "panel_leftInMain_up_left";
			this.panel_leftInMain_up_left.Size = new Size( 826, 27 );
			this.panel_leftInMain_up_left.TabIndex = 0;
			// 
			// tabControl_form
			// 
			this.tabControl_form.Dock = DockStyle.Fill;
			this.tabControl_form.ItemSize = new Size( 0, 23 );
			this.tabControl_form.Location = new Point( 0, 0 );
			this.tabControl_form.Name = "tabControl_form";
			this.tabControl_form.SelectedIndex = 0;
			this.tabControl_form.Size = new Size( 826, 27 );
			this.tabControl_form.TabIndex = 0;
			this.tabControl_form.SelectedIndexChanged += new EventHandler( this.tabControl_form_SelectedIndexChanged );
			this.tabControl_form.Click += new EventHandler( this.tabControl_form_Click );
			// 
			// panel_leftInMain_up_right
			// 
			this.panel_leftInMain_up_right.Controls.Add( this.button_chooseLast );
			this.panel_leftInMain_up_right.Controls.Add( this.button_chooseOneForm );
			this.panel_leftInMain_up_right.Controls.Add( this.button_chooseFirst );
			this.panel_leftInMain_up_right.Dock = DockStyle.Right;
			this.panel_leftInMain_up_right.Location = new Point( 826, 0 );
			this.panel_leftInMain_up_right.Name = "panel_leftInMain_up_right";
			this.panel_leftInMain_up_right.Size = new Size( 65, 27 );
			this.panel_leftInMain_up_right.TabIndex = 0;
			// 
			// button_chooseLast
			// 
			this.button_chooseLast.Location = new Point( 41, 7 );
			this.button_chooseLast.Name = "button_chooseLast";
			this.button_chooseLast.Size = new Size( 20, 17 );
			this.button_chooseLast.TabIndex = 0;
			this.button_chooseLast.Text = "→";
			this.button_chooseLast.UseVisualStyleBackColor = true;
			this.button_chooseLast.Click += new EventHandler( this.button_chooseLast_Click );
			// 
			// button_chooseOneForm
			// 
			this.button_chooseOneForm.Location = new Point( 21, 7 );
			this.button_chooseOneForm.Name = "button_chooseOneForm";
			this.button_chooseOneForm.Size = new Size( 20, 17 );
			this.button_chooseOneForm.TabIndex = 0;
			this.button_chooseOneForm.Text = "…";
			this.button_chooseOneForm.UseVisualStyleBackColor = true;
			this.button_chooseOneForm.Click += new EventHandler( this.button_chooseOneForm_Click );
			// 
			// button_chooseFirst
			// 
			this.button_chooseFirst.Location = new Point( 1, 7 );
			this.button_chooseFirst.Name = "button_chooseFirst";
			this.button_chooseFirst.Size = new Size( 20, 17 );
			this.button_chooseFirst.TabIndex = 0;
			this.button_chooseFirst.Text = "←";
			this.button_chooseFirst.UseVisualStyleBackColor = true;
			this.button_chooseFirst.Click += new EventHandler( this.button_chooseFirst_Click );
			// 
			// CMS_GridLeft
			// 
			this.CMS_GridLeft.Items.AddRange( new ToolStripItem[] {
			this.显示隐藏行列ToolStripMenuItem} );
			this.CMS_GridLeft.Name = "CMS_GridLeft";
			this.CMS_GridLeft.Size = new Size( 143, 26 );
			// 
			// 显示隐藏行列ToolStripMenuItem
			// 
			this.显示隐藏行列ToolStripMenuItem.Name = "显示隐藏行列ToolStripMenuItem";
			this.显示隐藏行列ToolStripMenuItem.Size = new Size( 142, 22 );
			this.显示隐藏行列ToolStripMenuItem.Text = "显示隐藏行列";
			this.显示隐藏行列ToolStripMenuItem.Click += new EventHandler( this.显示隐藏行列ToolStripMenuItem_Click );
			// 
			// FormsFrm
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.AutoSize = true;
			this.ClientSize = new Size( 891, 665 );
			this.Controls.Add( this.panel_leftInMain );
			this.Name = "FormsFrm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "FormsFrm";
			this.Load += new EventHandler( this.FormsFrm_Load );
			this.panel_leftInMain.ResumeLayout( false );
			this.panel_leftInMain_up.ResumeLayout( false );
			this.panel_leftInMain_up_left.ResumeLayout( false );
			this.panel_leftInMain_up_right.ResumeLayout( false );
			this.CMS_GridLeft.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#endregion
	}
}
