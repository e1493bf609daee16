/*
 * Reads an audit form's grid layout and finds which field codes lie where labelled regions meet.
 * The constructor reverses chushiInfo, loads the form's data links keyed by position and decodes
 * the grid from the form's binary data before InitParas runs, because that step reads both.
 * InitParas locates regions whose cell text is an shsx name (sx regions) or a chushiInfo value (bm
 * regions), and caps each region's reach with CalcLimit. It then pairs every bm region with every
 * sx region and takes the first run of three consecutive field-linked cells in each crossing. The
 * results are exposed through three get-only properties: field codes per bm code, write-back
 * fields per model code, and sx names keyed by each triple's middle field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using com.miletra.grid;
namespace CaltaFen.ROL.BLL.FinalAccountsAudit
{
    class AuditGridHelper
    {
        internal enum FieldDirection
        {
            Vertical, Horizontal
        }
        internal enum FindDirection
        {
            Right, Down
        }
        /// <summary>
        /// Layouts that GetCrossRegion recognises: RightDown when one region lies wholly above and
        /// to the right of the other, Rightright when one lies to the right of the other within its
        /// rows, and Downdown when one lies below the other within its columns.
        /// </summary>
        internal enum CrossType
        {
            Rightright, Downdown, RightDown
        }
        /// <summary>
        /// Number of consecutive field-linked cells that form one item's field list; a crossing
        /// narrower than this yields nothing.
        /// </summary>
        private const int CrossFieldsCount = 3;
        /// <summary>
        /// Index in that three-field list whose code keys _auditItemsOrmErrors, that is, the middle
        /// field.
        /// </summary>
        private const int ShjgFieldIndex = 1;
        private readonly FieldDirection DefaultDirection = FieldDirection.Horizontal;

        private IList<string> _shsx;
        /// <summary>
        /// Reverse of chushiInfo: it maps a bm cell text to its chushiInfo key, and that key
        /// becomes BmRegion.Code.
        /// </summary>
        private Dictionary<string, string> _chushiOrmCode;
        private Dictionary<string, string> _writeBackSxs;
        private FormDefine _auditFormDefine;
        /// <summary>
        /// Form data links keyed as "column_row", loaded once by InitDataLinks.
        /// </summary>
        private Dictionary<string, DataLinkDefine> _dataLinks;
        private GridData _gridData;
        private string[] _writeBackBms;
        //初审的ORM编码及字段
        private Dictionary<string, List<string>> _chushiOrmFields;
        //模式ORM编码及回写字段
        private Dictionary<string, Dictionary<string, List<string>>> _modelOrmWriteBackFields;
        //审核事项对应ORM编码及错误信息语义field
        private Dictionary<string, Dictionary<string, string>> _auditItemsOrmErrors;

        #region Set和Get方法
        /// <summary>
        /// Per bm code, the fields of every crossing found with any sx region, three per crossing,
        /// gathered into one list; null if the constructor got a null argument.
        /// </summary>
        public Dictionary<string, List<string>> ChushiOrmFields
        {
            get
            {
                return _chushiOrmFields;
            }
        }

        /// <summary>
        /// Keyed by model code, then by chushiInfo key; each value is a crossing's three fields, or
        /// an empty list if no crossing was found for that pair.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<string>>> ModelOrmWriteBackFields
        {
            get
            {
                return _modelOrmWriteBackFields;
            }
        }

        /// <summary>
        /// Per bm code, maps each crossing's middle field to the sx name that produced it.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> AuditItemsOrmErrors
        {
            get
            {
                return _auditItemsOrmErrors;
            }
        }
        #endregion
        /// <summary>
        /// Does nothing if any argument is null, which leaves all result properties null.
        /// InitDataLinks and InitGridData must run before InitParas, because InitParas reads both.
        /// </summary>
        internal AuditGridHelper(IList<string> shsx, Dictionary<string, string> chushiInfo, Dictionary<string, string> writeBackSxs, FormDefine shjlzb)
        {
            if (shsx != null && chushiInfo != null && writeBackSxs != null && shjlzb != null)
            {
                _shsx = shsx;
                // ReverseDic throws ArgumentException if two chushiInfo entries share a value.
                _chushiOrmCode = ReverseDic(chushiInfo);
                _writeBackBms = chushiInfo.Keys.ToArray();
                _writeBackSxs = writeBackSxs;
                _auditFormDefine = shjlzb;
                InitDataLinks(_auditFormDefine.ID);//初始化datalink
                InitGridData(_auditFormDefine);//初始化gird data
                InitParas();//为变量赋值
            }
        }
        /// <summary>
         /// 为变量赋值
         /// </summary>
        private void InitParas()
        {
            Dictionary<string, SxRegion> sxRegions;//审核事项左上右下坐标列表
            Dictionary<string, BmRegion> bmRegions;//报表编码左上右下坐标列表
            _chushiOrmFields = new Dictionary<string, List<string>>();
            // Pre-filled with empty lists so that every pair of model code and chushiInfo key has
            // an entry even when no crossing is found.
            _modelOrmWriteBackFields = InitWriteBackDic();
            _auditItemsOrmErrors = new Dictionary<string, Dictionary<string, string>>();
            GetAuditRegions(out sxRegions, out bmRegions);//找出审核事项和报表编码的区域
            foreach (var bm in bmRegions)
            {
                string ormCode = bm.Value.Code;
                List<string> fields = new List<string>();
                Dictionary<string, string> auditItemsError = new Dictionary<string, string>();
                bool writeBackToChushiOrm = _writeBackBms.Contains(ormCode);
                foreach (var sx in sxRegions)
                {
                    // Null unless the regions cross in a recognised layout that holds a run of
                    // three field-linked cells.
                    var itemFields = GetCrossFields(bm.Value, sx.Value);
                    if (itemFields != null)
                    {
                        fields.AddRange(itemFields);
                        string modelOrmCode = string.Empty;
                        if (writeBackToChushiOrm)//要回写初审ORM，需要把回写字段记录下来
                        {

                            // The indexer replaces the pre-filled empty list; if several sx names
                            // map to one model code, the last one processed for this bm code wins.
                            if (_writeBackSxs.TryGetValue(sx.Key, out modelOrmCode))
                            {
                                //不能存在同样的事项编码！！！重要！！！否则可以用字典
                                _modelOrmWriteBackFields[modelOrmCode][ormCode] = itemFields;
                            }
                        }
                        // Add throws ArgumentException if two sx regions crossing this bm region
                        // yield the same middle field.
                        auditItemsError.Add(itemFields[ShjgFieldIndex], sx.Key);
                    }
                }
                // Every bm region gets an entry here, possibly an empty list; distinct cell texts
                // map to distinct chushiInfo keys, so codes do not repeat.
                _chushiOrmFields.Add(ormCode, fields);
                _auditItemsOrmErrors.Add(ormCode, auditItemsError);
            }
        }

        /// <summary>
        /// Creates one outer entry per writeBackSxs value, each holding an empty list per
        /// chushiInfo key; Add throws ArgumentException if two sx names share a model code.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<string>>> InitWriteBackDic()
        {
            Dictionary<string, Dictionary<string, List<string>>> dic = new Dictionary<string, Dictionary<string, List<string>>>();
            foreach (var modelSx in _writeBackSxs)
            {
                Dictionary<string, List<string>> field2Bm = new Dictionary<string, List<string>>();
                foreach (var bm in _writeBackBms)
                {
                    List<string> fields = new List<string>();
                    field2Bm.Add(bm, fields);
                }
                dic.Add(modelSx.Value, field2Bm);
            }
            return dic;
        }
        /// <summary>
        /// 找出审核事项和报表编码的区域
        /// </summary>
        /// <param name="sxRegions">输出审核事项区域列表</param>
        /// <param name="bmRegions">输出报表编码区域列表</param>
        private void GetAuditRegions(out Dictionary<string, SxRegion> sxRegions, out Dictionary<string, BmRegion> bmRegions)
        {

            sxRegions = new Dictionary<string, SxRegion>();
            bmRegions = new Dictionary<string, BmRegion>();
            //从第二行开始遍历
            for (int i = 1; i < _gridData.RowCount; i++)
            {
                //从第二列开始遍历
                for (int j = 1; j < _gridData.ColCount; j++)
                {
                    GridCell gridCell = _gridData.getCell(j, i);
                    if (!gridCell.EmptyCell)
                    {
                        if (gridCell.CellData != null)
                        {
                            // expandCell gives the bounds of the merged cell at this position, so
                            // a region spans its whole merged label.
                            CellField cellField = _gridData.expandCell(j, i);
                            // Only the first cell with a given name is kept; the same cell text
                            // may start both an sx region and a bm region.
                            if (_shsx.Contains(gridCell.CellData) && !sxRegions.ContainsKey(gridCell.CellData))
                            {
                                sxRegions.Add(gridCell.CellData, new SxRegion(cellField, gridCell.CellData));
                            }
                            string code = string.Empty;
                            if (_chushiOrmCode.TryGetValue(gridCell.CellData, out code) && !bmRegions.ContainsKey(gridCell.CellData))
                            {
                                //添加区域的同时添加相应表明编码用于后续计算令一个区域用
                                bmRegions.Add(gridCell.CellData, new BmRegion(cellField, gridCell.CellData, code));
                            }
                            // Jump to the merged cell's last column so that j++ resumes just past
                            // it instead of revisiting it.
                            j = cellField.right;
                        }
                    }
                }
            }

            // Limits are computed among bm regions and among sx regions separately; a region with
            // no neighbour to its right or below keeps 0, which GetCrossRegion later replaces with
            // the grid edge.
            BmRegion.CalcLimit(new List<BmRegion>(bmRegions.Values));
            SxRegion.CalcLimit(new List<SxRegion>(sxRegions.Values));
        }
        /// <summary>
        /// 获取两个区域交叉处的字段
        /// </summary>
        /// <param name="bmRegion">报表编码区域</param>
        /// <param name="sxRegion">审核事项区域</param>
        /// <returns>交叉处的字段编码</returns>
        private List<string> GetCrossFields(BmRegion bmRegion, SxRegion sxRegion)
        {

            // RightDown and Rightright crossings are read on their top row only; Downdown
            // crossings are tried row by row downwards until one row yields a triple.
            CrossRegion crossRegion = GetCrossRegion(bmRegion, sxRegion);
            if (crossRegion == null)
            {
                return null;
            }
            if (crossRegion.FieldDirection == FieldDirection.Horizontal)
            {
                // For example, a crossing over columns 4 to 5 has ColSpan 2 and cannot hold three
                // fields side by side.
                if (crossRegion.ColSpan < CrossFieldsCount)
                {
                    return null;
                }
                if (crossRegion.CrossType == CrossType.RightDown || crossRegion.CrossType == CrossType.Rightright)
                {
                    int row = crossRegion.top;
                    var fields = GetHorizDirectionFields(crossRegion, row);
                    return fields;
                }
                else if (crossRegion.CrossType == CrossType.Downdown)
                {
                    int row = crossRegion.top;
                    while (row <= crossRegion.bottom)
                    {
                        int col = crossRegion.left;
                        var fields = GetHorizDirectionFields(crossRegion, row);
                        if (fields != null)
                        {
                            return fields;
                        }
                        // Step below the merged cell at the crossing's left column so that a tall
                        // cell is scanned only once; if no row qualifies, the loop ends and null
                        // is returned.
                        row = _gridData.expandCell(col, row).bottom + 1;
                    }
                }

            }
            return null;
        }
        /// <summary>
        /// Walks one row from left to right, a merged cell at a time, and returns the first three
        /// consecutive cells that each have a field definition. A cell without one clears the run:
        /// cells a, blank, b, c, d give b, c, d. Returns null if no such run ends by
        /// crossRegion.right.
        /// </summary>
        private List<string> GetHorizDirectionFields(CrossRegion crossRegion, int row)
        {
            List<string> fields = new List<string>();
            int col = crossRegion.left;

            while (col <= crossRegion.right)
            {
                CellField cellField = _gridData.expandCell(col, row);
                var fd = GetFieldDefine(col, row);
                col = cellField.right + 1;
                if (fd == null)
                {
                    fields.Clear();
                }
                else
                {
                    fields.Add(fd.Code);
                    if (fields.Count == CrossFieldsCount)
                    {
                        return fields;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tests six layouts in order and returns the first match as the crossing's bounds; each bm
        /// check has a mirror check with sx and bm swapped.
        /// </summary>
        private CrossRegion GetCrossRegion(BmRegion bm, SxRegion sx)
        {

            //覆盖全部情况
            if (bm.RightLimit == 0)
            {
                // Zero means CalcLimit found no neighbour; it becomes the last column or row
                // index, and the change stays on the region object for later pairs.
                bm.RightLimit = _gridData.ColCount - 1;
            }
            if (bm.DownLimit == 0)
            {
                bm.DownLimit = _gridData.RowCount - 1;
            }
            if (sx.RightLimit == 0)
            {
                sx.RightLimit = _gridData.ColCount - 1;
            }
            if (sx.DownLimit == 0)
            {
                sx.DownLimit = _gridData.RowCount - 1;
            }


            // Example: sx at column 1, row 5 and bm at columns 3 to 5, row 2, with bm.DownLimit
            // and sx.RightLimit both 9, give a crossing over columns 3 to 5 on row 5, which is the
            // upper region's columns and the lower region's rows.
            if (bm.bottom < sx.top && bm.left > sx.right && bm.DownLimit >= sx.bottom && sx.RightLimit >= bm.right)
            {
                CellField cellField = new CellField(bm.left, sx.top, bm.right, sx.bottom);
                return new CrossRegion(cellField, CrossType.RightDown, DefaultDirection);
            }

            if (sx.bottom < bm.top && sx.left > bm.right && sx.DownLimit >= bm.bottom && bm.RightLimit >= sx.right)
            {
                CellField cellField = new CellField(sx.left, bm.top, sx.right, bm.bottom);
                return new CrossRegion(cellField, CrossType.RightDown, DefaultDirection);
            }

            // bm lies to the right of sx within sx's rows, so the crossing runs from the column
            // after bm to bm.RightLimit on bm's rows. Example: sx at columns 1 to 2, rows 3 to 6,
            // and bm at column 3, row 4, with both right limits 8, give columns 4 to 8 on row 4.
            if (bm.left > sx.right && bm.top >= sx.top && bm.bottom <= sx.bottom && bm.RightLimit > bm.right && sx.RightLimit > bm.right)
            {
                CellField cellField = new CellField(bm.right + 1, bm.top, bm.RightLimit, bm.bottom);
                return new CrossRegion(cellField, CrossType.Rightright, DefaultDirection);
            }

            if (sx.left > bm.right && sx.top >= bm.top && sx.bottom <= bm.bottom && sx.RightLimit > sx.right && bm.RightLimit > sx.right)
            {
                CellField cellField = new CellField(sx.right + 1, sx.top, sx.RightLimit, sx.bottom);
                return new CrossRegion(cellField, CrossType.Rightright, DefaultDirection);
            }

            // bm lies below sx within sx's columns, so the crossing covers bm's columns from the
            // row after bm down to bm.DownLimit.
            if (bm.top > sx.bottom && bm.left >= sx.left && bm.right <= sx.right && bm.DownLimit > bm.bottom && sx.DownLimit > bm.bottom)
            {
                CellField cellField = new CellField(bm.left, bm.bottom + 1, bm.right, bm.DownLimit);
                return new CrossRegion(cellField, CrossType.Downdown, DefaultDirection);
            }

            if (sx.top > bm.bottom && sx.left >= bm.left && sx.right <= bm.right && sx.DownLimit > sx.bottom && bm.DownLimit > sx.bottom)
            {
                CellField cellField = new CellField(sx.left, sx.bottom + 1, sx.right, sx.DownLimit);
                return new CrossRegion(cellField, CrossType.Downdown, DefaultDirection);
            }
            // Overlapping regions and other layouts have no crossing, since every case above needs
            // strict separation.
            return null;
        }



        /// <summary>
        /// Rectangle of grid cells labelled by Name; RightLimit and DownLimit bound how far its
        /// reach extends, with 0 meaning unset.
        /// </summary>
        internal class AuditRegion : CellField
        {

            public AuditRegion(CellField cellField, string name) : base(cellField)
            {
                this.Name = name;
            }

            public AuditRegion(int l, int t, int r, int b, string name) : base(l, t, r, b)
            {
                this.Name = name;
            }

            public string Name;

            /// <summary>
            /// 计算分析同表多事项的区域
            /// </summary>
            /// <param name="auditRegions">区域列表</param>
            public static void CalcLimit(IList<AuditRegion> auditRegions)
            {
                // For each ordered pair, a neighbour to the right with overlapping rows caps
                // RightLimit at the column before it; otherwise a neighbour below with overlapping
                // columns caps DownLimit. The nearest neighbour wins: a region at columns 1 to 2
                // with neighbours starting at columns 5 and 3 ends with RightLimit 2, in either
                // order.
                foreach (var sx1 in auditRegions)
                {
                    foreach (var sx2 in auditRegions)
                    {
                        if (!ReferenceEquals(sx1, sx2))
                        {
                            //水平方向需要设置右限
                            if (sx1.right < sx2.left && sx1.top <= sx2.bottom && sx1.bottom >= sx2.top)
                            {
                                if (sx1.RightLimit == 0 || sx1.RightLimit > sx2.left - 1)
                                {
                                    sx1.RightLimit = sx2.left - 1;
                                }
                            }
                            //垂直方向需要设置下限
                            else if (sx1.bottom < sx2.top && sx1.left <= sx2.right && sx1.right >= sx2.left)
                            {
                                if (sx1.DownLimit == 0 || sx1.DownLimit > sx2.top - 1)
                                {
                                    sx1.DownLimit = sx2.top - 1;
                                }
                            }
                        }
                    }
                }
            }



            public int RightLimit { get; set; }

            public int DownLimit { get; set; }

            /// <summary>
            /// Inclusive: top 2 and bottom 4 give 3.
            /// </summary>
            public int RowSpan
            {
                get
                {
                    return this.bottom - this.top + 1;
                }
            }

            public int ColSpan
            {
                get
                {
                    return this.right - this.left + 1;
                }
            }

            /// <summary>
            /// 判断交叉区域是否合法，右和下必须在审核事项的右边或下边
            /// </summary>
            /// <param name="crossRegion">交叉域</param>
            /// <returns>通过或不通过</returns>
            public bool IsLegalCrossRegion(CrossRegion crossRegion)
            {
                // Passes when the crossing's top is at or below this region's top and its left
                // column is at or beyond this region's right column.
                if (crossRegion.top >= this.top && crossRegion.left >= this.right)
                {
                    return true;
                }

                return false;
            }
        }

        internal class SxRegion : AuditRegion
        {
            public SxRegion(CellField cellField, string name) : base(cellField, name)
            {
            }

            public SxRegion(int l, int t, int r, int b, string name) : base(l, t, r, b, name)
            {
            }
            public FindDirection FindDirection;
            /// <summary>
            /// Same rules as AuditRegion.CalcLimit, copied here because IList&lt;SxRegion&gt; does
            /// not convert to IList&lt;AuditRegion&gt;. Regions from GetAuditRegions start at
            /// column and row 1 or later, so any limit set here is at least 1 and 0 keeps meaning
            /// unset.
            /// </summary>
            public static new void CalcLimit(IList<SxRegion> auditRegions)
            {
                foreach (var sx1 in auditRegions)
                {
                    foreach (var sx2 in auditRegions)
                    {
                        if (!ReferenceEquals(sx1, sx2))
                        {
                            //水平方向需要设置右限
                            if (sx1.right < sx2.left && sx1.top <= sx2.bottom && sx1.bottom >= sx2.top)
                            {
                                if (sx1.RightLimit == 0 || sx1.RightLimit > sx2.left - 1)
                                {
                                    sx1.RightLimit = sx2.left - 1;
                                }
                            }
                            //垂直方向需要设置下限
                            else if (sx1.bottom < sx2.top && sx1.left <= sx2.right && sx1.right >= sx2.left)
                            {
                                if (sx1.DownLimit == 0 || sx1.DownLimit > sx2.top - 1)
                                {
                                    sx1.DownLimit = sx2.top - 1;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Labelled by a chushiInfo value; Code holds the matching chushiInfo key.
        /// </summary>
        internal class BmRegion : AuditRegion
        {
            public BmRegion(CellField cellField, string name, string code) : base(cellField, name)
            {
                this.Code = code;
            }

            public BmRegion(int l, int t, int r, int b, string name, string code) : base(l, t, r, b, name)
            {
                this.Code = code;
            }

            public string Code;
            public FindDirection FindDirection;
            public static new void CalcLimit(IList<BmRegion> auditRegions)
            {
                foreach (var sx1 in auditRegions)
                {
                    foreach (var sx2 in auditRegions)
                    {
                        if (!ReferenceEquals(sx1, sx2))
                        {
                            //水平方向需要设置右限
                            if (sx1.right < sx2.left && sx1.top <= sx2.bottom && sx1.bottom >= sx2.top)
                            {
                                if (sx1.RightLimit == 0 || sx1.RightLimit > sx2.left - 1)
                                {
                                    sx1.RightLimit = sx2.left - 1;
                                }
                            }
                            //垂直方向需要设置下限
                            else if (sx1.bottom < sx2.top && sx1.left <= sx2.right && sx1.right >= sx2.left)
                            {
                                if (sx1.DownLimit == 0 || sx1.DownLimit > sx2.top - 1)
                                {
                                    sx1.DownLimit = sx2.top - 1;
                                }
                            }
                        }
                    }

                }
            }
        }
        internal class CrossRegion : CellField
        {
            public CrossRegion(CellField cellField, CrossType crossType, FieldDirection fieldDirection) : base(cellField)
            {
                this.CrossType = crossType;
                this.FieldDirection = fieldDirection;
            }
            public CrossRegion(int l, int t, int r, int b, CrossType crossType, FieldDirection fieldDirection) : base(l, t, r, b)
            {
                this.CrossType = crossType;
                this.FieldDirection = fieldDirection;
            }
            public CrossType CrossType { get; set; }

            public FieldDirection FieldDirection { get; set; }
            public int RowSpan
            {
                get
                {
                    return this.bottom - this.top + 1;
                }
            }

            public int ColSpan
            {
                get
                {
                    return this.right - this.left + 1;
                }
            }
        }


        /// <summary>
        /// The key must match the "column_row" format that InitDataLinks builds from PosX and PosY;
        /// returns null when no links are loaded or none sits at this cell.
        /// </summary>
        private DataLinkDefine GetDataLink(int colNum, int rowNum)
        {

            string key = colNum + "_" + rowNum;
            DataLinkDefine dataLinkDefine = null;
            if (_dataLinks == null)
            {
                return null;
            }
            if (!_dataLinks.TryGetValue(key, out dataLinkDefine))
            {
                return null;
            }
            return dataLinkDefine;
        }

        private Dictionary<string, string> ReverseDic(Dictionary<string, string> dic)
        {
            Dictionary<string, string> reverseDic = new Dictionary<string, string>();
            foreach (var d in dic)
            {
                reverseDic.Add(d.Value, d.Key);
            }
            return reverseDic;
        }
        /// <summary>
        /// Decodes only once, and only from non-empty binary data; otherwise _gridData stays null.
        /// </summary>
        private void InitGridData(FormDefine formDefine)
        {
            if (_gridData == null && formDefine.BinaryData != null && formDefine.BinaryData.Length > 0)
            {
                _gridData = GridData.bytesToGrid(formDefine.BinaryData);
            }


        }
        /// <summary>
        /// Loads the form's links once, and later calls do nothing; Add throws ArgumentException if
        /// two links share a position.
        /// </summary>
        private void InitDataLinks(int formId)
        {
            if (_dataLinks == null)
            {
                _dataLinks = new Dictionary<string, DataLinkDefine>();
                var viewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                IList<DataLinkDefine> allLinks = viewCtrl.GetAllLinksInForm(formId);
                foreach (var d in allLinks)
                {
                    _dataLinks.Add(d.PosX + "_" + d.PosY, d);
                }
            }
        }
        /// <summary>
        /// A cell counts as a field only if its link expression parses as an integer field ID,
        /// which is then looked up through the runtime data definitions controller on each call.
        /// </summary>
        private FieldDefine GetFieldDefine(int colNum, int rowNum)
        {
            DataLinkDefine dataLinkDefine = GetDataLink(colNum, rowNum);
            if (dataLinkDefine == null)
            {
                return null;
            }
            int fieldId = 0;
            if (!int.TryParse(dataLinkDefine.LinkExpression, out fieldId))
            {
                return null;
            }

            var controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var fd = controller.QueryFieldDefine(fieldId);
            return fd;
        }
    }
}
