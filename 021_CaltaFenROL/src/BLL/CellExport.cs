/*
 * Builds a per-cell format lookup for exporting a report grid, grouped by data region.
 * CellOtherInfo is the entry point. SetFormat records a field's format at a template position and
 * widens that region's bounding box, AddMaxMin only widens the box, and GetFormat finds the region
 * whose box holds a cell and resolves its format. Regions live in CellFormatInfoArray, which moves
 * each region it finds to the front of its list, so repeated lookups in the same region stop at
 * the first entry. Format strings come from CellFormatByField, chosen by field type and the two
 * digit-grouping flags given to the constructor. AddMaxMin needs an earlier SetFormat call to have
 * created the region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.BLL
{
    public class CellOtherInfo : ICellFormatInfo
    {
        CellFormatInfoArray _cellFormatInfoArray;

        /// <summary>
        /// The two flags decide whether Float/Decimal and Int formats use thousands grouping
        /// (#,##0) or plain digits, and they stay fixed for the object's lifetime.
        /// </summary>
        public CellOtherInfo(bool isFloatGroup, bool isIntGroup)
        {
            _cellFormatInfoArray = new CellFormatInfoArray(isFloatGroup,isIntGroup);
        }

        #region ICellFormatInfo 成员

        public void SetFormat(int x, int y, int regionId, int offset, int posX, int posY, CaltaFen.ROL.Definitions.FieldDefine fieldDefine, CaltaFen.ROL.Definitions.DataRegionKind kind)
        {
            _cellFormatInfoArray.AddCellFormatInfo(x, y, regionId, offset, posX, posY, fieldDefine, kind);
        }

        public void AddMaxMin(int x, int y, int regionId)
        {
            _cellFormatInfoArray.AddMaxMin(x, y, regionId);
        }

        /// <summary>
        /// Returns null when no region's box contains the cell, or when the matched region holds no
        /// format under the mapped key. The search also reorders the regions.
        /// </summary>
        public FormatType GetFormat(int x, int y)
        {
            int index = 0;
            CellFormatInfo info = _cellFormatInfoArray.FindCellFormatInfo(x, y, out index);
            FormatType format = null;
            if (info != null && info.GetFormat(x, y, out format))
            {
                return format;
            }
            return format;
        }

        #endregion

        #region 内部类
        /// <summary>
        /// Format cache for one data region. It holds a bounding box over row x and column y and a
        /// map from "a_b" position keys to formats, and it resolves keys by region kind.
        /// </summary>
        internal class CellFormatInfo
        {
            const string KeySplit = "_";

            /// <summary>
            /// Bounds start inverted (max below min), so IsInRegion is false for every cell until
            /// SetFormat or AddMaxMin records a first point.
            /// </summary>
            int _maxRowNum = int.MinValue;
            int _minRowNum = int.MaxValue;
            int _maxColNum = int.MinValue;
            int _minColNum = int.MaxValue;
            int _offset = 0;

            DataRegionKind _regKind;
            Dictionary<string, FormatType> _format;

            #region 属性
            public int RegionId { get; private set; }
            #endregion

            public CellFormatInfo(int regionId, DataRegionKind regionKind,int offset)
            {
                _regKind = regionKind;
                _format = new Dictionary<string, FormatType>();
                RegionId = regionId;
                _offset = offset;
            }


            /// <summary>
            /// A RegionId or offset of 0 accepts any incoming value; otherwise a different region
            /// or offset throws ArgumentException. Only the first format stored for a key is kept,
            /// and later ones for the same position are ignored.
            /// </summary>
            public void SetFormat(int x, int y, int regionId, int offset, int posX, int posY, DataRegionKind kind, string format, FieldType fieldType)
            {

                //不允许一个表格中，出现多个区域，即新区域，必须先创建一个新的格式缓存，分开存放
                if (RegionId != 0 && RegionId != regionId)
                {
                    throw new ArgumentException("错误，请重新生成新对象");
                }
                if (_offset != 0 && _offset != offset)
                {
                    throw new ArgumentException("偏移量错误，请检查");
                }

                //简单区和明细区时，偏移量不起作用，偏移量为1
                if ((kind == DataRegionKind.SimpleRegion) ||
                    (kind == DataRegionKind.DetailRegion))
                {
                    offset = 1;
                }

                _maxRowNum = _maxRowNum < x ? x : _maxRowNum;
                _minRowNum = _minRowNum > x ? x : _minRowNum;
                _maxColNum = _maxColNum < y ? y : _maxColNum;
                _minColNum = _minColNum > y ? y : _minColNum;

                // The key is posY then posX joined by an underscore: posY 3 and posX 5 give "3_5".
                string formatKey = string.Join(KeySplit, new string[] { posY.ToString(), posX.ToString() });

                if (!_format.ContainsKey(formatKey))
                {
                    _format.Add(formatKey, new FormatType { FormatStr = format, FieldType = fieldType });
                }
            }

            /// <summary>
            /// Widens the bounding box without storing a format, so later cells fall inside the
            /// region. Whether such a cell then gets a format depends on the key mapping of the
            /// region kind.
            /// </summary>
            public void AddMaxMin(int x, int y, int regionId)
            {
                _maxRowNum = _maxRowNum < x ? x : _maxRowNum;
                _minRowNum = _minRowNum > x ? x : _minRowNum;
                _maxColNum = _maxColNum < y ? y : _maxColNum;
                _minColNum = _minColNum > y ? y : _minColNum;
            }

            /// <summary>
            /// Bounds are inclusive on all four sides.
            /// </summary>
            public bool IsInRegion(int x, int y)
            {
                return x <= _maxRowNum
                 && x >= _minRowNum
                 && y <= _maxColNum
                 && y >= _minColNum;
            }

            public bool IsInRegion(int regionId)
            {
                return RegionId == regionId;
            }

            /// <summary>
            /// A cell outside the box gives false and a null format. Inside it, the region kind
            /// picks the key mapping, and SqlRegion or any unlisted kind throws RowInfoException.
            /// </summary>
            public bool GetFormat(int x, int y, out FormatType format)
            {
                format = null;
                if (IsInRegion(x, y))
                {
                    switch (_regKind)
                    {
                        case DataRegionKind.SimpleRegion:
                        case DataRegionKind.DetailRegion:
                            return GetSimpleFormat(x, y, out format);
                        case DataRegionKind.RowRegion:
                            return GetRowFormat(x, y, out format);
                        case DataRegionKind.ColRegion:
                            return GetColFormat(x, y, out format);
                        case DataRegionKind.SqlRegion:
                        default:
                            throw new RowInfoException();
                    }
                }
                return false;
            }

            /// <summary>
            /// Simple and detail regions look up the cell's own key "x_y", with no repetition.
            /// </summary>
            private bool GetSimpleFormat(int x, int y, out FormatType format)
            {
                format = null;
                string formatKey = string.Join(KeySplit, new string[] { x.ToString(), y.ToString() });

                if (_format.ContainsKey(formatKey))
                {
                    format = _format[formatKey];
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Column regions repeat every _offset columns, and y is folded back into the first
            /// block. With _minColNum 2 and _offset 3, y 7 gives (7-2)%3 = 2, so v = 4 and the key
            /// is "x_4".
            /// </summary>
            private bool GetColFormat(int x, int y, out FormatType format)
            {
                format = null;
                int v = (y - _minColNum) % _offset;
                v += _minColNum;
                int u = x;
                string formatKey = string.Join(KeySplit, new string[] { u.ToString(), v.ToString() });
                if (_format.ContainsKey(formatKey))
                {
                    format = _format[formatKey];
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Row regions repeat every _offset rows. With _minRowNum 3 and _offset 2, x 6 gives
            /// (6-3)%2 = 1, so u = 4 and the cell shares the format stored under "4_y".
            /// </summary>
            private bool GetRowFormat(int x, int y, out FormatType format)
            {
                format = null;
                int u = 0;
                u = (x - _minRowNum) % _offset;
                u = _minRowNum + u;
                int v = y;
                string formatKey = string.Join(KeySplit, new string[] { u.ToString(), v.ToString() });
                if (_format.ContainsKey(formatKey))
                {
                    format = _format[formatKey];
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 对格式化格式信息对象进行分类从而能加快查找效率
        /// </summary>
        internal class CellFormatInfoArray
        {
            /// <summary>
            /// Regions in most-recently-found-first order. A region is only added after a lookup by
            /// its id fails.
            /// </summary>
            List<CellFormatInfo> _cellFormatInfos;
            bool _isFloatGroup;
            bool _isIntGroup;

            public CellFormatInfoArray(bool isFloatGroup,bool isIntGroup)
            {
                _cellFormatInfos = new List<CellFormatInfo>();
                _isFloatGroup = isFloatGroup;
                _isIntGroup = isIntGroup;
            }

            /// <summary>
            /// Creates the region on first use, with this call's kind and offset, and puts it at
            /// the front. Later calls for the same id reuse it and keep its original kind. The
            /// format string is derived from the field definition before it is stored.
            /// </summary>
            public void AddCellFormatInfo(int x, int y, int regionId, int offset, int posX, int posY, FieldDefine fieldDefine, DataRegionKind kind)
            {
                int index = 0;
                CellFormatInfo info = FindCellFormatInfo(regionId, out index);
                if (info == null)
                {
                    info = new CellFormatInfo(regionId, kind,offset);
                    InsertFoundFormatInfoFirst(info, 0);
                }
                string format = CellFormatByField.GetFormat(fieldDefine, _isFloatGroup,_isIntGroup);
                info.SetFormat(x, y, regionId, offset, posX, posY, kind, format, fieldDefine.Type);
            }

            /// <summary>
            /// Throws ArgumentException if no SetFormat call has created the region yet.
            /// </summary>
            public void AddMaxMin(int x, int y, int regionId)
            {
                int index = 0;
                CellFormatInfo info = FindCellFormatInfo(regionId, out index);
                if (info == null)
                {
                    throw new ArgumentException("数据连接有误，无法添加最大最小值");
                }
                info.AddMaxMin(x, y, regionId);
            }


            /// <summary>
            /// Returns the first region in list order whose box contains the cell, or null. Index
            /// ends at that region's position, or at the list count when nothing matches. A hit
            /// that is not already first is moved to the front, so where boxes overlap, the one
            /// found or added most recently wins.
            /// </summary>
            public CellFormatInfo FindCellFormatInfo(int x, int y, out int index)
            {
                index = 0;
                CellFormatInfo info = null;
                foreach (var tempInfo in _cellFormatInfos)
                {
                    if (tempInfo.IsInRegion(x, y))
                    {
                        info = tempInfo;
                        break;
                    }
                    index++;
                }

                if (info != null && index != 0)
                {
                    InsertFoundFormatInfoFirst(info, index);
                }
                return info;
            }

            /// <summary>
            /// Same move-to-front search, matched by region id instead of by position.
            /// </summary>
            public CellFormatInfo FindCellFormatInfo(int regionId, out int index)
            {
                index = 0;
                CellFormatInfo info = null;

                foreach (var tempInfo in _cellFormatInfos)
                {
                    if (tempInfo.IsInRegion(regionId))
                    {
                        info = tempInfo;
                        break;
                    }
                    index++;
                }

                if (info != null && index != 0)
                {
                    InsertFoundFormatInfoFirst(info, index);
                }
                return info;
            }

            /// <summary>
            /// With oldIndex 0, the item is inserted at the front, or it replaces the first entry
            /// if that entry has the same region id. Otherwise the entry at oldIndex must have the
            /// same region id and is moved to the front. Any other case throws ArgumentException.
            /// </summary>
            private void InsertFoundFormatInfoFirst(CellFormatInfo temp, int oldIndex)
            {
                if (oldIndex == 0)
                {
                    if (_cellFormatInfos.Count == 0 || temp.RegionId != _cellFormatInfos[0].RegionId)
                    {
                        _cellFormatInfos.Insert(0, temp);
                        return;
                    }
                }
                if (_cellFormatInfos[oldIndex].RegionId == temp.RegionId)
                {
                    _cellFormatInfos.RemoveAt(oldIndex);
                    _cellFormatInfos.Insert(0, temp);
                    return;
                }

                throw new ArgumentException("传入参数错误，无法插入到第一位");
            }
        }
        /// <summary>
        /// 格式格式化类
        /// </summary>
        public class CellFormatByField
        {
            // 默认格式为 "Auto",导出excel时，单元格格式类型自动将值转换为相应的数据类型
            public const string DefaultFormat = "Auto";
            public const string DefaultPicFormat = "PicFormat";
            public const string DefaultDateFormat = "yyyy-mm-dd";
            public const string DefaultDateTimeFormat = "yyyy-mm-dd hh:mm:ss";

            /// <summary>
            /// Strings, doubles, byte-sized numbers, links and unlisted types get "Auto". Decimal
            /// and Float use the field's fraction digits and the float grouping flag, Int uses the
            /// int grouping flag, and date and picture types get fixed strings. A null field
            /// definition throws ArgumentException.
            /// </summary>
            public static string GetFormat(FieldDefine fieldDefine, bool useGroupForFloat, bool useGroupForInt)
            {
                if (fieldDefine == null)
                {
                    throw new ArgumentException("传入的参数有误，无法获取格式");
                }

                switch (fieldDefine.Type)
                {
                    case FieldType.String:
                        return DefaultFormat;
                    case FieldType.Date:
                        return DefaultDateFormat;
                    case FieldType.DateTime:
                        return DefaultDateTimeFormat;
                    case FieldType.Decimal:
                        return GetCurrencyFormat(fieldDefine.FractionDigits, useGroupForFloat);
                    case FieldType.Double:
                        return DefaultFormat;
                    case FieldType.Float:
                        return GetCurrencyFormat(fieldDefine.FractionDigits, useGroupForFloat);
                    case FieldType.FloatByte:
                        return DefaultFormat;
                    case FieldType.Int:
                        return GetIntCurrencyFormat(useGroupForInt);
                    case FieldType.IntByte:
                        return DefaultFormat;
                    case FieldType.PicChoose:
                        return DefaultPicFormat;
                    case FieldType.LinkForWrite:
                    case FieldType.Link:
                        return DefaultFormat;
                    case FieldType.ShortDate:
                        return DefaultDateTimeFormat;
                    default:
                        return DefaultFormat;
                }
            }


            /// <summary>
            /// Pads a dot with zeros up to the fraction digit count. digPlace 2 with grouping gives
            /// "#,##0.00", and digPlace 0 without grouping gives "0".
            /// </summary>
            private static string GetCurrencyFormat(int digPlace, bool userGroupForFloat)
            {
                string baseZero = digPlace != 0 ? ".".PadRight(digPlace + 1, '0') : "";
                string symbol = userGroupForFloat ? "#,##0" : "0";
                return symbol + baseZero;
            }

            private static string GetIntCurrencyFormat(bool useGroupForInt)
            {
                if (!useGroupForInt)
                {
                    return "0";
                }
                return "#,##0";
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries the field definition of an exported cell, which is set only through the constructor.
    /// </summary>
    public class ExportCellExInfo
    {
        public FieldDefine CellFieldDefine { get; private set; }
        public ExportCellExInfo(FieldDefine fieldDefine)
        {
            CellFieldDefine = fieldDefine;
        }
    }
}
