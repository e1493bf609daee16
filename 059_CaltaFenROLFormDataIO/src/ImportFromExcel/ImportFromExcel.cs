/*
 * Tracks where template data regions land in a sheet after floating rows and columns expand.
 * DataRec pairs a DataRegionDefine with its actual bounds, and derives the offset from the
 * template position and how many times a float region repeated. DataRecList shifts bounds when
 * rows or columns are inserted and sorts by top and then left. It also finds neighbouring records
 * of compatible kinds and maps a link's template coordinates to absolute ones. GetPrior, GetNext,
 * GetFirstRec and the coordinate mappings all read list order, so their results depend on
 * SortByPosition having run.
 */
using System.Collections.Generic;
using NPOI.HSSF.UserModel;
using CaltaFen.ROL.Definitions;
using NPOI.SS.UserModel;
using CaltaFen.JavaLib;
namespace CaltaFen.ROL.FormDataIO.ImportFromExcel
{
    /// <summary>
    /// DataRegionDefine包装类
    /// </summary>
    public class DataRec
    {
        /// <summary>
        /// 实际正确的左边界，当浮动时OriginalItem是按照0行0列插的
        /// 始终记录的是实际的左边界，即从左往右最左整数
        /// </summary>
        public int RegionLeft { get; set; }
        /// <summary>
        /// 实际正确的上边界，当浮动时OriginalItem是按照0行0列插的
        /// 始终记录的是实际的上边界，即从上往下最上整数
        /// </summary>
        public int RegionTop { get; set; }
        /// <summary>
        /// 实际正确的右边界，当浮动时OriginalItem是按照0行0列插的
        /// 始终记录的是实际的以无边界，即从左往右最右整数
        /// </summary>
        public int RegionRight { get; set; }

        /// <summary>
        /// 实际正确的下边界，当浮动时OriginalItem是按照0行0列插的
        /// 始终记录的是实际的下边界，即从上往下最下整数
        /// </summary>
        public int RegionBottom { get; set; }
        /// <summary>
        /// 关联的原始定义项
        /// </summary>
        public DataRegionDefine OriginalItem { get; set; }
        public IList<DataLinkDefine> DataLinks { get; set; }
        /// <summary>
        /// The test is inclusive on all four sides, so a record contains itself and contains any
        /// record whose edges coincide with its own.
        /// </summary>
        public bool Contain(DataRec originalItem)
        {
            if ((RegionLeft <= originalItem.RegionLeft) && (RegionTop <= originalItem.RegionTop) && (RegionRight >= originalItem.RegionRight) && (RegionBottom >= originalItem.RegionBottom))
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// X方向上的偏移
        /// </summary>
        public int OffsetX
        {
            // With template left 3 and actual left 5 the offset is 5 - (3 - 1) = 3. An unmoved
            // region gives 1.
            get { return RegionLeft - (OriginalItem.RegionLeft - 1); }
        }

        /// <summary>
        /// Y方向上的偏移
        /// </summary>
        public int OffsetY
        {
            get { return RegionTop - (OriginalItem.RegionTop - 1); }
        }

        /// <summary>
        /// 浮动次数
        /// </summary>
        public int FloatCount
        {
            get
            {
                // Integer division of the actual span by the template span. Template rows 4..5
                // (height 2) spread over 10..15 (height 6) give 3, and a partial repeat is
                // truncated. Normal regions give 1.
                if(OriginalItem.RegionKind == DataRegionKind.NSRK_FloatRow)
                  return (RegionBottom - RegionTop + 1) / (OriginalItem.RegionBottom - OriginalItem.RegionTop + 1);
                else  if (OriginalItem.RegionKind == DataRegionKind.NSRK_FloatColumn)
                  return (RegionRight  - RegionLeft + 1) / (OriginalItem.RegionRight  - OriginalItem.RegionLeft + 1);
                else
                  return 1;
            }
        }
    }
    public class DataRecList : List<DataRec>
    {
        /// <summary>
        /// Linear search that returns the first record whose definition ID matches, or null.
        /// </summary>
        public DataRec GetByRegionId(int formId)
        {
            foreach (DataRec rec in this)
            {
                if (rec.OriginalItem.ID == formId)
                {
                    return rec;
                }
            }
            return null;
        }

