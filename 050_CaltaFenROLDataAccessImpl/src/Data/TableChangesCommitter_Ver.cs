using System;
using System.Data;
using System.Text;

using com.miletra.expression.common;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Data {
    /// <summary>
    /// 版本表的记录实体修改提交器。
    /// </summary>
    ///
    /// <seealso cref="CaltaFen.ROL.DataAccess.Impl.Data.TableChangesCommitter" />
    public class TableChangesCommitter_Ver : TableChangesCommitter {

        #region 私有常量

        /// <summary>
        /// 数据已经更改的错误信息文本。
        /// </summary>
        private const string DATA_CONFLICT_MSG = "数据已经被其他用户修改，请刷新数据后重试。";

        #endregion

        #region 私有静态字段

        /// <summary>
        /// 最小版本值对应的日期部分。
        /// </summary>
        private static readonly DateTime DateVersionMinValueDate;
        //
        /// <summary>
        /// 最大版本值对应的日期部分。
        /// </summary>
        private static readonly DateTime DateVersionMaxValueDate;

        #endregion

        #region 私有字段

        /// <summary>
        /// 版本更新时间。
        /// </summary>
        private DateTime _updateVersion;

        #endregion

        #region 相关构造器

        /// <summary>
        /// 初始化版本日期的有效取值范围。
        /// </summary>
        static TableChangesCommitter_Ver() {
            // Both bounds are cut to midnight because UpdateVersion keeps only a date, so
            // CheckUpdateTime compares a date with a date; a value on the maximum day itself
            // passes even if the maximum carries a time of day.
            DateVersionMinValueDate = TableDefine.DateVersionMinValue.Date;
            DateVersionMaxValueDate = TableDefine.DateVersionMaxValue.Date;
        }

        /// <summary>
        /// 创建表的修改提交器的新实例。
        /// </summary>
        ///
        /// <param name="context">
        ///   上下文环境。
        /// </param>
        /// <param name="tableWrapper">
        ///   待提交的数据表的包装器。
        /// </param>
        /// <param name="tableUpdateInfo">
        ///   数据表的修改信息。
        /// </param>
        /// <param name="tableInfo">
        ///   <see cref="TableRunInfo" /> 类型的实例，包含了数据表的描述信息。
        /// </param>
        internal TableChangesCommitter_Ver(
            IContext context, DataTableWrapper tableWrapper, TableUpdateInfo tableUpdateInfo, TableRunInfo tableInfo)
            : base(context, tableWrapper, tableUpdateInfo, tableInfo) {
        }

        #endregion

        #region 相关属性

        /// <summary>
        /// 获取或设置版本更新时间。
        /// </summary>
        ///
        /// <value>
        ///   表示版本更新时间，只保留日期部分。
        /// </value>
        public DateTime UpdateVersion {
            // Only setting is public; reads stay inside the class, so the value must be set before
            // RevokeRow, UpdateRow, InsertRow or X_AdjustRowEndVerDateForSync run, since each of
            // them validates and uses it.
            private get { return _updateVersion; }
            // The time of day is dropped on store, so a value at 14:30 on some day is kept as
            // 00:00 of that day and every later comparison with version dates works per day.
            set { _updateVersion = value.Date; }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 检查更新时间是否有效。
        /// </summary>
        ///
        /// <param name="isUpdate">
        ///   <c>true</c> 表示要更新当前版本；<c>false</c> 表示只是新建或注销实体。
        /// </param>
        ///
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///   版本更新时间超出了版本日期的有效取值范围。
        /// </exception>
        private void CheckUpdateTime(bool isUpdate) {
            // 仅批量更新当前版本时，允许更新时间是特殊值（表示对应实体的创建时间/注销时间设为由数据层自动生成。）
            if (isUpdate) {
                // In update mode the invalid marker is let through unchecked;
                // UpdateOrInsertVersion later replaces it with the row's current begin date, which
                // turns the call into an in-place update.
                if (UpdateVersion == TableDefine.DateVersionInvalidValue) {
                    return;
                }
                // Any other date must lie within the day-truncated bounds, both ends inclusive.
                if (UpdateVersion < DateVersionMinValueDate || UpdateVersion > DateVersionMaxValueDate) {
                    throw new ArgumentOutOfRangeException(
                        "value", this._updateVersion,
                        "指定的日期值超出了版本日期的有效取值范围[1900-1-1, 8999-12-31]，并且非批量更新当前版本单位的更新时间");
                }
            }
            else {
                // Insert, revoke and end-date adjustment have no marker exemption, so the marker
                // is subject to the same range test as any other date.
                if (UpdateVersion < DateVersionMinValueDate || UpdateVersion > DateVersionMaxValueDate) {
                    throw new ArgumentOutOfRangeException(
                        "value", this._updateVersion, "指定的日期值超出了版本日期的有效取值范围[1900-1-1, 8999-12-31]");
                }
            }
        }

        /// <summary>
        /// 从指定的版本表中进行“注销操作”。
        /// </summary>
        ///
        /// <param name="dataRow">
        ///   要注销的数据行。
        /// </param>
        ///
        /// <returns>
        ///   操作是否成功，<c>true</c> 表示成功，<c>false</c> 表示受影响的数据行记录为 0 条。
        /// </returns>
        public override bool RevokeRow(DataRow dataRow) {
            // The original (pre-edit) end date is read so the check applies to the version as
            // stored, not to edits already made in the DataRow.
            var oldVersionEndTime = DataRowWrapper.ReadKeyFieldValue(dataRow, this._tableUpdateInfo.EndDateColIndex, DataRowVersion.Original);

            // DateTime.CompareTo(object) is positive when the argument is earlier or null, so any
            // version whose stored end is below the maximum version date, that is any closed
            // historic version, is rejected.
            if (TableDefine.DateVersionMaxValue.CompareTo(oldVersionEndTime) > 0) {
                throw new ROLDataException("只允许注销最新版本数据。");
            }
            // Revocation uses the strict range test, so the invalid marker cannot serve as a
            // revoke date.
            this.CheckUpdateTime(false);

            DateTime endVersion = this.UpdateVersion;
            // The begin date is cast directly, so this version's original begin must be non-null
            // or the cast throws.
            var oldVersionBeginTime = (DateTime)DataRowWrapper.ReadKeyFieldValue(dataRow, this._tableUpdateInfo.BeginDateColIndex, DataRowVersion.Original);
            // Example: begin on day 5 and UpdateVersion on day 12 gives comparer < 0 and the end
            // becomes day 12; UpdateVersion on day 5 gives 0 and the whole version row is deleted,
            // since an empty range would remain; day 3 gives > 0 and an error.
            int comparer = oldVersionBeginTime.CompareTo(endVersion);
            if (comparer > 0) {
                throw new ROLDataException("注销日期不能早于版本的创建日期。");
            }
            else if (comparer == 0) {
                // The result comes from the DELETE's affected-row count, so false means the
                // version was already gone from storage.
                return this.DeleteVersion(dataRow);
            }
            else {
                // That overload throws on zero affected rows, so reaching the return means the new
                // end date was written.
                this.UpdateVersionEndDate(dataRow, endVersion);
                return true;
            }
        }

        /// <summary>
        /// 从指定的数据行中更新实体数据行。
        /// </summary>
        ///
        /// <param name="dataRow">
        ///   要批量更新的数据行。
        /// </param>
        /// <param name="rowKey">
        ///   要更新的实体记录的标识。
        /// </param>
        ///
        /// <returns>
        ///   操作是否成功，<c>true</c> 表示成功，<c>false</c> 表示受影响的数据行记录为 0 条。
        /// </returns>
        public override bool UpdateRow(DataRow dataRow, INameValueProvider rowKey) {
            // Update mode lets the invalid marker through as UpdateVersion.
            this.CheckUpdateTime(true);
            return this.UpdateOrInsertVersion(dataRow, rowKey, UpdateVersion);
        }

        /// <summary>
        /// 将指定的数据行中的数据插入实体数据表。
        /// </summary>
        ///
        /// <param name="dataRow">
        ///   要批量插入的数据行。
        /// </param>
        /// <param name="checkIgnoreEmptyRow">
        ///   是否要检查忽略空行。
        /// </param>
        ///
        /// <returns>
        ///   插入操作是否成功，<c>true</c> 表示成功，<c>false</c> 表示指定的数据行为空行、没有检查条件、被忽略、没有插入影响记录。
        /// </returns>
        public override bool InsertRow(DataRow dataRow, bool checkIgnoreEmptyRow) {
            // Insert mode uses the strict range test; the invalid marker is refused.
            this.CheckUpdateTime(false);
            // Passing the shared empty provider is what tells UpdateOrInsertVersion this is a new
            // record, so it refuses to take over a version that already starts on the same date.
            return this.UpdateOrInsertVersion(dataRow, EmptyNameValueProvider.Instance, this.UpdateVersion);
        }

        /// <summary>
        /// 内部使用的撤销数据行的更改。
        /// </summary>
        ///
        /// <param name="dataRow">
        ///   要撤销数据更改的数据行。
        /// </param>
        /// <param name="isClear">
        ///   出参，如果撤销操作已经对非当前版本数据进行了修改，并且已经撤销了当前所有的版本数据，则返回 <c>true</c>，否则返回 <c>false</c>。
        /// </param>
        ///
        /// <returns>
        ///   操作是否成功，<c>true</c> 表示成功，<c>false</c> 表示受影响的数据行记录为 0 条。
        /// </returns>
        internal override bool BackoutRow(DataRow dataRow, out bool isClear) {
            // All version bookkeeping happens in BackoutVersion; this override does not call the
            // base class behaviour.
            return this.BackoutVersion(dataRow, out isClear);
        }

        /// <summary>
        /// 调整版本数据行的结束日期。
        /// </summary>
        ///
        /// <param name="dataRow">
        ///   要调整版本数据的数据行。
        /// </param>
        ///
        /// <returns>
        ///   操作是否成功，<c>true</c> 表示成功，<c>false</c> 表示新的结束日期与原结束日期相同，或者对应的实体版本不存在。
        /// </returns>
        ///
        /// <remarks>
        ///   <para>该方法会删除数据行指定的版本之后的其他版本，并按日把该版本的结束日期更新为版本更新时间。</para>
        /// </remarks>
        ///
        /// <exception cref="ArgumentException">
        ///   指定的新的结束日期（{0}）早于或等于了版本的起始日期（{1}）。
        /// </exception>
        public override bool X_AdjustRowEndVerDateForSync(DataRow dataRow) {
            // Strict test: UpdateVersion must be a real date inside the range.
            CheckUpdateTime(false);

            // Both dates are compared at day precision, so a stored end with a time part still
            // equals an UpdateVersion on the same day.
            var updateTime = this.UpdateVersion.Date;
            var oldVersionEndTime = ((DateTime)DataRowWrapper.ReadKeyFieldValue(
                dataRow, this._tableUpdateInfo.EndDateColIndex,
                DataRowVersion.Original)
            ).Date;
            // Nothing is written when the new end already equals the stored one; false reports
            // that no change was made.
            if (updateTime == oldVersionEndTime) {
                return false;
            }

            // Begin date of this version as loaded, used both for the bound check and to find the
            // version in storage.
            var existsVersionBeginTime = ((DateTime)DataRowWrapper.ReadKeyFieldValue(
                dataRow, this._tableUpdateInfo.BeginDateColIndex,
                DataRowVersion.Original)
            ).Date;
            // The new end must fall strictly after the begin; an equal date would leave an empty
            // range.
            if (updateTime <= existsVersionBeginTime) {
                throw new ArgumentException(
                    string.Format("指定的新的结束日期（{0}）早于或等于了版本的起始日期（{1}）",
                        updateTime, existsVersionBeginTime));
            }

            // Loads this entity's versions beginning on or after this version's begin, ascending,
            // so row 0 should be this version and any further rows are the later ones to discard.
            var oldVersion = QueryVersions(dataRow, existsVersionBeginTime, false);
            var count = oldVersion.Rows.Count;
            // An empty result means the version no longer exists in storage.
            if (count == 0) {
                return false;
            }
            // Guards the assumption that row 0 is the version being adjusted; otherwise the later
            // deletes would remove the wrong rows.
            if (((DateTime)oldVersion.Rows[0]["SYS_VER_BEGIN"]).Date != existsVersionBeginTime) {
                // 表内容有误，不满足查询结果集的有关约定
                throw new Exception("版本日期不匹配");
            }

            // Whether the end moves later or earlier, all later versions are deleted first, so
            // this version becomes the entity's last. Example: [day1,day10), [day10,day20),
            // [day20,max) with row 0 adjusted to day 15 deletes the second and third and then sets
            // the first to end on day 15.
            if (oldVersion.Rows.Count > 1) {
                DeleteVersions(oldVersion, 1);
            }
            // Matches the row through the base class key clause and throws a conflict error if
            // nothing was updated.
            UpdateVersionEndDate(dataRow, updateTime);
            return true;
        }

        /// <summary>
        /// 增加一个以强制生效版本的日期为开始时间的一个版本
        /// </summary>
        /// <param name="dataRow">指定需要修改数据的数据表行</param>
        /// <param name="rowKey">指定需要修改的行</param>
        /// <param name="forcingVersionStartTime">强制生效的版本的开始时间</param>
        /// <param name="forcingVersionEndTime">强制生效的版本的结束时间</param>
        /// <returns>修改操作是否成功，<c>true</c> 表示成功，<c>false</c> 表示指定的数据行不存在或删除。</returns>
        /// <exception cref="ArgumentException">
        ///     强制生效的版本起始时间大于等于强制生效版本截止时间
        ///     <para>Or</para>
        ///     查询的数据表有误
        /// </exception>
        /// <exception cref="System.ArgumentException">
        ///     <para>强制生效的版本开始时间无效</para>
        ///     <para>or</para>
        ///     强制生效的版本结束时间无效
        ///     <para>Or</para>
        ///     强制生效的版本起始时间大于等于强制生效版本截止时间
        /// </exception>
        /// <exception cref="System.ArgumentException">强制生效的版本起始时间大于等于强制生效版本截止时间</exception>
        /// <exception cref="System.ArgumentException">
        ///     查询的版本数据集合有误，最后一行数据的版本起始时间不正确
        ///     <para>Or</para>
        ///     查询的版本数据表有误，数据表中第一行数据结束时间不正确
        /// </exception>
        public override bool X_AddNewVersionRowAndModifyDeleteOldVersions(DataRow dataRow, INameValueProvider rowKey, DateTime forcingVersionStartTime, DateTime forcingVersionEndTime) {
            // All argument checks run before any query, so a rejected call changes nothing in
            // storage.
            if (dataRow == null) {
                throw new ArgumentNullException("dataRow");
            }
            if (forcingVersionStartTime == TableDefine.DateVersionInvalidValue) {
                throw new ArgumentException("无效的版本开始时间");
            }
            if (forcingVersionEndTime == TableDefine.DateVersionInvalidValue) {
                throw new ArgumentException("无效的版本结束时间");
            }
            // The forced range is treated as half-open: a version that only touches its start or
            // end at a boundary is not counted as overlapping by the query below.
            if (forcingVersionStartTime >= forcingVersionEndTime) {
                throw new ArgumentException(
                    string.Format("版本起始时间{0}大于等于版本结束时间{1}",
                    forcingVersionStartTime, forcingVersionEndTime));
            }
            // Returns, ordered by begin, the version covering the forced start (if any) plus every
            // version beginning inside [start, end), which are exactly the versions the new range
            // overlaps.
            var historyVersionsTable = QueryVersionsByForcingVersion(dataRow, forcingVersionStartTime, forcingVersionEndTime);
            var count = historyVersionsTable.Rows.Count;
            // With no overlap the new row is simply inserted with the forced dates.
            if (count !=0) {
                // DealWithFirstRow trims or splits a first version that starts before the range
                // and returns the first index to delete, or -1 when one version wholly contained
                // the range and has already been split.
                var index = DealWithFirstRow(historyVersionsTable, forcingVersionStartTime,                forcingVersionEndTime);
                // -1 skips deletion entirely; the split already left room for the new range.
                if (index != -1) {
                    var lastIndex = index;
                    // count is non-zero here, so the last row is always examined; it may be the
                    // same row as the first.
                    if (count > 0) {
                        lastIndex = DealWithLastRow(historyVersionsTable, forcingVersionEndTime);
                    }
                    // Deletes the fully covered versions one at a time, each matched on all its
                    // queried columns. Example: [d1,d5), [d5,d9), [d9,max) forced to [d3,d7)
                    // fetches the first two; row 0 is cut to end on d3 (index 1), row 1 is moved
                    // to begin on d7 (lastIndex 0), the loop deletes nothing, and the insert
                    // leaves [d1,d3), [d3,d7), [d7,d9), [d9,max).
                    while (index <= lastIndex) {
                        DeleteVersion(historyVersionsTable, index);
                        index++;
                    }
                }
            }
            // The private overload writes the forced dates into dataRow's key fields before the
            // base insert, so the caller's row carries the new range afterwards.
            return InsertRow(dataRow, forcingVersionStartTime, forcingVersionEndTime);
        }

        /// <summary>
        /// Decides how far deletion reaches at the end of the overlap and returns the last index to
        /// delete; that index may fall below the caller's start index, which makes the caller's
        /// loop delete nothing.
        /// </summary>
        private int DealWithLastRow(DataTable dataTable, DateTime forcingVersionEndTime) {
            var lastIndex = dataTable.Rows.Count -  1;
            var lastRow = dataTable.Rows[lastIndex];
            var last_SYS_VER_END =(DateTime)lastRow["SYS_VER_END"];
            var last_SYS_VER_BEGIN = (DateTime)lastRow["SYS_VER_BEGIN"];
            // A last version starting after the forced end could not have been returned by the
            // overlap query, so it indicates inconsistent data.
            if (last_SYS_VER_BEGIN > forcingVersionEndTime) {
                throw new ArgumentException("查询的版本数据集合有误，最后一行数据的版本起始时间不正确");
            }
            int deleteLastIndex;
            // Ending within the range means the whole last version is covered and is deleted with
            // the rest.
            if (last_SYS_VER_END <= forcingVersionEndTime) {
                deleteLastIndex = lastIndex;
            } else {
                // Otherwise only its head is covered; moving its begin to the forced end keeps its
                // tail and leaves it out of the deletion.
                UpdateVersionStartDate(dataTable, lastIndex, forcingVersionEndTime);
                deleteLastIndex = lastIndex - 1;
            }
            return deleteLastIndex;
        }

        /// <summary>
        /// Returns 0 when the first version starts on or after the forced start, so it lies inside
        /// the range and is deleted; 1 when it starts earlier and ends within the range, after
        /// cutting its end to the forced start; -1 when it starts earlier and ends after the forced
        /// end, after inserting a copy that begins at the forced end and cutting the original to
        /// end at the forced start.
        /// </summary>
        private int DealWithFirstRow(DataTable dataTable, DateTime forcingVersionStartTime, DateTime forcingVersionEndTime) {
            var firstRow = dataTable.Rows[0];
            var first_SYS_VER_BEGIN = (DateTime)firstRow["SYS_VER_BEGIN"];
            var first_SYS_VER_END = (DateTime)firstRow["SYS_VER_END"];
            // A covering version must end after the forced start, as the query's first clause
            // requires.
            if (first_SYS_VER_END <= forcingVersionStartTime) {
                throw new ArgumentException("查询的版本数据表有误，数据表中第一行数据结束时间不正确");
            }
            var index = 1;
            if (first_SYS_VER_BEGIN < forcingVersionStartTime) {
                if (first_SYS_VER_END > forcingVersionEndTime) {
                    // The copy is inserted before the end is cut, because
                    // InsertNewVersionDateByOldVersion re-reads the stored row by all its queried
                    // values, which would no longer match after the update. Example: [d1,max)
                    // forced to [d3,d7) becomes [d1,d3) plus a copy [d7,max), and the caller then
                    // inserts [d3,d7).
                    InsertNewVersionDateByOldVersion(dataTable, 0, forcingVersionEndTime);
                    index = -1;
                }else {
                    index = 1;
                }
                // Cut the first version so it ends where the forced range begins; the update
                // matches on the values the query returned, so row 0 must not have been changed in
                // storage before this.
                UpdateVersionEndDate(dataTable, 0, forcingVersionStartTime);
            } else {
                index = 0;
            }
            return index;
        }

        /// <summary>
        /// Copies an existing version into a new row whose SYS_VER_BEGIN is versionStartDate while
        /// every other column, SYS_VER_END included, keeps the stored value; used to keep the tail
        /// of a version that a forced range splits.
        /// </summary>
        private void InsertNewVersionDateByOldVersion(DataTable oldVersion, int position ,DateTime versionStartDate) {
            // The queried version table holds only key and date columns, so the full row is
            // re-read from storage to obtain every value to copy.
            var oldDataRow = QueryDataRowWithAllValues(oldVersion, position);
            var sqlBuilder = new StringBuilder(128);
            // Column list and value list are built from the same columns collection in the same
            // order, so the n-th name pairs with the n-th placeholder.
            sqlBuilder.Append("Insert into ").Append(this._realTableName).Append("(");
            var columns = oldDataRow.Table.Columns;
            int count = columns.Count;
            string columnName;
            for (int index = 0, lastIndex = count - 1; index <= lastIndex; index++) {
                columnName = columns[index].ColumnName;
                sqlBuilder.Append(columnName);
                if (index != lastIndex) {
                    sqlBuilder.Append(" , ");
                }
            }
            sqlBuilder.Append(") values(");
            IDaParameter[] daParameters = new IDaParameter[count];
            object value = null; ;
            for (int index = 0, lastIndex = count - 1; index <= lastIndex; index++) {
                columnName = columns[index].ColumnName;
                value = oldDataRow[index];
                FieldDefine fieldDefine = this._tableInfo.FindByColumnName(columnName);
                // Only the begin date is replaced, so the copy runs from versionStartDate to where
                // the original version ended.
                if (columnName == "SYS_VER_BEGIN") {
                    value = versionStartDate;
                }
                // Every column of the re-read row must be known to the table description, since
                // its database type is taken from FindByColumnName.
                daParameters[index] = this._dao.CreateParameter(columnName, ROLConvert.ToDbType(fieldDefine.Type), value);
                sqlBuilder.Append(":").Append(columnName);
                if (index != lastIndex) {
                    sqlBuilder.Append(" , ");
                }
            }
            sqlBuilder.Append(")");
            // Placeholders are written Oracle-style with ':'; for other databases every ':' in the
            // statement text is replaced with the provider's token.
            if (this._dao.DatabaseType != DatabaseType.Oracle) {
                sqlBuilder = sqlBuilder.Replace(":", this._dao.DatabaseParameterToken);
            }
            using (var cmd = _dao.CreateCommand(sqlBuilder.ToString())) {
                var cmdParameterCollection = cmd.Parameters;
                foreach (var pInsert in daParameters) {
                    cmdParameterCollection.Add(pInsert);
                }
                // An insert affecting no rows is reported with the same data-conflict message used
                // by the update paths.
                int ret = _dao.ExecuteNonQuery(cmd);
                if (ret <= 0) {
                    throw new ROLDataException(DATA_CONFLICT_MSG);
                }
            }
        }

        /// <summary>
        /// Builds an UPDATE that sets SYS_VER_END to a date written into the SQL text by
        /// QuerySqlBuilder.GetSqlDate rather than bound as a parameter; the WHERE clause comes from
        /// the base class helper, and the caller creates and binds its key parameters.
        /// </summary>
        private string BuildUpdateVerEndSql(DatabaseType dbType, DateTime verEndDate) {
            var verEndDateExpr = QuerySqlBuilder.GetSqlDate(dbType, verEndDate);
            var sqlBuilder = new StringBuilder(128);
            sqlBuilder.Append("update ");
            sqlBuilder.Append(_realTableName);
            sqlBuilder.Append(" set ");
            sqlBuilder.Append("SYS_VER_END");
            sqlBuilder.Append("=");
            sqlBuilder.Append(verEndDateExpr);
            AppendWhereClause(sqlBuilder, true);
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// Sets dataRow's begin and end key fields to the given range and then runs the base
        /// single-argument InsertRow, so the stored row carries exactly this range.
        /// </summary>
        private bool InsertRow(DataRow dataRow,DateTime newVersionBeginDate, DateTime newVersionEndDate) {
            DataRowWrapper.WriteKeyFieldValue(dataRow, _tableUpdateInfo.BeginDateColIndex, newVersionBeginDate);
            DataRowWrapper.WriteKeyFieldValue(dataRow, _tableUpdateInfo.EndDateColIndex, newVersionEndDate);
            return InsertRow(dataRow);
        }

        /// <summary>
        /// Moves the end date of the version identified by dataRow's key through the base class key
        /// parameters; unlike DeleteVersion(DataRow), zero affected rows is treated as a concurrent
        /// change.
        /// </summary>
        private void UpdateVersionEndDate(DataRow dataRow, DateTime newEndDate) {
            IDaParameter[] kp = this.CreateKeyParameters(dataRow, false, false);
            using (var cmd = _dao.CreateCommand(this.BuildUpdateVerEndSql(this._dao.DatabaseType, newEndDate), kp)) {
                this.BindKeyParameters(cmd, dataRow, 0, false, false);
                // 如果发现数据已经被更改了，则抛出异常
                if (_dao.ExecuteNonQuery(cmd) <= 0) {
                    // Zero rows means the version was changed or removed since it was loaded.
                    throw new ROLDataException(DATA_CONFLICT_MSG);
                }
            }
        }

        /// <summary>
        /// Table-based variant: the version is matched by every queried column of
        /// versions.Rows[updateVersionIndex], so it only succeeds if that version is unchanged in
        /// storage since it was read.
        /// </summary>
        private void UpdateVersionEndDate(DataTable versions, int updateVersionIndex, DateTime newEndDate) {
            UpdateVersionDate(versions, updateVersionIndex, newEndDate, false);
        }

        /// <summary>
        /// Shared by the begin- and end-date updates. The WHERE clause compares every column of the
        /// queried row, the dimension or row-ID columns plus both dates, as an optimistic
        /// concurrency check.
        /// </summary>
        private void UpdateVersionDate(DataTable versions, int updateVersionIndex,DateTime versionTime, bool isUpdateBeginTime) {
            string updateDateColName = isUpdateBeginTime ? "SYS_VER_BEGIN" : "SYS_VER_END";
            var updateRow = versions.Rows[updateVersionIndex];
            var sqlBuilder = new StringBuilder(64);

            #region SQL

            // 生成更新表的语句
            sqlBuilder.Append("update ");
            sqlBuilder.Append(this._realTableName);
            sqlBuilder.Append(" set ");

            sqlBuilder.Append(updateDateColName);
            // The new value gets its own parameter name, 'new' plus the column name, so it does
            // not collide with the WHERE parameter carrying the same column's old value.
            sqlBuilder.Append("=:new");
            sqlBuilder.Append(updateDateColName);

            sqlBuilder.Append(" where ");
            var columns = versions.Columns;
            var colCount = columns.Count;
            // Each key parameter is typed from the table description and given the value read by
            // the earlier query.
            IDaParameter[] kp = new IDaParameter[colCount];
            {
                string keyColName;
                for (int i = 0, last = colCount - 1; i <= last; i++) {
                    keyColName = columns[i].ColumnName;
                    kp[i] = this._dao.CreateParameter(
                        keyColName, ROLConvert.ToDbType(this._tableInfo.FindByColumnName(keyColName).Type),
                        updateRow[i]);

                    sqlBuilder.Append(keyColName);
                    sqlBuilder.Append("=:");
                    sqlBuilder.Append(keyColName);
                    if (i != last) {
                        sqlBuilder.Append(" and ");
                    }
                }
            }
            #endregion
            if (_dao.DatabaseType != DatabaseType.Oracle) {
                sqlBuilder = sqlBuilder.Replace(":", _dao.DatabaseParameterToken);
            }
            // 绑定参数，并调用 SQL 语句去更新对应表
            using (var uartCmd = _dao.CreateCommand(sqlBuilder.ToString())) {
                var parameters = uartCmd.Parameters;
                // The new-value parameter is added ahead of the key parameters, matching its
                // position in the SQL text before the WHERE clause.
                parameters.Add(_dao.CreateParameter("new" + updateDateColName, DbType.Date, versionTime));

                foreach (var kpar in kp) {
                    parameters.Add(kpar);
                }

                // 如果发现数据已经被更改了，则抛出异常
                if (_dao.ExecuteNonQuery(uartCmd) <= 0) {
                    throw new ROLDataException(DATA_CONFLICT_MSG);
                }
            }
        }

        /// <summary>
        /// Moves a version's begin date later; used when a forced range covers only the head of the
        /// last overlapping version.
        /// </summary>
        private void UpdateVersionStartDate(DataTable versions, int updateVersionIndex, DateTime newStartDate) {
            UpdateVersionDate(versions, updateVersionIndex, newStartDate, true);
        }

        /// <summary>
        ///  更新或者插入数据
        /// </summary>
        /// <param name="dataRow">
        ///   指定的数据表行。
        /// </param>
        /// <param name="rowKey">
        ///   指定要更新或者插入的行。
        /// </param>
        /// <param name="newVersion">
        ///   指定的新实体版本时间。
        /// </param>
        /// <returns>
        ///   操作是否成功，<c>true</c> 表示成功，<c>false</c> 表示受影响的数据行记录为 0 条。
        /// </returns>
        /// <exception cref="System.ArgumentException">
        ///   指定的日期有误。
        /// </exception>
        /// <exception cref="ROLDataException">
        ///   相应的记录已不存在；或者新建记录时，具有相同标识和日期版本的实体已经存在。
        /// </exception>
        private bool UpdateOrInsertVersion(DataRow dataRow, INameValueProvider rowKey, DateTime newVersion) {
            // Apart from the invalid marker, the new date must lie within [minimum, maximum); the
            // maximum itself, which serves as the open end of the last version, is refused as a
            // begin date.
            if (newVersion.CompareTo(TableDefine.DateVersionInvalidValue) != 0) {
                if (newVersion.CompareTo(TableDefine.DateVersionMinValue) < 0 ||
                    newVersion.CompareTo(TableDefine.DateVersionMaxValue) >= 0) {
                    throw new ArgumentException("指定的日期有误。");
                }
            }

            // A DataRow with no Original version, such as a newly added row, is read through
            // Default; a null begin means the entity has no stored version yet and is treated as
            // the maximum date.
            var originalVersionValue = DataRowWrapper.ReadKeyFieldValue(
                dataRow, this._tableUpdateInfo.BeginDateColIndex,
                dataRow.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : DataRowVersion.Default);
            var oldVersion = (null == originalVersionValue ? TableDefine.DateVersionMaxValue : (DateTime)originalVersionValue);
            // The invalid marker, reachable only through UpdateRow, means keep the current begin
            // date, so the call becomes the in-place update below.
            if (newVersion.CompareTo(TableDefine.DateVersionInvalidValue) == 0) {
                newVersion = oldVersion;
            }

            // comparer < 0 moves the version earlier, > 0 moves it later, and 0 is a plain base
            // update of the existing version.
            int comparer = newVersion.CompareTo(oldVersion);
            if (comparer == 0) {
                return base.UpdateRow(dataRow, rowKey);
            }

            // Moving earlier loads versions beginning on or before the old date, moving later
            // those beginning on or after it; both sets are ascending, so the old version sits at
            // the end or the start respectively.
            var versions = QueryVersions(dataRow, oldVersion, comparer < 0);
            var rows = versions.Rows;
            var count = rows.Count;

            //检查当前要更新的版本是否存在，如果不存在，则抛出异常。
            if (count > 0) {
                // 只检查开始时间，不是最后一个版本时，再用开始时间检查
                if (comparer > 0 || oldVersion < TableDefine.DateVersionMaxValue) {
                    // The row that should be the old version is checked by its begin; a mismatch
                    // means it was changed or removed by someone else. A new entity (old date
                    // equal to the maximum) moving earlier has no such row and skips the check.
                    DateTime checkVersion = (DateTime)rows[comparer < 0 ? count - 1 : 0]["SYS_VER_BEGIN"];
                    if (checkVersion != oldVersion) {
                        throw new ROLDataException("相应的记录已不存在，请刷新后重试。");
                    }
                }
            } else {
                // No versions at all is acceptable only for a new entity; otherwise the expected
                // version has disappeared.
                if (oldVersion < TableDefine.DateVersionMaxValue) {
                    throw new ROLDataException("相应的记录已不存在，请刷新后重试。");
                }
            }
            int locatePosition;
            // Locate binary-searches the loaded versions by begin date; true means a version
            // already begins exactly on the new date.
            if (TableChangesCommitter_Ver.Locate(versions, newVersion, out locatePosition)) {
                // Reference comparison with the shared empty key marks insert mode, where landing
                // on an existing version is a duplicate.
                if (rowKey == EmptyNameValueProvider.Instance) {
                    throw new ROLDataException("具有相同标识和日期版本的实体已经存在，不能新建记录。");
                }
                // In update mode the row takes over that existing version: its begin becomes the
                // new date and its end is copied from the found version before the base update.
                DataRowWrapper.WriteKeyFieldValue(dataRow, _tableUpdateInfo.BeginDateColIndex, newVersion.Date);
                DateTime endVersion = (DateTime)versions.Rows[locatePosition]["SYS_VER_END"];
                DataRowWrapper.WriteKeyFieldValue(dataRow, _tableUpdateInfo.EndDateColIndex, endVersion);
                return base.UpdateRow(dataRow, rowKey);
            }

            // locatePosition = 0，表示不存在已有版本，或者新版本早于所有已有版本
            if (locatePosition == 0) {
                DateTime lastVersion_SYS_VER_END;
                // Position 0 means no loaded version begins at or before the new date, so the new
                // version runs up to the first loaded begin, or to the maximum when nothing was
                // loaded, as for a brand-new entity.
                if (count == 0) {
                    lastVersion_SYS_VER_END = TableDefine.DateVersionMaxValue;
                } else {
                    lastVersion_SYS_VER_END = (DateTime)rows[0]["SYS_VER_BEGIN"];
                }
                return InsertRow(dataRow, newVersion, lastVersion_SYS_VER_END);
            }

            // rows[position - 1] is the nearest version beginning before the new date; its end
            // decides whether the new date falls inside it or in a gap after it.
            var lastVersion = (DateTime)rows[locatePosition - 1]["SYS_VER_END"];
            DateTime vBeginTimeForInsert, vEndTimeForUpdateOrInsert;
            // Inside it: that version is cut to end on the new date and the new row takes over the
            // rest. Example: loaded [d1,d10), [d10,max) with new date d4; Locate returns 1, d4 <
            // d10, so the first becomes [d1,d4) and [d4,d10) is inserted.
            if (newVersion < lastVersion) {
                UpdateVersionEndDate(versions, locatePosition - 1, newVersion);
                vEndTimeForUpdateOrInsert = lastVersion;
                vBeginTimeForInsert = newVersion;
            }
            else {
                // In a gap the inserted row begins at the previous version's end, not at the new
                // date, so no gap remains, and it ends at the next loaded begin or at the maximum
                // when none follows. Example: loaded [d1,d5), [d8,max) with new date d6 inserts
                // [d5,d8).
                vBeginTimeForInsert = lastVersion;
                if (locatePosition == count) {
                    vEndTimeForUpdateOrInsert = TableDefine.DateVersionMaxValue;
                }
                else {
                    vEndTimeForUpdateOrInsert = (DateTime)rows[locatePosition]["SYS_VER_BEGIN"];
                }
            }

            return InsertRow(dataRow, vBeginTimeForInsert, vEndTimeForUpdateOrInsert);
        }

        /// <summary>
        ///   撤销当前版本的更改。
        /// </summary>
        /// <param name="dataRow">
        ///   指定的数据表。
        /// </param>
        /// <param name="isClear">
        ///   出参，如果撤销操作已经对非当前版本数据进行了修改，并且已经撤销了当前所有的版本数据，则返回 <c>true</c>，
        ///   否则返回 <c>false</c>。
        /// </param>
        /// <returns>
        ///   撤销操作是否成功，<c>true</c> 表示成功，<c>false</c> 表示受影响的数据行记录为 0 条。
        /// </returns>
        private bool BackoutVersion(DataRow dataRow, out bool isClear) {
            // The original begin identifies the version being backed out; the cast requires it to
            // be non-null.
            var oldVersionBeginTime = (DateTime) DataRowWrapper.ReadKeyFieldValue(dataRow, this._tableUpdateInfo.BeginDateColIndex, 
                DataRowVersion.Original);
            // Loads this entity's versions beginning on or before it, ascending, so the version
            // itself should be the last row.
            var versions = QueryVersions(dataRow, oldVersionBeginTime, true);
            var versionDatas = versions.Rows;
            var count = versionDatas.Count;

            isClear = false;
            // A single row means no earlier version exists; if it is this version it is simply
            // deleted.
            if (count == 1) {
                if (oldVersionBeginTime.Equals(versionDatas[0]["SYS_VER_BEGIN"])) {
                    bool ret = DeleteVersion(dataRow);
                    if (ret) {
                        // 数据已经被修改
                        var remainVersions = QueryVersions(dataRow, oldVersionBeginTime, false);
                        // No earlier version existed, so an empty result after the delete means
                        // the entity has no stored version left.
                        isClear = remainVersions.Rows.Count == 0;
                    }
                    return ret;
                }
            }
            else if (count > 1) {
                // With earlier versions present, only the latest one may be backed out, and only
                // if it is this version.
                if (oldVersionBeginTime.Equals(versionDatas[count - 1]["SYS_VER_BEGIN"])) {
                    // If the preceding version ends exactly where this one begins, it is extended
                    // to this one's end before the delete so the entity's range stays unbroken.
                    // Example: [d1,d5), [d5,max) backing out the second leaves [d1,max).
                    if (oldVersionBeginTime.Equals(versionDatas[count - 2]["SYS_VER_END"])) {
                        UpdateVersionEndDate(versions, count - 2, (DateTime)versionDatas[count - 1]["SYS_VER_END"]);
                    }
                    return DeleteVersion(dataRow);
                }
            }

            // Any other layout, including the version not being found where expected, backs
            // nothing out; isClear stays false.
            return false;
        }

        /// <summary>
        /// Loads the entity's versions ordered by SYS_VER_BEGIN, limited to begin &lt;= refVersion
        /// when findPrevious is true or begin &gt;= refVersion otherwise; rows hold the dimension
        /// or row-ID columns followed by both dates, the column set the table-based update and
        /// delete helpers match on.
        /// </summary>
        private DataTable QueryVersions(DataRow dataRow, DateTime refVersion, bool findPrevious) {
            // Dimension parameter names double as column names in the select list and the WHERE
            // clause.
            IDaParameter[] dimParameters = CreateDimParameters(dataRow);

            #region SQL
            var sqlBuilder = new StringBuilder(128);
            sqlBuilder.Append("select ");
            IDaParameter dimParameter;
            for (int i = 0, last = dimParameters.Length - 1; i <= last; i++) {
                dimParameter = dimParameters[i];
                sqlBuilder.Append(dimParameter.ParameterName);
                sqlBuilder.Append(',');
            }
            sqlBuilder.Append("SYS_VER_BEGIN");
            sqlBuilder.Append(',');
            sqlBuilder.Append("SYS_VER_END");
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(_realTableName);
            sqlBuilder.Append(" where ");
            for (int i = 0, last = dimParameters.Length - 1; i <= last; i++) {
                dimParameter = dimParameters[i];
                sqlBuilder.Append(dimParameter.ParameterName);
                sqlBuilder.Append("=:");
                sqlBuilder.Append(dimParameter.ParameterName);
                sqlBuilder.Append(" and ");
            }

            sqlBuilder.Append("SYS_VER_BEGIN");
            sqlBuilder.Append(findPrevious ? "<=" : ">=");
            sqlBuilder.Append(':');
            sqlBuilder.Append("SYS_VER_BEGIN");

            sqlBuilder.Append(" order by ");
            sqlBuilder.Append("SYS_VER_BEGIN");
            #endregion
            if (this._dao.DatabaseType != DatabaseType.Oracle) {
                sqlBuilder = sqlBuilder.Replace(":", _dao.DatabaseParameterToken);
            }
            using (var cmd = _dao.CreateCommand(sqlBuilder.ToString())) {
                var cmdParameters = cmd.Parameters;
                foreach (var dimPar in dimParameters) {
                    cmdParameters.Add(dimPar);
                }
                // refVersion is bound under the name SYS_VER_BEGIN, the placeholder used in the
                // date comparison.
                cmdParameters.Add(_dao.CreateParameter("SYS_VER_BEGIN", DbType.Date, refVersion));

                var ds = _dao.ExecuteDataSet(cmd);
                // Only the first result table is returned.
                var result = ds.Tables[0];
                return result;
            }
        }

        /// <summary>
        /// Re-reads the stored row whose columns equal every value of the given queried version row
        /// and returns it with all table columns.
        /// </summary>
        private DataRow QueryDataRowWithAllValues(DataTable dataTable, int position) {
            var columns = dataTable.Columns;
            var dataRow = dataTable.Rows[position];
            IDaParameter[] keyParameters = new IDaParameter[columns.Count];
            StringBuilder sqlBuilder = new StringBuilder(128);
            sqlBuilder.Append("select *");
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(_realTableName);
            sqlBuilder.Append(" where ");
            DataColumn dColumn;
            string colName;
            FieldDefine field;
            for (int i = 0, last = columns.Count - 1; i <= last; i++) {
                dColumn = columns[i];
                colName = dColumn.ColumnName;
                field = _tableInfo.FindByColumnName(colName);
                keyParameters[i] = _dao.CreateParameter(colName, ROLConvert.ToDbType(field.Type), dataRow[i]);
                sqlBuilder.Append(colName);
                sqlBuilder.Append("=:");
                sqlBuilder.Append(colName);
                if (i != last) {
                    sqlBuilder.Append(" and ");
                }
            }
            sqlBuilder.Append(" order by ");
            sqlBuilder.Append("SYS_VER_BEGIN");
            if (this._dao.DatabaseType != DatabaseType.Oracle) {
                sqlBuilder = sqlBuilder.Replace(":", _dao.DatabaseParameterToken);
            }
            using (var cmd = _dao.CreateCommand(sqlBuilder.ToString())) {
                var cmdParameters = cmd.Parameters;
                foreach (var dimPar in keyParameters) {
                    cmdParameters.Add(dimPar);
                }
                var ds = _dao.ExecuteDataSet(cmd);
                var dt = ds.Tables[0];
                // Zero matches mean the version changed since it was queried; more than one would
                // make the copy ambiguous, so both are errors.
                if (dt.Rows.Count != 1) {
                    throw new ApplicationException("查询结果有误");
                }
                var result = dt.Rows[0];
                return result;
            }
        }

        //用插入数据的日期进行查询
        private DataTable QueryVersionsByForcingVersion(DataRow dataRow, DateTime forcingVersionStartTime, DateTime forcingVersionEndTime) {
            IDaParameter[] dimParameters = CreateDimParameters(dataRow);

            #region SQL
            var sqlBuilder = new StringBuilder(128);
            sqlBuilder.Append("select ");
            IDaParameter dimParameter;
            for (int i = 0, last = dimParameters.Length - 1; i <= last; i++) {
                dimParameter = dimParameters[i];
                sqlBuilder.Append(dimParameter.ParameterName);
                sqlBuilder.Append(',');
            }
            sqlBuilder.Append("SYS_VER_BEGIN");
            sqlBuilder.Append(',');
            sqlBuilder.Append("SYS_VER_END");
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(_realTableName);
            sqlBuilder.Append(" where ");
            for (int i = 0, last = dimParameters.Length - 1; i <= last; i++) {
                dimParameter = dimParameters[i];
                sqlBuilder.Append(dimParameter.ParameterName);
                sqlBuilder.Append("=:");
                sqlBuilder.Append(dimParameter.ParameterName);
                sqlBuilder.Append(" and ");
            }
            // First clause: a version covering the forced start, beginning on or before it and
            // ending after it. Second clause: any version beginning inside [start, end). Versions
            // only touching either boundary are excluded.
            sqlBuilder.Append(" ((")
                .Append("SYS_VER_BEGIN").Append(" <= :").AppendLine("SYS_VER_BEGIN").Append(" AND ")
                .Append("SYS_VER_END").Append(" > :").AppendLine("SYS_VER_BEGIN").Append(" ) OR ");
            sqlBuilder.Append(" (")
                .Append("SYS_VER_BEGIN").Append(" >= :").AppendLine("SYS_VER_BEGIN").Append(" AND ")
                .Append("SYS_VER_BEGIN").Append(" < :").AppendLine("SYS_VER_END").Append(" )) ");
            sqlBuilder.Append(" order by ");
            sqlBuilder.Append("SYS_VER_BEGIN");
            #endregion
            if (this._dao.DatabaseType != DatabaseType.Oracle) {
                sqlBuilder = sqlBuilder.Replace(":", _dao.DatabaseParameterToken);
            }
            using (var cmd = _dao.CreateCommand(sqlBuilder.ToString())) {
                var cmdParameters = cmd.Parameters;
                foreach (var dimPar in dimParameters) {
                    cmdParameters.Add(dimPar);
                }
                cmdParameters.Add(_dao.CreateParameter("SYS_VER_BEGIN", DbType.Date, forcingVersionStartTime));
                cmdParameters.Add(_dao.CreateParameter("SYS_VER_END", DbType.Date, forcingVersionEndTime));

                var ds = _dao.ExecuteDataSet(cmd);
                var result = ds.Tables[0];
                return result;
            }
        }

        /// <summary>
        /// 从指定的版本表中移除当前版本的数据。
        /// </summary>
        ///
        /// <param name="dataRow">
        ///   指定的数据表。
        /// </param>
        ///
        /// <returns>
        ///   删除操作是否成功，<c>true</c> 表示成功，<c>false</c> 表示受影响的数据行记录为 0 条。
        /// </returns>
        private bool DeleteVersion(DataRow dataRow) {
            // Deletes the version matching the entity key and dataRow's original begin date
            // without comparing the end date or other columns, and returns false instead of
            // throwing when nothing matched.
            IDaParameter[] dimParameters = CreateDimParameters(dataRow);

            #region SQL
            var sqlBuilder = new StringBuilder(64);
            sqlBuilder.Append("delete from ");
            sqlBuilder.Append(_realTableName);
            sqlBuilder.Append(" where ");
            IDaParameter dimPar;
            for (int i = 0, last = dimParameters.Length - 1; i <= last; i++) {
                dimPar = dimParameters[i];
                sqlBuilder.Append(dimPar.ParameterName);
                sqlBuilder.Append("=:");
                sqlBuilder.Append(dimPar.ParameterName);
                sqlBuilder.Append(" and ");
            }
            sqlBuilder.Append("SYS_VER_BEGIN");
            sqlBuilder.Append("=:");
            sqlBuilder.Append("SYS_VER_BEGIN");
            #endregion
            if (this._dao.DatabaseType != DatabaseType.Oracle) {
                sqlBuilder = sqlBuilder.Replace(":", _dao.DatabaseParameterToken);
            }
            using (var cmd = _dao.CreateCommand(sqlBuilder.ToString())) {
                var cmdParameters = cmd.Parameters;
                foreach (var par in dimParameters) {
                    cmdParameters.Add(par);
                }
                cmdParameters.Add(_dao.CreateParameter(
                    "SYS_VER_BEGIN", DbType.Date, 
                    (DateTime)DataRowWrapper.ReadKeyFieldValue(
                        dataRow, _tableUpdateInfo.BeginDateColIndex, DataRowVersion.Original)));

                return _dao.ExecuteNonQuery(cmd) > 0;
            }
        }

        /// <summary>
        /// Deletes one loaded version matched on every queried column, throwing a data-conflict
        /// error if it was changed or already removed.
        /// </summary>
        private void DeleteVersion(DataTable versions, int deleteVersionIndex) {
            var tableInfo = this._tableInfo;
            var dao = _dao;
            var columns = versions.Columns;
            int colCount = columns.Count;
            // Parameter i belongs to column i, so values are later copied from the target row by
            // column index.
            IDaParameter[] kp = new IDaParameter[colCount];
            var sqlBuilder = new StringBuilder(64);
            sqlBuilder.Append("delete from ");
            sqlBuilder.Append(this._realTableName);
            sqlBuilder.Append(" where ");
            {
                string keyColName;
                // Each comparison is followed by ' and '; the five characters left after the last
                // one are cut off after the loop.
                for (int i = 0; i < colCount; i++) {
                    keyColName = columns[i].ColumnName;
                    sqlBuilder.Append(keyColName);
                    sqlBuilder.Append("=:");
                    sqlBuilder.Append(keyColName);
                    sqlBuilder.Append(" and ");
                    kp[i] = dao.CreateParameter(
                        keyColName, ROLConvert.ToDbType(tableInfo.FindByColumnName(keyColName).Type), null);
                }
            }
            // clear the right 5(' and ')
            sqlBuilder.Length = sqlBuilder.Length - 5;

            if (_dao.DatabaseType != DatabaseType.Oracle) {
                sqlBuilder = sqlBuilder.Replace(":", _dao.DatabaseParameterToken);
            }
            using (var cmd = _dao.CreateCommand(sqlBuilder.ToString())) {
                var cmdParameters = cmd.Parameters;
                foreach (var kpar in kp) {
                    cmdParameters.Add(kpar);
                }
                // 绑定日期参数的值
                var dr = versions.Rows[deleteVersionIndex];
                // Values are assigned after the parameters are attached; the same objects are
                // referenced by the command.
                for (int i = 0; i < colCount; i++) {
                    kp[i].Value = dr[i];
                }
                if (dao.ExecuteNonQuery(cmd) <= 0) {
                    throw new ROLDataException(DATA_CONFLICT_MSG);
                }
            }
        }

        /// <summary>
        /// Deletes every loaded version from startIndex to the end with one command, refilling the
        /// parameter values for each row; the first row that matches nothing stops the loop with a
        /// data-conflict error.
        /// </summary>
        private void DeleteVersions(DataTable versions, int startIndex) {
            var tableInfo = this._tableInfo;
            var dao = this._dao;
            var columns = versions.Columns;
            int colCount = columns.Count;
            IDaParameter[] kp = new IDaParameter[colCount];
            var sqlBuilder = new StringBuilder(64);
            sqlBuilder.Append("delete from ");
            sqlBuilder.Append(this._realTableName);
            sqlBuilder.Append(" where ");
            {
                string keyColName;
                for (int i = 0; i < colCount; i++) {
                    keyColName = columns[i].ColumnName;
                    sqlBuilder.Append(keyColName);
                    sqlBuilder.Append("=:");
                    sqlBuilder.Append(keyColName);
                    sqlBuilder.Append(" and ");
                    kp[i] = dao.CreateParameter(
                        keyColName, ROLConvert.ToDbType(tableInfo.FindByColumnName(keyColName).Type), null);
                }
            }
            // clear the right 5(' and ')
            sqlBuilder.Length = sqlBuilder.Length - 5;

            if (_dao.DatabaseType != DatabaseType.Oracle) {
                sqlBuilder = sqlBuilder.Replace(":", _dao.DatabaseParameterToken);
            }
            using (var cmd = _dao.CreateCommand(sqlBuilder.ToString())) {
                var cmdParameters = cmd.Parameters;
                foreach (var kpar in kp) {
                    cmdParameters.Add(kpar);
                }
                var versionRows = versions.Rows;
                int rowCount = versionRows.Count;
                DataRow dr;
                for (int rowIndex = startIndex; rowIndex < rowCount; rowIndex++) {
                    dr = versionRows[rowIndex];
                    for (int i = 0; i < colCount; i++) {
                        kp[i].Value = dr[i];
                    }
                    if (dao.ExecuteNonQuery(cmd) <= 0) {
                        throw new ROLDataException(DATA_CONFLICT_MSG);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the parameters that identify the entity across all its versions: the single
        /// row-ID field when the table has one, otherwise one parameter per dimension field in
        /// DimFields order, whose column position comes from DimFieldsColIndexes at the same index.
        /// </summary>
        private IDaParameter[] CreateDimParameters(DataRow dataRow) {
            IDaParameter[] dimPars;
            if (_tableInfo.RowIDField != null) {
                dimPars = new IDaParameter[1];
                var rowIDField = _tableInfo.RowIDField;
                // Values come from the Original version when the DataRow has one, so an edited row
                // is still located by the key it was loaded with.
                dimPars[0] = _dao.CreateParameter(
                    rowIDField.FieldName, ROLConvert.ToDbType(rowIDField.Type), 
                    DataRowWrapper.ReadKeyFieldValue(
                        dataRow, _tableUpdateInfo.RowIDColIndex,
                        dataRow.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : DataRowVersion.Default));
            }
            else {
                var dimFields = _tableInfo.DimFields;
                dimPars = new IDaParameter[dimFields.Count];
                int i = -1;
                foreach (var dimField in dimFields) {
                    i++;
                    dimPars[i] = _dao.CreateParameter(
                        dimField.FieldName, ROLConvert.ToDbType(dimField.Type), 
                        DataRowWrapper.ReadKeyFieldValue(
                            dataRow, _tableUpdateInfo.DimFieldsColIndexes[i],
                            dataRow.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : DataRowVersion.Default));
                }
            }
            return dimPars;
        }

        /// <summary>
        /// Binary search over versions ordered ascending by SYS_VER_BEGIN. Returns true with the
        /// index of a version beginning exactly on newVersion; otherwise false with the insertion
        /// position, the index of the first version beginning later, or Count when all begin
        /// earlier; null or empty gives 0.
        /// </summary>
        private static bool Locate(DataTable versions, DateTime newVersion, out int position) {
            if (versions == null || versions.Rows.Count == 0) {
                position = 0;
                return false;
            }
            var versionsData = versions.Rows;
            int left = 0;
            int right = versionsData.Count - 1;
            // Shortcut for a date after the latest begin, which skips the search.
            if (newVersion.CompareTo(versionsData[right]["SYS_VER_BEGIN"]) > 0) {
                position = right + 1;
                return false;
            }

            // Example: begins d1, d5, d9 and new date d6: mid 1 (d5) moves left to 2, mid 2 (d9)
            // moves right to 1, the loop ends and position is 2.
            do {
                int mid = (right + left) / 2;
                int comparer = newVersion.CompareTo(versionsData[mid]["SYS_VER_BEGIN"]);
                if (comparer == 0) {
                    position = mid;
                    return true;
                }
                if (comparer < 0) {
                    right = mid - 1;
                    continue;
                }

                left = mid + 1;
            } while (left <= right);

            position = left;
            return false;
        }

        #endregion

        #region 内部类

        /// <summary>
        /// 空的行标识提供器。
        /// </summary>
        ///
        /// <seealso cref="INameValueProvider" />
        private class EmptyNameValueProvider : INameValueProvider {
            #region 构造器

            /// <exclude />
            private EmptyNameValueProvider() {
            }

            #endregion

            #region 属性和方法

            /// <exclude />
            public int Count {
                // Row key with no entries, shared through Instance; UpdateOrInsertVersion compares
                // a key to Instance by reference to recognise the insert path, and the private
                // constructor keeps Instance the only object of this type.
                get {
                    return 0;
                }
            }

            /// <exclude />
            public string GetName(int index) {
                // No positions exist, so every index is out of range.
                throw new IndexOutOfRangeException("index: " + index);
            }

            /// <exclude />
            object INameValueProvider.this[int index] {
                get {
                    // Positional access fails the same way as GetName.
                    throw new IndexOutOfRangeException("index: " + index);
                }
            }

            /// <exclude />
            object INameValueProvider.this[string name] {
                // Lookup by name never fails and yields null for every name.
                get { return null; }
            }

            /// <exclude />
            public DimensionSet Dimensions {
                get { return DimensionSet.Empty; }
            }

            #endregion

            #region 静态成员

            /// <summary>
            /// 获取此类的唯一实例。
            /// </summary>
            ///
            /// <value>
            ///   <see cref="EmptyNameValueProvider" /> 本身的唯一实例。
            /// </value>
            internal static readonly EmptyNameValueProvider Instance = new EmptyNameValueProvider();

            #endregion
        }

        #endregion
    }
}
