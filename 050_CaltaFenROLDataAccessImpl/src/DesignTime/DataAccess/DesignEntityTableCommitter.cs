/*
 * Builds parameterised SQL for one entity storage table and uses it to write rows and to test
 * whether a row exists. The constructor takes the query helper and table run info from a query
 * result and builds the check-exists, insert, update and delete statements once. Every builder
 * reads field definitions and column indexes from that helper. CommitDataTable runs deletes, then
 * updates, then inserts, and notifies a data-committer observer after each row; the observer can
 * also ask for locking and a begin/end/cancel bracket. Update and delete bind their key values
 * from the row's Original version, while insert binds current values except for the order field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CaltaFen.Library;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using com.miletra.expression.common;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess
{
    /// <summary>
    /// 录入实体提交数据处理
    /// </summary>
    /// <remarks>
    /// 用于<see cref="DesignEntityTable"/>
    /// </remarks>
    internal class DesignEntityTableCommitter
    {

        /// <summary>
        /// EntityView查询对象
        /// </summary>
        private readonly DesignEntityQueryHelper _entityQueryHelper;

        /// <summary>
        /// 上下文
        /// </summary>
        private readonly IContext _context;

        /// <summary>
        /// 运行时信息
        /// </summary>
        private readonly TableRunInfo _entityTableRunInfo;

        /// <summary>
        /// 检查数据是否存在Sql
        /// </summary>
        private readonly string _checkExistSql;

        /// <summary>
        /// 插入Sql
        /// </summary>
        private readonly string _insertSql;

        /// <summary>
        /// 更新Sql
        /// </summary>
        private readonly string _updateSql;

        /// <summary>
        /// 删除sql
        /// </summary>
        private readonly string _deleteSql;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="entityResult">录入实体数据集</param>
        /// <param name="context">上下文</param>
        public DesignEntityTableCommitter(DesignEntityResultAfterQuery entityResult, IContext context)
        {
            // Only entityResult is checked here. The context is used right away by every SQL
            // builder below.
            if (entityResult == null) { throw new ArgumentNullException("entityResult"); }

            // The helper and the run info must be assigned before the Create*Sql calls, because
            // each builder reads them.
            _entityQueryHelper = entityResult._entityQueryHelper;
            _context = context;
            _entityTableRunInfo = _entityQueryHelper.EntityTableRunInfo;

            _checkExistSql = CreateCheckExistSql(context);
            _insertSql = CreateInsertSql(context);
            _updateSql = CreateUpdateSql(context);
            _deleteSql = CreateDeleteSql(context);
        }

        #region 创建Sql

        /// <summary>
        /// 检查数据是否存在Sql
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>检查数据是否存在Sql</returns>
        private string CreateCheckExistSql(IContext context)
        {
            // Produces roughly "select count(*) from T where A=pA and B=pB", where p is the
            // database parameter prefix. Every SQL token comes from DataBaseInfo for this context.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(DataBaseInfo.GetInstance(context).SelectInSql).Append(DataBaseInfo.GetInstance(context).Count)
                      .Append(DataBaseInfo.GetInstance(context).LeftBracketStr).Append(DataBaseInfo.GetInstance(context).Star).Append(DataBaseInfo.GetInstance(context).RightBracketStr)
                      .Append(DataBaseInfo.GetInstance(context).FromInSql).Append(GetTableNameInDataBase())
                      .Append(DataBaseInfo.GetInstance(context).WhereInSql);

            // Always filters on the dimension fields, even when the table has a separate row ID
            // field. This differs from GetWhereSql.
            foreach (FieldDefine fieldDefine in _entityTableRunInfo.DimFields)
            {
                string fieldName = fieldDefine.FieldName;
                // Each parameter name is the prefix plus the column name. CheckRowIsExistInDb
                // builds the same names, so its values bind to these placeholders.
                string paramName = DataBaseInfo.GetInstance(context).ParameterPrefix + fieldName; //参数名
                sqlBuilder.Append(fieldName).Append(DataBaseInfo.GetInstance(context).Equal).Append(paramName).Append(DataBaseInfo.GetInstance(context).WhereAndInSql);
            }
            // Removes the AND connector left after the last condition.
            sqlBuilder.Length -= DataBaseInfo.GetInstance(context).WhereAndInSql.Length;
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// 创建Insert语句
        /// </summary>
        /// <remarks>
        /// insert into tablename(ID,Code,datafield1) values(#ID，#Code,#data1)
        /// </remarks>
        /// <param name="context">上下文</param>
        /// <returns>Insert语句</returns>
        private string CreateInsertSql(IContext context)
        {
            // Builds the column list and the values list side by side. With writable fields Code
            // and Amount, the result is roughly "insert into T(Code,Amount)
            // values(pCode,pAmount)".
            StringBuilder sqlBuilder = new StringBuilder(256);
            sqlBuilder.Append(DataBaseInfo.GetInstance(context).InsertStr).Append(GetTableNameInDataBase())
                      .Append(DataBaseInfo.GetInstance(context).LeftBracketStr);

            //可以写入的字段
            Dictionary<int, FieldDefine> fieldDefinesDic = GetCanInsertFieldDefines();
            // When no field can be inserted, the statement is left empty. Appending the closing
            // brackets would otherwise produce "T(" with no columns.
            if (fieldDefinesDic.Count == 0) { return string.Empty; }

            StringBuilder valuesBuilder = new StringBuilder(128);
            valuesBuilder.Append("values").Append(DataBaseInfo.GetInstance(context).LeftBracketStr);

            foreach (KeyValuePair<int, FieldDefine> keyValuePair in fieldDefinesDic)
            {
                FieldDefine fieldDefine = keyValuePair.Value;
                int columnIndex = -1; //列号
                // The column index is not used while building the SQL. The lookup only makes sure
                // every writable field maps to a result column, so a mapping gap fails at
                // construction time instead of during a commit.
                if (!_entityQueryHelper.TryGetColumnIndex(fieldDefine.ID, out columnIndex))
                {
                    throw new ROLDataException(string.Format("无法查询到指标{0}的列号", fieldDefine.ID));
                }

                string fieldName = fieldDefine.FieldName;
                string paramName = DataBaseInfo.GetInstance(context).ParameterPrefix + fieldName; //参数名
                // The column and its placeholder are appended in the same iteration, so each
                // column position lines up with its parameter.
                sqlBuilder.Append(fieldName).Append(DataBaseInfo.GetInstance(context).CommaInSql);
                valuesBuilder.Append(paramName).Append(DataBaseInfo.GetInstance(context).CommaInSql);
            }
            //去掉最后的","号
            sqlBuilder.Length -= DataBaseInfo.GetInstance(context).CommaInSql.Length;
            sqlBuilder.Append(DataBaseInfo.GetInstance(context).RightBracketStr);
            valuesBuilder.Length -= DataBaseInfo.GetInstance(context).CommaInSql.Length;
            valuesBuilder.Append(DataBaseInfo.GetInstance(context).RightBracketStr);

            // The values clause is appended after the closing bracket of the column list,
            // separated by one space.
            sqlBuilder.Append(" ").Append(valuesBuilder);
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// 创建Update语句
        /// </summary>
        /// <remarks>update TableName set 值字段=#值字段 where 行主键=#行主键</remarks>
        /// <param name="context">上下文</param>
        /// <returns>update语句</returns>
        private string CreateUpdateSql(IContext context)
        {
            //所有写入的字段定义
            StringBuilder sqlBuilder = new StringBuilder(256);
            // Produces roughly "update T set F1=pF1,F2=pF2 where Key=pKey". The set list comes
            // from GetCanUpdateFieldDefines and the WHERE clause from GetWhereSql.
            sqlBuilder.Append(DataBaseInfo.GetInstance(context).UpdateStr).Append(GetTableNameInDataBase())
                      .Append(DataBaseInfo.GetInstance(context).UpdateSetStr);
            //没有数据字段，直接返回
            FieldsInfoImpl fieldInfos = _entityQueryHelper.FieldInfos;
            // This check has to come before GetCanUpdateFieldDefines, because that method reads
            // FieldCount without checking for null.
            if (fieldInfos == null || fieldInfos.FieldCount == 0) { return string.Empty; }
            //可以写入的字段
            List<FieldDefine> fieldDefines = GetCanUpdateFieldDefines();
            if (fieldDefines.Count == 0) { return string.Empty; }

            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                int columnIndex = -1; //列号
                // As with insert, this lookup only checks that each updatable field has a column
                // in the query result.
                if (!_entityQueryHelper.TryGetColumnIndex(fieldDefine.ID, out columnIndex))
                {
                    throw new ROLDataException(string.Format("无法查询到指标{0}的列号", fieldDefine.ID));
                }

                string fieldName = fieldDefine.FieldName;
                string paramName = DataBaseInfo.GetInstance(context).ParameterPrefix + fieldName; //参数名
                // Set parameters share the column-name naming scheme with GetUpdateParameters,
                // which supplies their values from the row's current version.
                sqlBuilder.Append(fieldDefine.FieldName).Append(DataBaseInfo.GetInstance(context).Equal).Append(paramName);
                sqlBuilder.Append(DataBaseInfo.GetInstance(context).CommaInSql);
            }
            //去掉最后的","号
            sqlBuilder.Length -= DataBaseInfo.GetInstance(context).CommaInSql.Length;

            GetWhereSql(sqlBuilder, context);
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// 创建delete语句
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>delete语句</returns>
        private string CreateDeleteSql(IContext context)
        {
            StringBuilder sqlBuilder = new StringBuilder(128);
            // Has no SET list, so only the key placeholders from GetWhereSql need values.
            // DeleteRow supplies them from the row's Original version.
            sqlBuilder.Append(DataBaseInfo.GetInstance(context).DeleteStr).Append(DataBaseInfo.GetInstance(context).FromInSql).Append(GetTableNameInDataBase());

            GetWhereSql(sqlBuilder, context);

            return sqlBuilder.ToString();
        }

        /// <summary>
        /// 获得where语句
        /// </summary>
        /// <param name="sqlBuilder"></param>
        /// <param name="context"></param>
        private void GetWhereSql(StringBuilder sqlBuilder, IContext context)
        {
            // Appends WHERE and then one of two key forms. The form must stay in step with
            // GetKeyParameters, which binds values for the same placeholders.
            sqlBuilder.Append(DataBaseInfo.GetInstance(context).WhereInSql);
            //行主键单独存在
            if (_entityQueryHelper.EntityTableRunInfo.RowIDField != null)
            {
                string fieldName = _entityQueryHelper.EntityTableRunInfo.RowIDField.FieldName;
                string paramName = DataBaseInfo.GetInstance(context).ParameterPrefix + fieldName; //参数名
                sqlBuilder.Append(fieldName).Append(DataBaseInfo.GetInstance(context).Equal).Append(paramName);
                // Returns early so no trailing AND has to be trimmed.
                return;
            }
            ICollection<FieldDefine> dimFieldDefines = _entityQueryHelper.EntityTableRunInfo.DimFields;
            foreach (FieldDefine fieldDefine in dimFieldDefines)
            {
                int columnIndex = -1; //列号
                // Fails at construction when a dimension key has no result column. Naming the
                // table code in the message points to the storage table whose definition is off.
                if (!_entityQueryHelper.TryGetColumnIndex(fieldDefine.ID, out columnIndex))
                {
                    throw new ROLDataException(string.Format("无法查询到存储表{0}中主键指标{1}的列号",
                                                             _entityQueryHelper.EntityTableRunInfo.TableDefine.Code, fieldDefine.ID));
                }
                string fieldName = fieldDefine.FieldName;
                string paramName = DataBaseInfo.GetInstance(context).ParameterPrefix + fieldName; //参数名
                sqlBuilder.Append(fieldName).Append(DataBaseInfo.GetInstance(context).Equal).Append(paramName).Append(DataBaseInfo.GetInstance(context).WhereAndInSql);
            }
            // Removes the AND appended after the last dimension condition.
            sqlBuilder.Length -= DataBaseInfo.GetInstance(context).WhereAndInSql.Length;
        }

        #endregion

        #region 获得参数

        /// <summary>
        /// 获得插入时数据参数
        /// </summary>
        /// <param name="dataRow">数据</param>
        /// <param name="canInsertFieldDefines">能插入的字段定义</param>
        /// <returns>数据参数</returns>
        private IDaParameter[] GetInsertParameters(DataRow dataRow, List<FieldDefine> canInsertFieldDefines, IContext context)
        {
            // Produces one parameter per insertable field, in the order of the given list. The
            // names match the placeholders in _insertSql because both use the prefix plus the
            // field name.
            IDaParameter[] parameters = new IDaParameter[canInsertFieldDefines.Count];

            int i = 0;
            foreach (FieldDefine fieldDefine in canInsertFieldDefines)
            {
                string fieldName = fieldDefine.FieldName;
                string paramName = DataBaseInfo.GetInstance(context).ParameterPrefix + fieldName; //参数名
                int columnIndex = -1; //列号
                if (!_entityQueryHelper.TryGetColumnIndex(fieldDefine.ID, out columnIndex))
                {
                    throw new ROLDataException(string.Format("无法查询到指标{0}的列号", fieldDefine.ID));
                }

                object paramValue;
                //如果是顺序列，则直接写入序号值，避免引入期数+维度有可能重复即序号可能重复的问题。
                //特别是更改了习惯顺序序列后，序号可能没有后一期数据大。
                if (_entityQueryHelper.EntityTableRunInfo.OrderField != null && fieldDefine.ID == _entityQueryHelper.EntityTableRunInfo.OrderField.ID)
                {
                    paramValue = GetBizKeyOrder();
                }
                else
                {
                    // Every other field takes the row's default version value at its result
                    // column.
                    paramValue = DataRowWrapper.ReadKeyFieldValue(dataRow, columnIndex);
                }

                parameters[i] = CreateParameter(fieldDefine, paramName, paramValue);
                i++;
            }
            return parameters;
        }

        /// <summary>
        /// 获得更新全部数据的时候参数
        /// </summary>
        /// <remarks>用于<see cref="UpdateRow"/></remarks>
        /// <param name="canUpdateFieldDefines">有效值的字段中可以写入定义</param>
        /// <param name="dataRow">数据</param>
        /// <param name="context">上下文</param>
        /// <returns>更新时数据参数</returns>
        private IDaParameter[] GetUpdateParameters(List<FieldDefine> canUpdateFieldDefines, DataRow dataRow, IContext context)
        {
            // Value parameters come first, one per updatable field, and are read from the row's
            // current version.
            IDaParameter[] parameters = new IDaParameter[canUpdateFieldDefines.Count];

            int i = 0;
            foreach (FieldDefine fieldDefine in canUpdateFieldDefines)
            {
                string fieldName = fieldDefine.FieldName;
                string paramName = DataBaseInfo.GetInstance(context).ParameterPrefix + fieldName; //参数名
                int columnIndex = -1; //列号
                if (!_entityQueryHelper.TryGetColumnIndex(fieldDefine.ID, out columnIndex))
                {
                    throw new ROLDataException(string.Format("无法查询到指标{0}的列号", fieldDefine.ID));
                }

                object paramValue = DataRowWrapper.ReadKeyFieldValue(dataRow, columnIndex);
                parameters[i] = CreateParameter(fieldDefine, paramName, paramValue);
                i++;
            }

            // where后的KeyParameter,要取Original的数据
            var keyParams = GetKeyParameters(DataRowVersion.Original, dataRow, context);
            // Combines the set parameters and the key parameters into one array in that order. Its
            // length is the updatable field count plus one, or plus the number of dimension
            // fields.
            var paraList = new List<IDaParameter>(parameters);
            paraList.AddRange(keyParams);
            return paraList.ToArray();
        }

        /// <summary>
        /// 获得关键字数据参数
        /// </summary>
        /// <param name="dataVersion">数据行版本</param>
        /// <param name="dataRow">数据</param>
        /// <param name="context">上下文对象</param>
        /// <returns>关键字参数</returns>
        private IDaParameter[] GetKeyParameters(DataRowVersion dataVersion, DataRow dataRow, IContext context)
        {
            IDaParameter[] parameters;

            // Mirrors GetWhereSql. A row ID field gives exactly one parameter, read at the
            // helper's RowFieldColumnIndex for the requested version.
            if (_entityQueryHelper.EntityTableRunInfo.RowIDField != null)
            {
                string fieldName = _entityQueryHelper.EntityTableRunInfo.RowIDField.FieldName;
                string paramName = DataBaseInfo.GetInstance(context).ParameterPrefix + fieldName; //参数名
                object paramValue = DataRowWrapper.ReadKeyFieldValue(dataRow, _entityQueryHelper.RowFieldColumnIndex, dataVersion);

                parameters = new IDaParameter[1];
                parameters[0] = CreateParameter(_entityQueryHelper.EntityTableRunInfo.RowIDField, paramName, paramValue);
                return parameters;
            }
            ICollection<FieldDefine> dimFields = _entityQueryHelper.EntityTableRunInfo.DimFields;
            // Without a row ID field, each dimension field gives one parameter, in the same
            // DimFields order used to build the WHERE clause.
            parameters = new IDaParameter[dimFields.Count];
            int i = 0;
            foreach (FieldDefine fieldDefine in dimFields)
            {
                string fieldName = fieldDefine.FieldName;
                string paramName = DataBaseInfo.GetInstance(context).ParameterPrefix + fieldName; //参数名
                int columnIndex = -1; //列号
                if (!_entityQueryHelper.TryGetColumnIndex(fieldDefine.ID, out columnIndex))
                {
                    throw new ROLDataException(string.Format("无法查询到存储表{0}中主键指标{1}的列号",
                                                             _entityQueryHelper.EntityTableRunInfo.TableDefine.Code, fieldDefine.ID));
                }

                // The caller's dataVersion is passed through. Both update and delete pass
                // Original.
                object paramValue = DataRowWrapper.ReadKeyFieldValue(dataRow, columnIndex, dataVersion);
                parameters[i] = CreateParameter(fieldDefine, paramName, paramValue);
                i++;
            }
            return parameters;
        }

        #endregion

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="designEntityRow">数据集行对象</param>
        private void InsertRows(DesignEntityRow designEntityRow)
        {
            //没有数据字段，直接返回
            FieldsInfoImpl fieldsInfoImpl = _entityQueryHelper.FieldInfos;
            if (fieldsInfoImpl == null || fieldsInfoImpl.FieldCount == 0) { return; }
            //能插入字段定义
            Dictionary<int, FieldDefine> fieldDefinesDic = GetCanInsertFieldDefines();

            if (fieldDefinesDic.Count == 0) { return; }

            DataRow dataRow = designEntityRow.DataRow; //数据
            // The dictionary values become the ordered field list. Each parameter is named after
            // its field, matching a placeholder in _insertSql.
            IDaParameter[] parameters = GetInsertParameters(dataRow, fieldDefinesDic.Values.ToList(), _context);
            IDaCommand cmd = CreateCommand(_insertSql, parameters);
            // Runs in whatever transaction the context's Dao is currently in. No transaction is
            // opened here.
            _context.Dao.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="designEntityRow">数据集行对象</param>
        private void UpdateRow(DesignEntityRow designEntityRow)
        {
            //没有数据字段，直接返回
            FieldsInfoImpl fieldsInfoImpl = _entityQueryHelper.FieldInfos;
            // The same early exits as CreateUpdateSql, so _updateSql is never executed while it is
            // empty.
            if (fieldsInfoImpl == null || fieldsInfoImpl.FieldCount == 0) { return; }
            //能更新字段定义
            List<FieldDefine> fieldDefines = GetCanUpdateFieldDefines();
            if (fieldDefines.Count == 0) { return; }

            DataRow dataRow = designEntityRow.DataRow; //数据
            // The parameters combine the row's current values for the set list with its Original
            // key values for the WHERE clause.
            IDaParameter[] parameters = GetUpdateParameters(fieldDefines, dataRow, _context);
            IDaCommand cmd = CreateCommand(_updateSql, parameters);
            _context.Dao.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="designEntityRow">数据集行对象</param>
        private void DeleteRow(DesignEntityRow designEntityRow)
        {
            // Deletes exactly the stored row or rows that match the key. Nothing else is checked
            // first.
            DataRow dataRow = designEntityRow.DataRow; //数据
            //删除时，key取删除前的数据值
            IDaParameter[] parameters = GetKeyParameters(DataRowVersion.Original, dataRow, _context);
            IDaCommand cmd = CreateCommand(_deleteSql, parameters);
            _context.Dao.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 获得可以插入的字段
        /// </summary>
        /// <remarks>提供了通用方法是因为插入还是更新可能不一样，如是否区分可写和明细可写<see cref="FieldsInfoImpl.GetCanWrite"/></remarks>
        /// <returns>可以插入的字段</returns>
        private Dictionary<int, FieldDefine> GetCanInsertFieldDefines()
        {
            FieldsInfoImpl fieldsInfoImpl = _entityQueryHelper.FieldInfos;
            // An absent or empty field list gives an empty dictionary, which callers treat as
            // nothing to insert.
            if (fieldsInfoImpl == null || fieldsInfoImpl.FieldCount == 0)
            {
                return new Dictionary<int, FieldDefine>(0);
            }

            Dictionary<int, FieldDefine> fieldsDefinesDic = new Dictionary<int, FieldDefine>(fieldsInfoImpl.FieldCount);
            // Checks each field index with GetCanWrite in insert mode, which may accept different
            // fields than update mode.
            for (int i = 0, j = fieldsInfoImpl.FieldCount; i < j; i++)
            {
                if (fieldsInfoImpl.GetCanWrite(i, insertMode: true))
                {
                    FieldDefine fieldDefine = fieldsInfoImpl.GetFieldDefine(i);
                    // Several result columns can share one field ID. Only the first writable
                    // occurrence is kept, so each field is inserted once. For example, indexes 2
                    // and 5 with ID 7 give one entry for ID 7.
                    if (fieldsDefinesDic.ContainsKey(fieldDefine.ID)) { continue; }
                    fieldsDefinesDic.Add(fieldDefine.ID, fieldDefine);
                }
            }
            return fieldsDefinesDic;
        }

        /// <summary>
        /// 获得可以更新的字段
        /// </summary>
        /// <remarks>提供了通用方法是因为插入还是更新可能不一样，如是否区分可写和明细可写<see cref="FieldsInfoImpl.GetCanWrite"/></remarks>
        /// <returns>可以更新的字段</returns>
        private List<FieldDefine> GetCanUpdateFieldDefines()
        {
            FieldsInfoImpl fieldsInfoImpl = _entityQueryHelper.FieldInfos;
            // Assumes FieldInfos is not null. Both callers check this before calling.
            List<FieldDefine> updateFieldDefines = new List<FieldDefine>(fieldsInfoImpl.FieldCount);
            for (int i = 0, j = fieldsInfoImpl.FieldCount; i < j; i++)
            {
                // Unlike the insert list, duplicates by field ID are not removed here.
                if (fieldsInfoImpl.GetCanWrite(i, insertMode: false))
                {
                    FieldDefine fieldDefine = fieldsInfoImpl.GetFieldDefine(i);
                    //去掉Row主键列,行字段不能更新
                    if (_entityQueryHelper.RowField == null || fieldDefine.ID != _entityQueryHelper.RowField.ID)
                    {
                        updateFieldDefines.Add(fieldsInfoImpl.GetFieldDefine(i));
                    }
                }
            }
            return updateFieldDefines;
        }

        /// <summary>
        /// 创建参数列表
        /// </summary>
        /// <param name="fieldDefine">指标</param>
        /// <param name="paramName">参数名</param>
        /// <param name="paramValue">参数值</param>
        /// <returns>参数列表</returns>
        private IDaParameter CreateParameter(FieldDefine fieldDefine, string paramName, object paramValue)
        {
            // The database type is derived from the field's own type through ROLConvert, so a
            // parameter's type depends on the field definition and not on the value.
            return _context.Dao.CreateParameter(paramName, ROLConvert.ToDbType(fieldDefine.Type), paramValue);
        }

        /// <summary>
        /// 创建SQL命令
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="parameters">参数</param>
        /// <returns>SQL命令</returns>
        private IDaCommand CreateCommand(string sql, IDaParameter[] parameters)
        {
            // Commands are created through the context's Dao, and so target the same connection
            // that executes them.
            return _context.Dao.CreateCommand(sql, parameters);
        }

        /// <summary>
        /// 检查数据是否在实体表存在
        /// </summary>
        /// <param name="rowKeys">数据对象对象</param>
        /// <returns>true，代表存在；false，代表不存在</returns>
        public bool CheckRowIsExistInDb(DimValueSet rowKeys)
        {
            // Rejects key sets whose dimensions do not match the entity table. The exception
            // message lists the expected row dimensions.
            if (!_entityQueryHelper.IsRowKeysValidataInEntityTable(rowKeys))
            {
                throw new ArgumentException(string.Format(@"rowKeys维度不正确，正确的维度为{0}", _entityQueryHelper.RowDimensions), "rowKeys");
            }

            TableRunInfo entityRunInfo = _entityQueryHelper.EntityTableRunInfo;
            //包括序号的表可能无法直接用===xxxINDEX
            if (entityRunInfo.OrderField != null)
            {
                foreach (FieldDefine fieldDefine in entityRunInfo.DimFields)
                {
                    if (fieldDefine == entityRunInfo.OrderField)
                    {
                        return false;
                    }
                }
            }

            // Starts from the master keys and then lets rowKeys overwrite them. Every dimension
            // field, whether it belongs to the master level or the row level, can then find a
            // value by dimension name, and row values win on overlap.
            NameValueSet newRowKeys = new NameValueSet(_entityQueryHelper.MasterKeys);
            newRowKeys.CopyValues(rowKeys, bOverideOld: true);

            IDaParameter[] parameters = new IDaParameter[entityRunInfo.DimFields.Count];
            int i = 0;
            foreach (FieldDefine fieldDefine in entityRunInfo.DimFields)
            {
                string fieldName = fieldDefine.FieldName;
                string paramName = DataBaseInfo.GetInstance(_context).ParameterPrefix + fieldName; //参数名
                // Each key column is turned into its dimension name, and that name is used to read
                // the value from the merged set.
                string dimensionName = entityRunInfo.GetDimensionName(fieldDefine.FieldName);
                object paramValue = newRowKeys[dimensionName];
                // The parameters follow DimFields order and naming, matching _checkExistSql.
                parameters[i] = CreateParameter(fieldDefine, paramName, paramValue);
                i++;
            }

            //用ID确定其值是否已经入库, 判断逻辑和预览是一样的逻辑
            IDaCommand cmd = CreateCommand(_checkExistSql, parameters);
            using (IDaReader reader = _context.Dao.ExecuteReader(cmd))
            {
                if (reader.Read())
                {
                    // The first column is the count. Any non-zero count means at least one stored
                    // row has these keys.
                    if (Convert.ToInt32(reader[0]) != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // A count query should always return one row. Reaching this branch throws with
                    // the SQL text included.
                    throw new DatabaseException(string.Format("Sql语句[{0}]有误", _checkExistSql));
                }
            }
        }

        /// <summary>
        /// 提交DataTable数据
        /// </summary>
        /// <param name="insertRows">插入数据行集合</param>
        /// <param name="deleteRows">删除数据行集合</param>
        /// <param name="updateRows">更新数据行集合</param>
        /// <param name="updateRowsKey">更新数据行集合之前的主键</param>
        public void CommitDataTable(List<DesignEntityRow> insertRows, List<DesignEntityRow> deleteRows, List<DesignEntityRow> updateRows, List<INameValueProvider> updateRowsKey)
        {
            // The observer is created before the try block, so it is disposed in the finally block
            // even if locking or notification fails.
            IDataCommitterObserver notifier = DataCommitterObserverFactory.Instance().GetDataCommitterObserver(null);
            try
            {
                // The observer decides whether commits must be serialised. If so, the lock is
                // taken on the observer instance itself. Otherwise a new private object is used,
                // which no other caller can lock.
                bool shouldSyncLock = notifier.NeedSyncLock(null);
                object syncObject = shouldSyncLock ? notifier : new object();
                bool shouldBeginUpdate;
                lock (syncObject)
                {
                    // The begin/end/cancel bracket is used only when locking is on, so the
                    // observer's update batch and its lock cover the same commit.
                    shouldBeginUpdate = shouldSyncLock;
                    if (shouldBeginUpdate)
                    {
                        notifier.BeginUpdates();
                    }
                    try
                    {
                        // Deletes run first, then updates, then inserts. A key freed by a delete
                        // in this commit can then be used by an insert in the same commit.
                        foreach (DesignEntityRow updateRow in deleteRows)
                        {
                            DeleteRow(updateRow);
                            // Each delete is reported with the table definition and the row's keys
                            // after the row has been removed.
                            notifier.NotifyBatchDelete(this._context.Dao
                                , this._entityQueryHelper.EntityTableRunInfo.TableDefine
                                , updateRow.RowKeys
                                );
                        }

                        foreach (DesignEntityRow updateRow in updateRows)
                        {
                            UpdateRow(updateRow);
                            // Updates and inserts are reported with both the master keys and the
                            // row keys.
                            notifier.NotifyRecordUpdate(this._context.Dao
                                , this._entityQueryHelper.EntityTableRunInfo.TableDefine
                                , this._entityQueryHelper.MasterKeys
                                , updateRow.RowKeys
                                );
                        }
                        foreach (DesignEntityRow insertRow in insertRows)
                        {
                            InsertRows(insertRow);
                            notifier.NotifyRecordInsert(this._context.Dao
                                , this._entityQueryHelper.EntityTableRunInfo.TableDefine
                                , this._entityQueryHelper.MasterKeys
                                , insertRow.RowKeys
                                );

                        }

                        // EndUpdates is called only after every row has been written and notified.
                        if (shouldBeginUpdate)
                        {
                            notifier.EndUpdates(this._context);
                        }
                    }
                    catch
                    {
                        // On any failure the batch is cancelled and the exception is rethrown
                        // unchanged. Rows already written are not rolled back here.
                        if (shouldBeginUpdate)
                        {
                            notifier.CancelUpdates();
                        }
                        throw;
                    }
                }
            }
            finally
            {
                // The observer is disposed on every path, including an exception from NeedSyncLock
                // or BeginUpdates.
                notifier.Dispose();
            }
        }

        /// <summary>
        /// 获得业务序号
        /// </summary>
        /// <returns>业务序号</returns>
        private int GetBizKeyOrder()
        {
            //用于计算序号值的SQL The SQL used for calculating ORDER value.
            DatabaseHelper dbHelper = new DatabaseHelper(_context);
            // Builds "select <next value> from dual" with the next-sequence expression
            // DatabaseHelper gives for the table's TableName. Each call uses up one sequence
            // value.
            string sqlCalcOrderValue = string.Format("select {0} from dual", dbHelper.GetNextSequenceValueSql(_entityQueryHelper.EntityTableRunInfo.TableDefine.TableName));
            // The scalar result is converted to int, so a sequence value outside the int range
            // makes Convert.ToInt32 throw.
            int bizOrder = Convert.ToInt32(_context.Dao.ExecuteScalar(sqlCalcOrderValue));
            return bizOrder;
        }

        /// <summary>
        /// 获得实体表名
        /// </summary>
        /// <returns>实体表名</returns>
        private string GetTableNameInDataBase()
        {
            // Every statement targets this name, which comes from the query helper's entity view
            // table name in the database.
            return _entityQueryHelper.GetEntityViewTableNameInDataBase();
        }
    }
}