        /// <summary>
        /// Shifts each top or bottom at or past fromRowNum, so a region straddling the insert point
        /// grows. Inserting 3 rows at 10 turns 8..12 into 8..15 and 11..12 into 14..15.
        /// </summary>
        public void AddRowNum(int fromRowNum, int count)
        {
            foreach (DataRec rec in this)
            {
                if (rec.RegionTop >= fromRowNum)
                {
                    rec.RegionTop = rec.RegionTop + count;
                }
                if (rec.RegionBottom >= fromRowNum)
                {
                    rec.RegionBottom = rec.RegionBottom + count;
                }
            }
        }

        /// <summary>
        /// Applies the same rule to columns: a region straddling fromColNum widens, and one
        /// entirely to its right moves.
        /// </summary>
        public void AddColNum(int fromColNum, int count)
        {
            foreach (DataRec rec in this)
            {
                if (rec.RegionLeft >= fromColNum)
                {
                    rec.RegionLeft = rec.RegionLeft + count;
                }
                if (rec.RegionRight >= fromColNum)
                {
                    rec.RegionRight = rec.RegionRight + count;
                }
            }
        }

        /// <summary>
        /// In-place exchange sort by top and then left. It is not stable, so records at the same
        /// top-left corner can change their relative order.
        /// </summary>
        public void SortByPosition()
        {
            for (int i = 0; i < Count; i++)
            {
                for (int j = i + 1; j < Count; j++)
                {
                    DataRec first = this[i];
                    DataRec second = this[j];

                    if (second.RegionTop < first.RegionTop)
                    {
                        this[i] = second;
                        this[j] = first;
                    }
                    else if ((second.RegionTop == first.RegionTop) && (second.RegionLeft < first.RegionLeft))
                    {
                        this[i] = second;
                        this[j] = first;
                    }
                }
            }
        }

