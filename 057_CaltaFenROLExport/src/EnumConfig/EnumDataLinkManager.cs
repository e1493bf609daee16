/*
 * Collects the forms of one export task whose data links show values from enumeration entity
 * views, and writes them as ini-format text. AddForm registers a form's qualifying links and gives
 * each referenced entity view a sequential index. InitFormEnumInfo must then run for that form to
 * set its data file name and each link's start cell. GetStringInIni queries every view's
 * key/caption pairs and writes [Enums], one [Form-n] per form with one [DataLink-id] per link,
 * then the data link type, show mode and code-title format tables. Calling GetStringInIni before
 * InitFormEnumInfo for an added form throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Export.EnumConfig
{
    /// <summary>
    /// 管理所有表单的数据链接。
    /// </summary>
    internal class EnumDataLinkManager
    {
        #region 导出的主ini文件增加节点

        /// <summary>
        /// These are the section headers and keys of the ini text. Format strings take an index or
        /// id, so "[Enum-{0}]" with 2 gives "[Enum-2]".
        /// </summary>
        private const string SectionEnums = "[Enums]";
        private const string SectionEnumFormat = "[Enum-{0}]";
        private const string SectionForms = "[Forms]";
        private const string IdentCount = "Count";
        private const string SectionFormFormat = "[Form-{0}]";
        private const string IdentFormCode = "Code";
        private const string IdentFormTitle = "Title";
        private const string IdentFormDataFileName = "FileName";
        private const string IdentEnumLinks = "EnumLinks";
        private const string SectionDataLinkFormat = "[DataLink-{0}]";
        private const string IdentLinkTitle = "LinkTitle";
        private const string IdentRow = "Row";
        private const string IdentCol = "Col";
        private const string IdentDataLinkType = "DataLinkType";
        private const string IdentBeginRow = "BeginRow";
        private const string IdentBeginCol = "BeginCol";
        private const string IdentRowSpace = "RowSpace";
        private const string IdentColSpace = "ColSpace";
        private const string IdentTotalRowCount = "RowCount";
        private const string IdentTotalColCount = "ColCount";
        private const string IdentRefEnum = "Enum";
        private const string IdentRefEnumValueFormat = "Enum-{0}";
        private const string IdentEnumShowMode = "EnumShowMode";
        private const string SectionDataLinkType = "[DataLinkType]";
        private const string EqualStr = "=";
        private const string SplitStr = ";";

        #endregion

        /// <summary>
        /// Next index to hand out; it equals the number of distinct entity views registered so far.
        /// </summary>
        private int _enumEntityViewIndex;
        /// <summary>
        /// Keyed by form id. Only forms with at least one qualifying link are stored.
        /// </summary>
        private readonly Dictionary<int, FormDataLinkInfo> _formInfos = new Dictionary<int, FormDataLinkInfo>();
        /// <summary>
        /// Maps an entity view id to its output index. That index names both the [Enum-n] section
        /// and the Enum=Enum-n value of every link using the view.
        /// </summary>
        private readonly Dictionary<int, int> _enumEntityViewsForSearch = new Dictionary<int, int>();

        /// <summary>
        /// Used to filter links against the export config and as the default task of the
        /// enumeration queries.
        /// </summary>
        private readonly int _taskId;

        /// <param name="taskId">导出数据的任务Id。</param>
        internal EnumDataLinkManager(int taskId)
        {
            _taskId = taskId;
        }

        /// <summary>
        /// A form already added is ignored. A form without qualifying links is never stored, so
        /// later calls for it repeat the lookup and add nothing. Each referenced view is registered
        /// once, and a view shared by two forms keeps the index it got first.
        /// </summary>
        internal void AddForm(int formId, ExportExcelConfig config)
        {
            if (_formInfos.ContainsKey(formId))
                return;

            FormDataLinkInfo info;
            if (!FormDataLinkInfo.TryCreateFormDataLinkInfo(_taskId, formId, config, out info))
            {
                return;
            }
            _formInfos.Add(formId, info);
            foreach (int enumEntityViewId in info.GetAllRefEntityViewIds())
            {
                AddEnumEntityViews(enumEntityViewId);
            }
        }

        /// <summary>
        /// Does nothing for a form that AddForm did not store. Otherwise it records the dat file
        /// name written to the form's FileName key and reads each link's start row and column from
        /// the grid data.
        /// </summary>
        internal void InitFormEnumInfo(int formId, string formDatFileName, IDataLinkInfoInGridData datalinkInfoInGrid)
        {
            FormDataLinkInfo info;
            if (!_formInfos.TryGetValue(formId, out info))
            {
                return;
            }

            info.TryInitAllDataLinkRefEnums(datalinkInfoInGrid, formDatFileName);
        }

        /// <summary>
        /// 添加一个Enum(Entity Veiw)。
        /// </summary>
        /// <param name="entityViewId"></param>
        /// <returns></returns>
        private int AddEnumEntityViews(int entityViewId)
        {
            // Returns the existing index for a known view, and gives a new view the next counter
            // value. For example, views 501, 733, 501 get 0, 1, 0.
            int indexInConfig;
            if (!_enumEntityViewsForSearch.TryGetValue(entityViewId, out indexInConfig))
            {
                indexInConfig = _enumEntityViewIndex++;
                _enumEntityViewsForSearch.Add(entityViewId, indexInConfig);
            }
            return indexInConfig;
        }

        /// <summary>
        /// 得到ini文件格式的内容。
        /// </summary>
        /// <returns></returns>
        internal string GetStringInIni(ExportExcelConfig exportExcelConfig, string dataAreaCode, IContext context)
        {
            // With no forms the result is empty and no enumeration query runs.
            if (_formInfos.Count == 0)
                return string.Empty;
            StringBuilder sb = new StringBuilder();

            sb.Append(SectionEnums).AppendLine();
            sb.Append(IdentCount).Append(EqualStr).Append(_enumEntityViewsForSearch.Count).AppendLine();
            sb.AppendLine();
            foreach (KeyValuePair<int, int> keyValue in _enumEntityViewsForSearch)
            {
                // Each view is queried here, and its pairs are written one per line as
                // key=caption. A view with no rows still gets its section header, with no entries
                // under it.
                sb.AppendFormat(SectionEnumFormat, keyValue.Value).AppendLine();
                Dictionary<string, string> enumCodeTitles = GetEnumCodeTitles(keyValue.Key, dataAreaCode, context);
                foreach (KeyValuePair<string, string> enumInfo in enumCodeTitles)
                {
                    sb.Append(enumInfo.Key).Append(EqualStr).Append(enumInfo.Value).AppendLine();
                }
            }

            sb.AppendLine();
            sb.Append(SectionForms).AppendLine();
            sb.Append(IdentCount).Append(EqualStr).Append(_formInfos.Count).AppendLine();
            sb.AppendLine();
            // formIndex numbers the [Form-n] sections from 0 in the dictionary's enumeration
            // order, independent of the form ids.
            int formIndex = 0;
            foreach (KeyValuePair<int, FormDataLinkInfo> keyValue in _formInfos)
            {
                sb.Append(keyValue.Value.GetStringInIni(formIndex, _enumEntityViewsForSearch, exportExcelConfig));
                formIndex++;
            }

            sb.AppendLine();
            sb.Append(GetDataLinkType());
            sb.AppendLine();
            sb.Append(EnumShowMode.GetStringInIni());
            sb.AppendLine();
            sb.Append(EnumShowMode.GetCodeTitleFormatStrInIni());

            return sb.ToString();
        }

        /// <summary>
        /// 取得枚举对应的编码和含义集合，通过Key-value的方式存储。
        /// </summary>
        /// <param name="entityViewId"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetEnumCodeTitles(int entityViewId, string dataAreaCode, IContext context)
        {
            // The entity view is looked up by id; a missing view throws ArgumentException naming
            // the id.
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.EntityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(entityViewId);
            if (entityQuery.EntityView == null)
            {
                throw new ArgumentException(string.Format("实体视图【{0}】不存在。", entityViewId), "entityViewId");
            }
            // Limits the query to this manager's task and the given data area.
            entityQuery.DefaultTaskId = _taskId;
            entityQuery.DataAreaCode = dataAreaCode;
            // The using block disposes the result table on every path, including the early return
            // for no rows.
            using (IEntityTable enumnValues = entityQuery.ExecuteReader(context))
            {
                if (enumnValues.Count == 0)
                {
                    return new Dictionary<string, string>(0);
                }

                int enumCount = enumnValues.Count;
                Dictionary<string, string> enumCodeTitles = new Dictionary<string, string>(enumCount);
                // The key is EntityKey's string form and the value is the row caption. Two rows
                // with the same key string would make Dictionary.Add throw ArgumentException.
                for (int i = 0; i < enumCount; i++)
                {
                    IDataRow dataRow = enumnValues[i];
                    enumCodeTitles.Add(dataRow.EntityKey.ToString(), dataRow.RowCaption);
                }
                return enumCodeTitles;
            }
        }

        /// <summary>
        /// 取得数据链接的类型。
        /// </summary>
        /// <returns></returns>
        private string GetDataLinkType()
        {
            // Writes the section header, followed by the code=name lines that DataLinkTypeMap
            // builds once.
            StringBuilder result = new StringBuilder(64);
            result.Append(SectionDataLinkType).AppendLine();
            result.Append(DataLinkTypeMap.GetDataLinkTypeStr());

            return result.ToString();
        }
        /// <summary>
        /// Holds one form's definition and its qualifying data links, keyed by link id. It writes
        /// the form's ini section and the sections of its links.
        /// </summary>
        private class FormDataLinkInfo
        {
            private readonly FormDefine _formDefine;
            private int _taskId;
            private string _formDatFileName;

            /// <summary>
            /// A missing form throws ArgumentException. A link qualifies only if it has a selector
            /// view and exportExcelConfig reports it in the config file for the task. When the
            /// config returns false together with an error, that error is thrown instead of the
            /// link being skipped. Returns false with a null out value when no link qualifies.
            /// </summary>
            internal static bool TryCreateFormDataLinkInfo(int taskId, int formId, ExportExcelConfig exportExcelConfig, out FormDataLinkInfo formDataLinkInfo)
            {
                IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                FormDefine formDefine = runTimeViewController.QueryFormById(formId);
                if (formDefine == null)
                {
                    throw new ArgumentException(string.Format("不存在Id为【{0}】的表单。", formId));
                }

                IList<DataLinkDefine> dataLinks = runTimeViewController.GetAllLinksInForm(formId);
                if (dataLinks == null || dataLinks.Count == 0)
                {
                    formDataLinkInfo = null;
                    return false;
                }

                Dictionary<int, DataLinkInfoWithData> dataLinkEnums = new Dictionary<int, DataLinkInfoWithData>();
                foreach (DataLinkDefine dataLinkInfo in dataLinks)
                {
                    if (dataLinkInfo.SelectorViewID == 0)
                    {
                        continue;
                    }
                    Exception error = null;
                    if (!exportExcelConfig.IsDataLinkRefEnumInConfigFile(taskId, dataLinkInfo, out error))
                    {
                        if (null != error)
                        {
                            throw error;
                        }

                        continue;
                    }

                    DataLinkInfoWithData dataLinkEnumInfo = DataLinkInfoWithData.CreateDataLinkEnumInfo(dataLinkInfo);
                    dataLinkEnums.Add(dataLinkInfo.ID, dataLinkEnumInfo);
                }
                if (dataLinkEnums.Count == 0)
                {
                    formDataLinkInfo = null;
                    return false;
                }
                formDataLinkInfo = new FormDataLinkInfo(taskId, formDefine, dataLinkEnums);
                return true;
            }

            private readonly Dictionary<int, DataLinkInfoWithData> _dataLinkEnums = new Dictionary<int, DataLinkInfoWithData>();

            private FormDataLinkInfo(int taskId, FormDefine formDefine, Dictionary<int, DataLinkInfoWithData> dataLinkInfoWithDatas)
            {
                _taskId = taskId;
                _formDefine = formDefine;
                _dataLinkEnums = dataLinkInfoWithDatas;
            }

            /// <summary>
            /// Collects the distinct view ids of the links, so two links on one view yield it once.
            /// </summary>
            internal IEnumerable<int> GetAllRefEntityViewIds()
            {
                HashSet<int> refEntityViewIds = new HashSet<int>();
                int entityViewId;
                foreach (KeyValuePair<int, DataLinkInfoWithData> keyValue in _dataLinkEnums)
                {
                    entityViewId = keyValue.Value.EnumEntityViewId;
                    if (!refEntityViewIds.Contains(entityViewId))
                    {
                        refEntityViewIds.Add(entityViewId);
                    }
                }
                return refEntityViewIds;
            }

            /// <summary>
            /// Must run before GetStringInIni, which needs each link's start row and column.
            /// </summary>
            internal void TryInitAllDataLinkRefEnums(IDataLinkInfoInGridData dataLinkInfoInGrid, string formDatFileName)
            {
                _formDatFileName = formDatFileName;
                foreach (KeyValuePair<int, DataLinkInfoWithData> keyValue in _dataLinkEnums)
                {
                    keyValue.Value.InitDataLinkEnumInfo(dataLinkInfoInGrid);
                }
            }

            /// <summary>
            /// 通过Ini格式的字符串来描述。
            /// </summary>
            /// <param name="formIndex"></param>
            /// <param name="enumEntityViewsForSearch"></param>
            /// <param name="exportExcelConfig"></param>
            /// <returns></returns>
            internal string GetStringInIni(int formIndex, Dictionary<int, int> enumEntityViewsForSearch, ExportExcelConfig exportExcelConfig)
            {
                if (_dataLinkEnums.Count == 0)
                {
                    return string.Empty;
                }
                StringBuilder sb = new StringBuilder();
                // Writes the Code, Title, FileName and EnumLinks keys, then one [DataLink-id]
                // section per link, each followed by a blank line.
                sb.AppendFormat(SectionFormFormat, formIndex).AppendLine();
                sb.Append(IdentFormCode).Append(EqualStr).Append(_formDefine.Code).AppendLine();
                sb.Append(IdentFormTitle).Append(EqualStr).Append(_formDefine.Title).AppendLine();
                sb.Append(IdentFormDataFileName).Append(EqualStr).Append(_formDatFileName).AppendLine();
                sb.Append(IdentEnumLinks).Append(EqualStr).Append(GetDataLinkStr()).AppendLine();
                sb.AppendLine();
                foreach (KeyValuePair<int, DataLinkInfoWithData> keyValue in _dataLinkEnums)
                {
                    // AddForm registered every link's view, so this lookup finds the index
                    // assigned there.
                    int enumEntityViewIndex = enumEntityViewsForSearch[keyValue.Value.EnumEntityViewId];
                    sb.Append(keyValue.Value.GetStringInIni(enumEntityViewIndex, exportExcelConfig));
                    sb.AppendLine();
                }

                return sb.ToString();
            }

            /// <summary>
            /// 取得当前表单中所有数据链接列表。
            /// </summary> 
            /// <returns></returns>
            private string GetDataLinkStr()
            {
                // Joins link ids with ";", so links 12 and 15 give "12;15". Each id also names a
                // [DataLink-id] section written after it.
                string[] dataLinkIds = new string[_dataLinkEnums.Count];
                int i = 0;
                foreach (KeyValuePair<int, DataLinkInfoWithData> keyValue in _dataLinkEnums)
                {
                    dataLinkIds[i++] = keyValue.Key.ToString();
                }
                return string.Join(SplitStr, dataLinkIds);
            }

            /// <summary>
            /// Base class for one data link shown through an enumeration view. The subclass, chosen
            /// by region kind, supplies the count and spacing keys.
            /// </summary>
            private abstract class DataLinkInfoWithData
            {
                /// <summary>
                /// int.MinValue marks a start row or column not yet read from the grid.
                /// </summary>
                private const int InvalidColRow = int.MinValue;

                protected readonly DataLinkDefine _dataLinkDefine;
                protected readonly DataRegionDefine _dataRegionDefine;
                private readonly EnumShowMode _enumShowModeInPara;

                protected abstract string GetRowColCountInfo();

                internal int EnumEntityViewId
                {
                    get;
                    private set;
                }

                protected int _beginRow = InvalidColRow;
                protected int _beginCol = InvalidColRow;

                /// <summary>
                /// Rejects null arguments, a region that is not the link's own and a link without a
                /// selector view. The show mode comes from the link's EnumStyle, which must be a
                /// registered mode code or the lookup throws KeyNotFoundException.
                /// </summary>
                protected DataLinkInfoWithData(DataLinkDefine dataLinkInfo, DataRegionDefine dataLinkRegion)
                {
                    if (dataLinkInfo == null)
                    {
                        throw new ArgumentNullException("dataLinkInfo");
                    }

                    if (dataLinkRegion == null)
                    {
                        throw new ArgumentNullException("dataLinkRegion");
                    }

                    if (dataLinkInfo.DataRegionID != dataLinkRegion.ID)
                    {
                        throw new ArgumentException(string.Format("数据链接所在的区域ID为【{0}】，而传入的数据区域ID为【{1}】，两者不匹配。",
                            dataLinkInfo.DataRegionID, dataLinkRegion.ID));
                    }

                    if (dataLinkInfo.SelectorViewID == 0)
                    {
                        throw new ArgumentException("数据链接没有对应枚举视图", "dataLinkInfo");
                    }

                    _dataLinkDefine = dataLinkInfo;
                    _dataRegionDefine = dataLinkRegion;
                    EnumEntityViewId = dataLinkInfo.SelectorViewID;
                    _enumShowModeInPara = EnumShowMode.GetEnumShowMode(dataLinkInfo.EnumStyle);
                }

                /// <summary>
                /// Fills _beginRow and _beginCol through out parameters. If the grid returns
                /// int.MinValue for either, GetStringInIni still treats the link as uninitialized.
                /// </summary>
                internal virtual void InitDataLinkEnumInfo(IDataLinkInfoInGridData dataLinkInfoInGrid)
                {
                    dataLinkInfoInGrid.GetDataLinkBeginRowCol(_dataLinkDefine, out _beginRow, out _beginCol);
                }

                internal string GetStringInIni(int refEnumIndex, ExportExcelConfig exportExcelConfig)
                {
                    if (_beginCol == InvalidColRow || _beginRow == InvalidColRow)
                    {
                        throw new InvalidOperationException("请先对DataLinkEnumInfo进行初始化。");
                    }

                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(SectionDataLinkFormat, _dataLinkDefine.ID).AppendLine();
                    sb.Append(IdentLinkTitle).Append(EqualStr).Append(_dataLinkDefine.Title).AppendLine();
                    sb.Append(IdentRow).Append(EqualStr).Append(_dataLinkDefine.RowNum).AppendLine();
                    sb.Append(IdentCol).Append(EqualStr).Append(_dataLinkDefine.ColNum).AppendLine();
                    // The written mode is the one the export config chooses given the link's own
                    // mode, which may differ from the link's own.
                    sb.Append(IdentEnumShowMode).Append(EqualStr).Append(exportExcelConfig.GetEnumMode(_enumShowModeInPara).ModeCode).AppendLine();
                    // Points to the enumeration section: index 1 writes "Enum=Enum-1", matching
                    // [Enum-1].
                    sb.Append(IdentRefEnum).Append(EqualStr).AppendFormat(IdentRefEnumValueFormat, refEnumIndex).AppendLine();
                    // The region kind maps to code 0, 1 or 2, as listed in the [DataLinkType]
                    // section.
                    sb.Append(IdentDataLinkType).Append(EqualStr).Append(DataLinkTypeMap.GetDataLinkTypeCode(_dataRegionDefine.RegionKind)).AppendLine();
                    sb.Append(IdentBeginRow).Append(EqualStr).Append(_beginRow).AppendLine();
                    sb.Append(IdentBeginCol).Append(EqualStr).Append(_beginCol).AppendLine();
                    sb.Append(GetRowColCountInfo());

                    return sb.ToString();
                }

                /// <summary>
                /// 创建DataLinkEnumInfo。
                /// </summary>
                /// <returns></returns>
                internal static DataLinkInfoWithData CreateDataLinkEnumInfo(DataLinkDefine dataLinkDefine)
                {
                    if (dataLinkDefine == null)
                    {
                        throw new ArgumentNullException("dataLinkDefine");
                    }

                    // The region kind decides the subclass. A missing region throws
                    // ROLDataException, and any other kind throws ArgumentException.
                    DataRegionDefine dataLinkRegion = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataRegionDefine(dataLinkDefine.DataRegionID);
                    if (dataLinkRegion == null)
                    {
                        throw new ROLDataException(string.Format("数据链接【{0}】对应的数据区域【{1}】不存在。", dataLinkDefine.ID, dataLinkDefine.DataRegionID));
                    }
                    switch (dataLinkRegion.RegionKind)
                    {
                        case DataRegionKind.Simple:
                            return new SimpleDataLinkInfoWithData(dataLinkDefine, dataLinkRegion);
                        case DataRegionKind.RowFloat:
                            return new RowFloatDataLinkInfoWithData(dataLinkDefine, dataLinkRegion);
                        case DataRegionKind.ColFloat:
                            return new ColFloatDataLinkInfoWithData(dataLinkDefine, dataLinkRegion);
                        default:
                            throw new ArgumentException(string.Format("不支持数据连接【{0}】所在的数据区域【{1}】的区域类型【{2}】",
                                dataLinkDefine.ID, dataLinkRegion.ID, dataLinkRegion.RegionKind));
                    }
                }
            }

            private class SimpleDataLinkInfoWithData : DataLinkInfoWithData
            {
                internal SimpleDataLinkInfoWithData(DataLinkDefine dataLink, DataRegionDefine dataRegion)
                    : base(dataLink, dataRegion)
                {
                }

                /// <summary>
                /// A fixed region holds one record: one row, with a step of one row.
                /// </summary>
                protected override string GetRowColCountInfo()
                {
                    StringBuilder sb = new StringBuilder(32);
                    sb.Append(IdentTotalRowCount).Append(EqualStr).Append(1).AppendLine();
                    sb.Append(IdentRowSpace).Append(EqualStr).Append(1).AppendLine();
                    return sb.ToString();
                }
            }

            private class RowFloatDataLinkInfoWithData : DataLinkInfoWithData
            {
                private int _rowSpace;
                private int _rowCount;
                internal RowFloatDataLinkInfoWithData(DataLinkDefine dataLink, DataRegionDefine dataRegion)
                    : base(dataLink, dataRegion)
                {
                    // The step between records is the region height, so top 4 and bottom 6 give 3
                    // rows per record.
                    _rowSpace = dataRegion.RegionBottom - dataRegion.RegionTop + 1;
                }

                internal override void InitDataLinkEnumInfo(IDataLinkInfoInGridData dataLinkInfoInGrid)
                {
                    base.InitDataLinkEnumInfo(dataLinkInfoInGrid);
                    // The record count comes from the grid, so it stays 0 until
                    // InitDataLinkEnumInfo runs.
                    _rowCount = dataLinkInfoInGrid.GetDataLinkTotalCount(_dataLinkDefine);
                }

                protected override string GetRowColCountInfo()
                {
                    StringBuilder sb = new StringBuilder(32);
                    sb.Append(IdentTotalRowCount).Append(EqualStr).Append(_rowCount).AppendLine();
                    sb.Append(IdentRowSpace).Append(EqualStr).Append(_rowSpace).AppendLine();
                    return sb.ToString();
                }
            }

            private class ColFloatDataLinkInfoWithData : DataLinkInfoWithData
            {
                private int _colSpace;
                private int _colCount;

                internal ColFloatDataLinkInfoWithData(DataLinkDefine dataLink, DataRegionDefine dataRegion)
                    : base(dataLink, dataRegion)
                {
                    // The step between records is the region width, so left 2 and right 2 give 1
                    // column per record.
                    _colSpace = dataRegion.RegionRight - dataRegion.RegionLeft + 1;
                }

                internal override void InitDataLinkEnumInfo(IDataLinkInfoInGridData dataLinkInfoInGrid)
                {
                    base.InitDataLinkEnumInfo(dataLinkInfoInGrid);
                    _colCount = dataLinkInfoInGrid.GetDataLinkTotalCount(_dataLinkDefine);
                }

                protected override string GetRowColCountInfo()
                {
                    StringBuilder sb = new StringBuilder(32);
                    sb.Append(IdentTotalColCount).Append(EqualStr).Append(_colCount).AppendLine();
                    sb.Append(IdentColSpace).Append(EqualStr).Append(_colSpace).AppendLine();
                    return sb.ToString();
                }
            }
        }

        /// <summary>
        /// Maps the three region kinds to the fixed codes 0 to 2 and their names, and keeps the
        /// body text of the [DataLinkType] section.
        /// </summary>
        private class DataLinkTypeMap
        {
            private static readonly string[] TypeStr = new[] { "固定行", "行浮动", "列浮动" };
            private static readonly int[] TypeCode = new int[] { 0, 1, 2 };
            private static string TypeStrInIni;

            /// <summary>
            /// Static field initializers run before this constructor, so both arrays are filled
            /// when the three code=name lines are built.
            /// </summary>
            static DataLinkTypeMap()
            {
                StringBuilder sb = new StringBuilder(64);
                for (int i = 0; i < TypeStr.Length; i++)
                {
                    sb.Append(TypeCode[i]).Append(EqualStr).Append(TypeStr[i]).AppendLine();
                }
                TypeStrInIni = sb.ToString();
            }

            /// <summary>
            /// Returns the name, not the code. Unsupported kinds throw NotSupportedException here
            /// and in GetDataLinkTypeCode.
            /// </summary>
            internal static string GetDataLinkTypeStr(DataRegionKind kind)
            {
                switch (kind)
                {
                    case DataRegionKind.Simple:
                        return TypeStr[0];
                    case DataRegionKind.RowFloat:
                        return TypeStr[1];
                    case DataRegionKind.ColFloat:
                        return TypeStr[2];
                    default:
                        throw new NotSupportedException(string.Format("不支持类型为【{0}】的数据区域。", kind));
                }
            }

            internal static int GetDataLinkTypeCode(DataRegionKind kind)
            {
                switch (kind)
                {
                    case DataRegionKind.Simple:
                        return TypeCode[0];
                    case DataRegionKind.RowFloat:
                        return TypeCode[1];
                    case DataRegionKind.ColFloat:
                        return TypeCode[2];
                    default:
                        throw new NotSupportedException(string.Format("不支持类型为【{0}】的数据区域。", kind));
                }
            }

            internal static string GetDataLinkTypeStr()
            {
                return TypeStrInIni;
            }
        }
    }
}
