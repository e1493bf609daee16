/*
 * Builds the SQL fragments, database parameters and reader mappings for three record kinds: data
 * version rows, fixed-table increment rows and float-table increment rows. Every column name comes
 * from DataMulVerFieldConst. For each kind, an update method yields a "COL=:COL" assignment list.
 * An insert method yields either a column list or a ":COL" placeholder list, and two parameter
 * methods turn one object, or a list of objects, into parameters named after the same columns, so
 * fragments and parameters built here use matching names. Reader methods go the other way, copying
 * one IDataReader row into an object passed by ref, and the last two methods map the operate type
 * enum to and from numeric codes.
 */
using CaltaFen.Nep.DA;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
namespace CaltaFen.ROL.BLL {
    /// <summary>
    /// 多版本帮助类
    /// </summary>
    class DataMultiVerHelper {

        #region 数据版本操作

        /// <summary>
        /// 获取数据版本的部分SQL语句，形如：a=:a,b=:b,c=:c
        /// </summary>
        /// <param name="tableNamePre">参数或字段的前缀，一般是表名，如果为空，则不需要前缀</param>
        public static string GetDataVersionSqlStrOfUpdate(string tableNamePre = null) {
            StringBuilder sb = new StringBuilder();

            // A null or empty prefix gives bare column names; otherwise the prefix is joined with
            // a dot, so "T" gives "T.VERSION_ID".
            string namePre = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            // Each entry has the form " {prefix}{col}=:{col}, " with the placeholder never
            // prefixed, so with prefix "T" the first entry is " T.VERSION_ID=:VERSION_ID, ".
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Version_Id);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Task_Id);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.DataArea_Code);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Master_Keys);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Version_Index);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Version_Time);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Version_Title);
            // The last entry has no trailing comma, so the fragment ends cleanly before whatever
            // the caller appends next.
            sb.AppendFormat(" {0}{2}={1}{2} ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Update_Time);

            // Eight assignments in a fixed order, the same order the insert fragment and the
            // parameter methods use.
            return sb.ToString();
        }

        /// <summary>
        /// 获取数据版本的部分SQL语句，形如：:a,:b,:c
        /// </summary>
        /// <param name="paramMode">是否参数化模式</param>
        /// <param name="tableNamePre">前缀</param>
        public static string GetDataVersionSqlStrOfInsert(bool paramMode, string tableNamePre = null) {
            StringBuilder sb = new StringBuilder();
            // In parameter mode the colon mark is used and tableNamePre is ignored; otherwise the
            // table prefix or nothing is used. So (true, "T") gives ":VERSION_ID,:TASK_ID,..."
            // while (false, "T") gives "T.VERSION_ID,T.TASK_ID,...".
            string prex = paramMode ? DataMulVerFieldConst.SQL_PARAM_MARK : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");

            // Column order here matches the placeholder order of this same method in parameter
            // mode, so a column list and a VALUES list built by two calls line up position by
            // position.
            sb.Append(prex).Append(DataMulVerFieldConst.Version_Id).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Task_Id).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.DataArea_Code).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Master_Keys).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Version_Index).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Version_Time).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Version_Title).Append(",");
            // The final name gets no comma, so eight names produce seven separators.
            sb.Append(prex).Append(DataMulVerFieldConst.Update_Time);

            return sb.ToString();
        }

        /// <summary>
        /// 依据数据版本对象创建IDaParameter[]数组
        /// </summary>
        public static IDaParameter[] GetDataVersionParas(IDao dao, DataVersionDefine dataVersionDefine) {
            // Each parameter is named by the bare column constant without the colon mark, matching
            // placeholders such as ":VERSION_ID" emitted above. DbTypes are Int32 for the ids and
            // index, String for the code, keys and title, and DateTime for the two times.
            List<IDaParameter> paras = new List<IDaParameter>
            { 
                dao.CreateParameter(DataMulVerFieldConst.Version_Id, DbType.Int32,dataVersionDefine.VersionId),
                dao.CreateParameter(DataMulVerFieldConst.Task_Id, DbType.Int32,dataVersionDefine.TaskId),
                dao.CreateParameter(DataMulVerFieldConst.DataArea_Code, DbType.String,dataVersionDefine.DataAreaCode),
                dao.CreateParameter(DataMulVerFieldConst.Master_Keys, DbType.String,dataVersionDefine.MasterKeys),
                dao.CreateParameter(DataMulVerFieldConst.Version_Index, DbType.Int32,dataVersionDefine.VersionIndex),
                dao.CreateParameter(DataMulVerFieldConst.Version_Time, DbType.DateTime,dataVersionDefine.VersionTime),
                dao.CreateParameter(DataMulVerFieldConst.Version_Title, DbType.String,dataVersionDefine.VersionTitle),
                dao.CreateParameter(DataMulVerFieldConst.Update_Time, DbType.DateTime,dataVersionDefine.UpdateTime)          
            };

            // Returns eight parameters, one per column, in the same order as the SQL fragments.
            return paras.ToArray();
        }

        /// <summary>
        /// 创建批处理参数对象
        /// </summary>
        public static BulkValuesParameter[] GetDataVersionParas(IDao dao, List<DataVersionDefine> dataVersionDefines) {
            // Column-wise buffers: one list per column, so position i in every list belongs to the
            // i-th object of the input.
            List<int> versionIds = new List<int>();
            List<int> taskIds = new List<int>();
            List<string> dataAreaCodes = new List<string>();
            List<string> masterKeyses = new List<string>();
            List<int> versionIndexes = new List<int>();
            List<DateTime> versionTimes = new List<DateTime>();
            List<string> versionTitles = new List<string>();
            List<DateTime> updateTimes = new List<DateTime>();

            // Items are read in list order; an empty list yields eight parameters whose value
            // arrays are empty.
            foreach (var item in dataVersionDefines) {
                versionIds.Add(item.VersionId);
                taskIds.Add(item.TaskId);
                dataAreaCodes.Add(item.DataAreaCode);
                masterKeyses.Add(item.MasterKeys);
                versionIndexes.Add(item.VersionIndex);
                versionTimes.Add(item.VersionTime);
                versionTitles.Add(item.VersionTitle);
                updateTimes.Add(item.UpdateTime);
            }

            // Each BulkValuesParameter pairs a column name and DbType with an array holding that
            // column's value for every object; for three objects with version ids 5, 5 and 6 the
            // VERSION_ID parameter carries [5, 5, 6].
            List<BulkValuesParameter> paras = new List<BulkValuesParameter>
            { 
                new BulkValuesParameter(DataMulVerFieldConst.Version_Id, DbType.Int32, versionIds.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Task_Id, DbType.Int32,taskIds.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.DataArea_Code, DbType.String,dataAreaCodes.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Master_Keys, DbType.String,masterKeyses.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Version_Index, DbType.Int32,versionIndexes.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Version_Time, DbType.DateTime,versionTimes.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Version_Title, DbType.String,versionTitles.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Update_Time, DbType.DateTime,updateTimes.ToArray())          
            };

            return paras.ToArray();
        }

        /// <summary>
        /// 从给定的数据阅读器对象，填充数据版本对象，为了方便处理，不封装 IDataReader 这里使用显示的调用方法
        /// </summary>
        public static void DataReader2DataVersionDefine(IDataReader dataReader, ref DataVersionDefine dataVersionDefine) {
            // Each column is copied only when the reader returns a non-null value for it;
            // otherwise the field keeps whatever the object held before. Numeric values go through
            // ToString and then Convert.ToInt32, so a stored 12 becomes "12" and then the int 12.
            if (dataReader[DataMulVerFieldConst.Version_Id] != null) {
                dataVersionDefine.VersionId = Convert.ToInt32((dataReader[DataMulVerFieldConst.Version_Id].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.Task_Id] != null) {
                dataVersionDefine.TaskId = Convert.ToInt32((dataReader[DataMulVerFieldConst.Task_Id].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.DataArea_Code] != null) {
                // Text columns are taken directly as their ToString output without further
                // conversion.
                dataVersionDefine.DataAreaCode = (dataReader[DataMulVerFieldConst.DataArea_Code].ToString());
            }
            if (dataReader[DataMulVerFieldConst.Master_Keys] != null) {
                dataVersionDefine.MasterKeys = (dataReader[DataMulVerFieldConst.Master_Keys].ToString());
            }
            if (dataReader[DataMulVerFieldConst.Version_Index] != null) {
                dataVersionDefine.VersionIndex = Convert.ToInt32((dataReader[DataMulVerFieldConst.Version_Index].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.Version_Time] != null) {
                // DateTime.Parse reads the text form of the column value using the current
                // culture, so the time round-trips through a string rather than being read as a
                // DateTime directly.
                dataVersionDefine.VersionTime = DateTime.Parse(dataReader[DataMulVerFieldConst.Version_Time].ToString());
            }
            if (dataReader[DataMulVerFieldConst.Version_Title] != null) {
                dataVersionDefine.VersionTitle = (dataReader[DataMulVerFieldConst.Version_Title].ToString());
            }
            if (dataReader[DataMulVerFieldConst.Update_Time] != null) {
                dataVersionDefine.UpdateTime = DateTime.Parse(dataReader[DataMulVerFieldConst.Update_Time].ToString());
            }
        }


        #endregion


        #region 固定表档案处理

        /// <summary>
        /// 获取固定表的部分SQL语句，形如：a=:a,b=:b,c=:c
        /// </summary>
        /// <param name="tableNamePre">参数或字段的前缀，一般是表名，如果为空，则不需要前缀</param>
        public static string GetFixedTableSqlStrOfUpdate(string tableNamePre = null) {
            // Same layout as the data version update fragment, with nine columns for a fixed-table
            // increment row; with no prefix the first entry is " VERSION_ID=:VERSION_ID, ".
            StringBuilder sb = new StringBuilder();

            string namePre = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Version_Id);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Form_Id);
            // The region column uses Data_Region_Id (DATAREGION_ID), the same constant the
            // float-table methods use.
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Data_Region_Id);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Data_Link_Id);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Dimension_Data);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Original_Data);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Desc_Data);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Data_From_VerId);
            // The last of the nine entries ends without a comma.
            sb.AppendFormat(" {0}{2}={1}{2} ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Update_Time);

            return sb.ToString();
        }

        /// <summary>
        /// 获取固定表的部分SQL语句，形如：:a,:b,:c
        /// </summary>
        /// <param name="paramMode">是否参数化模式</param>
        /// <param name="tableNamePre">前缀</param>
        public static string GetFixedTableSqlStrOfInsert(bool paramMode, string tableNamePre = null) {
            StringBuilder sb = new StringBuilder();
            // Parameter mode emits ":COL" and ignores tableNamePre; otherwise every column is
            // prefixed with "T." for tableNamePre "T", or left bare when no prefix is given.
            string prex = paramMode ? DataMulVerFieldConst.SQL_PARAM_MARK : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");

            sb.Append(prex).Append(DataMulVerFieldConst.Version_Id).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Form_Id).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Data_Region_Id).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Data_Link_Id).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Dimension_Data).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Original_Data).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Desc_Data).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Data_From_VerId).Append(",");
            // Nine names in the same order as the update fragment and the parameter methods, with
            // no trailing comma.
            sb.Append(prex).Append(DataMulVerFieldConst.Update_Time);


            return sb.ToString();
        }

        /// <summary>
        /// 依据固定表增量对象创建IDaParameter[]数组
        /// </summary>
        public static IDaParameter[] GetFixedTableParas(IDao dao, FixedDataIncrmtDefine fixedTableIncrmtDefine) {
            // Parameters are named by the bare column constants to match the ":COL" placeholders.
            // The four ids are Int32, the three data texts are String and UPDATETIME is DateTime.
            List<IDaParameter> paras = new List<IDaParameter>
            { 
                dao.CreateParameter(DataMulVerFieldConst.Version_Id, DbType.Int32,fixedTableIncrmtDefine.VersionId),
                dao.CreateParameter(DataMulVerFieldConst.Form_Id, DbType.Int32,fixedTableIncrmtDefine.FormId),
                dao.CreateParameter(DataMulVerFieldConst.Data_Region_Id, DbType.Int32,fixedTableIncrmtDefine.DataRegionId),
                dao.CreateParameter(DataMulVerFieldConst.Data_Link_Id, DbType.Int32,fixedTableIncrmtDefine.DataLinkId),
                dao.CreateParameter(DataMulVerFieldConst.Dimension_Data, DbType.String,fixedTableIncrmtDefine.DimensionData),
                dao.CreateParameter(DataMulVerFieldConst.Original_Data, DbType.String,fixedTableIncrmtDefine.OriginalData),
                dao.CreateParameter(DataMulVerFieldConst.Desc_Data, DbType.String,fixedTableIncrmtDefine.DescData),
                dao.CreateParameter(DataMulVerFieldConst.Data_From_VerId, DbType.Int32,fixedTableIncrmtDefine.DataFromVerId),
                dao.CreateParameter(DataMulVerFieldConst.Update_Time, DbType.DateTime,fixedTableIncrmtDefine.UpdateTime)          
            };

            // Returns nine parameters in column order.
            return paras.ToArray();
        }

        /// <summary>
        /// 创建批处理参数对象
        /// </summary>
        public static BulkValuesParameter[] GetFixedTableParas(IDao dao, List<FixedDataIncrmtDefine> fixedTableIncrmtDefines) {
            // One buffer per column; index i in each buffer comes from the i-th increment object.
            List<int> versionIds = new List<int>();
            List<int> formIds = new List<int>();
            List<int> dataRegionIds = new List<int>();
            List<int> dataLinkIds = new List<int>();
            List<string> dimensionDatas = new List<string>();
            List<string> originalDatas = new List<string>();
            List<string> descDatas = new List<string>();
            List<int> dataFromVerIds = new List<int>();
            List<DateTime> updateTimes = new List<DateTime>();

            // For an empty input every buffer stays empty, and the nine parameters below carry
            // empty arrays.
            foreach (var item in fixedTableIncrmtDefines) {
                versionIds.Add(item.VersionId);
                formIds.Add(item.FormId);
                dataRegionIds.Add(item.DataRegionId);
                dataLinkIds.Add(item.DataLinkId);
                dimensionDatas.Add(item.DimensionData);
                originalDatas.Add(item.OriginalData);
                descDatas.Add(item.DescData);
                dataFromVerIds.Add(item.DataFromVerId);
                updateTimes.Add(item.UpdateTime);
            }
            // Each parameter carries a whole column of values under the column name; two objects
            // with form ids 3 and 4 give FORM_ID the array [3, 4].
            List<BulkValuesParameter> paras = new List<BulkValuesParameter>
            { 
                new BulkValuesParameter(DataMulVerFieldConst.Version_Id, DbType.Int32, versionIds.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Form_Id, DbType.Int32,formIds.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Data_Region_Id, DbType.Int32,dataRegionIds.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Data_Link_Id, DbType.Int32,dataLinkIds.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Dimension_Data, DbType.String, dimensionDatas.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Original_Data, DbType.String,originalDatas.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Desc_Data, DbType.String,descDatas.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Data_From_VerId, DbType.Int32,dataFromVerIds.ToArray()),
                new BulkValuesParameter( DataMulVerFieldConst.Update_Time, DbType.DateTime,updateTimes.ToArray())          
            };

            return paras.ToArray();
        }

        /// <summary>
        /// 从给定的数据阅读器对象，填充固定表增量对象
        /// </summary>
        public static void DataReader2FixedTableIncrmtDefine(IDataReader dataReader, ref FixedDataIncrmtDefine fixedTableIncrmtDefine) {
            // Columns are copied only when the reader value is non-null, and other fields of the
            // object are left as they were.
            if (dataReader[DataMulVerFieldConst.Version_Id] != null) {
                fixedTableIncrmtDefine.VersionId = Convert.ToInt32((dataReader[DataMulVerFieldConst.Version_Id].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.Form_Id] != null) {
                fixedTableIncrmtDefine.FormId = Convert.ToInt32((dataReader[DataMulVerFieldConst.Form_Id].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.Data_Region_Id] != null) {
                fixedTableIncrmtDefine.DataRegionId = Convert.ToInt32((dataReader[DataMulVerFieldConst.Data_Region_Id].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.Data_Link_Id] != null) {
                fixedTableIncrmtDefine.DataLinkId = Convert.ToInt32((dataReader[DataMulVerFieldConst.Data_Link_Id].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.Dimension_Data] != null) {
                fixedTableIncrmtDefine.DimensionData = (dataReader[DataMulVerFieldConst.Dimension_Data].ToString());
            }
            if (dataReader[DataMulVerFieldConst.Original_Data] != null) {
                fixedTableIncrmtDefine.OriginalData = (dataReader[DataMulVerFieldConst.Original_Data].ToString());
            }
            if (dataReader[DataMulVerFieldConst.Desc_Data] != null) {
                fixedTableIncrmtDefine.DescData = (dataReader[DataMulVerFieldConst.Desc_Data].ToString());
            }
            // DATA_FROM_VERID gets an extra check: it is converted only when its text form is
            // non-empty. An empty value leaves DataFromVerId unchanged instead of being passed to
            // Convert.ToInt32, which throws a FormatException on an empty string.
            if (dataReader[DataMulVerFieldConst.Data_From_VerId] != null && !string.IsNullOrEmpty(dataReader[DataMulVerFieldConst.Data_From_VerId].ToString())) {
                fixedTableIncrmtDefine.DataFromVerId = Convert.ToInt32((dataReader[DataMulVerFieldConst.Data_From_VerId].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.Update_Time] != null) {
                // The update time is read back through its text form with DateTime.Parse under the
                // current culture.
                fixedTableIncrmtDefine.UpdateTime = DateTime.Parse(dataReader[DataMulVerFieldConst.Update_Time].ToString());
            }
        }


        #endregion


        #region 浮动表档案处理

        /// <summary>
        /// 获取浮动表的部分SQL语句，形如：a=:a,b=:b,c=:c
        /// </summary>
        /// <param name="tableNamePre">参数或字段的前缀，一般是表名，如果为空，则不需要前缀</param>
        public static string GetFloatTableSqlStrOfUpdate(string tableNamePre = null) {
            // Eight-column assignment list for a float-table increment row, built the same way as
            // the other update fragments.
            StringBuilder sb = new StringBuilder();

            string namePre = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Version_Id);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Form_Id);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Data_Region_Id);
            // ROW_KEYS and OPERATE_TYPE take the place of the fixed table's data link, dimension
            // and description columns.
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Row_Keys);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Operate_Type);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Original_Data);
            sb.AppendFormat(" {0}{2}={1}{2}, ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Data_From_VerId);
            // Last entry, with no trailing comma.
            sb.AppendFormat(" {0}{2}={1}{2} ", namePre, DataMulVerFieldConst.SQL_PARAM_MARK, DataMulVerFieldConst.Update_Time);

            return sb.ToString();
        }

        /// <summary>
        /// 获取浮动表的部分SQL语句，形如：:a,:b,:c
        /// </summary>
        /// <param name="paramMode">是否参数化模式</param>
        /// <param name="tableNamePre">前缀</param>
        public static string GetFloatTableSqlStrOfInsert(bool paramMode, string tableNamePre = null) {
            StringBuilder sb = new StringBuilder();
            // Parameter mode gives ":VERSION_ID,...,:UPDATETIME" regardless of tableNamePre;
            // otherwise the optional table prefix is applied to every column.
            string prex = paramMode ? DataMulVerFieldConst.SQL_PARAM_MARK : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");

            sb.Append(prex).Append(DataMulVerFieldConst.Version_Id).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Form_Id).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Data_Region_Id).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Row_Keys).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Operate_Type).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Original_Data).Append(",");
            sb.Append(prex).Append(DataMulVerFieldConst.Data_From_VerId).Append(",");
            // Eight names in the same order as the update fragment and the parameters, with no
            // trailing comma.
            sb.Append(prex).Append(DataMulVerFieldConst.Update_Time);

            return sb.ToString();
        }

        /// <summary>
        /// 依据浮动表增量对象创建IDaParameter[]数组
        /// </summary>
        public static IDaParameter[] GetFloatTableParas(IDao dao, FloatDataIncrmtDefine floatTableIncrmtDefine) {
            // The operate type is stored as an Int32 code produced by Enum2OperateType: Insert
            // becomes 1, Modify 2, Delete 3 and anything else 0. The other parameters follow the
            // same column types as the fixed table.
            List<IDaParameter> paras = new List<IDaParameter>
            { 
                dao.CreateParameter(DataMulVerFieldConst.Version_Id, DbType.Int32,floatTableIncrmtDefine.VersionId),
                dao.CreateParameter(DataMulVerFieldConst.Form_Id, DbType.Int32,floatTableIncrmtDefine.FormId),
                dao.CreateParameter(DataMulVerFieldConst.Data_Region_Id, DbType.Int32,floatTableIncrmtDefine.DataRegionId),
                dao.CreateParameter(DataMulVerFieldConst.Row_Keys, DbType.String,floatTableIncrmtDefine.RowKeys),
                dao.CreateParameter(DataMulVerFieldConst.Operate_Type, DbType.Int32,Enum2OperateType(floatTableIncrmtDefine.OperateType)),
                dao.CreateParameter(DataMulVerFieldConst.Original_Data, DbType.String,floatTableIncrmtDefine.OriginalData),
                dao.CreateParameter(DataMulVerFieldConst.Data_From_VerId, DbType.Int32,floatTableIncrmtDefine.DataFromVerId),
                dao.CreateParameter(DataMulVerFieldConst.Update_Time, DbType.DateTime,floatTableIncrmtDefine.UpdateTime)          
            };

            // Returns eight parameters in column order.
            return paras.ToArray();
        }

        /// <summary>
        /// 创建批处理参数对象
        /// </summary>
        public static BulkValuesParameter[] GetFloatTableParas(IDao dao, List<FloatDataIncrmtDefine> floatTableIncrmtDefines) {
            // One buffer per column, filled in input order so that index i lines up across all
            // eight arrays.
            List<int> versionIds = new List<int>();
            List<int> formIds = new List<int>();
            List<int> dataRegionIds = new List<int>();
            List<string> rowKeysLst = new List<string>();
            List<int> operateTypes = new List<int>();
            List<string> originalDatas = new List<string>();
            List<int> dataFromVerIds = new List<int>();
            List<DateTime> updateTimes = new List<DateTime>();

            foreach (var item in floatTableIncrmtDefines) {
                versionIds.Add(item.VersionId);
                formIds.Add(item.FormId);
                dataRegionIds.Add(item.DataRegionId);
                rowKeysLst.Add(item.RowKeys);
                // Here the operate type goes in as the enum's underlying integer via a cast, not
                // through Enum2OperateType as in the single-object overload.
                operateTypes.Add((int)item.OperateType);
                originalDatas.Add(item.OriginalData);
                dataFromVerIds.Add(item.DataFromVerId);
                updateTimes.Add(item.UpdateTime);
            }
            // For an empty input list each of the eight parameters carries an empty array;
            // otherwise each array has one value per input object.
            List<BulkValuesParameter> paras = new List<BulkValuesParameter>
            { 
                new BulkValuesParameter(DataMulVerFieldConst.Version_Id, DbType.Int32, versionIds.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Form_Id, DbType.Int32,formIds.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Data_Region_Id, DbType.Int32,dataRegionIds.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Row_Keys, DbType.String,rowKeysLst.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Operate_Type, DbType.String,operateTypes.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Original_Data, DbType.String,originalDatas.ToArray()),
                new BulkValuesParameter(DataMulVerFieldConst.Data_From_VerId, DbType.Int32,dataFromVerIds.ToArray()),
                new BulkValuesParameter( DataMulVerFieldConst.Update_Time, DbType.DateTime,updateTimes.ToArray())          
            };

            return paras.ToArray();
        }

        /// <summary>
        /// 从给定的数据阅读器对象，填充浮动表增量对象
        /// </summary>
        public static void DataReader2FloatTableIncrmtDefine(IDataReader dataReader, ref FloatDataIncrmtDefine floatTableIncrmtDefine) {
            // Fields are set only for columns whose reader value is non-null; the rest of the
            // object is left unchanged.
            if (dataReader[DataMulVerFieldConst.Version_Id] != null) {
                floatTableIncrmtDefine.VersionId = Convert.ToInt32((dataReader[DataMulVerFieldConst.Version_Id].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.Form_Id] != null) {
                floatTableIncrmtDefine.FormId = Convert.ToInt32((dataReader[DataMulVerFieldConst.Form_Id].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.Data_Region_Id] != null) {
                floatTableIncrmtDefine.DataRegionId = Convert.ToInt32((dataReader[DataMulVerFieldConst.Data_Region_Id].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.Row_Keys] != null) {
                floatTableIncrmtDefine.RowKeys = (dataReader[DataMulVerFieldConst.Row_Keys].ToString());
            }
            if (dataReader[DataMulVerFieldConst.Operate_Type] != null) {
                // The operate type column is read as text and mapped by OperateTypeString2Enum, so
                // "2" becomes Modify and empty or unknown text becomes OperateType.Null.
                floatTableIncrmtDefine.OperateType = OperateTypeString2Enum(dataReader[DataMulVerFieldConst.Operate_Type].ToString());
            }
            if (dataReader[DataMulVerFieldConst.Original_Data] != null) {
                floatTableIncrmtDefine.OriginalData = (dataReader[DataMulVerFieldConst.Original_Data].ToString());
            }
            // As in the fixed-table reader, DATA_FROM_VERID is converted only when its text is
            // non-empty; otherwise the previous DataFromVerId is kept.
            if (dataReader[DataMulVerFieldConst.Data_From_VerId] != null && !string.IsNullOrEmpty(dataReader[DataMulVerFieldConst.Data_From_VerId].ToString())) {
                floatTableIncrmtDefine.DataFromVerId = Convert.ToInt32((dataReader[DataMulVerFieldConst.Data_From_VerId].ToString()));
            }
            if (dataReader[DataMulVerFieldConst.Update_Time] != null) {
                // Unlike the other readers, the time is stored into UpdateTimeLong in the 64-bit
                // DateTime.ToBinary form. That form keeps the Kind along with the ticks and can be
                // turned back with DateTime.FromBinary.
                floatTableIncrmtDefine.UpdateTimeLong = DateTime.Parse(dataReader[DataMulVerFieldConst.Update_Time].ToString()).ToBinary();
            }
        }

        /// <summary>
        /// 字符串操作类型转换成枚举
        /// </summary>
        public static OperateType OperateTypeString2Enum(string mStr) {
            // Null or empty text returns OperateType.Null before the switch is reached.
            if (string.IsNullOrEmpty(mStr)) {
                return OperateType.Null;
            }

            // Matching is an exact string comparison: "1", "2" and "3" map to Insert, Modify and
            // Delete, while text such as " 1" or "01" falls to the default.
            switch (mStr) {
                case "1":
                    return OperateType.Insert;
                case "2":
                    return OperateType.Modify;
                case "3":
                    return OperateType.Delete;
                default:
                    // Every other value, including the "0" that Enum2OperateType writes for
                    // OperateType.Null, reads back as Null, so Null survives a round trip through
                    // the numeric code.
                    return OperateType.Null;
            }
        }

        /// <summary>
        /// 操作类型枚举转换成数值
        /// </summary>
        public static int Enum2OperateType(OperateType mOperateType) {
            // Inverse of OperateTypeString2Enum for the three known operations: Insert 1, Modify
            // 2, Delete 3.
            switch (mOperateType) {
                case OperateType.Insert:
                    return 1;
                case OperateType.Modify:
                    return 2;
                case OperateType.Delete:
                    return 3;
                default:
                    // Null and any other enum value map to 0, which OperateTypeString2Enum turns
                    // back into Null.
                    return 0;
            }
        }

        #endregion
    }
}
