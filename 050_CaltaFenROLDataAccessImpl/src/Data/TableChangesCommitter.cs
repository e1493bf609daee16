/*
 * Writes the edited rows of a DataTableWrapper back to one database table as parameterized INSERT,
 * UPDATE and DELETE statements. The constructor resolves the physical table name and lays out one
 * shared list of numbered parameter names, in three groups: key columns, writable value columns
 * and new key values. The SQL builders and the parameter create/bind helpers all index into those
 * lists. The first insert, update or delete builds its command from that row and keeps it, and
 * later rows only rebind values by position. For that reason the parameter order produced by the
 * create, bind and SQL-building methods must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using com.miletra.expression.common;
using com.miletra.expression.executors;
using com.miletra.expression.query;
using com.miletra.expression.semantic;
using com.miletra.expression.org;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;

using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using CaltaFen.Library.DAO;
using CaltaFen.Library.BizUtils;

namespace CaltaFen.ROL.DataAccess.Impl.Data {
  /// <summary>
  /// Holds up to three cached commands, one per statement kind. Dispose releases them.
  /// </summary>
  public class TableChangesCommitter : IDisposable {
    protected readonly IContext _context;
    protected readonly IDao _dao;
    protected readonly DataTableWrapper _tableWrapper;
    /// <summary>
    /// Gives the column indexes of the row-ID, dimension and version-date fields inside each
    /// DataRow, plus the query fields to write.
    /// </summary>
    internal readonly TableUpdateInfo _tableUpdateInfo;
    internal readonly String _realTableName;
    internal readonly TableRunInfo _tableInfo;
    /// <summary>
    /// True only for tables of kind Setting or SettingPrototype.
    /// </summary>
    internal readonly Boolean _needRowKey;

    /// <summary>
    /// Counts the query fields that become SET or INSERT columns. It is also the offset at which
    /// the key-update and key parameter groups start inside the update and insert commands.
    /// </summary>
    private Int32 _validValueArgumentsCount;
    /// <summary>
    /// Key parameters in a fixed order: the row-ID field if present, then every dimension field
    /// except the row ID, then two DateTime slots (begin, end) for dated-version tables. Each is
    /// named "P" plus its position.
    /// </summary>
    private List<ArgumentItem> _keyArguments;
    /// <summary>
    /// Holds exactly one entry per query field. Entries for fields that are not written keep a null
    /// Name, and every loop over QueryFields skips them.
    /// </summary>
    private List<ArgumentItem> _valueArguments;
    /// <summary>
    /// Holds the new-value parameters ("PKV0", "PKV1", ...) for dimension columns, used in the SET
    /// list of an UPDATE so that a row's key can change.
    /// </summary>
    private List<ArgumentItem> _keyUpdateArguments;

    /// <summary>
    /// Each command is created lazily on first use and reused for later rows.
    /// </summary>
    private IDaCommand _deleteCommand;
    private IDaCommand _updateCommand;
    private IDaCommand _insertCommand;

    /// <summary>
    /// Key arguments must be laid out before value arguments, because value parameter names
    /// continue numbering after the last key name.
    /// </summary>
    internal TableChangesCommitter(IContext context, DataTableWrapper tableWrapper, TableUpdateInfo tableUpdateInfo, TableRunInfo tableInfo) {
      this._context = context;
      this._dao = context.Dao;
      this._tableWrapper = tableWrapper;
      this._tableUpdateInfo = tableUpdateInfo;
      this._tableInfo = tableInfo;
      this._realTableName = GetRealTableName(_tableInfo.TableDefine, tableWrapper.DataAreaCode, tableWrapper.DesignTimeData);
      this._needRowKey = ((tableInfo.TableDefine.Kind == TableKind.Setting) || (tableInfo.TableDefine.Kind == TableKind.SettingPrototype));

      InitKeyArguments();
      InitValueArguments();
    }

    private void InitKeyArguments() {
      _keyArguments = new List<ArgumentItem>();
      ArgumentItem arg;

      //RowID
      if (_tableInfo.RowIDField != null) {
        // The row ID always takes key slot 0. AppendWhereClause and the create/bind helpers rely
        // on this when a row-ID field exists.
        arg = new ArgumentItem();
        arg.DataType = _tableInfo.RowIDField.Type;
        arg.Index = _keyArguments.Count;
        arg.Name = "P" + arg.Index;
        _keyArguments.Add(arg);
      }
      //DIM
      foreach (FieldDefine fieldDefine in _tableInfo.DimFields) {
        // A dimension that is also the row-ID field is already in slot 0, so it gets no second
        // slot.
        if (ReferenceEquals(fieldDefine, _tableInfo.RowIDField)) continue;
        arg = new ArgumentItem();
        arg.DataType = fieldDefine.Type;
        arg.Index = _keyArguments.Count;
        arg.Name = "P" + arg.Index;
        _keyArguments.Add(arg);
      }
      //VerDate
      if (_tableInfo.TableDefine.SupportDatedVersion) {
        // Two DateTime slots are appended for the begin and end version dates. They are always the
        // last two key arguments.
        ArgumentItem p;
        p = new ArgumentItem();
        p.DataType = FieldType.DateTime;
        p.Index = _keyArguments.Count;
        p.Name = "P" + p.Index;
        _keyArguments.Add(p);

        p = new ArgumentItem();
        p.DataType = FieldType.DateTime;
        p.Index = _keyArguments.Count;
        p.Name = "P" + p.Index;
        _keyArguments.Add(p);
      }
    }

    /// <summary>
    /// Reads the next value of the database sequence associated with the physical table name, using
    /// a SELECT ... FROM dual query. It supplies the order field when a row is inserted.
    /// </summary>
    private int GetBizKeyOrder() {
      DatabaseHelper db = new DatabaseHelper(_context);
      string sql = string.Format("select {0} from dual", db.GetNextSequenceValueSql(_realTableName));
      object result = _dao.ExecuteScalar(sql);
      return Convert.ToInt32(result);
    }

    /// <summary>
    /// Builds the key parameters for a first command. Insert reads the Current row version. Update
    /// and delete read the Original version, so the WHERE clause matches the row as it was loaded.
    /// The count depends on the mode, and it must match what AppendWhereClause or BuildInsertSql
    /// emit.
    /// </summary>
    protected IDaParameter[] CreateKeyParameters(DataRow dataRow, bool forInsert, bool forDelete) {
      DataRowVersion bestRowVersion = forInsert ? DataRowVersion.Current : DataRowVersion.Original;
      int keyIndex = 0;
      int parameterCount;
      if (forInsert || _tableInfo.RowIDField == null)
        parameterCount = _keyArguments.Count;
      else
        parameterCount = 1;
      // Example without a row ID, with two dimensions on a dated table: there are 4 key arguments.
      // An insert keeps 4 − 2 + 2 = 4 (dimensions plus both dates). An update keeps 4 − 2 + 1 = 3
      // (dimensions plus begin date). A delete keeps 2. With a row ID, an update or delete uses
      // only the single row-ID parameter.
      if (_tableInfo.TableDefine.SupportDatedVersion) {
        if (forInsert || _tableInfo.RowIDField == null) parameterCount -= 2;
        parameterCount += forInsert ? 2 : (forDelete ? 0 : (_tableInfo.RowIDField != null ? 0 : 1));
      }

      // dimIndex counts every dimension field, including a skipped row-ID field, because
      // DimFieldsColIndexes is aligned with DimFields. keyIndex, by contrast, only advances for
      // fields that own a key slot.
      int paramIndex = 0;
      IDaParameter[] parameters = new IDaParameter[parameterCount];
      //RowID
      if (_tableInfo.RowIDField != null) {
        ArgumentItem arg = _keyArguments[keyIndex++];
        object rowIDObj = DataRowWrapper.ReadKeyFieldValue(dataRow, _tableUpdateInfo.RowIDColIndex, bestRowVersion);
        parameters[paramIndex++] = _dao.CreateParameter(arg.Name, arg.DataType.ToDbType(), rowIDObj);
      }
      //DIM(if no RowID or for insert)
      if (_tableInfo.RowIDField == null || forInsert) {
        int dimIndex = -1;
        foreach (FieldDefine fieldDefine in _tableInfo.DimFields) {
          dimIndex++;
          if (ReferenceEquals(fieldDefine, _tableInfo.RowIDField)) continue;
          //Dim field
          ArgumentItem arg = _keyArguments[keyIndex++];
          object dimValue = DataRowWrapper.ReadKeyFieldValue(dataRow, _tableUpdateInfo.DimFieldsColIndexes[dimIndex], bestRowVersion);
          // On insert the order field is replaced with a fresh sequence value, and that value is
          // written back into the DataRow so the in-memory row matches what is stored.
          if (forInsert && ReferenceEquals(fieldDefine, _tableInfo.OrderField)) {
            dimValue = GetBizKeyOrder();
            DataRowWrapper.WriteKeyFieldValue(dataRow, _tableUpdateInfo.DimFieldsColIndexes[dimIndex], dimValue);
          }
          parameters[paramIndex++] = _dao.CreateParameter(arg.Name, arg.DataType.ToDbType(), dimValue);
        }
      }
      //VerDate
      if (_tableInfo.TableDefine.SupportDatedVersion) {
        // The begin date is bound for insert, and for an update of a table without a row ID, where
        // it appears in the WHERE clause. Delete never uses it.
        if (forInsert || (!forDelete && _tableInfo.RowIDField == null)) {
          ArgumentItem arg = _keyArguments[keyIndex++];
          object dimValue = DataRowWrapper.ReadKeyFieldValue(dataRow, _tableUpdateInfo.BeginDateColIndex, bestRowVersion);
          parameters[paramIndex++] = _dao.CreateParameter(arg.Name, arg.DataType.ToDbType(), dimValue);
        }
        // The end date only appears in INSERT, and it is the final key slot.
        if (forInsert) {
          ArgumentItem arg = _keyArguments[keyIndex];
          object dimValue = DataRowWrapper.ReadKeyFieldValue(dataRow, _tableUpdateInfo.EndDateColIndex, bestRowVersion);
          parameters[paramIndex] = _dao.CreateParameter(arg.Name, arg.DataType.ToDbType(), dimValue);
        }
      }
      return parameters;
    }

    /// <summary>
    /// Rebinds the values of a cached command in place, in the same order CreateKeyParameters used.
    /// keyIndexStart is the position of the first key parameter: 0 for delete, the value count for
    /// insert, and the value count plus key-update count for update.
    /// </summary>
    protected void BindKeyParameters(IDaCommand command, DataRow dataRow, int keyIndexStart, bool forInsert, bool forDelete) {
      DataRowVersion bestRowVersion = forInsert ? DataRowVersion.Current : DataRowVersion.Original;
      int keyIndex = keyIndexStart;

      //RowID
      if (_tableInfo.RowIDField != null) {
        IDaParameter parameter = command.Parameters[keyIndex++];
        parameter.Value = DataRowWrapper.ReadKeyFieldValue(dataRow, _tableUpdateInfo.RowIDColIndex, bestRowVersion);
      }
      //DIM(if no RowID or for insert)
      if (_tableInfo.RowIDField == null || forInsert) {
        int dimIndex = -1;
        foreach (FieldDefine fieldDefine in _tableInfo.DimFields) {
          dimIndex++;
          if (ReferenceEquals(fieldDefine, _tableInfo.RowIDField)) continue;
          //Dim field
          IDaParameter parameter = command.Parameters[keyIndex++];
          // As in CreateKeyParameters, each insert draws a new sequence value for the order field
          // and writes it back to the row.
          if (forInsert && ReferenceEquals(fieldDefine, _tableInfo.OrderField)) {
            parameter.Value = GetBizKeyOrder();
            DataRowWrapper.WriteKeyFieldValue(dataRow, _tableUpdateInfo.DimFieldsColIndexes[dimIndex], parameter.Value);
          } else {
            parameter.Value = DataRowWrapper.ReadKeyFieldValue(dataRow, _tableUpdateInfo.DimFieldsColIndexes[dimIndex], bestRowVersion);
          }
        }
      }
      //VerDate
      if (_tableInfo.TableDefine.SupportDatedVersion) {
        IDaParameter parameter;
        if (forInsert || (!forDelete && _tableInfo.RowIDField == null)) {
          parameter = command.Parameters[keyIndex++];
          parameter.Value = DataRowWrapper.ReadKeyFieldValue(dataRow, _tableUpdateInfo.BeginDateColIndex, bestRowVersion);
        }
        if (forInsert) {
          parameter = command.Parameters[keyIndex];
          parameter.Value = DataRowWrapper.ReadKeyFieldValue(dataRow, _tableUpdateInfo.EndDateColIndex, bestRowVersion);
        }
      }
    }

    /// <summary>
    /// Collects the row's current dimension values keyed by dimension name. It is used only to
    /// describe the offending row in conflict and concurrency errors.
    /// </summary>
    private DimValueSet GetKeyValueSetByDataRow(DataRow dataRow) {
      DataRowVersion bestRowVersion = DataRowVersion.Current;
      DimValueSet dimValueSet = new DimValueSet(_tableInfo.Dimensions);
      int dimIndex = -1;
      foreach (FieldDefine fieldDefine in _tableInfo.DimFields) {
        dimIndex++;
        dimValueSet[_tableInfo.GetDimensionName(fieldDefine.FieldName)] = DataRowWrapper.ReadKeyFieldValue(dataRow, _tableUpdateInfo.DimFieldsColIndexes[dimIndex], bestRowVersion);
      }
      return dimValueSet;
    }

    /// <summary>
    /// Returns true when every parameter from keyIndexStart to the end of the command is null or
    /// DBNull.Value. For an update this range covers the key (WHERE) parameters.
    /// </summary>
    private bool IsAllKeyNull(IDaCommand command, int keyIndexStart) {
      bool result = true;
      for (int i = keyIndexStart, n = command.Parameters.Count; i < n; i++) {
        IDaParameter parameter = command.Parameters[i];
        if (parameter.Value != null && !ReferenceEquals(parameter.Value, DBNull.Value)) {
          result = false;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Value arguments are numbered after the key arguments. For example, with 4 key arguments, the
    /// first writable field is named "P4" and gets Index 0, its position in the command's parameter
    /// array.
    /// </summary>
    private void InitValueArguments() {
      _valueArguments = new List<ArgumentItem>();
      _validValueArgumentsCount = 0;

      foreach (QueryField queryField in _tableUpdateInfo.QueryFields) {
        ArgumentItem arg = new ArgumentItem();
        FieldDefine fd = _tableInfo.FindByColumnName(queryField.FieldName);
        // Row-ID, key and Calculate-type fields are left with a null Name, so they are never
        // written as plain values.
        if (!ReferenceEquals(fd, _tableInfo.RowIDField)
            && !_tableInfo.IsKeyField(fd)
            && fd.ValueType != FieldValueType.Calculate) {
          arg.DataType = fd.Type;
          arg.Index = _validValueArgumentsCount;
          // The custom format quotes the letter P and formats the number, producing names like
          // "P4".
          arg.Name = (_keyArguments.Count + _validValueArgumentsCount++).ToString("'P'0");
        }
        _valueArguments.Add(arg);
      }

      // One key-update argument per dimension field except the row ID, in DimFields order.
      // BuildUpdateSql and the value create/bind helpers walk DimFields the same way.
      _keyUpdateArguments = new List<ArgumentItem>();
      foreach (FieldDefine fieldDefine in _tableInfo.DimFields) {
        if (!ReferenceEquals(fieldDefine, _tableInfo.RowIDField)) {
          ArgumentItem arg = new ArgumentItem();
          arg.DataType = fieldDefine.Type;
          arg.Index = _keyUpdateArguments.Count;
          arg.Name = arg.Index.ToString("'PKV'0");
          _keyUpdateArguments.Add(arg);
        }
      }
    }

    /// <summary>
    /// Builds the key context that DataRowWrapper.DeleteFieldValue needs: current dimension values,
    /// task and data area from the global execution context, plus the query field.
    /// </summary>
    private FieldKeyInfos GetFieldKeyInfos(DataRow dataRow, QueryField queryField) {
      ROLExecContext ctx = (ROLExecContext)_tableWrapper._execContext.GlobalContext;
      return new FieldKeyInfos(_tableWrapper._execContext.CurrentDimValues,
        ctx.TaskId, ctx.DataAreaCode, _context, queryField);
    }

    /// <summary>
    /// Allocates room for values, the optional key-update group and every key argument. Key
    /// parameters are copied in afterwards by the caller. Value slots 0 to count−1 are filled
    /// without gaps, because valid arguments have consecutive indexes.
    /// </summary>
    private IDaParameter[] CreateValueParameters(DataRow dataRow, bool updateKey) {
      int valueIndex = 0;
      // Unused trailing slots stay null and are trimmed by the Create*Command callers.
      IDaParameter[] parameters = new IDaParameter[_validValueArgumentsCount + (updateKey ? _keyUpdateArguments.Count : 0) + _keyArguments.Count];

      //Values
      foreach (QueryField queryField in _tableUpdateInfo.QueryFields) {
        ArgumentItem arg = _valueArguments[valueIndex++];
        if (arg.Name == null) continue;
        object value = DataRowWrapper.ReadNormalFieldValue(dataRow, _tableWrapper._fieldColumnIndex[queryField.UID]);
        parameters[arg.Index] = _dao.CreateParameter(arg.Name, arg.DataType.ToDbType(), value);
      }

      //Dim
      if (updateKey) {
        // New key values go directly after the value group, at _validValueArgumentsCount plus the
        // key-update index.
        valueIndex = 0;
        int dimOrder = -1;
        foreach (FieldDefine fieldDefine in _tableInfo.DimFields) {
          dimOrder++;
          if (ReferenceEquals(fieldDefine, _tableInfo.RowIDField)) continue;
          ArgumentItem arg = _keyUpdateArguments[valueIndex++];
          object value = DataRowWrapper.ReadKeyFieldValue(dataRow, _tableUpdateInfo.DimFieldsColIndexes[dimOrder]);
          // New key values are read without naming a row version, unlike the WHERE parameters,
          // which use the Original version.
          parameters[_validValueArgumentsCount + arg.Index] = _dao.CreateParameter(arg.Name, arg.DataType.ToDbType(), value);
        }
      }

      return parameters;
    }

    /// <summary>
    /// Positional counterpart of CreateValueParameters for a cached command. It relies on the same
    /// index layout.
    /// </summary>
    private void BindValueParameters(IDaCommand command, DataRow dataRow, bool updateKey) {
      int valueIndex = 0;

      //Values
      foreach (QueryField queryField in _tableUpdateInfo.QueryFields) {
        ArgumentItem arg = _valueArguments[valueIndex++];
        if (arg.Name == null) continue;
        IDaParameter parameter = command.Parameters[arg.Index];
        parameter.Value = DataRowWrapper.ReadNormalFieldValue(dataRow, _tableWrapper._fieldColumnIndex[queryField.UID]);
      }

      //Dim
      if (updateKey) {
        valueIndex = 0;
        int dimOrder = -1;
        foreach (FieldDefine fieldDefine in _tableInfo.DimFields) {
          dimOrder++;
          if (ReferenceEquals(fieldDefine, _tableInfo.RowIDField)) continue;
          ArgumentItem arg = _keyUpdateArguments[valueIndex++];
          // Skips the value group to reach the matching PKV parameter.
          IDaParameter parameter = command.Parameters[_validValueArgumentsCount + arg.Index];
          parameter.Value = DataRowWrapper.ReadKeyFieldValue(dataRow, _tableUpdateInfo.DimFieldsColIndexes[dimOrder]);
        }
      }
    }

    /// <summary>
    /// Checks only the value group, the first _validValueArgumentsCount parameters. An insert or
    /// update where all of them are empty counts as an empty row.
    /// </summary>
    private bool IsAllValueNull(IDaCommand command) {
      bool result = true;
      for (int i = 0, n = _validValueArgumentsCount; i < n; i++) {
        IDaParameter parameter = command.Parameters[i];
        if (parameter.Value != null && !ReferenceEquals(parameter.Value, DBNull.Value)) {
          result = false; break;
        }
      }
      return result;
    }

    /// <summary>
    /// Example: table "X", design-time data, kind Setting gives "DES_X". If a data-area code is
    /// given and the table uses data areas, the area manager may map that name to a full name. An
    /// empty mapping keeps the prefixed name.
    /// </summary>
    internal static string GetRealTableName(TableDefine tableDefine, string dataAreaCode, bool designTimeData) {
      string tableName = tableDefine.TableName;
      if (designTimeData) {
        switch (tableDefine.Kind) {
          case TableKind.Setting:
          case TableKind.SettingPrototype:
          case TableKind.Issue:
            tableName = "DES_" + tableName;
            break;
        }
      }
      // The area code is upper-cased before lookup.
      if (!string.IsNullOrEmpty(dataAreaCode) && tableDefine.UseDataAreas) {
        IAreaManager areaMgr = AreaManagerFactory.NewInstance();
        string areaFullName = areaMgr.GetFullName(dataAreaCode.ToUpper(), tableName);
        if (!string.IsNullOrEmpty(areaFullName)) {
          tableName = areaFullName;
        }
      }
      return tableName;
    }

    /// <summary>
    /// With a row ID, the WHERE clause is just rowid = :P0, and the version-date condition is never
    /// added. Otherwise every dimension field is matched in order, and needVer adds SYS_VER_BEGIN
    /// bound to the key slot after the dimensions.
    /// </summary>
    protected void AppendWhereClause(StringBuilder sqlBuffer, bool needVer) {
      int keyIndex = 0;
      sqlBuffer.Append(" where ");
      if (_tableInfo.RowIDField != null) {
        sqlBuffer.Append(_tableInfo.RowIDField.FieldName);
        sqlBuffer.Append("=");
        sqlBuffer.Append(_dao.DatabaseParameterToken);
        sqlBuffer.Append(_keyArguments[keyIndex].Name);
        // This return is what lets the row-ID case use a single key parameter in
        // CreateKeyParameters.
        return;
      } else {
        foreach (FieldDefine fieldDefine in _tableInfo.DimFields) {
          if (keyIndex > 0)
            sqlBuffer.Append(" and ");
          sqlBuffer.Append(fieldDefine.FieldName);
          sqlBuffer.Append("=");
          sqlBuffer.Append(_dao.DatabaseParameterToken);
          sqlBuffer.Append(_keyArguments[keyIndex++].Name);
        }
      }
      // After the dimension loop, keyIndex equals the dimension count, which is the begin-date
      // slot from InitKeyArguments.
      if (needVer && _tableInfo.TableDefine.SupportDatedVersion) {
        if (keyIndex > 0) sqlBuffer.Append(" and ");
        sqlBuffer.Append("SYS_VER_BEGIN");
        sqlBuffer.Append("=");
        sqlBuffer.Append(_dao.DatabaseParameterToken);
        sqlBuffer.Append(_keyArguments[keyIndex].Name);
      }
    }

    /// <summary>
    /// DELETE never checks the version date, so needVer is false.
    /// </summary>
    private string BuildDeleteSql() {
      StringBuilder sqlBuffer = new StringBuilder(128);
      sqlBuffer.Append("delete from "); sqlBuffer.Append(_realTableName);
      AppendWhereClause(sqlBuffer, false);
      return sqlBuffer.ToString();
    }

    /// <summary>
    /// Only the key parameters are needed, read from the row's Original version.
    /// </summary>
    private void CreateDeleteCommand(DataRow dataRow) {
      IDaParameter[] keyParameters = CreateKeyParameters(dataRow, false, true);
      _deleteCommand = _dao.CreateCommand(BuildDeleteSql(), keyParameters);
    }

    /// <summary>
    /// Deletes the stored record matching the row's original key. It returns false without
    /// executing when every key is null, so a row that never reached the database is not sent.
    /// </summary>
    public Boolean DeleteRow(DataRow dataRow) {
      if (_deleteCommand == null) {
        CreateDeleteCommand(dataRow);
      } else {
        BindKeyParameters(_deleteCommand, dataRow, 0, false, true);
      }
      if (IsAllKeyNull(_deleteCommand, 0)) {
        return false;
      }
      bool result = _dao.ExecuteNonQuery(_deleteCommand) > 0;
      // After a successful delete, the row's writable field values are also cleared through
      // DataRowWrapper, using the current execution context's dimension values.
      if (result) {
        //Delete fields
        int valueIndex = 0;
        foreach (QueryField queryField in _tableUpdateInfo.QueryFields) {
          ArgumentItem arg = _valueArguments[valueIndex++];
          if (arg.Name == null) continue;
          FieldKeyInfos keyInfos = GetFieldKeyInfos(dataRow, queryField);
          DataRowWrapper.DeleteFieldValue(dataRow, _tableWrapper._fieldColumnIndex[queryField.UID], keyInfos);
        }
      }
      return result;
    }

    /// <summary>
    /// Deletes by dimension values supplied from outside, not from a DataRow. It uses this
    /// instance's table and area settings.
    /// </summary>
    public Boolean DeleteRow(INameValueProvider deleteKeys) {
      return DeleteRow(_dao, _tableInfo, _tableUpdateInfo.QueryTable, deleteKeys,
          _tableWrapper.DataAreaCode, _tableWrapper.DesignTimeData);
    }

    /// <summary>
    /// Builds a one-off DELETE whose WHERE clause covers each dimension that is either closed in
    /// the query table or has a non-null value in deleteKeys. Parameters are named "p" plus the
    /// dimension's position, so names can skip numbers.
    /// </summary>
    internal static Boolean DeleteRow(IDao dao, TableRunInfo tableInfo, QueryTable queryTable, INameValueProvider deleteKeys,
        string dataAreaCode, bool designTimeData) {
      StringBuilder sqlBuffer = new StringBuilder(128);
      sqlBuffer.Append("delete from ");
      sqlBuffer.Append(GetRealTableName(tableInfo.TableDefine, dataAreaCode, designTimeData));
      sqlBuffer.Append(" where ");
      int fieldIndex = 0;
      for (int i = 0, n = tableInfo.Dimensions.Count; i < n; i++) {
        String dimName = tableInfo.Dimensions[i];
        // An open dimension with no supplied key is left out, which widens the delete to every
        // value of that dimension.
        if (!queryTable.OpenDimensions.Contains(dimName) || deleteKeys[dimName] != null) {
          if (fieldIndex > 0) sqlBuffer.Append(" and ");
          sqlBuffer.Append(tableInfo.GetDimensionField(dimName).FieldName);
          sqlBuffer.Append("=");
          sqlBuffer.Append(dao.DatabaseParameterToken);
          sqlBuffer.Append("p");
          sqlBuffer.Append(i);
          fieldIndex++;
        }
      }
      // With no qualifying dimension there would be no WHERE condition at all, so nothing is
      // deleted and false is returned.
      if (fieldIndex == 0) return false;

      IDaParameter[] parameters = new IDaParameter[fieldIndex];
      int paraIndex = 0;
      for (int i = 0, n = tableInfo.Dimensions.Count; i < n; i++) {
        string dimName = tableInfo.Dimensions[i];
        object dimValue = deleteKeys[dimName];
        // This must apply the same test as the SQL loop, so the parameter array lines up
        // one-to-one with the placeholders.
        if (!queryTable.OpenDimensions.Contains(dimName) || dimValue != null) {
          // A restriction value fixed on the query table overrides the supplied key for that
          // dimension.
          if (queryTable.DimensionRestriction != null) {
            object val = queryTable.DimensionRestriction[dimName];
            if (val != null) {
              dimValue = val;
            }
          }
          // For the dimension with this literal name, the query table's PeriodModifier transforms
          // the value. The value is assumed to be a string here.
          if (dimName.Equals("时期")
              && queryTable.PeriodModifier != null) {
            dimValue = queryTable.PeriodModifier.modify((String)dimValue);
          }
          parameters[paraIndex++] = dao.CreateParameter("p" + i, tableInfo.GetDimensionField(dimName).Type.ToDbType(), dimValue);
        }
      }
      bool result = false;
      using (IDaCommand command = dao.CreateCommand(sqlBuffer.ToString(), parameters)) {
        result = dao.ExecuteNonQuery(command) > 0;
      }
      return result;
    }

    /// <summary>
    /// Deletes every record whose deleteByField equals deleteValue and returns the affected row
    /// count. It always targets the run-time table (designTimeData false).
    /// </summary>
    public static int DeleteRecords(IDao dao, TableDefine tableDefine, string dataAreaCode, FieldDefine deleteByField, Object deleteValue) {
      // For these kinds, GetRealTableName would pick between a design-time and a run-time table,
      // and this method cannot tell which is meant, so it throws.
      if (tableDefine.Kind == TableKind.SettingPrototype ||
         tableDefine.Kind == TableKind.Issue) {
        throw new ROLDataException("不能区分数据表是否为设计期");
      }
      string realTableName = GetRealTableName(tableDefine, dataAreaCode, false);
      string sqlString = string.Format("delete from {0} where {1}=:p1", realTableName, deleteByField.FieldName);
      // The SQL is written with Oracle's ':' marker and converted to the DAO's parameter token for
      // other databases.
      if (dao.DatabaseType != DatabaseType.Oracle) {
        sqlString = sqlString.Replace(":", dao.DatabaseParameterToken);
      }
      IDaParameter[] parameters = new IDaParameter[1];
      parameters[0] = dao.CreateParameter("p1", deleteByField.Type.ToDbType(), deleteValue);
      return dao.ExecuteNonQuery(sqlString, parameters);
    }

    /// <summary>
    /// Generates "update T set f1=:P4,...,d1=:PKV0,... where ...", listing value columns first,
    /// then every non-row-ID dimension with its new value. The WHERE clause then includes the
    /// version date.
    /// </summary>
    private string BuildUpdateSql() {
      StringBuilder sqlBuffer = new StringBuilder((_tableUpdateInfo.QueryFields.Count + 3) * 10);
      sqlBuffer.Append("update "); sqlBuffer.Append(_realTableName); sqlBuffer.Append(" set ");
      bool hasField = false;
      int index = 0;
      foreach (QueryField queryField in _tableUpdateInfo.QueryFields) {
        ArgumentItem arg = _valueArguments[index++];
        if (arg.Name == null) continue;
        if (hasField)
          sqlBuffer.Append(',');
        sqlBuffer.Append(queryField.FieldName);
        sqlBuffer.Append("=");
        sqlBuffer.Append(_dao.DatabaseParameterToken);
        sqlBuffer.Append(arg.Name);
        hasField = true;
      }
      index = 0;
      // This loop must walk DimFields exactly like InitValueArguments, so that PKV names line up.
      foreach (FieldDefine col in _tableInfo.DimFields) {
        if (ReferenceEquals(col, _tableInfo.RowIDField)) continue;
        ArgumentItem arg = _keyUpdateArguments[index++];
        if (hasField)
          sqlBuffer.Append(',');
        sqlBuffer.Append(col.FieldName);
        sqlBuffer.Append("=");
        sqlBuffer.Append(_dao.DatabaseParameterToken);
        sqlBuffer.Append(arg.Name);
        hasField = true;
      }
      // needVer is true, so a dated table without a row ID matches on SYS_VER_BEGIN as well.
      this.AppendWhereClause(sqlBuffer, true);
      return sqlBuffer.ToString();
    }
    /// <summary>
    /// Assembles the update parameters. Example: 3 values, 2 key-update values and 4 key arguments
    /// allocate 9 slots. The 3 update key parameters (two dimensions plus begin date) are copied to
    /// positions 5 to 7, and the empty slot 8 is trimmed, leaving 8 parameters.
    /// </summary>
    private void CreateUpdateCommand(DataRow dataRow) {
      IDaParameter[] valueParameters = CreateValueParameters(dataRow, true);
      IDaParameter[] keyParameters = CreateKeyParameters(dataRow, false, false);
      // Key parameters start after the value and key-update groups. This is the same offset
      // DoUpdateRow passes to BindKeyParameters, IsAllKeyNull and FixNullKey.
      Array.Copy(keyParameters, 0, valueParameters, _validValueArgumentsCount + _keyUpdateArguments.Count, keyParameters.Length);
      int n = valueParameters.Length;
      // Walks back from the end to the last non-null slot. Only trailing empties are removed, so
      // parameter positions still match the SQL.
      while ((n = n - 1) >= 0) {
        if (valueParameters[n] != null)
          break;
      }
      Array.Resize(ref valueParameters, n + 1);
      _updateCommand = _dao.CreateCommand(BuildUpdateSql(), valueParameters);
    }

    /// <summary>
    /// The base implementation throws NotSupportedException. Derived committers must override it to
    /// support this operation.
    /// </summary>
    public virtual Boolean RevokeRow(DataRow dataRow) {
      throw new NotSupportedException();
    }

    internal virtual Boolean BackoutRow(DataRow dataRow, out Boolean isClear) {
      throw new NotSupportedException();
    }

    public virtual Boolean X_AdjustRowEndVerDateForSync(DataRow dataRow) {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Overridable entry point. The base behavior is a plain in-place update via DoUpdateRow.
    /// </summary>
    public virtual Boolean UpdateRow(DataRow dataRow, INameValueProvider rowKey) {
      return DoUpdateRow(dataRow, rowKey);
    }

    /// <summary>
    /// Called after an update matched no record. For tables without a row ID, any dimension key
    /// parameter bound to DBNull means the stored key column may contain NULLs, which an "="
    /// comparison can never match. Each such column's NULLs are overwritten in the whole table with
    /// a fixed literal chosen by column type.
    /// </summary>
    protected void FixNullKey(IDaCommand command, int keyIndexStart) {
      int i = keyIndexStart;
      // With a row ID, the WHERE clause does not use dimension parameters, so there is nothing to
      // repair.
      if (_tableInfo.RowIDField != null)
        return;
      bool nullClearFixed = false;
      foreach (FieldDefine col in _tableInfo.DimFields) {
        if (ReferenceEquals(col, _tableInfo.RowIDField))
          continue;
        IDaParameter parameter = command.Parameters[i++];
        // The literal depends on the column type: integer, UUID, or a quoted string for anything
        // else.
        if (parameter.Value is DBNull) {
          var value = "'_'";

          if (col.Type == FieldType.Integer)
          {
            value = "1234567890";
          }
          else if (col.Type == FieldType.UUID)
          {
            value = "'FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF'";
          }


          string sql = string.Format("update {0} set {1}={2} where {1} is null", _realTableName, col.FieldName, value);
          try {
            _dao.ExecuteNonQuery(sql);
            nullClearFixed = true;
          } catch (Exception) {
            // A failed repair is reported against the column's ID, so the column can be fixed by
            // hand.
            throw new InvalidDataValueException(string.Format("主键字段{0}[{1}]空值修正时发生错误，需要手动修正后方能正确保存", _realTableName, col.FieldName), col.ID);
          }
        }
      }
      // Even after a successful repair the save is not retried. The exception tells the caller to
      // reload and try again.
      if (nullClearFixed) {
        throw new InvalidDataValueException("因为数据库中主键字段存在空值，保存失败。现已修正，请刷新后重试！");
      }
    }

    /// <summary>
    /// Updates the stored record identified by the row's original key. Rows without an Original
    /// version (newly added rows) are rejected. If the original key is entirely null, the row is
    /// treated as never stored and is inserted instead.
    /// </summary>
    protected Boolean DoUpdateRow(DataRow dataRow, INameValueProvider rowKey) {
      if (!dataRow.HasVersion(DataRowVersion.Original)) {
        throw new NotSupportedException("暂时不支持这种更新方式");
      }
      // The first update builds and caches the command from this row. Later rows rebind values and
      // keys into the same positions.
      if (_updateCommand == null) {
        CreateUpdateCommand(dataRow);
      } else {
        this.BindValueParameters(_updateCommand, dataRow, true);
        BindKeyParameters(_updateCommand, dataRow, _validValueArgumentsCount + _keyUpdateArguments.Count, false, false);
      }
      // Values supplied by rowKey replace the original dimension values in the WHERE parameters.
      // This only happens without a row ID, where those parameters follow DimFields order after
      // the value and key-update groups.
      if (rowKey != null) {
        //绑定维度参数
        int index = _validValueArgumentsCount + _keyUpdateArguments.Count;
        if (_tableInfo.RowIDField == null) {
          foreach (FieldDefine col in _tableInfo.DimFields) {
            string paraName = _tableInfo.GetDimensionName(col.FieldName);
            object value = rowKey[paraName];
            if (value != null) {
              _updateCommand.Parameters[index].Value = value;
            }
            index++;
          }
        }
      }

      // All WHERE keys null means the record has no stored key yet.
      if (IsAllKeyNull(_updateCommand, _validValueArgumentsCount + _keyUpdateArguments.Count)) {
        // A row with no key and no values is skipped, and false is returned.
        if (IsAllValueNull(_updateCommand)) {
          return false;
        }
        // Setting-kind tables are not silently inserted here. A missing key means the record is
        // reported as gone.
        if (_tableInfo.TableDefine.Kind == TableKind.Setting) {
          //保存设计期表必须使用新的设计期对象，找不到记录报错
          throw new ROLDataException(_tableInfo.TableDefine.Title + "可能已经被其他用户删除，请刷新页面后重试！");
        }
        // Before inserting, the row is prepared through the table wrapper and its key fields are
        // filled from the execution context. checkIgnoreEmptyRow is false because emptiness was
        // already checked above.
        DefinitionsCache dfCache = (DefinitionsCache)Context.GetRolContext(_context).Instance.CompiledCache;
        ExprExecContext eec = _tableWrapper._execContext;
        eec.CurrentDimValues = _tableWrapper.PrepareDataRow(dataRow);
        DataRowWrapper.FillKeyFields(dfCache, _tableUpdateInfo, dataRow, eec, true);
        return DoInsertRow(dataRow, false);
      }
      bool result;
      // A unique-key violation, recognized per database, becomes a KeyConflictException carrying
      // the row's dimension values. Other errors propagate.
      try {
        result = _dao.ExecuteNonQuery(_updateCommand) > 0;
      } catch (Exception ex) {
        if (IsKeyConflictException(ex, _dao.DatabaseType))
          throw new KeyConflictException("主键重复，或数据已经被修改，请刷新数据后重试！",
              GetKeyValueSetByDataRow(dataRow));
        else
          throw ex;
      }
      // Zero affected rows means the original key no longer matches: the record was changed or
      // deleted elsewhere, or its key column holds NULLs.
      if (!result) {
        DimValueSet notMatch = GetKeyValueSetByDataRow(dataRow);
        // FixNullKey throws its own exception when it repaired NULL keys. Otherwise the
        // concurrency error below is thrown.
        FixNullKey(_updateCommand, _validValueArgumentsCount + _keyUpdateArguments.Count);
        throw new ROLDataException(string.Format("表{0}记录{1}\n数据已经被其他用户修改，请刷新数据后重试！", _tableUpdateInfo.QueryTable.TableName, notMatch.ToString()));
      }
      return result;
    }

    /// <summary>
    /// Recognizes a duplicate-key failure only by the exception message: Oracle's unique-constraint
    /// code, or MySQL's 1062 code and "Duplicate entry" text. Any other database type always
    /// returns false.
    /// </summary>
    public static bool IsKeyConflictException(Exception ex, DatabaseType dbType) {
      if (ex.Message == null) return false;
      if (dbType == DatabaseType.Oracle) {
        if (ex.Message.IndexOf("ORA-00001") >= 0) return true;
      }
      if (dbType == DatabaseType.MySql) {
        if (ex.Message.IndexOf("1062") >= 0
          || ex.Message.IndexOf("Duplicate entry", StringComparison.OrdinalIgnoreCase) >= 0) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Generates "insert into T(values..., rowid, dims..., SYS_VER_BEGIN, SYS_VER_END) values
    /// (...)". The column order must match the parameter array built in CreateInsertCommand: value
    /// group first, then key arguments in their declared order.
    /// </summary>
    private string BuildInsertSql() {
      StringBuilder colBuffer = new StringBuilder((_tableUpdateInfo.QueryFields.Count + 3) * 8);
      StringBuilder parBuffer = new StringBuilder((_tableUpdateInfo.QueryFields.Count + 3) * 5);
      colBuffer.Append("insert into "); colBuffer.Append(_realTableName); colBuffer.Append("(");
      parBuffer.Append(") values (");

      bool hasCol = false;
      int valueIndex = 0;
      foreach (QueryField field in _tableUpdateInfo.QueryFields) {
        ArgumentItem arg = _valueArguments[valueIndex++];
        if (arg.Name == null) continue;
        if (hasCol) { colBuffer.Append(','); parBuffer.Append(','); }
        colBuffer.Append(field.FieldName);
        parBuffer.Append(_dao.DatabaseParameterToken);
        parBuffer.Append(arg.Name);
        hasCol = true;
      }
      // For inserts every key argument is used, including dimensions when a row ID exists, unlike
      // the WHERE clause.
      int keyIndex = 0;
      if (_tableInfo.RowIDField != null) {
        if (hasCol) { colBuffer.Append(','); parBuffer.Append(','); }
        colBuffer.Append(_tableInfo.RowIDField.FieldName);
        parBuffer.Append(_dao.DatabaseParameterToken);
        parBuffer.Append(_keyArguments[keyIndex++].Name);
        hasCol = true;
      }
      foreach (FieldDefine colDefine in _tableInfo.DimFields) {
        if (ReferenceEquals(colDefine, _tableInfo.RowIDField)) continue;
        if (hasCol) { colBuffer.Append(','); parBuffer.Append(','); }
        colBuffer.Append(colDefine.FieldName);
        parBuffer.Append(_dao.DatabaseParameterToken);
        parBuffer.Append(_keyArguments[keyIndex++].Name);
        hasCol = true;
      }

      // Both version dates are written, and they occupy the last two key slots.
      if (_tableInfo.TableDefine.SupportDatedVersion) {
        if (hasCol) { colBuffer.Append(','); parBuffer.Append(','); }
        colBuffer.Append("SYS_VER_BEGIN");
        parBuffer.Append(_dao.DatabaseParameterToken);
        parBuffer.Append(_keyArguments[keyIndex++].Name);
        colBuffer.Append(','); parBuffer.Append(',');
        colBuffer.Append("SYS_VER_END");
        parBuffer.Append(_dao.DatabaseParameterToken);
        parBuffer.Append(_keyArguments[keyIndex].Name);
      }
      parBuffer.Append(")");
      return colBuffer.ToString() + parBuffer.ToString();
    }

    /// <summary>
    /// Example: 3 values and 4 key arguments allocate 7 slots. The 4 insert key parameters fill
    /// positions 3 to 6, so nothing is trimmed. Trimming only removes slots left null at the end.
    /// </summary>
    private void CreateInsertCommand(DataRow dataRow) {
      IDaParameter[] valueParameters = CreateValueParameters(dataRow, false);
      IDaParameter[] keyParameters = CreateKeyParameters(dataRow, true, false);
      // Key parameters follow the value group directly, because inserts have no key-update group.
      Array.Copy(keyParameters, 0, valueParameters, _validValueArgumentsCount, keyParameters.Length);
      int n = valueParameters.Length;
      while ((n = n - 1) >= 0) {
        if (valueParameters[n] != null)
          break;
      }
      Array.Resize(ref valueParameters, n + 1);
      _insertCommand = _dao.CreateCommand(BuildInsertSql(), valueParameters);
    }

    /// <summary>
    /// Skips rows whose value fields are all null.
    /// </summary>
    public Boolean InsertRow(DataRow dataRow) {
      return DoInsertRow(dataRow, true);
    }

    /// <summary>
    /// Overridable entry point. The base behavior delegates to DoInsertRow.
    /// </summary>
    public virtual Boolean InsertRow(DataRow dataRow, Boolean checkIgnoreEmptyRow) {
      return DoInsertRow(dataRow, checkIgnoreEmptyRow);
    }

    /// <summary>
    /// Inserts the row with its current key values, drawing a sequence value for the order field.
    /// It returns true when at least one row was affected.
    /// </summary>
    protected Boolean DoInsertRow(DataRow dataRow, Boolean checkIgnoreEmptyRow) {
      if (_insertCommand == null) {
        CreateInsertCommand(dataRow);
      } else {
        this.BindValueParameters(_insertCommand, dataRow, false);
        this.BindKeyParameters(_insertCommand, dataRow, _validValueArgumentsCount, true, false);
      }
      // With checkIgnoreEmptyRow, a row whose writable values are all empty is not inserted and
      // false is returned, even if its keys are set.
      if (checkIgnoreEmptyRow && IsAllValueNull(_insertCommand)) {
        return false;
      }
      // Duplicate-key failures become KeyConflictException. Others are rethrown unchanged.
      try {
        return _dao.ExecuteNonQuery(_insertCommand) > 0;
      } catch (Exception ex) {
        if (IsKeyConflictException(ex, _dao.DatabaseType))
          throw new KeyConflictException("主键重复，或数据已经被修改，请刷新数据后重试！",
              GetKeyValueSetByDataRow(dataRow));
        else
          throw;
      }
    }

    /// <summary>
    /// The base implementation dispatches on row state. Added rows are inserted (skipping empty
    /// rows), Modified rows are updated, Unchanged rows count as success, and Deleted or Detached
    /// rows throw ArgumentException.
    /// </summary>
    public virtual Boolean X_AddNewVersionRowAndModifyDeleteOldVersions(DataRow dataRow,
        INameValueProvider rowKey, DateTime forcingVersionStartTime, DateTime forcingVersionEndTime) {
      if (dataRow.RowState == DataRowState.Added) {
        return InsertRow(dataRow);
      } else if (dataRow.RowState == DataRowState.Modified) {
        return UpdateRow(dataRow, rowKey);
      } else if (dataRow.RowState == DataRowState.Unchanged) {
        return true;
      } else
        throw new ArgumentException("行状态有误");
    }

    /// <summary>
    /// Releases the cached commands and clears the fields. A later insert, update or delete on this
    /// instance would build its command again.
    /// </summary>
    public void Dispose() {
      if (_deleteCommand != null) {
        _deleteCommand.Dispose();
        _deleteCommand = null;
      }
      if (_updateCommand != null) {
        _updateCommand.Dispose();
        _updateCommand = null;
      }
      if (_insertCommand != null) {
        _insertCommand.Dispose();
        _insertCommand = null;
      }
    }
  }
}