        /// <summary>
        /// Walks backward from the record. A normal record takes the immediately preceding entry. A
        /// float-row record takes the nearest normal or float-row entry, and a float-column record
        /// the nearest normal or float-column entry. Returns null when none is found or the record
        /// is absent.
        /// </summary>
        public DataRec GetPrior(DataRec dataRec)
        {
            int p = IndexOf(dataRec);

            for (int i = p - 1; i >= 0; i--)
            {
                if (dataRec.OriginalItem.RegionKind == DataRegionKind.NSRK_Normal)
                {
                    return this[i];
                }
                else if (dataRec.OriginalItem.RegionKind == DataRegionKind.NSRK_FloatRow)
                {
                    if ((this[i].OriginalItem.RegionKind == DataRegionKind.NSRK_Normal) || (this[i].OriginalItem.RegionKind == DataRegionKind.NSRK_FloatRow))
                    {
                        return this[i];
                    }
                }
                else if (dataRec.OriginalItem.RegionKind == DataRegionKind.NSRK_FloatColumn)
                {
                    if ((this[i].OriginalItem.RegionKind == DataRegionKind.NSRK_Normal) || (this[i].OriginalItem.RegionKind == DataRegionKind.NSRK_FloatColumn))
                    {
                        return this[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors GetPrior going forward, with the same kind rules.
        /// </summary>
        public DataRec GetNext(DataRec dataRec)
        {
            int p = IndexOf(dataRec);

            for (int i = p + 1; i < Count; i++)
            {
                if (dataRec.OriginalItem.RegionKind == DataRegionKind.NSRK_Normal)
                {
                    return this[i];
                }
                else if (dataRec.OriginalItem.RegionKind == DataRegionKind.NSRK_FloatRow)
                {
                    if ((this[i].OriginalItem.RegionKind == DataRegionKind.NSRK_Normal) || (this[i].OriginalItem.RegionKind == DataRegionKind.NSRK_FloatRow))
                    {
                        return this[i];
                    }
                }
                else if (dataRec.OriginalItem.RegionKind == DataRegionKind.NSRK_FloatColumn)
                {
                    if ((this[i].OriginalItem.RegionKind == DataRegionKind.NSRK_Normal) || (this[i].OriginalItem.RegionKind == DataRegionKind.NSRK_FloatColumn))
                    {
                        return this[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// When the first two records share a top-left corner, the second one is returned;
        /// otherwise the first.
        /// </summary>
        public DataRec GetFirstRec()
        {
            if (Count == 0)
            {
                return null;
            }

            if (Count == 1)
            {
                return this[0];
            }

            if ((this[1].RegionLeft == this[0].RegionLeft) && (this[1].RegionTop == this[0].RegionTop))
            {
                return this[1];
            }

            return this[0];
        }

        /// <summary>
        /// Returns the first record whose right and bottom both reach every other record's. Returns
        /// null when no single record has both extremes, for example A (right 10, bottom 5) and B
        /// (right 8, bottom 9).
        /// </summary>
        public DataRec GetMainRec()
        {
            foreach (DataRec i in this)
            {
                bool isMain = true;
                foreach (DataRec j in this)
                {
                    if (i != j)
                    {
                        if ((i.RegionRight < j.RegionRight) || (i.RegionBottom < j.RegionBottom))
                        {
                            isMain = false;
                            break;
                        }
                    }
                }

                if (isMain)
                {
                    return i;
                }
            }
            return null;
        }

        public DataRec GetFirstFloatRowRec()
        {
            foreach (DataRec rec in this)
            {
                if (rec.OriginalItem.RegionKind == DataRegionKind.NSRK_FloatRow)
                {
                    return rec;
                }
            }
            return null;
        }

        public DataRec GetFirstFloatColRec()
        {
            foreach (DataRec rec in this)
            {
                if (rec.OriginalItem.RegionKind == DataRegionKind.NSRK_FloatColumn)
                {
                    return rec;
                }
            }
            return null;
        }


        /// <summary>
        /// Uses the kind-filtered GetNext, so a float-row record followed only by float-column
        /// records counts as last.
        /// </summary>
        public bool IsLastRec(DataRec dataRec)
        {
            return GetNext(dataRec) == null;
        }

        /// <summary>
        /// Starts from the link's PosX. Records after the match that begin no further right than
        /// the region's template right edge are scanned. Each float-column record among them whose
        /// template right lies left of PosX adds its actual Right - Left. For example, PosX 7 with
        /// such a record spanning 4..9 and OffsetX 1 gives 7 + 5 + 1 = 13. If no record holds
        /// regionDefine, matchedRec stays null and the return throws.
        /// </summary>
        public int TransToAbsoluteX(DataRegionDefine regionDefine, DataLinkDefine dataLinkDefine)
        {
            int x = dataLinkDefine.PosX;
            DataRec matchedRec = null;
            for (int i = 0; i < Count; i++)
            {
                if ((matchedRec != null) && (regionDefine.RegionRight < this[i].OriginalItem.RegionLeft))
                {
                    break;
                }

                if ((matchedRec != null) && (this[i].OriginalItem.RegionKind == DataRegionKind.NSRK_FloatColumn) && (dataLinkDefine.PosX > this[i].OriginalItem.RegionRight))
                {
                    x = x + (this[i].RegionRight - this[i].RegionLeft);
                }

                if (this[i].OriginalItem == regionDefine)
                {
                    matchedRec = this[i];
                }
            }

            return x + matchedRec.OffsetX;
        }

        /// <summary>
        /// Mirrors TransToAbsoluteX on rows, adding the Bottom - Top of later float-row records
        /// above PosY, then the matched OffsetY.
        /// </summary>
        public int TransToAbsoluteY(DataRegionDefine regionDefine, DataLinkDefine dataLinkDefine)
        {
            int y = dataLinkDefine.PosY;
            DataRec matchedRec = null;
            for (int i = 0; i < Count; i++)
            {
                if ((matchedRec != null) && (regionDefine.RegionBottom < this[i].OriginalItem.RegionTop))
                {
                    break;
                }

                if ((matchedRec != null) && (this[i].OriginalItem.RegionKind == DataRegionKind.NSRK_FloatRow) && (dataLinkDefine.PosY > this[i].OriginalItem.RegionBottom))
                {
                    y = y + (this[i].RegionBottom - this[i].RegionTop);
                }

                if (this[i].OriginalItem == regionDefine)
                {
                    matchedRec = this[i];
                }
            }

            return y + matchedRec.OffsetY;
        }
    }
}
