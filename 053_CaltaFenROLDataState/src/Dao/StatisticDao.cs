/*
 * Reports upload, confirmation and rejection state of reporting entities. It reads SYS_DATASTATE,
 * the current state per entity and form, which points at one history row through DSR_ID, and
 * SYS_DATASTATERECORD, the operation history, filtered by task and period and in most queries by
 * data area. Entity sets reach the SQL in one of two ways: a WHERE fragment from
 * DaoUtil.GenerateAreaWhereSql is spliced into a marker by String.Replace, or the keys are
 * bulk-inserted into a new TMP__ table that string.Format joins in. Those tables are dropped
 * later, by handlers DropTempTables attaches to the DAO's OnTransactionCompleted event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using CaltaFen.ROL.DataState.Type;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.DataState.DataUploadManageImpl;

namespace CaltaFen.ROL.DataState.Dao
{
    /// <summary>
    /// Holds no instance fields; every method gets its DAO from AppUtils.CurrentContext or from the
    /// passed context. GetUnUploadedEntitys and GetUnUploadedEntitysCount create the temp table
    /// through context.Dao but query it through AppUtils.CurrentContext.Dao, so both must reach the
    /// same database or the join cannot find the table.
    /// </summary>
    class StatisticDao
    {
        /// <summary>
        /// Column alias that the master entity query from DaoUtil.GetEntityQueryString must expose.
        /// GetOriginalEntity reads it as E.F__KEY both in the select list and in the area condition
        /// it generates.
        /// </summary>
        private const String FIELDALISA_MASTERENTITYKEY = "F__KEY";
        /// <summary>
        /// Marker that String.Replace swaps for the entity-area WHERE fragment. Replace changes
        /// every occurrence, so the text must appear exactly once in a template and nowhere inside
        /// table or column names.
        /// </summary>
        private const String SUBSQLREPLACEMARK_ENTITYAREACONDITION = "___";
        /// <summary>
        /// Marker that GetOriginalEntity swaps for the master entity query text, which then becomes
        /// the derived table E.
        /// </summary>
        private const String SUBSQLREPLACEMARK_MASTERENTITYQUERY = "***";
        /// <summary>
        /// QueryStateInfo appends a running index to this prefix to name one period parameter per
        /// task/period pair: QPERIOD0, QPERIOD1 and so on.
        /// </summary>
        private const String PARAMETERPREFIX_QUERYPERIOD = "QPERIOD";

        /// <summary>
        /// One row per non-master form state of each entity in the area (R1), newest DSR_ID first.
        /// T is the history row that state points at and supplies the data state and check state.
        /// T1–T3 count distinct group tags, so an operation covering several forms counts once,
        /// while T4 counts rejected history rows individually and T8 counts forms rejected right
        /// now. Example: one upload of three forms under tag G gives uploadtimes 1; one rejection
        /// of two forms under tag H gives rejecttimes 1 and rejectforms 2. T5 and T7 give the
        /// earliest and latest upload time, and T6 the user of the entity's highest DSR_ID.
        /// </summary>
        private static readonly String SqlStatisticByForm_NeedToReplaceEntityAreaConditionAndMasterEntityQuery =
            @"SELECT R1.DS_ENTITYKEY, T.DSR_DATASTATE, T.DSR_CHECKSTATE, T1.NUM as uploadtimes, T2.NUM as confirmtimes, T3.NUM as rejecttimes, T4.NUM as rejectforms, t5.ot as firsttime, t7.ot as lasttime, t6.op as operatorname, T8.NUM as currejectforms " + 
            "FROM (SELECT DS_DATASTATE, DS_ENTITYKEY, DS_FORMID, DSR_ID FROM SYS_DATASTATE " + 
            "WHERE DS_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DS_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DS_DATAAREA = :" + TableFieldConstantDefine.PARAMETER_DATAAREA + 
            " AND DS_FORMID <> "+ DataStateForm.MasterFormId +
            " AND " + 
            SUBSQLREPLACEMARK_ENTITYAREACONDITION + ") R1 " +
            "LEFT OUTER JOIN SYS_DATASTATERECORD T ON R1.DSR_ID = T.DSR_ID " + 
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded + " AND DSR_FORMID <> " + DataStateForm.MasterFormId + " group by DSR_ENTITYKEY) T1 ON R1.DS_ENTITYKEY = T1.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Confirmed + " AND DSR_FORMID <> " + DataStateForm.MasterFormId + " group by DSR_ENTITYKEY) T2 ON R1.DS_ENTITYKEY = T2.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Rejected + " AND DSR_FORMID <> " + DataStateForm.MasterFormId + " group by DSR_ENTITYKEY) T3 ON R1.DS_ENTITYKEY = T3.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(*) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Rejected + " AND DSR_FORMID <> " + DataStateForm.MasterFormId + " group by DSR_ENTITYKEY) T4 ON R1.DS_ENTITYKEY = T4.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select min(DSR_OPERATETIME) AS ot, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded + " AND DSR_FORMID <> " + DataStateForm.MasterFormId + " group by DSR_ENTITYKEY) T5 ON R1.DS_ENTITYKEY = T5.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select max(DSR_OPERATETIME) AS ot, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded + " AND DSR_FORMID <> " + DataStateForm.MasterFormId + " group by DSR_ENTITYKEY) T7 ON R1.DS_ENTITYKEY = T7.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select t63.DSR_USERID AS op, t63.DSR_ENTITYKEY from " +
            "(select t62.DSR_USERID, t62.DSR_ENTITYKEY from " +
            "(select max(DSR_ID) as maxid, DSR_ENTITYKEY from SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + 
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA= :" + TableFieldConstantDefine.PARAMETER_DATAAREA +
            " AND DSR_FORMID <> " + DataStateForm.MasterFormId + " group by DSR_ENTITYKEY) t61 left outer join SYS_DATASTATERECORD t62 on t61.maxid = t62.DSR_ID) " +
            " t63) T6 ON R1.DS_ENTITYKEY = T6.DSR_ENTITYKEY " +
            " LEFT OUTER JOIN(Select count(*) AS NUM, DS_ENTITYKEY From SYS_DATASTATE where DS_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DS_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DS_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DS_DATASTATE = " + (int)RolDataState.Rejected + " AND DS_FORMID <> " + DataStateForm.MasterFormId + " group by DS_ENTITYKEY) T8 ON R1.DS_ENTITYKEY = T8.DS_ENTITYKEY " +
            "ORDER BY R1.DSR_ID desc";

        /// <summary>
        /// Entities returned by the master entity query that have no history row at all for the
        /// task, period and area. The area condition follows the final AND, so the fragment must be
        /// a complete predicate on E.F__KEY.
        /// </summary>
        private static readonly String SqlGetOriginalEntity_NeedToReplaceEntityAreaConditionAndMasterEntityQuery =
            "SELECT DISTINCT E." + FIELDALISA_MASTERENTITYKEY + " FROM (" + SUBSQLREPLACEMARK_MASTERENTITYQUERY + ") E " +
            "WHERE E." + FIELDALISA_MASTERENTITYKEY + " NOT IN (SELECT DISTINCT DSR_ENTITYKEY FROM SYS_DATASTATERECORD WHERE DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + ") AND " + SUBSQLREPLACEMARK_ENTITYAREACONDITION;

        /// <summary>
        /// {0} is the parameter token and {1} the temp table. The query returns each listed key and
        /// title, numbered by rownum as rn, whose entity has no form in the Uploaded or Confirmed
        /// state. The outer select is left open, so a row-range condition on rn can be appended
        /// after the alias record.
        /// </summary>
        private static readonly String SqlQueryUnUploaded =
             @"select * from (select DWZDM,TITLE,rownum rn FROM {1} WHERE DWZDM NOT IN(
select distinct DS_ENTITYKEY from  SYS_DATASTATE 
WHERE DS_TASKID = {0}PNFIXTASKID 
AND DS_PERIOD = {0}PNFIXPERIOD
AND DS_DATAAREA = {0}PNFIXDATAAREACODE

AND (DS_DATASTATE=" + (int)RolDataState.Uploaded + @" OR DS_DATASTATE=" + (int)RolDataState.Confirmed + @")
)) record ";
        /// <summary>
        /// Counts the keys in the table named by {1} that have no form in the Uploaded or Confirmed
        /// state. The table goes straight after FROM, so callers pass the bare name. Keys with no
        /// state rows at all count as not uploaded.
        /// </summary>
        private static readonly String SqlQueryUnUploadedTotal =
             @"select count(*) FROM {1} WHERE DWZDM NOT IN(
select distinct DS_ENTITYKEY from  SYS_DATASTATE 
WHERE DS_TASKID = {0}PNFIXTASKID 
AND DS_PERIOD = {0}PNFIXPERIOD
AND DS_DATAAREA = {0}PNFIXDATAAREACODE

AND (DS_DATASTATE=" + (int)RolDataState.Uploaded + @" OR DS_DATASTATE=" + (int)RolDataState.Confirmed + @")
) ";
        /// <summary>
        /// One row per entity that has state rows and is in the temp table. {1} adds ", table
        /// alias" after the alias dr and {2} supplies the join condition on DS_ENTITYKEY. C2 is the
        /// number of distinct forms in the Uploaded, Confirmed or Rejected state. It comes out NULL
        /// when none match, because the grouped subquery then returns no row.
        /// </summary>
        private static readonly String SqlQueryUnUploaded1 =
    @"select DS_ENTITYKEY,t.C2 from (SELECT distinct DS_ENTITYKEY,
(select count(distinct DS_FORMID)  from  SYS_DATASTATE 
WHERE DS_TASKID = {0}PNFIXTASKID 
AND DS_PERIOD = {0}PNFIXPERIOD
AND DS_DATAAREA = {0}PNFIXDATAAREACODE
AND (DS_DATASTATE=" + (int)RolDataState.Uploaded + @" or DS_DATASTATE=" + (int)RolDataState.Confirmed + @" or DS_DATASTATE=" + (int)RolDataState.Rejected + @") AND  DS_ENTITYKEY=dr.DS_ENTITYKEY 
 group by DS_ENTITYKEY) AS C2 from  SYS_DATASTATE dr 
 {1} WHERE DS_TASKID = {0}PNFIXTASKID 
AND DS_PERIOD = {0}PNFIXPERIOD
AND DS_DATAAREA = {0}PNFIXDATAAREACODE and DS_ENTITYKEY {2} group by DS_ENTITYKEY) t  ";
        /// <summary>
        /// Same shape as SqlQueryCurrentInfoCount, except that the comma before {1} is already in
        /// the text. Here {1} must be the table with its alias alone, and {2} follows DS_ENTITYKEY
        /// with no space.
        /// </summary>
        private static readonly String SqlQueryCurrentInfoCountTemp =
    @" SELECT  DISTINCT  DS_ENTITYKEY FROM SYS_DATASTATE dr, {1} WHERE DS_TASKID = {0}PNFIXTASKID 
AND DS_PERIOD = {0}PNFIXPERIOD
AND DS_DATAAREA = {0}PNFIXDATAAREACODE
AND DS_ENTITYKEY{2}
AND DS_DATASTATE={0}PNFIXDATASTATE";
        /// <summary>
        /// Distinct entities in the temp table that have at least one form in the state bound to
        /// the DATASTATE parameter. {1} is appended directly to the alias dr, so callers pass it
        /// with a leading comma.
        /// </summary>
        private static readonly String SqlQueryCurrentInfoCount =
            @" SELECT  DISTINCT  DS_ENTITYKEY FROM SYS_DATASTATE dr{1} WHERE DS_TASKID = {0}PNFIXTASKID 
AND DS_PERIOD = {0}PNFIXPERIOD
AND DS_DATAAREA = {0}PNFIXDATAAREACODE
AND DS_ENTITYKEY {2}
AND DS_DATASTATE={0}PNFIXDATASTATE";

        /// <summary>
        /// Every state row (entity, form, state) for entities in the temp table, left-joined to the
        /// history row it points at for that row's user id. A state whose history row is missing
        /// still appears, with a NULL user.
        /// </summary>
        private static readonly String SqlQueryCurrentInfo =
            @"SELECT ds.DS_ENTITYKEY, ds.DS_FORMID, ds.DS_DATASTATE, dsr.DSR_USERID FROM (SELECT DSR_ID, DS_ENTITYKEY, DS_FORMID, DS_DATASTATE FROM SYS_DATASTATE dr{1} WHERE DS_TASKID = {0}PNFIXTASKID 
AND DS_PERIOD = {0}PNFIXPERIOD
AND DS_DATAAREA = {0}PNFIXDATAAREACODE
AND DS_ENTITYKEY{2}) ds 
 LEFT OUTER JOIN 
 (SELECT DSR_ID, DSR_USERID FROM SYS_DATASTATERECORD) dsr 
 ON ds.DSR_ID = dsr.DSR_ID";

        /// <summary>
        /// For each entity and form, takes the Uploaded history row with the highest DSR_ID and
        /// returns its check state. Parameters here use a literal ':' prefix. The text contains no
        /// {0}, so the token passed to string.Format is ignored. Only {1}, the joined temp table,
        /// and {2}, the key condition, are filled in.
        /// </summary>
        private static readonly String SqlQueryUploadCheckState =
            "SELECT dsr.DSR_ENTITYKEY, dsr.DSR_FORMID, dsr.DSR_CHECKSTATE FROM SYS_DATASTATERECORD dsr where dsr.DSR_ID in " +
            "(SELECT max(DSR_ID) as maxid FROM SYS_DATASTATERECORD dr" +
            "{1} " +
            "WHERE DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA = :" + TableFieldConstantDefine.PARAMETER_DATAAREA +
            " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded +
            " AND DSR_ENTITYKEY{2} GROUP BY DSR_ENTITYKEY, DSR_FORMID)  ";
        /// <summary>
        /// The inner query groups history rows by state and entity, giving HC1 (distinct group
        /// tags), the first and last operate time, and HC2. HC2 counts the entity's rejected rows
        /// on forms with an id other than 0 and is the same on every state row. CS1 is the count of
        /// currently rejected forms. Each entity has one inner row per state, so the outer CASE
        /// inside SUM, MAX or MIN picks that single value. Example: rows (Uploaded, HC1=2) and
        /// (Rejected, HC1=1, HC2=3) give uploadtimes 2, rejecttimes 1, rejectforms 3 and a NULL
        /// confirmtimes.
        /// </summary>
        private static readonly String SqlStatistic =
            " select  DSR_ENTITYKEY," +
            "SUM(CASE WHEN DSR_DATASTATE = " + (int)RolDataState.Uploaded + " THEN HC1 END ) uploadtimes," +
            "SUM( CASE WHEN DSR_DATASTATE = " + (int)RolDataState.Confirmed + " THEN HC1 END) confirmtimes," +
            "SUM( CASE WHEN DSR_DATASTATE =" + (int)RolDataState.Rejected + " THEN HC1 END) rejecttimes," +
             "SUM(  CASE WHEN DSR_DATASTATE = " + (int)RolDataState.Rejected + " THEN HC2 END) rejectforms," +
             "SUM(CASE WHEN DSR_DATASTATE = " + (int)RolDataState.Rejected + "  THEN CS1 END) currejectforms," +

            "max(CASE WHEN DSR_DATASTATE =" + (int)RolDataState.Uploaded + " THEN firsttime END ) firsttime," +
            "min(CASE WHEN DSR_DATASTATE = " + (int)RolDataState.Uploaded + " THEN lasttime END ) lasttime " +


             "from " +
             "(select * from (SELECT" +
             " DSR_DATASTATE,DSR_ENTITYKEY,min(DSR_OPERATETIME) firsttime,max(DSR_OPERATETIME) lasttime,count(distinct DSR_GROUPTAG) HC1," +
             "(select count(*) from Sys_Datastaterecord WHERE DSR_TASKID  = {0}PNFIXTASKID " +
            "AND DSR_PERIOD = {0}PNFIXPERIOD " +
            "AND DSR_DATAAREA = {0}PNFIXDATAAREACODE" +
            " and DSR_ENTITYKEY=dr.DSR_ENTITYKEY and DSR_FORMID<>0  and  DSR_DATASTATE  = " + (int)RolDataState.Rejected + " ) AS HC2 " +
            "FROM  SYS_DATASTATERECORD dr" +
            "{1} " +
            " WHERE DSR_TASKID  = {0}PNFIXTASKID " +
            "AND DSR_PERIOD = {0}PNFIXPERIOD " +
            "AND DSR_DATAAREA = {0}PNFIXDATAAREACODE" +
            " and DSR_ENTITYKEY{2} " +

            "  group by DSR_DATASTATE,DSR_ENTITYKEY) t" +
            " LEFT OUTER JOIN " +
             "(select count(*) CS1,DS_ENTITYKEY from SYS_DATASTATE WHERE DS_TASKID = {0}PNFIXTASKID " +
             "AND DS_PERIOD = {0}PNFIXPERIOD " +
             "AND DS_DATAAREA = {0}PNFIXDATAAREACODE " +
             "AND DS_DATASTATE = " + (int)RolDataState.Rejected + " AND DS_FORMID <> " + DataStateForm.MasterFormId + "  group by DS_ENTITYKEY) ds " +
             " ON " +
            "t.DSR_ENTITYKEY = ds.DS_ENTITYKEY) g1 group by DSR_ENTITYKEY ";

        /// <summary>
        /// Gives the same per-entity figures as SqlStatistic, but through one left join per figure
        /// and the ___ area marker instead of a temp table. Its upload, confirm and reject counts
        /// include master-form history rows, and the reject-form counts exclude them.
        /// </summary>
        private static readonly String SqlStatistic1 =
            @"SELECT t.DSR_ENTITYKEY, upt.NUM as uploadtimes, cot.NUM as confirmtimes, ret.NUM as rejecttimes, ref.NUM as rejectforms, cref.NUM as currejectforms, fupt.ot as firsttime, lupt.ot as lasttime " +
            "FROM (SELECT DSR_ENTITYKEY FROM SYS_DATASTATERECORD WHERE DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA = :" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND " + SUBSQLREPLACEMARK_ENTITYAREACONDITION + " GROUP BY DSR_ENTITYKEY) t " +
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded + " group by DSR_ENTITYKEY) upt ON upt.DSR_ENTITYKEY = t.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Confirmed + " group by DSR_ENTITYKEY) cot ON cot.DSR_ENTITYKEY = t.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Rejected + " group by DSR_ENTITYKEY) ret ON ret.DSR_ENTITYKEY = t.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(*) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Rejected + " AND DSR_FORMID <> " + DataStateForm.MasterFormId + " group by DSR_ENTITYKEY) ref ON ref.DSR_ENTITYKEY = t.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(*) AS NUM, DS_ENTITYKEY From SYS_DATASTATE where DS_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DS_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DS_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DS_DATASTATE = " + (int)RolDataState.Rejected + " AND DS_FORMID <> " + DataStateForm.MasterFormId + " group by DS_ENTITYKEY) cref ON cref.DS_ENTITYKEY = t.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select min(DSR_OPERATETIME) AS ot, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded + " group by DSR_ENTITYKEY) fupt ON fupt.DSR_ENTITYKEY = t.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select max(DSR_OPERATETIME) AS ot, DSR_ENTITYKEY From SYS_DATASTATERECORD where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded + " group by DSR_ENTITYKEY) lupt ON lupt.DSR_ENTITYKEY = t.DSR_ENTITYKEY";

        /// <summary>
        /// R1 keeps only master-form state rows, so each entity appears once, with the state of its
        /// master row. The outer WHERE on T.DSR_DATASTATE drops entities whose master row points at
        /// a history row in another state, or at none. T6 takes the user of the latest history row
        /// in the requested state. The DATASTATE parameter appears twice and is bound once by name.
        /// </summary>
        private static readonly String SqlStatisticsByEntity_WithState =
            "SELECT R1.DS_ENTITYKEY, T.DSR_DATASTATE, T.DSR_CHECKSTATE, T1.NUM as uploadtimes, T2.NUM as confirmtimes, T3.NUM as rejecttimes, T4.NUM as rejectforms, t5.ot as firsttime, t7.ot as lasttime, T6.op as operatorname, T8.NUM as currejectforms " +
            "FROM (SELECT DS_DATASTATE, DS_ENTITYKEY, DS_FORMID, DSR_ID FROM SYS_DATASTATE " +
            "WHERE DS_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + 
            " AND DS_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + 
            " AND DS_DATAAREA = :" + TableFieldConstantDefine.PARAMETER_DATAAREA + 
            " AND DS_FORMID = " + DataStateForm.MasterFormId + 
            " AND " + 
            SUBSQLREPLACEMARK_ENTITYAREACONDITION + ") R1 " +
            "LEFT OUTER JOIN SYS_DATASTATERECORD T ON R1.DSR_ID = T.DSR_ID " +
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD " + 
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + 
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + 
            " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded + 
            " group by DSR_ENTITYKEY) T1 ON R1.DS_ENTITYKEY = T1.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + 
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + 
            " AND DSR_DATASTATE = " + (int)RolDataState.Confirmed +  
            " group by DSR_ENTITYKEY) T2 ON R1.DS_ENTITYKEY = T2.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + 
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + 
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + 
            " AND DSR_DATASTATE = " + (int)RolDataState.Rejected +
            " group by DSR_ENTITYKEY) T3 ON R1.DS_ENTITYKEY = T3.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(*) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + 
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + 
            " AND DSR_DATASTATE = " + (int)RolDataState.Rejected + " AND DSR_FORMID <> " + DataStateForm.MasterFormId + 
            " group by DSR_ENTITYKEY) T4 ON R1.DS_ENTITYKEY = T4.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select min(DSR_OPERATETIME) AS ot, DSR_ENTITYKEY From SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + 
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + 
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + 
            " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded + 
            " group by DSR_ENTITYKEY) T5 ON R1.DS_ENTITYKEY = T5.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select max(DSR_OPERATETIME) AS ot, DSR_ENTITYKEY From SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + 
            " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded + 
            " group by DSR_ENTITYKEY) T7 ON R1.DS_ENTITYKEY = T7.DSR_ENTITYKEY " +
            " LEFT OUTER JOIN(Select t63.DSR_USERID AS op, t63.DSR_ENTITYKEY from " +
            "(select t62.DSR_USERID, t62.DSR_ENTITYKEY from " +
            "(select max(DSR_ID) as maxid, DSR_ENTITYKEY from SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + 
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA= :" + TableFieldConstantDefine.PARAMETER_DATAAREA +
            " AND DSR_DATASTATE= :" + TableFieldConstantDefine.PARAMETER_DATASTATE + " group by DSR_ENTITYKEY) t61 left outer join SYS_DATASTATERECORD t62 on t61.maxid = t62.DSR_ID) " +
            " t63) T6 ON R1.DS_ENTITYKEY = T6.DSR_ENTITYKEY " +
            " LEFT OUTER JOIN(Select count(*) AS NUM, DS_ENTITYKEY From SYS_DATASTATE where DS_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + " AND DS_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + " AND DS_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA + " AND DS_DATASTATE = " + (int)RolDataState.Rejected + " AND DS_FORMID <> " + DataStateForm.MasterFormId + " group by DS_ENTITYKEY) T8 ON R1.DS_ENTITYKEY = T8.DS_ENTITYKEY " +
            "WHERE T.DSR_DATASTATE= :" + TableFieldConstantDefine.PARAMETER_DATASTATE;

        /// <summary>
        /// Like SqlStatisticsByEntity_WithState, but with no state filter, and newest DSR_ID first.
        /// Here T6 takes the user of the entity's latest history row in any state. T6 also carries
        /// that row's time as ot, which the select list does not read; lasttime comes from T7.
        /// </summary>
        private static readonly String SqlStatisticsByEntity_AllState =
            "SELECT R1.DS_ENTITYKEY, T.DSR_DATASTATE, T.DSR_CHECKSTATE, T1.NUM as uploadtimes, T2.NUM as confirmtimes, T3.NUM as rejecttimes, T4.NUM as rejectforms, t5.ot as firsttime, t7.ot as lasttime, T6.op as operatorname, T8.NUM as currejectforms " +
            "FROM (SELECT DS_DATASTATE, DS_ENTITYKEY, DS_FORMID, DSR_ID FROM SYS_DATASTATE " +
            "WHERE DS_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID + 
            " AND DS_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD + 
            " AND DS_DATAAREA = :" + TableFieldConstantDefine.PARAMETER_DATAAREA + 
            " AND DS_FORMID = " + DataStateForm.MasterFormId + 
            " AND " + 
            SUBSQLREPLACEMARK_ENTITYAREACONDITION + ") R1 " +
            "LEFT OUTER JOIN SYS_DATASTATERECORD T ON R1.DSR_ID = T.DSR_ID " +
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA +
            " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded +
            " group by DSR_ENTITYKEY) T1 ON R1.DS_ENTITYKEY = T1.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA +
            " AND DSR_DATASTATE = " + (int)RolDataState.Confirmed +
            " group by DSR_ENTITYKEY) T2 ON R1.DS_ENTITYKEY = T2.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(distinct DSR_GROUPTAG) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA +
            " AND DSR_DATASTATE = " + (int)RolDataState.Rejected +
            " group by DSR_ENTITYKEY) T3 ON R1.DS_ENTITYKEY = T3.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(*) AS NUM, DSR_ENTITYKEY From SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA +
            " AND DSR_DATASTATE = " + (int)RolDataState.Rejected + " AND DSR_FORMID <> " + DataStateForm.MasterFormId +
            " group by DSR_ENTITYKEY) T4 ON R1.DS_ENTITYKEY = T4.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select min(DSR_OPERATETIME) AS ot, DSR_ENTITYKEY From SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA +
            " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded +
            " group by DSR_ENTITYKEY) T5 ON R1.DS_ENTITYKEY = T5.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select t63.DSR_OPERATETIME AS ot, t63.DSR_USERID AS op, t63.DSR_ENTITYKEY from " +
            "(select t62.DSR_USERID, t62.DSR_OPERATETIME, t62.DSR_ENTITYKEY from " +
            "(select max(DSR_ID) as maxid, DSR_ENTITYKEY from SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA +
            " group by DSR_ENTITYKEY) t61 left outer join SYS_DATASTATERECORD t62 on t61.maxid = t62.DSR_ID) " +
            "t63) T6 ON R1.DS_ENTITYKEY = T6.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select max(DSR_OPERATETIME) AS ot, DSR_ENTITYKEY From SYS_DATASTATERECORD " +
            "where DSR_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DSR_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DSR_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA +
            " AND DSR_DATASTATE = " + (int)RolDataState.Uploaded +
            " group by DSR_ENTITYKEY) T7 ON R1.DS_ENTITYKEY = T7.DSR_ENTITYKEY " +
            "LEFT OUTER JOIN(Select count(*) AS NUM, DS_ENTITYKEY From SYS_DATASTATE where DS_TASKID = :" + TableFieldConstantDefine.PARAMETER_TASK_ID +
            " AND DS_PERIOD = :" + TableFieldConstantDefine.PARAMETER_PERIOD +
            " AND DS_DATAAREA=:" + TableFieldConstantDefine.PARAMETER_DATAAREA +
            " AND DS_DATASTATE = " + (int)RolDataState.Rejected + " AND DS_FORMID <> " + DataStateForm.MasterFormId +
            " group by DS_ENTITYKEY) T8 ON R1.DS_ENTITYKEY = T8.DS_ENTITYKEY " +
            "ORDER BY R1.DSR_ID desc";

        /// <summary>
        /// For one entity, the number of Rejected history rows per form, with the master form
        /// excluded. Parameter names are literal and match the names bound in
        /// GetStatisticsFormRejectCount.
        /// </summary>
        private static readonly String SqlGetStatisticsFormRejectCount =
            "SELECT DSR_FORMID , count(*) as count FROM sys_DATASTATERECORD WHERE DSR_TASKID = :TASKID " +
            "AND DSR_PERIOD = :PERIOD " +
            "AND DSR_DATAAREA=:DATAAREA and DSR_ENTITYKEY=:DADATAKEYINFO " +
            "and DSR_DATASTATE = " + (int)RolDataState.Rejected + " and DSR_FORMID <> " + DataStateForm.MasterFormId +
            " GROUP BY DSR_FORMID";

        /// <summary>
        /// The prefix that GetCurrentStateAndComment puts in front of its PNFIX parameter names,
        /// read from the DAO of AppUtils.CurrentContext on each access.
        /// </summary>
        private string DatabaseParameterToken
        {
            get { return AppUtils.CurrentContext.Dao.DatabaseParameterToken; }
        }

        /// <summary>
        /// Returns the state of one entity and form and the comment of the history row it points
        /// at. t1 is the state row and t2 the comment. Joining on 1=1 keeps t1's row when t2 is
        /// empty, and only the first result row is read. If no state row exists, the result is
        /// Original with an empty comment.
        /// </summary>
        internal RolDataState GetCurrentStateAndComment(int taskId, string period, string dataAreaCode, string entityKey, int formId, out string comment)
        {
            String paramFix = DatabaseParameterToken;
            String sqlStatisticByForm =
        @"select t1.DS_DATASTATE, t2.DSR_COMMENT from
(select s.DS_DATASTATE from SYS_DATASTATE s 
where  s.DS_TASKID = " + paramFix + @"PNFIXTASKID and s.DS_PERIOD = " + paramFix + @"PNFIXPERIOD 
and s.DS_DATAAREA = " + paramFix + @"PNFIXDATAAREACODE and s.DS_ENTITYKEY = " + paramFix + @"PNFIXENTITYKEY and s.DS_FORMID = " + paramFix + @"PNFIXFORMID
) t1 left outer join
(select sr.DSR_COMMENT from SYS_DATASTATERECORD sr inner join SYS_DATASTATE s 
on s.DS_TASKID = " + paramFix + @"PNFIXTASKID and
 s.DS_PERIOD = " + paramFix + @"PNFIXPERIOD and
 s.DS_DATAAREA = " + paramFix + @"PNFIXDATAAREACODE and
 s.DS_ENTITYKEY = " + paramFix + @"PNFIXENTITYKEY and
 s.DS_FORMID = " + paramFix + @"PNFIXFORMID and
 sr.DSR_ID = s.DSR_ID 
) t2 on 1=1";

            // An out parameter must be set on every return path; the Original path relies on this
            // empty default.
            comment = string.Empty;

            IDao currentDao = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDao.CreateCommand(sqlStatisticByForm))
            {
                IDaParameterCollection parameterCollection = cmd.Parameters;
                parameterCollection.Add(currentDao.CreateParameter("PNFIXTASKID", DbType.Int32, taskId));
                // Period and area go through the same DaoUtil conversions as every other query in
                // this class. Any change must be applied consistently, or stored values and
                // parameters will no longer match.
                parameterCollection.Add(currentDao.CreateParameter("PNFIXPERIOD", DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                parameterCollection.Add(currentDao.CreateParameter("PNFIXDATAAREACODE", DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                parameterCollection.Add(currentDao.CreateParameter("PNFIXENTITYKEY", DbType.String, entityKey));
                parameterCollection.Add(currentDao.CreateParameter("PNFIXFORMID", DbType.Int32, formId));

                using (IDataReader reader = currentDao.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        comment = reader[1] is System.DBNull ? string.Empty : reader[1].ToString();
                        // A NULL state is cast from 0. That happens when the comment join succeeds
                        // but DS_DATASTATE is empty.
                        return (RolDataState)(reader[0] is System.DBNull ? 0 : Convert.ToInt32(reader[0]));
                    }
                    else
                    {
                        return RolDataState.Original;
                    }
                }
            }
        }

        internal List<StatisticRecord> StatisticByForm(int taskid, string period, string dataAreaCode,
            IContext context, List<String> entityArea)
        {
            List<StatisticRecord> result = new List<StatisticRecord>(100);
            // A null or empty area returns an empty list without touching the database. The area
            // fragment could not be built from it anyway.
            if (entityArea == null || entityArea.Count <= 0)
            {
                return result;
            }

            // The area fragment tests FIELD_ENTITYKEY inside R1, so only state rows of the listed
            // entities are selected.
            String sqlStatisticByForm = SqlStatisticByForm_NeedToReplaceEntityAreaConditionAndMasterEntityQuery.Replace(SUBSQLREPLACEMARK_ENTITYAREACONDITION, DaoUtil.GenerateAreaWhereSql(entityArea, TableFieldConstantDefine.FIELD_ENTITYKEY));

            IDao currentDao = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDao.CreateCommand(sqlStatisticByForm))
            {
                IDaParameterCollection parameterCollection = cmd.Parameters;
                parameterCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_TASK_ID, DbType.Int32, taskid));
                parameterCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                parameterCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_DATAAREA, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));

                using (IDataReader reader = currentDao.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        StatisticRecord record = new StatisticRecord();
                        record.EntityKey = reader[0].ToString();
                        // Columns 1 and 2 come from the left join to the pointed-at history row
                        // and are read without a DBNull check. Every selected state row must
                        // therefore reference an existing history row, or Convert.ToInt32 throws
                        // InvalidCastException.
                        record.DataState = (RolDataState)Convert.ToInt32(reader[1]);
                        record.CheckState = (CheckState)Convert.ToInt32(reader[2]);
                        // The counting joins are outer joins, so an entity with no matching
                        // history rows gets NULL, which becomes 0 here.
                        record.UploadTimes = reader[3] is DBNull ? 0 : Convert.ToInt32(reader[3]);
                        record.ConfirmTimes = reader[4] is DBNull ? 0 : Convert.ToInt32(reader[4]);
                        record.RejectTimes = reader[5] is DBNull ? 0 : Convert.ToInt32(reader[5]);
                        record.RejectFormCount = reader[6] is DBNull ? 0 : Convert.ToInt32(reader[6]);

                        // DateTime.MinValue stands for "no upload yet" in both time fields.
                        record.FirstUploadTime = reader[7] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader[7]);
                        record.LastUploadTime = reader[8] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader[8]);
                        // A NULL operator means the latest history row's user id is empty or the
                        // row is missing, and the fixed placeholder text is stored instead.
                        record.Operator = reader[9] is DBNull ? "已删除的用户" : reader[9].ToString();
                        record.CurrentRejectFormCount = reader[10] is DBNull ? 0 : Convert.ToInt32(reader[10]);
                        result.Add(record);
                    }
                }
            }

            return result;
        }

        internal List<StatisticRecord> GetOriginalEntity(int taskid, string period, string dataAreaCode,
            IContext context, List<String> entityArea)
        {
            List<StatisticRecord> result = new List<StatisticRecord>(100);
            if (entityArea == null || entityArea.Count <= 0)
            {
                return result;
            }

            // The master query for this task and period must expose a column named F__KEY, because
            // the outer select and the area fragment both refer to it.
            string sqlForMasterEntityQuery = DaoUtil.GetEntityQueryString(context, taskid, period);
            // The area marker is replaced first so that any "___" inside the master query text,
            // inserted afterwards, is left alone. Swapping the two Replace calls could corrupt
            // that query.
            string sqlGetOriginalEntity = SqlGetOriginalEntity_NeedToReplaceEntityAreaConditionAndMasterEntityQuery.Replace(SUBSQLREPLACEMARK_ENTITYAREACONDITION, DaoUtil.GenerateAreaWhereSql(entityArea, "E." + FIELDALISA_MASTERENTITYKEY)).Replace(SUBSQLREPLACEMARK_MASTERENTITYQUERY, sqlForMasterEntityQuery);

            IDao currentDao = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDao.CreateCommand(sqlGetOriginalEntity))
            {
                IDaParameterCollection parameterCollection = cmd.Parameters;
                parameterCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_TASK_ID, DbType.Int32, taskid));
                parameterCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                parameterCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_DATAAREA, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));

                using (IDataReader reader = currentDao.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        StatisticRecord record = new StatisticRecord();
                        record.EntityKey = reader[0].ToString();
                        // These entities have no history row for the task, period and area, so the
                        // state is fixed to Original and the other fields keep their defaults.
                        record.DataState = RolDataState.Original;
                        result.Add(record);
                    }
                }
            }

            return result;
        }

        private UploadFlowJudger.UploadFlowType JudgeUploadType(int taskId, string period, string entityKey)
        {
            // Asks UploadFlowJudger which upload flow applies to this entity in this task and
            // period. GetUnUploadedEntitys calls it once per entity that has counted forms.
            return UploadFlowJudger.UploadFlowJudgeOptionManager.GetUploadFlowType(new UploadFlowJudger.UploadFlowJudgeParameter(taskId, period, entityKey));
        }

        /// <summary>
        /// Writes keys and titles to a temp table and reads C2 for each entity, the count of forms
        /// that are uploaded, confirmed or rejected. Entities meeting their flow type's threshold
        /// are struck from the list, and the rest are paged. total is set to the number left before
        /// paging, and stays 0 when every entity is struck or the input is empty.
        /// </summary>
        internal List<StatisticRecord> GetUnUploadedEntitys(int taskid, string period,
             string dataAreaCode, IContext context, EntityKeyAndTitleOrderlyDic entitys, int pageno, int pagecount, out int total)
        {

            List<StatisticRecord> lst = new List<StatisticRecord>(100);
            // The result keeps the dictionary's key order, and paging below indexes into this
            // list. Reordering it changes which entities fall on which page.
            List<string> allEntityKeys = entitys == null ? new List<string>() : entitys.Keys.ToList();
            total = 0;
            if (entitys == null || entitys.Count <= 0)
            {
                return lst;
            }
            int countAll = entitys.Count;
            string[] keys = new string[countAll];
            string[] values = new string[countAll];
            // Each title is written next to its key by array index, so Keys and Values must
            // enumerate in matching order.
            entitys.Keys.CopyTo(keys, 0);
            entitys.Values.CopyTo(values, 0);
            string tableName = "";
            string sqlQueryUnUploaded = "";
            var DHelper = new Library.DAO.DatabaseHelper(context);
            // The return value is ignored. If creation fails, tableName becomes "dw" and the query
            // joins that table instead.
            CreateEntityTemp(context
                , keys, values
                , DHelper.ParameterToken,
                out tableName);
            // {1} adds ", TMP__… temptb" to the FROM list after SYS_DATASTATE dr, and {2}
            // completes "DS_ENTITYKEY = temptb.DWZDM".
            sqlQueryUnUploaded = string.Format(SqlQueryUnUploaded1, DHelper.ParameterToken, "," + tableName + " temptb", "= temptb.DWZDM");

            int starrow = 0;
            int endrow = 0;
            // pageno counts from 1. Example: pageno 3 and pagecount 10 give rows 20 to 29; pageno
            // 1 gives rows 0 to 9. If either value is 0 or less, both bounds stay 0, which later
            // means every row.
            if (pageno > 0 && pagecount > 0)
            {
                var tmepNo = pageno - 1;
                if (tmepNo > 0)
                    starrow = tmepNo * pagecount;
                endrow = pageno * pagecount;
            }
            IDao currentDao = AppUtils.CurrentContext.Dao;
            try
            {

                using (IDaCommand command2 = currentDao.CreateCommand(sqlQueryUnUploaded))
                {
                    IDaParameterCollection paramCollection = command2.Parameters;
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_TASK_ID, DbType.Int32, taskid));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_DATAAREA, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                    using (IDataReader reader2 = currentDao.ExecuteReader(command2))
                    {
                        while (reader2.Read())
                        {
                            int FormCount = 0;
                            // A NULL C2 arrives as DBNull, not null, so its ToString is empty and
                            // TryParse leaves FormCount at 0. The entity is then kept as
                            // un-uploaded.
                            if (reader2["C2"] != null)
                            {
                                int.TryParse(reader2["C2"].ToString(), out FormCount);
                            }
                            if (FormCount > 0)
                            {
                                var key = reader2["DS_ENTITYKEY"].ToString();
                               int ExcludeCount = 0;
                                 // foramcount is the entity's form count for the task.
                                 // ExcludeCount, set by the same call, is subtracted in the
                                 // thresholds below.
                                 var foramcount = DataUploadManageUtil.GetFormCount(taskid, key, period, dataAreaCode, out ExcludeCount);
                           

                                var type=this.JudgeUploadType(taskid,period,key);
                                // Whole-entity upload: any counted form removes the entity.
                                if (type==UploadFlowJudger.UploadFlowType.UploadWholly)
                                {
                                    if (FormCount >= 1)
                                        allEntityKeys.Remove(key);
                                }
                                else if (type==UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm)
                                {
                                    // Upload by both entity and form: the counted forms must reach
                                    // the non-excluded forms plus one. Example: 5 forms with 1
                                    // excluded needs FormCount of at least 5.
                                    if (FormCount >= (foramcount - ExcludeCount)+1)
                                        allEntityKeys.Remove(key);
                                }
                                else if (type==UploadFlowJudger.UploadFlowType.UploadEachForm)
                                {
                                    // Upload per form: every non-excluded form must be counted.
                                    // With 5 forms and 1 excluded, FormCount must reach 4. Flow
                                    // types not handled here leave the entity listed.
                                    if (FormCount >= (foramcount - ExcludeCount))
                                        allEntityKeys.Remove(key);
                                }
                            }
                        }
                    }
                }
                int count1 = allEntityKeys.Count;
                if (count1 > 0)
                {
                    total = count1;
                    // endrow is clamped to the list size, and 0 means no paging. Example: 25 left,
                    // page 3 of size 10 gives rows 20 to 24. A page starting past the end leaves
                    // the loop empty, but total still reports 25.
                    endrow = endrow > count1 || endrow == 0 ? count1 : endrow;
                    for (int i = starrow; i < endrow; i++)
                    {
                        string key = allEntityKeys[i];
                        StatisticRecord record = new StatisticRecord();
                        record.EntityKey = key;
                        record.EntityTitle = entitys[key];
                        lst.Add(record);
                    }
                }
            }
            finally
            {
                // This only registers the drop. It runs in finally, so the handler is attached
                // even when the query throws, and the table stays until the DAO's transaction
                // completes.
                DropTempTables(currentDao, tableName);
            }
            return lst;
        }

        /// <summary>
        /// 单位总数
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="context"></param>
        /// <param name="entitys"></param>
        /// <returns></returns>
        internal int GetUnUploadedEntitysCount(int taskid, string period,
             string dataAreaCode, IContext context, EntityKeyAndTitleOrderlyDic entitys)
        {
            if (entitys == null || entitys.Count <= 0)
            {
                return 0;
            }
            int countAll = entitys.Count;
            string[] keys = new string[countAll];
            string[] values = new string[countAll];
            entitys.Keys.CopyTo(keys, 0);
            entitys.Values.CopyTo(values, 0);

            string tableName;
            var DHelper = new Library.DAO.DatabaseHelper(context);
            int countInt = 0;
            if (this.CreateEntityTemp(context
                    , keys, values
                    , DHelper.ParameterToken, out tableName))
            {
                string sqlQueryUnUploaded = "";
                // The count template puts {1} right after FROM, so the bare table name is passed
                // here, not ", name alias".
                sqlQueryUnUploaded = string.Format(SqlQueryUnUploadedTotal, DHelper.ParameterToken, tableName);

                IDao currentDao = AppUtils.CurrentContext.Dao;
                using (IDaCommand command2 = currentDao.CreateCommand(sqlQueryUnUploaded))
                {
                    IDaParameterCollection paramCollection = command2.Parameters;
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_TASK_ID, DbType.Int32, taskid));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_DATAAREA, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                    using (IDataReader reader2 = currentDao.ExecuteReader(command2))
                    {
                        // The count query yields one row; the loop keeps the last value parsed.
                        while (reader2.Read())
                        {
                            int.TryParse(reader2[0].ToString(), out countInt);
                        }
                    }
                }
                // The drop is registered only after the reader closes without error.
                this.DropTempTables(currentDao, tableName);
            }

            return countInt;
        }

        /// <summary>
        /// Splits the entities whose state rows include the given state into pages of pageSize,
        /// keyed 0, 1, 2 and so on, each page mapping key to title. Example: pageSize 2 and keys
        /// a–e give pages 0 {a,b}, 1 {c,d} and 2 {e}. With pageSize 0, every key gets its own page,
        /// starting at 1. The query has no ORDER BY, so page membership follows the database's row
        /// order.
        /// </summary>
        internal Dictionary<int, EntityKeyAndTitleOrderlyDic> QueryCurrentInfoCount(int taskid, string period, string dataAreaCode, RolDataState state, IContext context, Dictionary<string, string> entityArea, int pageSize)
        {
            Dictionary<int, EntityKeyAndTitleOrderlyDic> dic = new Dictionary<int, EntityKeyAndTitleOrderlyDic>();
            if (entityArea == null || entityArea.Count <= 0)
            {
                return dic;
            }
            var DHelper = new Library.DAO.DatabaseHelper(context);
            string tableName = "";
            string sqlQueryCurrentInfo = "";
            IDao currentDao = context.Dao;
            try
            {
                // Only keys go into the temp table; titles are taken from entityArea when rows are
                // read.
                this.CreateEntityTemp(context
                 , entityArea.Keys.ToArray(),
                 null,
                 DHelper.ParameterToken,
                    out tableName);
                sqlQueryCurrentInfo = string.Format(SqlQueryCurrentInfoCount, DHelper.ParameterToken, "," + tableName + " tmptb", "=tmptb.dwzdm");

                using (IDaCommand command1 = currentDao.CreateCommand(sqlQueryCurrentInfo))
                {
                    IDaParameterCollection paramCollection = command1.Parameters;
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_TASK_ID, DbType.Int32, taskid));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_DATAAREA, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_DATASTATE, DbType.Int32, (int)state));
                    int count = 0;
                    int pagePos = 0;
                    using (IDataReader reader1 = currentDao.ExecuteReader(command1))
                    {
                        while (reader1.Read())
                        {
                            EntityKeyAndTitleOrderlyDic lst = null;
                            if (count >= pageSize)
                            {
                                count = 0;
                                pagePos++;
                            }

                            if (!dic.TryGetValue(pagePos, out lst))
                            {
                                lst = new EntityKeyAndTitleOrderlyDic();
                                dic.Add(pagePos, lst);
                            }
                            var entitykey = reader1[TableFieldConstantDefine.FIELD_ENTITYKEY].ToString();
                            // Returned keys come from the join with the temp table, so they are
                            // keys of entityArea and the title lookup finds them.
                            lst.Add(entitykey, entityArea[entitykey]);
                            count++;
                        }
                    }
                }
            }
            finally
            {
                DropTempTables(currentDao, tableName);
            }
            return dic;
        }

        /// <summary>
        /// Builds a map from entity to form id to the current state and operator. queryEntitys
        /// lists entities in the order first returned. Entities without state rows are absent from
        /// both. A duplicate entity and form pair would make Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        internal Dictionary<String, Dictionary<int, DataStateRecordCurrentInfo>> QueryCurrentInfo(int taskid, string period, string dataAreaCode, IContext context, List<String> entityArea, out List<string> queryEntitys)
        {
            queryEntitys = new List<string>();

            Dictionary<String, Dictionary<int, DataStateRecordCurrentInfo>> dic = new Dictionary<String, Dictionary<int, DataStateRecordCurrentInfo>>();

            if (entityArea == null || entityArea.Count <= 0)
            {
                return dic;
            }
            var DHelper = new Library.DAO.DatabaseHelper(context);
            string tableName = "";
            string sqlQueryCurrentInfo = "";
            IDao currentDao = context.Dao;
            try
            {
                this.CreateEntityTemp(context
                 , entityArea.ToArray(),
                 null,
                 DHelper.ParameterToken,
                    out tableName);
                sqlQueryCurrentInfo = string.Format(SqlQueryCurrentInfo, DHelper.ParameterToken, "," + tableName + " tmptb", "=tmptb.dwzdm");

                using (IDaCommand command1 = currentDao.CreateCommand(sqlQueryCurrentInfo))
                {
                    IDaParameterCollection paramCollection = command1.Parameters;
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_TASK_ID, DbType.Int32, taskid));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_DATAAREA, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                    using (IDataReader reader1 = currentDao.ExecuteReader(command1))
                    {
                        while (reader1.Read())
                        {
                            var entityKey = reader1[0].ToString();
                            var formId = Convert.ToInt32(reader1[1]);
                            DataStateRecordCurrentInfo info = new DataStateRecordCurrentInfo();
                            info.DataState = (RolDataState)Convert.ToInt32(reader1[2]);
                            info.Operator = reader1[3] is System.DBNull ? "已删除的用户" : reader1[3].ToString();

                            Dictionary<int, DataStateRecordCurrentInfo> dicCurrentInfo;

                            if (!dic.TryGetValue(entityKey, out dicCurrentInfo))
                            {
                                dicCurrentInfo = new Dictionary<int, DataStateRecordCurrentInfo>();
                                dic.Add(entityKey, dicCurrentInfo);
                                queryEntitys.Add(entityKey);
                            }
                            dicCurrentInfo.Add(formId, info);
                        }
                    }
                }
                // Returning inside try still runs finally, which attaches the drop handler for the
                // temp table.
                return dic;
            }
            finally
            {
                DropTempTables(currentDao, tableName);
            }
        }

        /// <summary>
        /// Builds a map from entity to form id to the check state of that form's latest Uploaded
        /// history row. Forms never uploaded are absent.
        /// </summary>
        internal Dictionary<String, Dictionary<int, CheckState>> QueryUploadCheckState(int taskid, string period, string dataAreaCode, IContext context, List<String> entityArea)
        {
            Dictionary<String, Dictionary<int, CheckState>> dic = new Dictionary<String, Dictionary<int, CheckState>>();

            if (entityArea == null || entityArea.Count <= 0)
            {
                return dic;
            }
            var DHelper = new Library.DAO.DatabaseHelper(context);
            string tableName = "";
            string sqlQueryCurrentInfo = "";
            IDao currentDao = context.Dao;
            try
            {
                this.CreateEntityTemp(context
                 , entityArea.ToArray(),
                 null,
                 DHelper.ParameterToken,
                    out tableName);
                sqlQueryCurrentInfo = string.Format(SqlQueryUploadCheckState, DHelper.ParameterToken, "," + tableName + " tmptb", "=tmptb.dwzdm");

                using (IDaCommand command1 = currentDao.CreateCommand(sqlQueryCurrentInfo))
                {
                    IDaParameterCollection paramCollection = command1.Parameters;
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_TASK_ID, DbType.Int32, taskid));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_DATAAREA, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                    using (IDataReader reader1 = currentDao.ExecuteReader(command1))
                    {
                        while (reader1.Read())
                        {
                            var entityKey = reader1[0].ToString();
                            var formId = Convert.ToInt32(reader1[1]);
                            // A NULL check state becomes the CheckState value 0.
                            CheckState checkState = reader1[2] is DBNull ? 0 : (CheckState)Convert.ToInt32(reader1[2]);
                            Dictionary<int, CheckState> dicCheckState;
                            if (!dic.TryGetValue(entityKey, out dicCheckState))
                            {
                                dicCheckState = new Dictionary<int, CheckState>();
                                dic.Add(entityKey, dicCheckState);
                            }
                            dicCheckState.Add(formId, checkState);
                        }
                    }
                }
                return dic;
            }
            finally
            {
                DropTempTables(currentDao, tableName);
            }
        }


        /// <summary>
        ///  创建单位使用的临时表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityKeys">key列表数据</param>
        /// <param name="entityTitles">名称列表数据，可为空</param>
        /// <param name="paramFix">前缀</param>
        /// <returns></returns>
        private bool CreateEntityTemp(IContext context, string[] entityKeys, string[] entityTitles, string paramFix, out string tableName)
        {
            bool boo = false;
            boo = CreateTempTable(entityKeys, entityTitles, paramFix, context, out tableName);
            if (string.IsNullOrEmpty(tableName))
            {
                tableName = "dw";
            }
            return boo;
        }


        /// <summary>
        /// Creates a table named TMP__ plus a string from OrderGenerator, with DWZDM VARCHAR(50)
        /// and, when titles are given, TITLE VARCHAR(200). It then inserts all rows in one bulk
        /// call with array parameters P1 and P2. Keys longer than 50 characters make the insert
        /// fail. Any exception registers a drop of the table, clears the name and returns false.
        /// </summary>
        private bool CreateTempTable(object[] pVal, object[] p2Val, string paramFix, IContext context, out string tableName)
        {
            IDao dao = context.Dao;
            tableName = "TMP__" + com.miletra.util.OrderGenerator.NewStringOrder();
            try
            {
                var dl = dao.ForDdlOps();
                string varchar = "VARCHAR(50)";
                var cols = "DWZDM " + varchar;
                if (p2Val != null) cols += ", TITLE VARCHAR(200)";
                string sql = string.Format("CREATE  TABLE {0} ({1})", tableName, cols);
                dl.DoCreate(sql);

                var bk = dao.ForBulkOps();
                // The VALUES list must match the columns created above: one parameter without
                // titles and two with them. pVal and p2Val are read by index, so they must be the
                // same length.
                sql = string.Format("INSERT INTO {0}  VALUES ({1}P1" + (p2Val != null ? ",{1}P2" : "") + ")", tableName, paramFix);
                if (p2Val != null)
                {
                    var paramP1 = new BulkValuesParameter("P1", DbType.String, pVal);
                    var paramP2 = new BulkValuesParameter("P2", DbType.String, p2Val);
                    bk.ExecuteNonQuery(sql, paramP1, paramP2);
                }
                else
                {
                    var paramP1 = new BulkValuesParameter("P1", DbType.String, pVal);
                    bk.ExecuteNonQuery(sql, paramP1);
                }

                return true;
            }
            catch (Exception)
            {
                DropTempTables(dao, tableName);
                tableName = "";
                return false;
            }
        }

        /// <summary>
        /// Maps each entity in the area that has history rows to its counts and first and last
        /// upload time, as computed by SqlStatistic. The outer query groups by entity, so each key
        /// is added once.
        /// </summary>
        internal Dictionary<String, DataStateRecordStatisticInfo> GetStatisticInfo(int taskid, string period, string dataAreaCode, IContext context, List<string> entityArea)
        {

            Dictionary<String, DataStateRecordStatisticInfo> dic = new Dictionary<String, DataStateRecordStatisticInfo>();
            if (entityArea == null || entityArea.Count <= 0)
            {
                return dic;
            }
            var DHelper = new Library.DAO.DatabaseHelper(context);
            string tableName = "";
            string sqlStatistic = "";
            IDao currentDao = context.Dao;
            try
            {
                this.CreateEntityTemp(context
                 , entityArea.ToArray(),
                 null,
                 DHelper.ParameterToken,
                    out tableName);
                sqlStatistic = string.Format(SqlStatistic, DHelper.ParameterToken, "," + tableName + " tmptb", "=tmptb.dwzdm");

                using (IDaCommand command1 = currentDao.CreateCommand(sqlStatistic))
                {
                    IDaParameterCollection paramCollection = command1.Parameters;
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_TASK_ID, DbType.Int32, taskid));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                    paramCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_DATAAREA, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));

                    using (IDataReader reader1 = currentDao.ExecuteReader(command1))
                    {
                        while (reader1.Read())
                        {
                            var entityKey = reader1[0].ToString();
                            DataStateRecordStatisticInfo info = new DataStateRecordStatisticInfo();

                            info.UploadTimes = reader1[1] is System.DBNull ? 0 : Convert.ToInt32(reader1[1]);
                            info.ConfirmTimes = reader1[2] is DBNull ? 0 : Convert.ToInt32(reader1[2]);
                            info.RejectTimes = reader1[3] is DBNull ? 0 : Convert.ToInt32(reader1[3]);
                            info.RejectFormCount = reader1[4] is DBNull ? 0 : Convert.ToInt32(reader1[4]);
                            info.CurrentRejectFormCount = reader1[5] is DBNull ? 0 : Convert.ToInt32(reader1[5]);
                            // Templates group uploads into one row per entity, so these times are
                            // the earliest and latest upload; DateTime.MinValue means none.
                            info.FirstUploadTime = reader1[6] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader1[6]);
                            info.LastUploadTime = reader1[7] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader1[7]);

                            dic.Add(entityKey, info);
                        }
                    }
                }
            }
            finally
            {
                DropTempTables(currentDao, tableName);
            }
            return dic;
        }

        /// <summary>
        /// Does not drop the table now. It attaches a handler that runs the DROP when the DAO's
        /// transaction completes, so the table stays usable until then. Names without TMP__,
        /// including "" and the "dw" fallback, are skipped, and any exception in the handler is
        /// swallowed. Each call adds one more handler to the DAO.
        /// </summary>
        private void DropTempTables(IDao dao, string tableName)
        {

            dao.OnTransactionCompleted += (t1, t2) =>
            {
                try
                {
                    if (tableName.IndexOf("TMP__", StringComparison.Ordinal) < 0)
                    {
                        return;
                    }
                    if (!string.IsNullOrEmpty(tableName))
                    {
                        dao.ForDdlOps().DoDrop("DROP TABLE " + tableName);
                    }
                }
                catch
                {

                }
            };
        }

        /// <summary>
        /// 统计（按单位）
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="state"></param>
        /// <param name="context"></param>
        /// <param name="entityArea"></param>
        /// <returns></returns>
        internal List<StatisticRecord> StatisticsByEntity(int taskid, string period, string dataAreaCode,
                                                                           RolDataState state, IContext context, List<String> entityArea)
        {
            List<StatisticRecord> result = new List<StatisticRecord>(100);
            if (entityArea == null || entityArea.Count <= 0)
            {
                return result;
            }

            bool HC_limitState = state != RolDataState.All;

            string sqlStatistic;

            if (HC_limitState)
            {
                sqlStatistic = SqlStatisticsByEntity_WithState.Replace(SUBSQLREPLACEMARK_ENTITYAREACONDITION, DaoUtil.GenerateAreaWhereSql(entityArea, TableFieldConstantDefine.FIELD_ENTITYKEY));
            }
            else
            {
                sqlStatistic = SqlStatisticsByEntity_AllState.Replace(SUBSQLREPLACEMARK_ENTITYAREACONDITION, DaoUtil.GenerateAreaWhereSql(entityArea, TableFieldConstantDefine.FIELD_ENTITYKEY));
            }

            IDao currentDao = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDao.CreateCommand(sqlStatistic))
            {
                IDaParameterCollection parameterCollection = cmd.Parameters;
                parameterCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_TASK_ID, DbType.Int32, taskid));
                parameterCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                parameterCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_DATAAREA, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                if (HC_limitState)
                {
                    // Only the filtered template contains the DATASTATE placeholder, so the
                    // parameter is bound only in that case.
                    parameterCollection.Add(currentDao.CreateParameter(TableFieldConstantDefine.PARAMETER_DATASTATE, DbType.Int32, (int)state));
                }

                using (IDataReader reader = currentDao.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        StatisticRecord record = new StatisticRecord();
                        record.EntityKey = reader[0].ToString();
                        // As in StatisticByForm, the state and check state come from the
                        // pointed-at history row and are read without a DBNull check.
                        record.DataState = (RolDataState)Convert.ToInt32(reader[1]);
                        record.CheckState = (CheckState)Convert.ToInt32(reader[2]);
                        record.UploadTimes = reader[3] is DBNull ? 0 : Convert.ToInt32(reader[3]);
                        record.ConfirmTimes = reader[4] is DBNull ? 0 : Convert.ToInt32(reader[4]);
                        record.RejectTimes = reader[5] is DBNull ? 0 : Convert.ToInt32(reader[5]);
                        record.RejectFormCount = reader[6] is DBNull ? 0 : Convert.ToInt32(reader[6]);
                        record.FirstUploadTime = reader[7] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader[7]);
                        record.LastUploadTime = reader[8] is DBNull ? DateTime.MinValue : Convert.ToDateTime(reader[8]);
                        record.Operator = reader[9] is DBNull ? "已删除的用户" : reader[9].ToString();
                        record.CurrentRejectFormCount = reader[10] is DBNull ? 0 : Convert.ToInt32(reader[10]);
                        result.Add(record);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Returns the number of rejections per form for one entity, master form excluded, with one
        /// record per form that was ever rejected.
        /// </summary>
        internal List<FormRejectCountRecord> GetStatisticsFormRejectCount(int taskId, string period, string dataAreaCode, string entityKey)
        {
            List<FormRejectCountRecord> result = new List<FormRejectCountRecord>();

            IDao currentDao = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDao.CreateCommand(SqlGetStatisticsFormRejectCount))
            {
                IDaParameterCollection paramColl = cmd.Parameters;
                paramColl.Add(currentDao.CreateParameter("TASKID", DbType.Int32, taskId));
                paramColl.Add(currentDao.CreateParameter("PERIOD", DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                paramColl.Add(currentDao.CreateParameter("DATAAREA", DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                paramColl.Add(currentDao.CreateParameter("DADATAKEYINFO", DbType.String, entityKey));

                using (IDataReader reader = currentDao.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        FormRejectCountRecord record = default(FormRejectCountRecord);
                        record.FormId = Convert.ToInt32(reader[0]);
                        record.RejectCount = reader[1] is DBNull ? 0 : Convert.ToInt32(reader[1]);
                        result.Add(record);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Counts distinct group tags, so one operation touching several forms counts once.
        /// Example: an upload of 4 forms under a single tag returns 1. Rows without a group tag are
        /// not counted by COUNT(DISTINCT).
        /// </summary>
        internal int GetEntityOperateTimes(int taskId, string period, string areaCode, string entityKey, RolDataState state)
        {
            IDao currentDao = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDao.CreateCommand("Select count(distinct DSR_GROUPTAG) From sys_DATASTATERECORD where DSR_TASKID = :TASKID AND DSR_PERIOD = :PERIOD AND DSR_DATAAREA=:DATAAREA and DSR_DATASTATE=:DADATASTATE and DSR_ENTITYKEY=:DADATAKEYINFO"))
            {
                IDaParameterCollection paramsColl = cmd.Parameters;
                paramsColl.Add(currentDao.CreateParameter("TASKID", DbType.Int32, taskId));
                paramsColl.Add(currentDao.CreateParameter("PERIOD", DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                paramsColl.Add(currentDao.CreateParameter("DATAAREA", DbType.String, DaoUtil.TransferDefaultAreaCode(areaCode)));
                paramsColl.Add(currentDao.CreateParameter("DADATAKEYINFO", DbType.String, entityKey));
                paramsColl.Add(currentDao.CreateParameter("DADATASTATE", DbType.Int32, Convert.ToInt32(state)));
                return Convert.ToInt32(currentDao.ExecuteScalar(cmd));
            }
        }

        /// <summary>
        /// Builds an OR of task and period pairs with the task id inlined and each period bound.
        /// Example: {1: [a, b], 2: [c]} gives "(DS_TASKID = 1 and DS_PERIOD = :QPERIOD0) or (… 1 …
        /// :QPERIOD1) or (… 2 … :QPERIOD2)". Master-form rows of the listed entities are then
        /// joined to their history rows for comment and state.
        /// </summary>
        internal List<DataStateRecord> QueryStateInfo(Dictionary<Int32, List<String>> taskPeriods, List<String> entityKeys, RolDataState state)
        {

            List<DataStateRecord> result = new List<DataStateRecord>();

            StringBuilder sbQueryWhereSql = new StringBuilder(" where (");
            List<String> periodValues = new List<String>();
            int taskPeriodscolIndex = taskPeriods.Count;
            int queryCount = 0;
            foreach (KeyValuePair<Int32, List<String>> kv in taskPeriods)
            {
                int taskId = kv.Key;
                int periodColIndex = kv.Value.Count;
                queryCount += periodColIndex;
                foreach (var p in kv.Value)
                {
                    // The first pair of a task is joined to the pairs of earlier tasks, if any.
                    if (periodColIndex == kv.Value.Count && periodValues.Count > 0)
                    {
                        sbQueryWhereSql.Append(" or ");
                    }
                    sbQueryWhereSql.Append("(");
                    sbQueryWhereSql.Append("DS_TASKID");
                    sbQueryWhereSql.Append(" = ");
                    sbQueryWhereSql.Append(taskId);
                    sbQueryWhereSql.Append(" and ");
                    sbQueryWhereSql.Append("DS_PERIOD");
                    sbQueryWhereSql.Append(" = :");
                    sbQueryWhereSql.Append(PARAMETERPREFIX_QUERYPERIOD + periodValues.Count);
                    sbQueryWhereSql.Append(")");
                    // The list's count serves as the next parameter index, so adding a period here
                    // keeps names and values in step. Null periods are bound as empty strings,
                    // without going through TransferNullPeriodCode.
                    periodValues.Add(p ?? string.Empty);

                    --periodColIndex;
                    if (periodColIndex > 0)
                    {
                        sbQueryWhereSql.Append(" or ");
                    }
                }
                --taskPeriodscolIndex;
            }

            // The check comes after the loop, so an empty dictionary or empty key list returns
            // before any SQL is built. entityKeys must not be null.
            if (queryCount <= 0 || entityKeys.Count <= 0)
            {
                return result;
            }

            sbQueryWhereSql.Append(") and ");
            sbQueryWhereSql.Append(DaoUtil.GenerateAreaWhereSql(entityKeys, TableFieldConstantDefine.FIELD_ENTITYKEY));
            // Only master-form rows are read, so each entity yields one row per matching task and
            // period.
            sbQueryWhereSql.Append(" and DS_FORMID = " + DataStateForm.MasterFormId);

            bool HC_limitState = state != RolDataState.All;

            // The inner join drops state rows whose history row is missing. %%% takes the whole
            // WHERE clause built above.
            string sqlQueryDataStateRecord =
                (@"select ds.DS_TASKID, ds.DS_ENTITYKEY, ds.DS_PERIOD, dsr.DSR_COMMENT,ds.DS_DATASTATE from 
 (select * from sys_DATASTATE %%% ) ds inner join sys_DATASTATERECORD dsr on ds.DSR_ID = dsr.DSR_ID " +
                    (HC_limitState ?
                    " WHERE ds.DS_DATASTATE =:DATASTATE" :
                    ""))
                    .Replace("%%%", sbQueryWhereSql.ToString());


            IDao currentDao = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = currentDao.CreateCommand(sqlQueryDataStateRecord))
            {
                for (int i = 0; i < periodValues.Count; i++)
                {
                    cmd.Parameters.Add(currentDao.CreateParameter(PARAMETERPREFIX_QUERYPERIOD + i, DbType.String, periodValues[i]));
                }

                if (HC_limitState)
                {
                    cmd.Parameters.Add(currentDao.CreateParameter("DATASTATE", DbType.Int32, (int)state));
                }

                using (IDataReader reader = currentDao.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // NULLs in key columns are treated as corrupt data and abort the whole
                        // read with DataStateDataBaseExeception.
                        if (reader["DS_TASKID"] is DBNull)
                        {
                            throw new DataStateDataBaseExeception("任务ID不能为空数据。");
                        }

                        if (reader[TableFieldConstantDefine.FIELD_ENTITYKEY] is DBNull)
                        {
                            throw new DataStateDataBaseExeception("单位主代码不能为空数据。");
                        }

                        if (reader["DS_PERIOD"] is DBNull)
                        {
                            throw new DataStateDataBaseExeception("时期不能为空数据。");
                        }

                        if (reader["DS_DATASTATE"] is DBNull)
                        {
                            throw new DataStateDataBaseExeception("状态不能为空数据。");
                        }

                        int taskId = Convert.ToInt32(reader["DS_TASKID"]);
                        string entityKey = reader[TableFieldConstantDefine.FIELD_ENTITYKEY].ToString();
                        string period = reader["DS_PERIOD"].ToString();
                        string comment = reader["DSR_COMMENT"] is DBNull ? string.Empty : reader["DSR_COMMENT"].ToString();
                        // When a state was requested, the SQL already filtered on it, so the
                        // requested value is stored; only All reads the column.
                        RolDataState selectState = state == RolDataState.All ? (RolDataState)Convert.ToInt32(reader["DS_DATASTATE"]) : state;
                        DataStateRecord record = new DataStateRecord();
                        record.TaskId = taskId;
                        record.Period = period;
                        record.EntityKey = entityKey;
                        record.DataState = selectState;
                        record.Comment = comment;
                        result.Add(record);
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// Reads the entity's history in DSR_ID order and lists each operation once. Rows sharing a
        /// group tag add only the first row's state, and rows without a tag each add their own.
        /// Example: (Uploaded, G1), (Uploaded, G1), (Rejected, none), (Confirmed, G2) gives
        /// [Uploaded, Rejected, Confirmed].
        /// </summary>
        internal List<RolDataState> GetStateHistory(int taskid, string period, string areaCode, string entityKey)
        {
            List<RolDataState> result = new List<RolDataState>();

            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter taskIdParameter = dao.CreateParameter("TASKID", DbType.Int32, taskid);
            IDaParameter periodParameter = dao.CreateParameter("PERIOD", DbType.String, DaoUtil.TransferNullPeriodCode(period));
            IDaParameter dataKeyInfoPparameter = dao.CreateParameter("DATAKEYINFO", System.Data.DbType.String, entityKey);
            IDaParameter dataAreaParameter = dao.CreateParameter("DATAAREA", DbType.String, DaoUtil.TransferDefaultAreaCode(areaCode));

            // The whole history is loaded into a DataTable before filtering. A state value read as
            // DBNull would make Convert.ToInt32 throw.
            DataTable table = dao.ExecuteDataSet("select DSR_DATASTATE, DSR_GROUPTAG from sys_DATASTATERECORD WHERE DSR_TASKID = :TASKID AND DSR_PERIOD = :PERIOD AND DSR_ENTITYKEY = :DATAKEYINFO AND DSR_DATAAREA=:DATAAREA order by DSR_ID ", taskIdParameter, periodParameter, dataKeyInfoPparameter, dataAreaParameter).Tables[0];

            HashSet<String> groupTagSet = new HashSet<string>();
            foreach (DataRow row in table.Rows)
            {
                RolDataState rowState = (RolDataState)System.Convert.ToInt32(row[0]);
                String rowGroupTag = row[1] is System.DBNull ? null : row[1].ToString();
                if (rowGroupTag == null)
                {
                    result.Add(rowState);
                }
                else if (!groupTagSet.Contains(rowGroupTag))
                {
                    result.Add(rowState);
                    groupTagSet.Add(rowGroupTag);
                }
            }

            return result;
        }


    }
}
