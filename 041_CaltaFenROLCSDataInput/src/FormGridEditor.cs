/*
 * Connects the base grid editor to form definitions held in a FormParaPackage. It maps data-link
 * ids to grid cells, decides how each link's cell is edited and displayed, and builds tree or
 * check-tree editors for links that refer to entities. Setting ParaHelper swaps the definition
 * package and empties both per-link caches: edit types, filled lazily by GetCellEditorType, and
 * tree editors, filled by GetCellEditor. After the form style loads, an event handler applies
 * per-link colours and editability, while SetCellStyle sets per-cell data types and editor modes;
 * both read edit types from the same cache. GetAnalysisData summarises the numeric selected cells
 * for display.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

using AxJQGridViewControl;
using com.miletra.grid;
using CaltaFen.ROL.Client.GridEditor;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid;
using JQGridViewControl;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.JavaLib.src.grid.convertor;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.UI.DataInput.Plugin;
using System.IO;
using CaltaFen.ROL.ResourceManager;


namespace CaltaFen.ROL.CS.DataInput
{
    public class FormGridEditor : InputGridEditor
    {
        #region 变量
        /// <summary>
        /// Source of link, field and region definitions. Most methods cast it to FormParaPackage,
        /// so it must be one before they run.
        /// </summary>
        private IFormParaHelper _formParasHelper;
        //实体树
        private readonly Dictionary<int, object> _treeBuilderFinder = new Dictionary<int, object>();
        //输入类型
        private readonly Dictionary<string, CellInputTypeWrapper> _cellValueTypeFinder = new Dictionary<string, CellInputTypeWrapper>();
        /// <summary>
        /// Null until FormDataFormater is first read.
        /// </summary>
        private DataFormat _dataFormater = null;
        /// <summary>
        /// -1 means SetCellStyle uses each field's FractionDigits. Any other value sets the decimal
        /// count of every numeric cell.
        /// </summary>
        private int _digitCount = -1;
        #endregion

        public FormGridEditor(AxJQGridView gridView)
            : base(gridView)
        {
            // Subscribes so that per-link colours and editability are applied once the base class
            // reports that the form style has loaded.
            this.AfterLoadFormStyle += new AfterLoadFormStyle(FormGridEditor_AfterLoadFormStyle);
        }


        void FormGridEditor_AfterLoadFormStyle(object sender)
        {
            // The cast throws InvalidCastException unless ParaHelper holds a FormParaPackage.
            FormParaPackage pkg = (FormParaPackage)this.ParaHelper;
            string color;
            string backColor;
            object val;
            int te;
            foreach (DataLinkDefine linkDef in pkg.DataLinks.Values)
            {
                // Both colours are reset for each link, so one link's colour never carries over to
                // the next.
                color = null;
                backColor = null;
                if (this.DataLinkBackgroundColor != null)
                {
                    if (this.DataLinkBackgroundColor.TryGetValue(linkDef.ID.ToString(), out val))
                    {
                        backColor = val == null ? null : val.ToString();
                    }
                }
                if (this.DataLinkFontColor != null)
                {
                    if (this.DataLinkFontColor.TryGetValue(linkDef.ID.ToString(), out val))
                    {
                        color = val == null ? null : val.ToString();
                    }
                }
                // A link counts as calculated when its expression is non-empty and not an integer;
                // an integer expression is a field id. Example: "12" is a field link and stays
                // editable, while "A+B" is calculated and becomes read-only.
                bool bsetCalc = (!string.IsNullOrEmpty(linkDef.LinkExpression)) && (!int.TryParse(linkDef.LinkExpression, out te));
                bool en = !bsetCalc;

                if (this.DataLinkEditable != null)
                {
                    if (this.DataLinkEditable.TryGetValue(linkDef.ID.ToString(), out val))
                    {
                        // The sense is inverted: a stored true disables editing, while null or
                        // false keeps the cell editable unless the link is calculated.
                        en = ((val == null) || !((bool)val)) && (!bsetCalc);
                    }
                }

                // The link's PosX is used as the column and PosY as the row.
                JQGridCell cell = _gridView.GridData.GetCell(linkDef.PosX, linkDef.PosY);
                if (!string.IsNullOrEmpty(color))
                {
                    cell.FontColor = GridColorConverter.HtmlColorToUint(color);
                }
                if (!string.IsNullOrEmpty(backColor))
                {
                    // The colour string is passed through GetFixedColor, with "#99FF55" as its
                    // second argument, before conversion. The back style is set to solid along
                    // with it.
                    var backColor2 = GridColorConverter.GetFixedColor(backColor, "#99FF55");
                    cell.BackColor = GridColorConverter.HtmlColorToUint(backColor2);
                    cell.BackStyle = TxCellBGStyle.tx_BKST_SOLID;
                }
                // The new flag is ANDed with the existing one, so this handler can only take away
                // editability the style already gave; it never grants it.
                cell.CanModify = en && cell.CanModify;
                // Edit-mode rules run only for cells that are still editable. ERW-domain, file and
                // mini-edit links become read-only here even when the overrides allow editing.
                if (en)
                {
                    CellInputTypeWrapper cw = this.GetCellEditorType(linkDef.ID.ToString());
                    switch (cw.EditMode)
                    {
                        case EditMode.emERWDomain:
                            cell.CanModify = false;
                            break;
                        case EditMode.emFile:
                            cell.HorzAlign = TxCellTextAlign.tx_HAligCENTER;
                            cell.VertAlign = TxCellTextAlign.tx_VAligCENTER;
                            cell.DataType = TxCellDataType.CELL_DATATYPE_GRAPHIC;
                            // Row height is raised to at least 21; taller rows are left unchanged.
                            if (cell.RowHeight < 21)
                            {
                                cell.RowHeight = 21;
                            }

                            JQGridGraphicCell gCell = (JQGridGraphicCell)cell.ConvertToGraphic();
                            // The icon is written once, as a GIF taken from the resource manager,
                            // into the application base directory. Later runs reuse the existing
                            // file, and the cell refers to it by path.
                            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icon_Aattach.gif");
                            if (!File.Exists(fileName))
                            {
                                System.Drawing.Image img = ResourceManage.GetImage("Icon_Aattach");
                                img.Save(fileName, System.Drawing.Imaging.ImageFormat.Gif);
                            }
                            gCell.Reference = fileName;
                            cell.CanModify = false;
                            break;
                        case EditMode.emMiniEdit:
                            cell.CanModify = false;
                            break;
                        default:
                            break;
                    }

                    // Limited-edit links become read-only whatever their edit mode.
                    if (linkDef.EditMode == DataLinkEditMode.deLimited)
                    {
                        cell.CanModify = false;
                    }
                }
            }
        }

        public IFormParaHelper ParaHelper
        {
            get { return _formParasHelper; }
            set
            {
                // Assigning an equal helper does nothing and keeps both caches.
                if ((this._formParasHelper != null) && this._formParasHelper.Equals(value))
                {
                    return;
                }

                this._formParasHelper = value;
                // Both caches are keyed by link ids of the old definitions, so they must be
                // emptied whenever the helper changes, including when it is set to null.
                this._cellValueTypeFinder.Clear();
                this._treeBuilderFinder.Clear();
            }
        }

        /// <summary>
        /// Decimal-place override read by SetCellStyle; the default of -1 leaves the decimal count
        /// to the field definition.
        /// </summary>
        public int DigitCount
        {
            get
            {
                return _digitCount;
            }
            set
            {
                _digitCount = value;
            }
        }

        /// <summary>
        /// Keyed by the data-link id as a decimal string; each value's ToString() gives an HTML
        /// colour. A null dictionary means no overrides.
        /// </summary>
        public Dictionary<string, object> DataLinkFontColor { get; set; }

        /// <summary>
        /// Same keying as DataLinkFontColor; a colour found here also switches the cell to a solid
        /// back style.
        /// </summary>
        public Dictionary<string, object> DataLinkBackgroundColor { get; set; }

        /// <summary>
        /// Keyed by the link id as a string. A value of true makes that link read-only in the
        /// style-loaded handler.
        /// </summary>
        public Dictionary<string, object> DataLinkEditable { get; set; }

        /// <summary>
        /// Resolves each region from the base class's list by its numeric id and keeps only the
        /// regions that are not simple tables. Returns an empty list when the base class reports no
        /// regions. Region ids must parse as integers, or int.Parse throws.
        /// </summary>
        public List<DataRegionDefine> GetAllRegions()
        {
            IRegionInfo[] regionInfos = this.InternalGetAllRegions();
            List<DataRegionDefine> result = new List<DataRegionDefine>();
            if (regionInfos == null)
            {
                return result;
            }
            DataRegionDefine info;
            foreach (IRegionInfo regionInfo in regionInfos)
            {
                info = this._formParasHelper.GetDataRegionDefine(int.Parse(regionInfo.Id));
                if (info.RegionKind != DataRegionKind.drkSimpleTable)
                {
                    result.Add(info);
                }
            }
            return result;
        }

        public string GetCellData(IRecInfo recInfo, string linkId)
        {
            FormDataCell cell = this.InternalGetFormDataCell(recInfo, linkId);
            // Prefers the stored value and falls back to the title. Returns null when the record
            // has no cell for the link.
            return cell == null ? null : (cell.Value == null ? cell.Title : cell.Value);
        }

        public string GetCellTitle(IRecInfo recInfo, string linkId)
        {
            FormDataCell cell = this.InternalGetFormDataCell(recInfo, linkId);
            // Mirror of GetCellData: the title first, the value as fallback.
            return cell == null ? null : (cell.Title == null ? cell.Value : cell.Title);
        }

        /// <summary>
        /// Builds one RegionInfoImpl per region in the package and returns them sorted by
        /// RegionComparer. Every region that is not a simple table is marked as floating.
        /// </summary>
        protected override IRegionInfo[] GetRegionInfos()
        {
            List<IRegionInfo> all = new List<IRegionInfo>();
            FormParaPackage pkg = (FormParaPackage)this.ParaHelper;
            RegionInfoImpl info;
            foreach (var region in pkg.Regions.Values)
            {
                info = new RegionInfoImpl();
                info.FormId = pkg.FormDefine.ID;
                info.Id = region.ID.ToString();
                info.Bottom = region.RegionBottom;
                info.Top = region.RegionTop;
                info.Left = region.RegionLeft;
                info.Right = region.RegionRight;
                info.CardInputFormID = region.CardInputFormID;
                info.IsFloat = region.RegionKind != DataRegionKind.drkSimpleTable;
                info.RecLeastCount = region.RowsInFloatRegion;
                info.Title = region.Title;
                // In list regions, records stack along rows and each record spans the region's
                // height; for example, Top 5 and Bottom 7 give RecSpan 3. In horizontal report
                // regions, records stack along columns with a span of Right - Left + 1. Other
                // kinds keep RecDir and RecSpan at 0.
                if (region.RegionKind == DataRegionKind.drkList)
                {
                    info.RecDir = 1;
                    info.RecSpan = info.Bottom - info.Top + 1;
                }
                else if (region.RegionKind == DataRegionKind.drkReport_Horizon)
                {
                    info.RecDir = 2;
                    info.RecSpan = info.Right - info.Left + 1;
                }
                all.Add(info);
            }
            all.Sort(new RegionComparer());
            return all.ToArray();
        }

        /// <summary>
        /// The position comes directly from the link definition's PosX and PosY. A null or empty id
        /// returns null, and a non-numeric id makes int.Parse throw FormatException.
        /// </summary>
        protected override CellPos GetLinkPos(string linkId)
        {
            if (string.IsNullOrEmpty(linkId))
            {
                return null;
            }
            DataLinkDefine linkDef = this.ParaHelper.GetDataLinkDefine(int.Parse(linkId));
            return new CellPos { Col = linkDef.PosX, Row = linkDef.PosY };
        }

        /// <summary>
        /// Behaves like the single-argument overload; the position depends only on the link
        /// definition, not on the region id.
        /// </summary>
        protected override CellPos GetLinkPos(string regionId, string linkId)
        {
            if (string.IsNullOrEmpty(linkId))
            {
                return null;
            }
            DataLinkDefine linkDef = this.ParaHelper.GetDataLinkDefine(int.Parse(linkId));
            return new CellPos { Col = linkDef.PosX, Row = linkDef.PosY };
        }

        /// <summary>
        /// Reverse lookup from a grid column and row to a link id; returns null when no link sits
        /// at that position.
        /// </summary>
        public override string GetLinkId(LinkPos linkPos)
        {
            if (linkPos == null)
            {
                return null;
            }
            DataLinkDefine linkDef = this.ParaHelper.GetDataLinkDefineByPos(linkPos.Col, linkPos.Row);
            if (linkDef != null)
            {
                return linkDef.ID.ToString();
            }
            return null;
        }

        public override EditMode GetEditModeByLinkId(string linkId)
        {
            // Builds and caches the link's edit type on first use, then returns the cached value.
            CellInputTypeWrapper cw = this.GetCellEditorType(linkId);
            return cw.EditMode;
        }

        /// <summary>
        /// Returns the id of the region that owns the link at this position, or null.
        /// </summary>
        protected override string GetRegionIdByLinkPos(LinkPos linkPos)
        {
            if (linkPos == null)
            {
                return null;
            }
            DataLinkDefine linkDef = this.ParaHelper.GetDataLinkDefineByPos(linkPos.Col, linkPos.Row);
            if (linkDef != null)
            {
                return linkDef.DataRegionID.ToString();
            }
            return null;
        }

        /// <summary>
        /// Returns a tree editor only for entity and mini-selection edit modes on links that have
        /// an entity view in the package; other links get null. Built editors are cached by link id
        /// and reused until ParaHelper changes.
        /// </summary>
        protected override object GetCellEditor(string regionId, string linkId, FormDataCell formDataCell, CellPos cellPos)
        {
            if (string.IsNullOrEmpty(linkId))
            {
                return null;
            }
            CellInputTypeWrapper cw = this.GetCellEditorType(linkId);
            if (cw.EditMode != EditMode.emEntityTree
                && cw.EditMode != EditMode.emEntityList
                && cw.EditMode != EditMode.emEntityExtTree
                && cw.EditMode != EditMode.emUnitContainer
                && cw.EditMode != EditMode.emMiniMultiSel
                && cw.EditMode != EditMode.emMiniTreeSel
                && cw.EditMode != EditMode.emMiniListSel
                && cw.EditMode != EditMode.emMiniExtTreeSel
                )
            {
                return null;
            }

            FormParaPackage pkg = (FormParaPackage)this.ParaHelper;
            int viewId;
            object editor = null;
            int defId = int.Parse(linkId);
            if (pkg.EnityViews.TryGetValue(defId, out viewId))
            {
                if (!this._treeBuilderFinder.TryGetValue(defId, out editor))
                {
                    DataLinkDefine l = pkg.GetDataLinkDefine(int.Parse(linkId));
                    bool isLimitRefer = false;
                    int fieldId;
                    // A multi-select check tree is used when the link's expression is a field id
                    // whose field allows multiple selection; otherwise a single-select tree is
                    // built.
                    if (!string.IsNullOrEmpty(l.LinkExpression) && int.TryParse(l.LinkExpression, out fieldId))
                    {
                        FieldDefine def = pkg.GetFieldDefine(fieldId);
                        isLimitRefer = (def != null) && def.AllowMultSelect;
                    }
                    if (!isLimitRefer)
                    {
                        // The single cell's editor mode is set before its editor object is fetched
                        // and cast to the matching type.
                        _gridView.SetEditorMode(cellPos.Col, cellPos.Row, cellPos.Col, cellPos.Row,TxEditMode.tx_EM_TREE);
                        TreeEditor editor2 = (TreeEditor)_gridView.GetEitor(cellPos.Col, cellPos.Row);
                        bool buildEditor = StaticTreeClass.GenerateTreeEditor( editor2, cellPos.Col, cellPos.Row, viewId, l.EnumStyle, false);
                        // The editor is cached only when GenerateTreeEditor reports success and
                        // the tree has at least one node. Otherwise editor stays null, nothing is
                        // cached, and the next call tries again.
                        if (editor2 != null && editor2.TotalCount > 0)
                        {
                            if (buildEditor)
                            {
                                // Removing first prevents Dictionary.Add from throwing on a
                                // duplicate key.
                                this._treeBuilderFinder.Remove(defId);
                                this._treeBuilderFinder.Add(defId, editor2);
                                editor = editor2;
                            }
                        }
                    }
                    else
                    {
                        _gridView.SetEditorMode(cellPos.Col, cellPos.Row, cellPos.Col, cellPos.Row, TxEditMode.tx_EM_CHECKTREE);
                        CheckTreeEditor editor2 = (CheckTreeEditor)_gridView.GetEitor(cellPos.Col, cellPos.Row);
                        bool buildEditor = StaticTreeClass.GenerateTreeEditor(editor2, cellPos.Col, cellPos.Row, viewId, l.EnumStyle, false);
                        if (editor2 != null && editor2.TotalCount > 0)
                        {
                            if (buildEditor)
                            {
                                this._treeBuilderFinder.Remove(defId);
                                this._treeBuilderFinder.Add(defId, editor2);
                                editor = editor2;
                            }
                        }
                    }
                }
                // Applied to every TreeEditor result, whether fresh or cached: leaf-only selection
                // is the opposite of the field's AllowNotLeafNodeRefer flag.
                if (editor != null && editor is TreeEditor)
                {
                    //数据连接树形是否只选叶子节点
                    DataLinkDefine define = ParaHelper.GetDataLinkDefine(int.Parse(linkId));
                    FieldDefine def = ParaHelper.GetFieldDefine(int.Parse(define.LinkExpression));
                    (editor as TreeEditor).TreeLeafOnly = !def.AllowNotLeafNodeRefer;
                }
            }
            return editor;
        }

        /// <summary>
        /// Turns a semicolon-separated list of codes into code|title pairs using the link's entity
        /// view. Returns false, with a null output, when the input or link id is empty, the mode is
        /// not a mini selection, the link has no entity view, or no hash list is available.
        /// Example: "A;B;" with only A known becomes "A|&lt;value for A&gt;;B;".
        /// </summary>
        protected override bool GetMutlSelEdtorText(string regionId, string linkId, string cellData, out string newCellValue)
        {
            newCellValue = null;
            if (string.IsNullOrEmpty(cellData))
            {
                return false;
            }
            if (string.IsNullOrEmpty(linkId))
            {
                return false;
            }

            CellInputTypeWrapper cw = this.GetCellEditorType(linkId);
            if (cw.EditMode != EditMode.emMiniMultiSel
                && cw.EditMode != EditMode.emMiniTreeSel
                && cw.EditMode != EditMode.emMiniListSel
                && cw.EditMode != EditMode.emMiniExtTreeSel
            )
            {
                return false;
            }
            FormParaPackage pkg = (FormParaPackage)this.ParaHelper;
            int viewId;
            if (!pkg.EnityViews.TryGetValue(int.Parse(linkId), out viewId))
            {
                return false;
            }
            HashList<string, string> dic = StaticTreeClass.GetVersionHashList(viewId, false);
            if (dic == null)
            {
                return false;
            }
            StringBuilder list = new StringBuilder();
            // Empty segments from doubled or trailing semicolons are dropped, and each code that
            // is kept ends with a semicolon.
            foreach (string key in cellData.Split(';'))
            {
                if (!string.IsNullOrEmpty(key))
                {
                    if (dic.ContainsKey(key))
                    {
                        list.Append(key + "|" + dic.ValueOf(key)).Append(";");
                    }
                    else
                    {
                        list.Append(key).Append(";");
                    }
                }
            }
            newCellValue = list.ToString();
            return true;
        }

        /// <summary>
        /// Builds and caches a link's edit type on first request. The link's expression counts as a
        /// field id only when it parses as an integer; otherwise the field is null. A field with a
        /// show format wins. Failing that, a selector view or referring field picks code, title or
        /// code-title display from the link's enum style. Anything else gets default display.
        /// </summary>
        internal CellInputTypeWrapper GetCellEditorType(string linkId)
        {
            CellInputTypeWrapper cw;
            if (!this._cellValueTypeFinder.TryGetValue(linkId, out cw))
            {
                DataLinkDefine l = this.ParaHelper.GetDataLinkDefine(int.Parse(linkId));
                FieldDefine f = null;
                int fieldId;
                if ((l != null) && int.TryParse(l.LinkExpression, out fieldId))
                {
                    f = this.ParaHelper.GetFieldDefine(fieldId);
                }

                cw = new CellInputTypeWrapper();
                cw.EditMode = EditModeConvert.GetEditMode( l, f);
                cw.FieldDef = f;
                if ((f != null) && !string.IsNullOrEmpty(f.ShowFormat))
                {
                    cw.ShowType = CellShowType.cs_Formated;
                }
                else
                {
                    if (((l != null) && (l.SelectorViewID > 0))
                        || ((f != null) && (f.ReferField > 0)))
                    {
                        switch (l.EnumStyle)
                        {
                            case DataLinkEnumStyle.esTitile:
                                cw.ShowType = CellShowType.cs_Title;
                                break;

                            case DataLinkEnumStyle.esCodeTitle:
                                cw.ShowType = CellShowType.cs_CodeTitle;
                                break;

                            default:
                                cw.ShowType = CellShowType.cs_Code;
                                break;
                        }
                    }
                    else
                    {
                        cw.ShowType = CellShowType.cs_Default;
                    }
                }

                // Entries stay until ParaHelper's setter clears the cache.
                this._cellValueTypeFinder.Add(linkId, cw);
            }

            return cw;
        }

        /// <summary>
        /// 设置单元格的属性：输入方式等
        /// </summary>
        /// <param name="regionId"></param>
        /// <param name="linkId"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        protected override void SetCellStyle(string regionId, string linkId, int row, int col)
        {
            // The link is resolved from the cell's column and row. Cells with no link, or empty
            // cells, are left untouched.
            FormParaPackage pkg = (FormParaPackage)this.ParaHelper;
            DataLinkDefine l = pkg.GetDataLinkDefineByPos(col, row);
            if (l == null)
            {
                return;
            }
            JQGridCell cell = _gridView.GridData.GetCell(col, row);

            if (cell.EmptyCell)
            {
                return;
            }

            CellInputTypeWrapper cw = this.GetCellEditorType(l.ID.ToString());
            // Unlike the style-loaded handler, this applies data types and editor modes without
            // checking the editability overrides.
            switch (cw.EditMode)
            {
                case EditMode.emERWDomain:
                    cell.CanModify = false;
                    break;
                case EditMode.emDitInt:
                    if (cw.FieldDef != null)
                    {
                        switch (cw.FieldDef.Type)
                        {
                            // Numbers, dates and timestamps become numeric cells. Example: with
                            // DigitCount -1 and FractionDigits 2 the cell shows 2 decimals; with
                            // DigitCount 4 every such cell shows 4.
                            case FieldType.emNUMBER:
                            case FieldType.emDate:
                            case FieldType.emTimestamp:
                                cell.DataType = TxCellDataType.tx_NUMBER;
                                JQGridNumberCell numberCell = cell.ConvertToNumber();
                                numberCell.Decimal = this._digitCount == -1 ? cw.FieldDef.FractionDigits : this._digitCount;
                                // Thousands separators are switched on only for cells that are not
                                // percentages.
                                if (!numberCell.IsPercent)
                                {
                                    numberCell.ThoundsMark = true;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case EditMode.emTEXTBOX:
                    break;
                case EditMode.emEntityTree:
                case EditMode.emEntityList:
                case EditMode.emEntityExtTree:
                case EditMode.emUnitContainer:
                    // Only the editor mode is set here; GetCellEditor builds the tree content.
                    _gridView.SetEditorMode(cell.ColNum, cell.RowNum, cell.ColNum, cell.RowNum, TxEditMode.tx_EM_TREE);
                    break;
                case EditMode.emLIMITDATE:
                    break;
                case EditMode.emLongString:
                    cell.DataType = TxCellDataType.tx_TEXTMULTI;
                    break;
                case EditMode.emMiniMultiSel:
                case EditMode.emMiniTreeSel:
                case EditMode.emMiniListSel:
                case EditMode.emMiniExtTreeSel:
                    // Mini-selection links get the same tree editor mode; GetMutlSelEdtorText
                    // later formats their values as code|title pairs.
                    _gridView.SetEditorMode(cell.ColNum, cell.RowNum, cell.ColNum, cell.RowNum, TxEditMode.tx_EM_TREE);
                    break;
                case EditMode.emMiniEdit:
                    cell.CanModify = false;
                    break;
                // Same attachment-icon setup as in the style-loaded handler, but this path leaves
                // CanModify unchanged.
                case EditMode.emFile:
                    cell.HorzAlign = TxCellTextAlign.tx_HAligCENTER;
                    cell.VertAlign = TxCellTextAlign.tx_VAligCENTER;
                    cell.DataType = TxCellDataType.CELL_DATATYPE_GRAPHIC;
                    if (cell.RowHeight < 21)
                    {
                        cell.RowHeight = 21;
                    }

                    JQGridGraphicCell gCell = (JQGridGraphicCell)cell.ConvertToGraphic();
                    string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icon_Aattach.gif");
                    if (!File.Exists(fileName))
                    {
                        System.Drawing.Image img = ResourceManage.GetImage("Icon_Aattach");
                        img.Save(fileName, System.Drawing.Imaging.ImageFormat.Gif);
                    }
                    gCell.Reference = fileName;
                    break;

                case EditMode.emFixedNumber:
                    break;
                case EditMode.emDitDecimal:
                    break;
                case EditMode.emComboBox:
                    break;
                case EditMode.emButton:
                    break;
                case EditMode.emPassword:
                    break;
                case EditMode.emCustom:
                    break;
                default:
                    break;
            }

            // Applied after the switch, so limited links end up read-only whatever the edit mode
            // set.
            if (l.EditMode == DataLinkEditMode.deLimited)
            {
                cell.CanModify = false;
            }
        }

        /// <summary>
        /// Summarises the selected cells that are numeric and non-empty: maximum, minimum, sum and
        /// average. The average is rounded to the largest decimal count among those cells. Returns
        /// null for no selection, a single selected cell, or no numeric values. Example: 1.5 (1
        /// decimal) and 2.25 (2 decimals) give max 2.25, min 1.5, total 3.75 and average 1.88.
        /// </summary>
        public string GetAnalysisData()
        {
            JQGridCell[] cells = this.GetSelectCells();
            if (cells == null || cells.Length == 1)
            {
                return null;
            }
            double min = 0.0;
            double max = 0.0;
            double total = 0.0;
            int digitCount = 0;
            int cellCount = 0;
            foreach (JQGridCell cell in cells)
            {
                if (cell.DataType == TxCellDataType.tx_NUMBER)
                {
                    if (!string.IsNullOrEmpty(cell.CellData))
                    {
                        int tmpd = cell.ConvertToNumber().Decimal;
                        if (digitCount < tmpd)
                        {
                            digitCount = tmpd;
                        }
                        // double.Parse uses the current culture, so CellData must be written in
                        // that culture's number format.
                        double val = double.Parse(cell.CellData);
                        if (cellCount == 0)
                        {
                            // The first counted value sets both min and max, so selections made
                            // only of negative or only of positive numbers still report correct
                            // extremes.
                            min = max = val;
                        }
                        else
                        {
                            if (min > val)
                            {
                                min = val;
                            }
                            if (max < val)
                            {
                                max = val;
                            }
                        }
                        total += val;
                        cellCount++;
                    }
                }
            }
            if (cellCount != 0)
            {
                return string.Format("最大：{0}  最小：{1}  合计：{2}  平均：{3}", max, min, total, Math.Round(total / cellCount, digitCount));
            }
            return null;
        }

        /// <summary>
        /// Created once per editor with the current user's id, then reused.
        /// </summary>
        private DataFormat FormDataFormater
        {
            get
            {
                if (this._dataFormater == null)
                {
                    this._dataFormater = new DataFormat(CacheMgr.User.UserId);
                }
                return this._dataFormater;
            }
        }

        /// <summary>
        /// Nested variant that adds TableId. It is a separate type from the namespace-level
        /// CellParaInfoImpl.
        /// </summary>
        public class CellParaInfoImpl : ICellParaInfo
        {
            #region ICellParaInfo 成员

            public int DataRegionId {get; set; }
            public int DataLinkId { get; set; }
            public int TableId { get; set; }

            #endregion
        }
    }
}
