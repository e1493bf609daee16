/*
 * Static helpers for reading and writing rows of the version info table. CheckPrimaryKey turns
 * master keys into PrimaryKeyItem entries. GetSqlStrOfInsert, GetFieldParas, GetGroupBySql and
 * GetMaxVersionsSql append the key columns in that dictionary's enumeration order. The second
 * DataReader2Field reads key values from column 6 on in the same order. All of them must be given
 * the same dictionary for columns, parameters and reader positions to line up. Both
 * DataReader2Field overloads expect six version columns first: version, type, create time, title,
 * description, end time.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Versions
{
    using com.miletra.expression.common;
    using CaltaFen.Library.DAO;
    using CaltaFen.Nep;
    using CaltaFen.Nep.DA;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.DataAccess.Versions;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    public class VersionDataDaoHelper
    {

        /// <summary>
        /// 检验是否有效的数据，并获取主键相关数据
        /// </summary>
        /// <param name="dimensionCache">主键字段数据信息</param>
        /// <param name="masterKeys">检验主键对象</param>
        /// <param name="primaryKeys">获取检验是否有效的主键数据集合</param>
        /// <returns></returns>
        public static bool CheckPrimaryKey(Dictionary<string, FieldDefine> dimensionCache, NameValueSet masterKeys, Dictionary<string, PrimaryKeyItem> primaryKeys)
        {
            // Any failure, including exceptions from the lookups, returns false instead of
            // throwing, and primaryKeys may already be partly filled by then. Passes only when the
            // counts match and every master key name is in dimensionCache with a non-null value.
            // Example: cache {A,B} with keys {A} fails on the count.
            try
            {
                if (dimensionCache.Count != masterKeys.Count)
                {
                    throw new DatabaseException("主键缺失，无法插入新记录");
                }
                var nameSet = masterKeys.GetDimensions();
                for (int i = 0; i < nameSet.Count; i++)
                {
                    var item = nameSet[i];
                    // A name missing from the cache, or one with a null value, fails the check.
                    if (dimensionCache.ContainsKey(item) && masterKeys[item] != null)
                    {
                        var fieldDefine = dimensionCache[item];
                        // Two dimension names that map to the same field code count as a failure.
                        if (!primaryKeys.ContainsKey(fieldDefine.Code))
                        {
                            primaryKeys.Add(fieldDefine.Code, new PrimaryKeyItem
                            {
                                PrimaryValue = masterKeys[item],
                                DbType = ROLConvert.ToDbType(fieldDefine.Type),
                                FieldDefine = fieldDefine
                            });
                        }
                        else
                        {
                            throw new DatabaseException("主键缺失，无法插入新记录");
                        }
                    }
                    else
                    {
                        throw new DatabaseException("主键缺失，无法插入新记录");
                    }
                }
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// 获取插入版本数据的SQL语句
        /// </summary>
        /// <param name="paraMode">是否采用参数方式</param>
        /// <param name="includeId">是否插入版本号字段</param>
        /// <param name="tableNamePre">表名前缀</param>
        /// <param name="hasPrimaryKey">是否存在主键</param>
        /// <param name="primaryCache">获取主键字段SQL语句</param>
        /// <returns>返回插入数据库的语句</returns>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre, bool hasPrimaryKey, Dictionary<string, PrimaryKeyItem> primaryCache)
        {
            //构建SQL语句
            StringBuilder insertBuilder = new StringBuilder();
            // In parameter mode, every name gets the DatabaseHelper parameter token and
            // tableNamePre is ignored. Otherwise names get "prefix." or nothing. Example without
            // id, with prefix "t" and key UNIT:
            // "t.VersionType,t.CreateTime,t.VersionTitle,t.VersionDesc,t.VersionEndTime,t.UNIT".
            string tokenPre = paraMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            // The column order here must match the parameter order built in GetFieldParas.
            if (includeId)
            {
                //是否需要包含主键ID
                insertBuilder.Append(tokenPre + VersionInfoTableFieldConst.VERSION).Append(",");
            }
            insertBuilder.Append(tokenPre + VersionInfoTableFieldConst.VERSIONTYPE).Append(",");
            insertBuilder.Append(tokenPre + VersionInfoTableFieldConst.CREATETIME).Append(",");
            insertBuilder.Append(tokenPre + VersionInfoTableFieldConst.VERSIONTITLE).Append(",");
            insertBuilder.Append(tokenPre + VersionInfoTableFieldConst.VERSIONDESC).Append(",");
            insertBuilder.Append(tokenPre + VersionInfoTableFieldConst.VERSIONENDTIME);
            if (hasPrimaryKey)
            {
                foreach (var item in primaryCache)
                {
                    insertBuilder.Append(",");
                    insertBuilder.Append(tokenPre + item.Key);
                }
            }
            return insertBuilder.ToString();
        }

        /// <summary>
        /// 根据相关字段数据转换为VersionInfo类型的返回值
        /// </summary>
        /// <param name="dataReader">读取的数据</param>
        /// <param name="versionBase">VersionInfo对象相关存储数据信息</param>
        /// <returns>VersionInfo对象</returns>
        public static VersionInfo DataReader2Field(IDaReader dataReader, VersionInfoCondition versionBase)
        {
            // Null columns keep the defaults: id -1, NewVersion, today's date and empty strings.
            string title = string.Empty;
            string desc = string.Empty;
            int versionId = -1;
            DataVersionKind kind = DataVersionKind.NewVersion;
            DateTime createTime = DateTime.Today;
            DateTime endTime = DateTime.Today;
            if (!dataReader.IsDBNull(0))
            {
                // Column 0 must be readable as decimal; Convert.ToInt32 rounds it to an int.
                versionId = Convert.ToInt32((decimal)dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                // Parsed from text, case-insensitively. Either a member name or a stored number,
                // such as the Int32 written by GetFieldParas, is accepted.
                kind = (DataVersionKind)Enum.Parse(typeof(DataVersionKind), dataReader.GetValue(1).ToString(), true);
            }
            if (!dataReader.IsDBNull(2))
            {
                // The value goes through its string form and is parsed back with the current
                // culture.
                createTime = Convert.ToDateTime(dataReader.GetValue(2).ToString());
            }
            if (!dataReader.IsDBNull(3))
            {
                title = dataReader.GetString(3);
            }
            if (!dataReader.IsDBNull(4))
            {
                desc = dataReader.GetString(4);
            }
            if (!dataReader.IsDBNull(5))
            {
                endTime = Convert.ToDateTime(dataReader.GetValue(5).ToString());
            }
            VersionInfo version = new VersionInfo(versionBase.TaskId, versionBase.DataArea, versionBase.MasterKeys, kind, title, desc, endTime, versionId, createTime);
            return version;
        }

        /// <summary>
        /// 读取数据行中的相关字段数据并生成SimpleVersionInfo对象
        /// </summary>
        /// <param name="dataReader">读取的数据</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="primaryKeyItems">主键字段相关数据</param>
        /// <param name="dataArea">数据区域代码</param>
        /// <returns>SimpleVersionInfo对象</returns>
        public static VersionInfo DataReader2Field(IDaReader dataReader, int taskId, Dictionary<string, PrimaryKeyItem> primaryKeyItems, string dataArea)
        {
            // Reads the same six columns as the other overload. It then reads one key value per
            // primaryKeyItems entry, starting at column 6, each with GetString.
            string title = string.Empty;
            string desc = string.Empty;
            int version = -1;
            DataVersionKind kind = DataVersionKind.NewVersion;
            DateTime createTime = DateTime.Today;
            DateTime endTime = DateTime.Today;
            if (!dataReader.IsDBNull(0))
            {
                version = Convert.ToInt32((decimal)dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                kind = (DataVersionKind)Enum.Parse(typeof(DataVersionKind), dataReader.GetValue(1).ToString(), true);
            }
            if (!dataReader.IsDBNull(2))
            {
                createTime = Convert.ToDateTime(dataReader.GetValue(2).ToString());
            }
            if (!dataReader.IsDBNull(3))
            {
                title = dataReader.GetString(3);
            }
            if (!dataReader.IsDBNull(4))
            {
                desc = dataReader.GetString(4);
            }
            if (!dataReader.IsDBNull(5))
            {
                endTime = Convert.ToDateTime(dataReader.GetValue(5).ToString());
            }
            NameSet primaryKeyNames = new NameSet();
            foreach (var item in primaryKeyItems)
            {
                primaryKeyNames.Add(item.Key);
            }
            // The value set is built over the same key names, so each key can be assigned in the
            // loop below.
            NameValueSet nameValueSet = new NameValueSet(new DimValueSet(DimensionSet.ValueOf(primaryKeyNames)));
            int idx = 6;
            foreach (var item in primaryKeyItems)
            {
                if (!dataReader.IsDBNull(idx))
                {
                    string strPk = dataReader.GetString(idx);
                    if (!string.IsNullOrEmpty(strPk))
                    {
                        nameValueSet[item.Key] = strPk;
                        idx++;
                        continue;
                    }
                }
                // A null or empty key column throws NotSupportedException, so every key must be
                // present.
                throw new NotSupportedException("不支持主键内容为空的情况。");
            }
            VersionInfo versionInfo = new VersionInfo(taskId, dataArea,
                nameValueSet, kind, title, desc, endTime, version, createTime);
            return versionInfo;
        }

        /// <summary>
        /// 生成数据库字段与参数对应的关系
        /// </summary>
        /// <param name="dao">数据库连接对象</param>
        /// <param name="versionInfo">存储结果数据对象</param>
        /// <param name="includeId">是否包含该版本ID</param>
        /// <param name="hasPrimaryKey">是否包含主键数据</param>
        /// <param name="primaryCache">保存的实体主键表相关数据</param>
        /// <returns>返回参数对象</returns>
        public static IDaParameter[] GetFieldParas(IDao dao, VersionInfo versionInfo, bool includeId, bool hasPrimaryKey, Dictionary<string, PrimaryKeyItem> primaryCache)
        {
            // Parameters are named after the columns and added in the same order as
            // GetSqlStrOfInsert. The version kind is sent as its Int32 value, and key parameters
            // use the DbType chosen in CheckPrimaryKey.
            IList<IDaParameter> daParameterList = new List<IDaParameter>();
            if (includeId)
            {
                daParameterList.Add(dao.CreateParameter(VersionInfoTableFieldConst.VERSION, System.Data.DbType.Int32, versionInfo.VersionId));
            }
            daParameterList.Add(dao.CreateParameter(VersionInfoTableFieldConst.VERSIONTYPE, System.Data.DbType.Int32, (int)versionInfo.VersionKind));
            daParameterList.Add(dao.CreateParameter(VersionInfoTableFieldConst.CREATETIME, System.Data.DbType.DateTime, versionInfo.CreateTime));
            daParameterList.Add(dao.CreateParameter(VersionInfoTableFieldConst.VERSIONTITLE, System.Data.DbType.String, versionInfo.VersionTitle));
            daParameterList.Add(dao.CreateParameter(VersionInfoTableFieldConst.VERSIONDESC, System.Data.DbType.String, versionInfo.VersionDesc));
            daParameterList.Add(dao.CreateParameter(VersionInfoTableFieldConst.VERSIONENDTIME, System.Data.DbType.DateTime, versionInfo.VersionDeadTime));
            if (hasPrimaryKey)
            {
                foreach (var item in primaryCache)
                {
                    daParameterList.Add(dao.CreateParameter(item.Key, item.Value.DbType, item.Value.PrimaryValue));
                }
            }
            return daParameterList.ToArray();
        }

        /// <summary>
        /// 获取GroupBy的SQL语句
        /// </summary>
        /// <param name="primaryKeys">主键字段数据</param>
        /// <returns>返回字符串</returns>
        public static string GetGroupBySql(Dictionary<string, PrimaryKeyItem> primaryKeys)
        {
            // Comma-separated key names with no prefix: {UNIT, PERIOD} gives "UNIT,PERIOD", and no
            // keys give an empty string.
            StringBuilder groupBuilder = new StringBuilder();
            bool isDot = false;
            foreach (var item in primaryKeys)
            {
                if (isDot)
                {
                    groupBuilder.Append(",");
                }
                groupBuilder.Append(item.Key);
                isDot = true;
            }
            return groupBuilder.ToString();
        }

        /// <summary>
        /// 获取查询某个时刻数据最近更新版本的Sql语句
        /// </summary>
        /// <param name="primaryKeys">主键字段数据集合</param>
        /// <returns>返回字符串形式SQL语句</returns>
        public static string GetMaxVersionsSql(Dictionary<string, PrimaryKeyItem> primaryKeys)
        {
            // Returns a select-list fragment with a leading space, such as "
            // max(Version),UNIT,PERIOD", with key columns in dictionary order.
            StringBuilder builder = new StringBuilder();
            builder.Append(" max(")
                .Append(VersionInfoTableFieldConst.VERSION)
                .Append(")");
            if (primaryKeys.Count != 0)
            {
                foreach (var key in primaryKeys)
                {
                    builder.Append(",");
                    builder.Append(key.Key);
                }
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// 主键字段对应的数据
    /// </summary>
    public class PrimaryKeyItem
    {
        /// <summary>
        /// 字段定义
        /// </summary>
        public FieldDefine FieldDefine;
        /// <summary>
        /// 主键值
        /// </summary>
        public object PrimaryValue;
        /// <summary>
        /// 主键字段类型
        /// </summary>
        public DbType DbType;
    }

    /// <summary>
    /// Column names of the version info table, also used as parameter names in GetFieldParas.
    /// </summary>
    public class VersionInfoTableFieldConst
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public const string VERSION = "Version";
        /// <summary>
        /// 版本类型
        /// </summary>
        public const string VERSIONTYPE = "VersionType";
        /// <summary>
        /// 创建时间
        /// </summary>
        public const string CREATETIME = "CreateTime";
        /// <summary>
        /// 版本标题
        /// </summary>
        public const string VERSIONTITLE = "VersionTitle";
        /// <summary>
        /// 版本描述
        /// </summary>
        public const string VERSIONDESC = "VersionDesc";
        /// <summary>
        /// 版本有效日期
        /// </summary>
        public const string VERSIONENDTIME = "VersionEndTime";
    }
}
