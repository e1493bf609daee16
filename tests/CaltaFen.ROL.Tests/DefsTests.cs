/*
 * Checks definition and task-setting helpers, each test building its own input. The helpers
 * covered are table-name lookups, a design-time to run-time row sync inside a SQLite session,
 * reading a task state from a reader row, a form analysis read back from its bytes, cancelling a
 * running plan task, and the next monthly run time. The SQLite test calls
 * RolContextTests.EnsureStarted before opening the session. The cancellation test writes into the
 * thread manager's static maps and removes its entries in finally, so later tests never see them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.View;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.TaskSetting.Cancellation;
using Xunit;
using DataReaderProxy = CaltaFen.ROL.TaskSetting.DataReaderProxy;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Definitions (055, 056) and task setting (087): the run-time names the business-config DAO and
    /// the event log write to, a task state read from the row TaskStateDAO selects, and a form's
    /// analysis settings read back from the bytes they are saved as.
    /// </summary>
    public class DefsTests
    {
        [Fact]
        public void RunTimeTablesCarryOnlyTheSysPrefix()
        {
            // A run-time name is the bare SYS_ name; the DesignTime overload checked last puts
            // DES_ in front of that same name.
            Assert.Equal("SYS_BUSINESS_CONFIG", ParamTableProvider.GetTableName(ParamTableType.BusinessConfig));
            Assert.Equal("SYS_EVENT", ParamTableProvider.GetTableName(ParamTableType.SYS_EVENT));
            // the table the sequence look-up and DelParamTable name FIELD/TABLE is the definitions' own table
            Assert.Equal("SYS_FieldDefine", ParamTableProvider.GetTableName(ParamTableType.FIELD));
            Assert.Equal("SYS_TableDefine", ParamTableProvider.GetTableName(ParamTableType.TABLE));
            Assert.Equal("DES_SYS_BUSINESS_CONFIG", ParamTableProvider.GetTableName(ParamTableType.BusinessConfig, ParamType.DesignTime));
        }

        [Fact]
        public void SyncingARecordToRunTimeReplacesItsRunTimeRowAndAGroupLinksRow()
        {
            RolContextTests.EnsureStarted();
            string records = null, links = null;
            SendersProfilesPluginsAndParticipantTests.InSqliteSession(ctx =>
            {
                // Each design-time table holds 'new' and its run-time twin holds 'old' under the
                // same keys, so the run-time value shows whether the sync replaced the row.
                foreach (string sql in new[] { "create\ntable DES_SYS_BUSINESS_CONFIG (id INTEGER, v TEXT)", "create\ntable SYS_BUSINESS_CONFIG (id INTEGER, v TEXT)",
                    "insert into DES_SYS_BUSINESS_CONFIG values (5, 'new')", "insert into SYS_BUSINESS_CONFIG values (5, 'old')",
                    "create\ntable DES_SYS_FieldGroupLink (FG_ID INTEGER, FD_ID INTEGER, v TEXT)", "create\ntable SYS_FieldGroupLink (FG_ID INTEGER, FD_ID INTEGER, v TEXT)",
                    "insert into DES_SYS_FieldGroupLink values (2, 7, 'new')", "insert into SYS_FieldGroupLink values (2, 7, 'old')" })
                {
                    ctx.Dao.ExecuteNonQuery(sql);
                }
                // The record is keyed by id 5; the link sync takes 7 and then 2, the FD_ID and
                // FG_ID of the seeded link row.
                new DefinitionSyncDAO().SyncAssignedParameterRecord(ParamTableType.BusinessConfig, 5);
                new DefinitionSyncDAO().SyncAssignedParameterGroupLinkRecord(ParamTableType.FieldGroupLink, 7, 2);
                // group_concat joins the v of every remaining row, so a plain 'new' means exactly
                // one row is left; a kept old row would give 'old,new' or 'new,old'.
                records = (string)ctx.Dao.ExecuteScalar("select group_concat(v) from SYS_BUSINESS_CONFIG");
                links = (string)ctx.Dao.ExecuteScalar("select group_concat(v) from SYS_FieldGroupLink");
            });
            Assert.Equal("new", records);
            Assert.Equal("new", links);
        }

        [Fact]
        public void TaskStateIsReadFromOneRowAndANullEndTimeReadsAsMinValue()
        {
            // The ids are stored as decimals while the asserts compare ints, so the cast converts
            // them.
            DataTable table = new DataTable();
            table.Columns.Add("TS_TaskStateId", typeof(decimal));
            table.Columns.Add("TS_PlanTaskId", typeof(decimal));
            table.Columns.Add("TS_TaskState", typeof(decimal));
            table.Columns.Add("TS_TaskBeginTime", typeof(DateTime));
            table.Columns.Add("TS_TaskEndTime", typeof(DateTime));
            table.Columns.Add("TS_TaskDetail", typeof(string));
            DateTime begin = new DateTime(2026, 12, 13, 8, 30, 0);
            // The end time is DBNull, the case the cast turns into DateTime.MinValue.
            table.Rows.Add(7m, 12m, 2m, begin, DBNull.Value, "running");

            using (IDataReader reader = table.CreateDataReader())
            {
                DataReaderProxy proxy = new DataReaderProxy(reader);
                // The explicit conversion moves the reader to its next row and builds the state
                // from it; when no row is left it yields null.
                TaskStateDefine state = (TaskStateDefine)proxy;
                Assert.Equal(7, state.ID);
                Assert.Equal(12, state.PlanTaskID);
                Assert.Equal(2, state.TaskState);
                Assert.Equal(begin, state.TaskBeginTime);
                Assert.Equal(DateTime.MinValue, state.TaskEndTime);
                Assert.Equal("running", state.TaskDetail);

                // The one row is used up, so a second read finds none.
                Assert.Null((TaskStateDefine)proxy);
            }
        }

        [Fact]
        public void AFormAnalysisComesBackFromItsSavedBytes()
        {
            // an embedded analysis that runs by itself needs no button caption
            var anal = new FormAnalDefine { ShowCondition = "[A1]>0", AutoExecute = true, UnitFindMode = "1", FindCondition = "" };
            // One floating row with group 3, so Single() after the round trip also shows that no
            // row was added or lost.
            anal.FloatingRows.Add(new FloatingRowListProp { Num = 2, MaxRowCount = 10, GroupID = 3, NeedPlusRow = true });

            // ToAnalData turns the settings into bytes and ToAnalDefine reads them back; only
            // ShowCondition, UnitFindMode and the row's GroupID and NeedPlusRow are compared.
            var back = FormAnalDefine.ToAnalDefine(FormAnalDefine.ToAnalData(anal));

            Assert.Equal("[A1]>0", back.ShowCondition);
            Assert.Equal("1", back.UnitFindMode);
            Assert.Equal(3, back.FloatingRows.Single().GroupID);
            Assert.True(back.FloatingRows.Single().NeedPlusRow);
        }

        [Fact]
        public void AbortingATaskThatRunsInASequentialGroupCancelsIt()
        {
            // The private static map from task id to cancellation source gets an entry for 9705 by
            // reflection, so AbortPlanTask has a token to cancel.
            var tokens = (Dictionary<int, CancelTokenSource>)typeof(ThreadManager).GetField("_tokes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var token = new CancelTokenSource();
            tokens[9705] = token;
            // Plan 97001 runs the comma-separated tasks 9703 and 9705; 9705 is second, so the
            // abort must find a task that is not first in its group, and it returns 1 here.
            ThreadManager.RuningPlanTaskHashtable[97001] = "9703,9705";
            try
            {
                Assert.Equal(1, ThreadManager.AbortPlanTask(9705));
                Assert.True(token.Token.IsCancellationRequested);
            }
            finally
            {
                // Both maps are static and shared by the whole run, so the planted entries go even
                // when an assert fails.
                ThreadManager.RuningPlanTaskHashtable.Remove(97001);
                tokens.Remove(9705);
            }
        }

        [Fact]
        public void AMonthlyWeekdayRunAfterItsMonthsHavePassedFallsOnThatWeekdayNextYear()
        {
            // "1-7|1": the first Sunday of January, at the start time's 09:00
            DateTime next = CommonMethod.GetNextRunTime("每月运行", DateTime.Today.AddHours(9), "1-7|1");

            // Steps forward from 1 January at 09:00 until it reaches a Sunday; because the year is
            // chosen against DateTime.Now, the expected value depends on when the test runs.
            Func<int, DateTime> firstSunday = year =>
            {
                DateTime day = new DateTime(year, 1, 1, 9, 0, 0);
                while (day.DayOfWeek != DayOfWeek.Sunday) day = day.AddDays(1);
                return day;
            };
            // this year's while it is still ahead, else next year's
            DateTime expected = firstSunday(DateTime.Today.Year) >= DateTime.Now ? firstSunday(DateTime.Today.Year) : firstSunday(DateTime.Today.Year + 1);
            Assert.Equal(expected, next);
        }
    }
}
