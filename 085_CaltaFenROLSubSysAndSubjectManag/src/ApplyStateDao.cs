/*
 * Reads and writes rows of the SYS_APPLYSTATE table, where each row pairs a code and an ApplyKind
 * with a task id, a period string and an applied flag. Every method gets the IDao to run on from
 * its caller, so the connection and any transaction stay with the caller. The SQL uses
 * Oracle-style :NAME binds and reads its key sequence from dual. Writes and existence checks turn
 * any exception thrown inside their try block into false, and queries turn it into null, so a
 * database error looks the same as a miss. The insert's positional VALUES list and the readers'
 * index-based column access both rely on the table's column order being ID, CODE, APPLYKIND,
 * TASKID, PERIOD, ISAPPLIED.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
  /// <summary>
  /// 应用状态的Dao
  /// </summary>
  internal class ApplyStateDao
  {
    /// <summary>
    /// 获取SYS_APPLYSTATE_SEQ序列的下一个值。
    /// </summary>
    /// <returns>返回SYS_APPLYSTATE_SEQ序列的下一个值。</returns>
    private static int GetSeqValueForNext(IDao dao)
    {
      // Reads the next value of the sequence SEQ_SYS_APPLYSTATE with a one-row select from dual
      // and converts it to int. A value above Int32.MaxValue makes Convert.ToInt32 throw
      // OverflowException, and no try surrounds this call, so the exception reaches the caller of
      // InsertApplyState.
      return Convert.ToInt32(dao.ExecuteScalar(string.Format("select {0}.{1} from {2}", "SEQ_SYS_APPLYSTATE", "nextval", "dual")));
    }

    /// <summary>
    /// 向数据库中插入一条应用状态信息。
    /// </summary>
    /// <param name="applyStateDefine">应用状态信息。</param>
    /// <returns>执行成功返回true，否则返回false。</returns>
    public bool InsertApplyState(IDao dao, ApplyStateDefine applyStateDefine)
    {
      // A null definition is rejected before any database work, so no sequence value is used up.
      if (applyStateDefine == null)
      {
        return false;
      }

      // An ID of zero or below is treated as unassigned and replaced by the next sequence value,
      // which is stored on the passed object. For example, ID 0 becomes the sequence's next
      // number, while ID 42 is inserted as 42 unchanged. The new ID stays on the object even if
      // the insert below then fails.
      if (applyStateDefine.ID < 1)
      {
        applyStateDefine.ID = GetSeqValueForNext(dao);
      }

      // Check runs after the ID is filled in and outside the try, so anything it throws reaches
      // the caller instead of becoming false.
      applyStateDefine.Check();

      StringBuilder sqlCmd = new StringBuilder();
      // The VALUES list names no columns, so the six binds must follow the table's column order;
      // adding or reordering a table column changes what this statement writes where.
      sqlCmd.Append("insert into SYS_APPLYSTATE values(:ID, :CODE, :APPLYKIND, :TASKID, :PERIOD, :ISAPPLIED)");

      IDaParameter idaParameterID = dao.CreateParameter("ID", DbType.Int32, applyStateDefine.ID);
      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyStateDefine.Code);
      // ApplyKind and IsApplied are passed to CreateParameter as an enum and a bool under
      // DbType.Int32, so turning them into numbers is left to the IDao implementation.
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyStateDefine.ApplyKind);
      IDaParameter idaParameterTaskID = dao.CreateParameter("TASKID", DbType.Int32, applyStateDefine.TaskId);
      IDaParameter idaParameterPeriod = dao.CreateParameter("PERIOD", DbType.String, applyStateDefine.Period);
      IDaParameter idaParameterState = dao.CreateParameter("ISAPPLIED", DbType.Int32, applyStateDefine.IsApplied);

      try
      {
        // True means only that the statement ran without throwing, because the affected-row count
        // is not read. A duplicate key or any other database error returns false.
        dao.ExecuteNonQuery(sqlCmd.ToString(), idaParameterID, idaParameterCode, idaParameterApplyKind, idaParameterTaskID, idaParameterPeriod, idaParameterState);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// 更新数据库中对应的应用状态信息。
    /// </summary>
    /// <param name="applyStateDefine">应用状态信息。</param>
    /// <returns>执行成功返回true，否则返回false。</returns>
    public bool UpdateApplyState(IDao dao, ApplyStateDefine applyStateDefine)
    {
      // Check is called outside the try, so its exceptions reach the caller rather than producing
      // false.
      applyStateDefine.Check();

      StringBuilder sqlCmd = new StringBuilder();
      // Rewrites every column except ID on the row whose ID matches. ID must already hold a stored
      // key, and since the affected-row count is not read, an ID that matches no row still returns
      // true.
      sqlCmd.Append("update SYS_APPLYSTATE set CODE=:CODE, APPLYKIND=:APPLYKIND, TASKID=:TASKID, PERIOD=:PERIOD, ISAPPLIED=:ISAPPLIED where ID=:ID");

      IDaParameter idaParameterID = dao.CreateParameter("ID", DbType.Int32, applyStateDefine.ID);
      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyStateDefine.Code);
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyStateDefine.ApplyKind);
      IDaParameter idaParameterTaskID = dao.CreateParameter("TASKID", DbType.Int32, applyStateDefine.TaskId);
      IDaParameter idaParameterPeriod = dao.CreateParameter("PERIOD", DbType.String, applyStateDefine.Period);
      IDaParameter idaParameterState = dao.CreateParameter("ISAPPLIED", DbType.Int32, applyStateDefine.IsApplied);

      try
      {
        dao.ExecuteNonQuery(sqlCmd.ToString(), idaParameterID, idaParameterCode, idaParameterApplyKind, idaParameterTaskID, idaParameterPeriod, idaParameterState);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// 更新数据库中对应的应用状态信息。
    /// </summary>
    /// <param name="applyCode">应用编码。</param>
    /// <param name="applyKind">应用类型。</param>
    /// <param name="isApplied">应用状态。</param>
    /// <returns>执行成功返回true，否则返回false。</returns>
    public bool UpdateApplyState(IDao dao, string applyCode, ApplyKind applyKind, bool isApplied)
    {
      StringBuilder sqlCmd = new StringBuilder();
      // Sets the flag on every row with this code and kind, across all periods, and leaves the
      // other columns as they are.
      sqlCmd.Append("update SYS_APPLYSTATE set ISAPPLIED=:ISAPPLIED where CODE=:CODE and APPLYKIND=:APPLYKIND");

      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyCode);
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyKind);
      IDaParameter idaParameterState = dao.CreateParameter("ISAPPLIED", DbType.Int32, isApplied);

      try
      {
        dao.ExecuteNonQuery(sqlCmd.ToString(), idaParameterCode, idaParameterApplyKind, idaParameterState);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// 更新数据库中对应的应用状态信息。
    /// </summary>
    /// <param name="applyCode">应用编码。</param>
    /// <param name="applyKind">应用类型。</param>
    /// <param name="period">期间。</param>
    /// <param name="isApplied">应用状态。</param>
    /// <returns>执行成功返回true，否则返回false。</returns>
    public bool UpdateApplyState(IDao dao, string applyCode, ApplyKind applyKind, string period, bool isApplied)
    {
      StringBuilder sqlCmd = new StringBuilder();
      // Adding PERIOD to the filter limits the change to that period's rows for the code and kind.
      sqlCmd.Append("update SYS_APPLYSTATE set ISAPPLIED=:ISAPPLIED where CODE=:CODE and APPLYKIND=:APPLYKIND and PERIOD=:PERIOD");

      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyCode);
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyKind);
      IDaParameter idaParameterPeriod = dao.CreateParameter("PERIOD", DbType.String, period);
      IDaParameter idaParameterState = dao.CreateParameter("ISAPPLIED", DbType.Int32, isApplied);

      try
      {
        dao.ExecuteNonQuery(sqlCmd.ToString(), idaParameterCode, idaParameterApplyKind, idaParameterPeriod, idaParameterState);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// 删除数据库中对应的应用状态信息。
    /// </summary>
    /// <param name="applyCode">应用编码。</param>
    /// <param name="applyKind">应用类型。</param>
    /// <returns>执行成功返回true，否则返回false。</returns>
    public bool DeleteApplyState(IDao dao, string applyCode, ApplyKind applyKind)
    {
      // A null or empty code returns false without running any SQL.
      if (string.IsNullOrEmpty(applyCode))
      {
        return false;
      }

      StringBuilder sqlCmd = new StringBuilder();
      // Removes the rows for this code and kind in every period.
      sqlCmd.Append("delete from SYS_APPLYSTATE where CODE=:CODE and APPLYKIND=:APPLYKIND");

      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyCode);
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyKind);

      try
      {
        dao.ExecuteNonQuery(sqlCmd.ToString(), idaParameterCode, idaParameterApplyKind);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// 删除数据库中对应的应用状态信息。
    /// </summary>
    /// <param name="applyCode">应用编码。</param>
    /// <param name="applyKind">应用类型。</param>
    /// <param name="period">期间。</param>
    /// <returns>执行成功返回true，否则返回false。</returns>
    public bool DeleteApplyState(IDao dao, string applyCode, ApplyKind applyKind, string period)
    {
      // Same guard as the two-argument delete; this overload removes only the rows of the given
      // period.
      if (string.IsNullOrEmpty(applyCode))
      {
        return false;
      }

      StringBuilder sqlCmd = new StringBuilder();
      sqlCmd.Append("delete from SYS_APPLYSTATE where CODE=:CODE and APPLYKIND=:APPLYKIND and PERIOD=:PERIOD");

      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyCode);
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyKind);
      IDaParameter idaParameterPeriod = dao.CreateParameter("PERIOD", DbType.String, period);

      try
      {
        dao.ExecuteNonQuery(sqlCmd.ToString(), idaParameterCode, idaParameterApplyKind, idaParameterPeriod);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// 查询数据库中对应的应用状态信息。
    /// </summary>
    /// <param name="applyKind">应用类型。</param>
    /// <returns>返回应用状态信息</returns>
    public IList<ApplyStateDefine> QueryApplyState(IDao dao, ApplyKind applyKind)
    {
      List<ApplyStateDefine> applyStateDefineList = new List<ApplyStateDefine>();

      StringBuilder sqlCmd = new StringBuilder();
      // Returns the rows of this kind for every code and period.
      sqlCmd.Append("select * from SYS_APPLYSTATE where APPLYKIND=:APPLYKIND");

      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyKind);

      try
      {
        // The using block disposes the reader on every exit path, including the exception path
        // that returns null.
        using (IDaReader idaReader = dao.ExecuteReader(sqlCmd.ToString(), idaParameterApplyKind))
        {
          while (idaReader.Read())
          {
            ApplyStateDefine applyStateDefine = new ApplyStateDefine();
            // Columns are read by position in select * order: 0 ID, 1 CODE, 2 APPLYKIND, 3 TASKID,
            // 4 PERIOD, 5 ISAPPLIED. ID and TASKID pass through ToString and Convert.ToInt32, so a
            // DBNull there becomes an empty string and throws FormatException. That makes the
            // whole query return null rather than a partial list.
            applyStateDefine.ID = Convert.ToInt32(idaReader[0].ToString());
            applyStateDefine.Code = ((idaReader[1] is DBNull) ? string.Empty : idaReader[1].ToString());
            // Enum.Parse accepts the stored number as text, so "2" becomes the ApplyKind with
            // value 2 even if no member is declared for it.
            applyStateDefine.ApplyKind = (ApplyKind)Enum.Parse(typeof(ApplyKind), idaReader[2].ToString());
            applyStateDefine.TaskId = Convert.ToInt32(idaReader[3].ToString());
            applyStateDefine.Period = ((idaReader[4] is DBNull) ? string.Empty : idaReader[4].ToString());
            // Only the text "1" counts as applied; "0", a DBNull or any other value gives false.
            applyStateDefine.IsApplied = ((idaReader[5].ToString() == "1") ? true : false);
            applyStateDefineList.Add(applyStateDefine);
          }
        }

        // No matching rows give an empty list, while a failure gives null, so callers must handle
        // both.
        return applyStateDefineList;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// 查询数据库中对应的应用状态信息。
    /// </summary>
    /// <param name="applyCode">应用编码。</param>
    /// <param name="applyKind">应用类型。</param>
    /// <returns>返回应用状态信息</returns>
    public IList<ApplyStateDefine> QueryApplyState(IDao dao, string applyCode, ApplyKind applyKind)
    {
      List<ApplyStateDefine> applyStateDefineList = new List<ApplyStateDefine>();

      // A null or empty code returns null before querying, the same result a database error gives,
      // rather than an empty list.
      if (string.IsNullOrEmpty(applyCode))
      {
        return null;
      }

      StringBuilder sqlCmd = new StringBuilder();
      // Returns the row for every period of this code and kind, mapped by the same column
      // positions as the kind-only query.
      sqlCmd.Append("select * from SYS_APPLYSTATE where CODE=:CODE and APPLYKIND=:APPLYKIND");

      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyCode);
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyKind);

      try
      {
        using (IDaReader idaReader = dao.ExecuteReader(sqlCmd.ToString(), idaParameterCode, idaParameterApplyKind))
        {
          while (idaReader.Read())
          {
            ApplyStateDefine applyStateDefine = new ApplyStateDefine();
            applyStateDefine.ID = Convert.ToInt32(idaReader[0].ToString());
            applyStateDefine.Code = ((idaReader[1] is DBNull) ? string.Empty : idaReader[1].ToString());
            applyStateDefine.ApplyKind = (ApplyKind)Enum.Parse(typeof(ApplyKind), idaReader[2].ToString());
            applyStateDefine.TaskId = Convert.ToInt32(idaReader[3].ToString());
            applyStateDefine.Period = ((idaReader[4] is DBNull) ? string.Empty : idaReader[4].ToString());
            applyStateDefine.IsApplied = ((idaReader[5].ToString() == "1") ? true : false);
            applyStateDefineList.Add(applyStateDefine);
          }
        }

        return applyStateDefineList;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// 查询数据库中对应的应用状态信息。
    /// </summary>
    /// <param name="applyCode">应用编码。</param>
    /// <param name="applyKind">应用类型。</param>
    /// <param name="period">期间。</param>
    /// <returns>返回应用状态信息</returns>
    public ApplyStateDefine QueryApplyState(IDao dao, string applyCode, ApplyKind applyKind, string period)
    {
      // A null or empty code returns null without querying.
      if (string.IsNullOrEmpty(applyCode))
      {
        return null;
      }

      StringBuilder sqlCmd = new StringBuilder();
      sqlCmd.Append("select * from SYS_APPLYSTATE where CODE=:CODE and APPLYKIND=:APPLYKIND and PERIOD=:PERIOD");

      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyCode);
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyKind);
      IDaParameter idaParameterPeriod = dao.CreateParameter("PERIOD", DbType.String, period);

      try
      {
        using (IDaReader idaReader = dao.ExecuteReader(sqlCmd.ToString(), idaParameterCode, idaParameterApplyKind, idaParameterPeriod))
        {
          // Only the first matching row is read. With no ORDER BY, if several rows share this
          // code, kind and period, which one is returned depends on the database's row order.
          if (!idaReader.Read())
          {
            // No match returns null, the same as an empty code or a failed query.
            return null;
          }

          return new ApplyStateDefine
          {
            ID = Convert.ToInt32(idaReader[0].ToString()),
            Code = (idaReader[1] is DBNull) ? string.Empty : idaReader[1].ToString(),
            ApplyKind = (ApplyKind)Enum.Parse(typeof(ApplyKind), idaReader[2].ToString()),
            TaskId = Convert.ToInt32(idaReader[3].ToString()),
            Period = (idaReader[4] is DBNull) ? string.Empty : idaReader[4].ToString(),
            IsApplied = (idaReader[5].ToString() == "1") ? true : false  // 1:已应用, 0:未应用
          };
        }
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// 判断数据库中是否已存在应用状态信息。
    /// </summary>
    /// <param name="applyCode">应用编码。</param>
    /// <param name="applyKind">应用类型。</param>
    /// <returns>存在返回true，否则返回false。</returns>
    public bool IsApplyStateExist(IDao dao, string applyCode, ApplyKind applyKind)
    {
      // A null or empty code reports false without querying.
      if (string.IsNullOrEmpty(applyCode))
      {
        return false;
      }

      StringBuilder sqlCmd = new StringBuilder();
      sqlCmd.Append("select COUNT(*) from SYS_APPLYSTATE where CODE=:CODE and APPLYKIND=:APPLYKIND");

      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyCode);
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyKind);

      try
      {
        // COUNT(*) comes back as an object whose type depends on the provider, so it is read
        // through ToString and int.TryParse. For example, a count of 3 gives "3", parses to 3 and
        // returns true, while a count of 0 returns false.
        object returnValue = dao.ExecuteScalar(sqlCmd.ToString(), idaParameterCode, idaParameterApplyKind);
        int existNum = 0;

        if (!int.TryParse(returnValue.ToString(), out existNum) || existNum <= 0)
        {
          return false;
        }

        return true;
      }
      catch
      {
        // Any database error reports false, so false can mean either a missing row or a failed
        // query.
        return false;
      }
    }

    /// <summary>
    /// 判断数据库中是否已存在应用状态信息。
    /// </summary>
    /// <param name="applyCode">应用编码。</param>
    /// <param name="applyKind">应用类型。</param>
    /// <param name="period">期间。</param>
    /// <returns>存在返回true，否则返回false。</returns>
    public bool IsApplyStateExist(IDao dao, string applyCode, ApplyKind applyKind, string period)
    {
      if (string.IsNullOrEmpty(applyCode))
      {
        return false;
      }

      StringBuilder sqlCmd = new StringBuilder();
      // Adds PERIOD to the match; the count is read the same way as in the two-argument check.
      sqlCmd.Append("select COUNT(*) from SYS_APPLYSTATE where CODE=:CODE and APPLYKIND=:APPLYKIND and PERIOD=:PERIOD");

      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyCode);
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyKind);
      IDaParameter idaParameterPeriod = dao.CreateParameter("PERIOD", DbType.String, period);

      try
      {
        object returnValue = dao.ExecuteScalar(sqlCmd.ToString(), idaParameterCode, idaParameterApplyKind, idaParameterPeriod);
        int existNum = 0;

        if (!int.TryParse(returnValue.ToString(), out existNum) || existNum <= 0)
        {
          return false;
        }

        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// 判断数据库中是否已存在应用状态信息。
    /// </summary>
    /// <param name="applyCode">应用编码。</param>
    /// <param name="applyKind">应用类型。</param>
    /// <param name="state">应用状态。</param>
    /// <returns>存在返回true，否则返回false。</returns>
    public bool IsApplyStateExist(IDao dao, string applyCode, ApplyKind applyKind, bool state)
    {
      if (string.IsNullOrEmpty(applyCode))
      {
        return false;
      }

      StringBuilder sqlCmd = new StringBuilder();
      sqlCmd.Append("select COUNT(*) from SYS_APPLYSTATE where CODE=:CODE and APPLYKIND=:APPLYKIND and ISAPPLIED=:ISAPPLIED");

      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyCode);
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyKind);
      // The flag is bound as 1 or 0 here, the same encoding the readers above map to applied and
      // not applied.
      IDaParameter idaParameterState = dao.CreateParameter("ISAPPLIED", DbType.Int32, state ? 1 : 0);

      try
      {
        object returnValue = dao.ExecuteScalar(sqlCmd.ToString(), idaParameterCode, idaParameterApplyKind, idaParameterState);
        int existNum = 0;

        if (!int.TryParse(returnValue.ToString(), out existNum) || existNum <= 0)
        {
          return false;
        }

        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// 判断应用是否在历史期间已应用过。
    /// </summary>
    /// <param name="applyCode">应用编码。</param>
    /// <param name="applyKind">应用类型。</param>
    /// <param name="period">期间。</param>
    /// <returns>已应用，返回true，否则返回false。</returns>
    public bool IsApplyInHistory(IDao dao, string applyCode, ApplyKind applyKind, string period)
    {
      // A null or empty code reports no history without querying.
      if (string.IsNullOrEmpty(applyCode))
      {
        return false;
      }

      StringBuilder sqlCmd = new StringBuilder();
      // PERIOD is compared as text, so earlier periods are found only when period strings sort in
      // time order. For example, "202303" < "202311" holds, while "2023-9" < "2023-10" does not.
      // The given period itself is excluded by the strict less-than.
      sqlCmd.Append("select COUNT(*) from SYS_APPLYSTATE where CODE=:CODE and APPLYKIND=:APPLYKIND and PERIOD<:PERIOD and ISAPPLIED=1");

      IDaParameter idaParameterCode = dao.CreateParameter("CODE", DbType.String, applyCode);
      IDaParameter idaParameterApplyKind = dao.CreateParameter("APPLYKIND", DbType.Int32, applyKind);
      IDaParameter idaParameterPeriod = dao.CreateParameter("PERIOD", DbType.String, period);

      try
      {
        object returnValue = dao.ExecuteScalar(sqlCmd.ToString(), idaParameterCode, idaParameterApplyKind, idaParameterPeriod);
        int existNum = 0;

        // Counts only earlier rows stored as applied, so a row saved as not applied is not
        // history.
        if (!int.TryParse(returnValue.ToString(), out existNum) || existNum <= 0)
        {
          return false;
        }

        return true;
      }
      catch
      {
        return false;
      }
    }
  }
}
