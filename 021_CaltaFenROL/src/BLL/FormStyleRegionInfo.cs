/*
 * Works out which floating data regions of a form sit before a given data link in the form's
 * layout. The constructor loads every region of the form and groups it by kind. It rejects
 * drop-list regions and forms that mix row-float with column-float regions. It then builds sorted
 * style bands: each region's links are cut into runs of adjacent rows, or adjacent columns for a
 * column-float form. GetPrevFloatRegion walks these bands in order up to the band holding the
 * link, collecting the floating regions passed on the way.
 */
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.BLL
{
    internal class FormStyleRegionInfo
    {
        /// <summary>
        /// Regions keyed by kind, filled once in the constructor and only read afterwards.
        /// </summary>
        private readonly Dictionary<DataRegionKind, List<DataRegionDefine>> _allDataRegions;
        private readonly List<DataRegionStyleInfo> _sortedRegionStyleInfos;
        /// <summary>
        /// The form's single non-simple region kind. It stays at the enum's default when the form
        /// has only simple regions.
        /// </summary>
        private readonly DataRegionKind _formRegionKind;
        private readonly int _formId;

        internal FormStyleRegionInfo(int formId)
        {
            _formId = formId;
            IViewDefinitionsManager viewDefineManager = ViewDefinitionsManagerFactory.NewInstance();
            IRunTimeViewController runTimeViewController = viewDefineManager.GetRuntimeViewController();
            IList<DataRegionDefine> regions = runTimeViewController.GetAllRegionsInForm(formId);
            // A form without regions keeps _sortedRegionStyleInfos null and _formRegionKind at its
            // default.
            if (regions.Count == 0)
            {
                _allDataRegions = new Dictionary<DataRegionKind, List<DataRegionDefine>>(0);
                return;
            }
            _allDataRegions = new Dictionary<DataRegionKind, List<DataRegionDefine>>(3);
            foreach (DataRegionDefine dataRegion in regions)
            {
                // Drop-list regions are rejected outright, so only simple, row-float and
                // column-float kinds reach the dictionary.
                if (dataRegion.RegionKind == DataRegionKind.DATA_REGION_SIMPLE_DROPLIST)
                {
                    throw new NotSupportedException("只支持固定、行列浮动类型的数据区域。");
                }
                List<DataRegionDefine> dataRegions;
                if (!_allDataRegions.TryGetValue(dataRegion.RegionKind, out dataRegions))
                {
                    dataRegions = new List<DataRegionDefine>();
                    _allDataRegions.Add(dataRegion.RegionKind, dataRegions);
                }
                dataRegions.Add(dataRegion);
            }

            // Row-float and column-float regions may not occur together, with or without fixed
            // regions.
            if (_allDataRegions.ContainsKey(DataRegionKind.DATA_REGION_ROW_FLOAT) && _allDataRegions.ContainsKey(DataRegionKind.DATA_REGION_COLUMN_FLOAT))
            {
                throw new NotSupportedException("不支持既有浮动行又有浮动列的表单。");
            }
            // After the mixed-float check at most one non-simple kind remains, so this loop
            // assigns it at most once.
            foreach (var pair in _allDataRegions)
            {
                if (pair.Key != DataRegionKind.DATA_REGION_SIMPLE)
                {
                    _formRegionKind = pair.Key;
                }
            }

            // Bands are built only after _formRegionKind is set, because band construction and
            // sorting depend on it.
            _sortedRegionStyleInfos = GetAllRegionStyleInfos();
        }

        /// <summary>
        /// Collects the bands of the floating regions and of the simple regions into one list
        /// ordered by layout position.
        /// </summary>
        private List<DataRegionStyleInfo> GetAllRegionStyleInfos()
        {
            var retList = new List<DataRegionStyleInfo>();

            if (_formRegionKind != DataRegionKind.DATA_REGION_SIMPLE)
            {
                retList.AddRange(GetRegionStyleInfos(_formRegionKind));
            }
            retList.AddRange(GetRegionStyleInfos(DataRegionKind.DATA_REGION_SIMPLE));
            // Sorting throws if two bands cannot be ordered; see CompareDataRegionStyleInfo.
            retList.Sort(DataRegionStyleInfo.CompareDataRegionStyleInfo);
            return retList;
        }

        /// <summary>
        /// Every region of the kind is cut into bands along the form's float direction; an absent
        /// kind yields an empty list.
        /// </summary>
        private IEnumerable<DataRegionStyleInfo> GetRegionStyleInfos(DataRegionKind dataRegionKind)
        {
            List<DataRegionDefine> dataRegions;
            if (_allDataRegions.TryGetValue(dataRegionKind, out dataRegions))
            {
                List<DataRegionStyleInfo> styleInfos = new List<DataRegionStyleInfo>();
                foreach (DataRegionDefine dataRegion in dataRegions)
                {
                    styleInfos.AddRange(DataRegionStyleInfo.GetRegionStyleInfos(dataRegion, _formRegionKind));
                }
                return styleInfos;
            }
            else
            {
                return new List<DataRegionStyleInfo>(0);
            }
        }

        /// <summary>
        /// Returns the floating regions whose bands sort before the band containing dataLink. A
        /// floating region must appear as only one band before the link; a second band of the same
        /// region throws.
        /// </summary>
        internal List<DataRegionDefine> GetPrevFloatRegion(DataLinkDefine dataLink)
        {
            if (dataLink == null)
            {
                throw new ArgumentNullException("dataLink");
            }

            // A form with only simple regions has no floating regions to return.
            if (_formRegionKind == DataRegionKind.DATA_REGION_SIMPLE)
            {
                return new List<DataRegionDefine>(0);
            }
            var retDict = new Dictionary<int, DataRegionDefine>();
            bool findRegion = false;
            // Stops at the first band that holds the link, so only bands sorted before it are
            // collected.
            foreach (DataRegionStyleInfo styleInfo in _sortedRegionStyleInfos)
            {
                if (styleInfo.ContainDataLink(dataLink))
                {
                    findRegion = true;
                    break;
                }
                if (styleInfo.DataRegionDefine.RegionKind != DataRegionKind.DATA_REGION_SIMPLE)
                {
                    if (styleInfo.DataRegionDefine.RegionKind == _formRegionKind)
                    {
                        // A floating region whose links form several separate runs yields several
                        // bands, and meeting the second of them here throws.
                        if (retDict.ContainsKey(styleInfo.DataRegionDefine.ID))
                        {
                            throw new NotSupportedException("不支持浮动区域在表样中被拆分为多个区域。");
                        }
                        retDict.Add(styleInfo.DataRegionDefine.ID, styleInfo.DataRegionDefine);
                        continue;
                    }
                    else if (styleInfo.DataRegionDefine.RegionKind != DataRegionKind.DATA_REGION_SIMPLE)
                    {
                        throw new ApplicationException("程序错误。表单区域类型过多。");
                    }
                }
            }
            // Reached when no band holds the link, for example a link from another form or from a
            // region without links.
            if (!findRegion)
            {
                throw new ArgumentException(string.Format("数据链接【{0}】不在表单【{1}】中。", dataLink.ID, _formId), "dataLink");
            }
            return retDict.Values.ToList();
        }

        /// <summary>
        /// One band of a region's links, holding a row span and a column span, tagged with the
        /// float kind used to order and test it.
        /// </summary>
        private class DataRegionStyleInfo
        {
            private int StyleTop { get; set; }

            private int StyleBottom { get; set; }

            private int StyleLeft { get; set; }

            private int StyleRight { get; set; }

            internal DataRegionDefine DataRegionDefine { get; private set; }

            private readonly DataRegionKind _formRegionKind;

            private DataRegionStyleInfo(int styleTop, int styleBottom, int styleLeft, int styleRight, DataRegionDefine dataRegionDefine, DataRegionKind formRegionKind)
            {
                StyleTop = styleTop;
                StyleLeft = styleLeft;
                StyleRight = styleRight;
                StyleBottom = styleBottom;
                _formRegionKind = formRegionKind;
                DataRegionDefine = dataRegionDefine;
            }

            /// <summary>
            /// Bands built in this class carry ROW_FLOAT or COLUMN_FLOAT as their kind, so ordering
            /// falls to the top-row or left-column comparison below. Bands of different float kinds
            /// cannot be compared and throw.
            /// </summary>
            internal static int CompareDataRegionStyleInfo(DataRegionStyleInfo x, DataRegionStyleInfo y)
            {
                if (x._formRegionKind != y._formRegionKind && x._formRegionKind != DataRegionKind.DATA_REGION_SIMPLE && y._formRegionKind != DataRegionKind.DATA_REGION_SIMPLE)
                {
                    throw new NotSupportedException("不支持列浮动和行浮动区域比较。");
                }

                // Simple bands are ordered only when one lies both above and to the left of the
                // other; any other layout throws.
                if (x._formRegionKind == y._formRegionKind && x._formRegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                {
                    if (x.StyleTop > y.StyleTop && x.StyleLeft > y.StyleLeft)
                    {
                        return 1;
                    }
                    else if (x.StyleTop == y.StyleTop && x.StyleLeft == y.StyleLeft)
                    {
                        return 0;
                    }
                    else if (x.StyleTop < y.StyleTop && x.StyleLeft < y.StyleLeft)
                    {
                        return -1;
                    }
                    else
                    {
                        throw new NotSupportedException("不支持此种区域比较。");
                    }
                }

                //这里只可能有一个非固定区域。若是有多个非固定区域，上一个语句其实已经抛出异常了。
                if (x._formRegionKind == DataRegionKind.DATA_REGION_ROW_FLOAT || y._formRegionKind == DataRegionKind.DATA_REGION_ROW_FLOAT)
                {
                    // Row-float forms stack bands vertically, so only the top row decides the
                    // order.
                    return Comparer<int>.Default.Compare(x.StyleTop, y.StyleTop);
                }
                else if (x._formRegionKind == DataRegionKind.DATA_REGION_COLUMN_FLOAT || y._formRegionKind == DataRegionKind.DATA_REGION_COLUMN_FLOAT)
                {
                    return Comparer<int>.Default.Compare(x.StyleLeft, y.StyleLeft);
                }
                else
                {
                    throw new NotSupportedException("不支持此种区域比较。");
                }
            }

            private static int GetMax(int x, int y)
            {
                return x < y ? y : x;
            }

            private static int GetMin(int x, int y)
            {
                return x < y ? x : y;
            }

            /// <summary>
            /// Splits ascending distinct values into runs of consecutive integers, each as a
            /// {start, end} pair. Example: 3,4,5,8,9 gives current 6 when 8 arrives, so {3,5} is
            /// added and a new run starts at 8; the loop ends with current 10, adding {8,9}.
            /// </summary>
            private static List<int[]> GetRanges(IEnumerable<int> sortedArray)
            {
                var ranges = new List<int[]>();

                int rowIndex = 0, start = 0, end = 0, current = 0;
                foreach (int row in sortedArray)
                {
                    if (rowIndex == 0)
                    {
                        start = row;
                        current = row;
                    }
                    if (current == row)
                    {
                        current += 1;
                    }
                    else
                    {
                        //current 取值大时，该组值为[start,current -1]; current取half+1时，end = row -1。
                        //这可能不符合直觉，最直观的应该是[start, current]，实际显示顺序可能[start,current+1]。因为current并没有真正的值。
                        end = current - 1;
                        ranges.Add(new int[] { start, end });
                        start = row;
                        current = row + 1;
                    }
                    rowIndex++;
                }
                // Closes the last run. On empty input this would add {0,-1}, but callers only pass
                // non-empty key sets because regions without links return early.
                end = current - 1;
                ranges.Add(new int[] { start, end });
                return ranges;
            }

            /// <summary>
            /// Bands are cut along the form's float direction, not the region's own kind, so the
            /// simple regions of a column-float form are cut into column runs.
            /// </summary>
            internal static IEnumerable<DataRegionStyleInfo> GetRegionStyleInfos(DataRegionDefine dataRegion, DataRegionKind formRegionKind)
            {
                IList<DataLinkDefine> links = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllLinksInRegion(dataRegion.ID);
                if (links.Count == 0)
                {
                    return new List<DataRegionStyleInfo>(0);
                }

                switch (formRegionKind)
                {
                    case DataRegionKind.DATA_REGION_COLUMN_FLOAT:
                        return GetColFloatRegionStyleInfos(links, dataRegion);
                    case DataRegionKind.DATA_REGION_SIMPLE:
                    case DataRegionKind.DATA_REGION_ROW_FLOAT:
                        return GetRowFloatSimpleRegionStyleInfos(links, dataRegion);
                    default:
                        throw new NotSupportedException("只支持固定，行列浮动的数据区域。");
                }
            }

            /// <summary>
            /// Each band spans the region's full column range, while rows are cut into consecutive
            /// runs. Example: links at (PosX, PosY) (2,5), (4,6), (3,9) give columns 2..4 and two
            /// bands with rows 5..6 and 9..9.
            /// </summary>
            private static IEnumerable<DataRegionStyleInfo> GetRowFloatSimpleRegionStyleInfos(IEnumerable<DataLinkDefine> dataLinks, DataRegionDefine dataRegion)
            {
                if (dataRegion.RegionKind != DataRegionKind.DATA_REGION_SIMPLE && dataRegion.RegionKind != DataRegionKind.DATA_REGION_ROW_FLOAT)
                {
                    throw new InvalidOperationException("此方法只支持固定和行浮动区域。");
                }
                // Starts at the extreme values so the first link sets both bounds.
                int styleLeft = int.MaxValue, styleRight = int.MinValue;
                // The SortedDictionary acts as an ordered set of distinct rows, so a row with
                // several links is counted once and GetRanges receives ascending input.
                var retDict = new SortedDictionary<int, byte>();
                foreach (DataLinkDefine dataLink in dataLinks)
                {
                    styleLeft = GetMin(styleLeft, dataLink.PosX);
                    styleRight = GetMax(styleRight, dataLink.PosX);

                    if (!retDict.ContainsKey(dataLink.PosY))
                    {
                        retDict.Add(dataLink.PosY, 0);
                    }
                }
                List<int[]> rowRanges = GetRanges(retDict.Keys);
                var retRegionStyleInfos = new List<DataRegionStyleInfo>(rowRanges.Count);
                foreach (int[] rowRange in rowRanges)
                {
                    retRegionStyleInfos.Add(new DataRegionStyleInfo(rowRange[0], rowRange[1], styleLeft, styleRight, dataRegion, DataRegionKind.DATA_REGION_ROW_FLOAT));
                }
                return retRegionStyleInfos;
            }

            /// <summary>
            /// Mirror of the row version: rows span the whole region, and columns are cut into
            /// consecutive runs.
            /// </summary>
            private static IEnumerable<DataRegionStyleInfo> GetColFloatRegionStyleInfos(IEnumerable<DataLinkDefine> dataLinks, DataRegionDefine dataRegion)
            {
                int styleTop = int.MaxValue, styleBottom = int.MinValue;
                var retDict = new SortedDictionary<int, byte>();
                foreach (DataLinkDefine dataLink in dataLinks)
                {
                    styleTop = GetMin(styleTop, dataLink.PosY);
                    styleBottom = GetMax(styleBottom, dataLink.PosY);

                    if (!retDict.ContainsKey(dataLink.PosX))
                    {
                        retDict.Add(dataLink.PosX, 0);
                    }
                }
                List<int[]> colRanges = GetRanges(retDict.Keys);
                var retRegionStyleInfos = new List<DataRegionStyleInfo>(colRanges.Count);
                foreach (int[] colRange in colRanges)
                {
                    retRegionStyleInfos.Add(new DataRegionStyleInfo(styleTop, styleBottom, colRange[0], colRange[1], dataRegion, DataRegionKind.DATA_REGION_COLUMN_FLOAT));
                }
                return retRegionStyleInfos;
            }

            /// <summary>
            /// A link belongs to the band only when it is in the same region and its row (or
            /// column, for column-float bands) lies within the band's inclusive span.
            /// </summary>
            internal bool ContainDataLink(DataLinkDefine dataLink)
            {
                if (dataLink.DataRegionID != DataRegionDefine.ID)
                {
                    return false;
                }
                switch (_formRegionKind)
                {
                    case DataRegionKind.DATA_REGION_SIMPLE:
                    case DataRegionKind.DATA_REGION_ROW_FLOAT:
                        return dataLink.PosY >= StyleTop && dataLink.PosY <= StyleBottom;
                    case DataRegionKind.DATA_REGION_COLUMN_FLOAT:
                        return dataLink.PosX >= StyleLeft && dataLink.PosX <= StyleRight;
                    default:
                        throw new NotSupportedException("只支持固定，行列浮动的区域类型。");
                }
            }
        }
    }
}
