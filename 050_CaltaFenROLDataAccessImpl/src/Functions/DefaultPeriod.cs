/*
 * Implements the DEFAULTPERIOD expression function, which yields one period code as a string. The
 * node takes its task from the parser in InitNode. On evaluation it lists the task's period entity
 * rows that fall inside the task's period range, then asks EntityTreeSystemOption for the default
 * period of the first row's period type at the current time. The same lookup serves both
 * evaluation, through GetResult, and SQL generation, where the code is written as a quoted
 * literal. SQL conversion is refused until InitContext has run.
 */
using System.Collections.Generic;
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;
using com.miletra.period;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    class DefaultPeriod : Function, FunctionNodeCreator
    {
        class DefaultPeriodNode : FunctionNode
        {
            /// <summary>
            /// Zero until InitNode copies the parser's default task; GetDefaultPeriod and
            /// GetPeriodsInTask both use it.
            /// </summary>
            private int _taskId;
            private string _dataArea = string.Empty;
            /// <summary>
            /// Defaults to false, so canConvertToSQL reports false for a node whose InitContext has
            /// not been called.
            /// </summary>
            private bool _canConvertSql;

            public DefaultPeriodNode(Token token, Function function)
                : base(token, function)
            {
            }

            #region FunctionNode 成员 

            public override void InitContext(ExprGlobalContext context)
            {
                _canConvertSql = true;
                base.InitContext(context);
            }

            /// <summary>
            /// The node's task is the parser's default task, the task the formula is parsed for.
            /// </summary>
            public override void InitNode(GlobalParser globalParser)
            {
                _taskId = globalParser.DefaultTaskId;
            }

            /// <summary>
            /// The period is resolved at SQL build time from the ambient AppUtils.CurrentContext,
            /// not from an execution context, and emitted as a single-quoted string padded with a
            /// space on each side; an empty result gives a pair of empty quotes.
            /// </summary>
            public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
            {
                sqlBuffer.Append(" '")
                    .Append(this.GetDefaultPeriod(AppUtils.CurrentContext))
                    .Append("' ");
            }

            public override bool canConvertToSQL(int databaseType)
            {
                return _canConvertSql;
            }

            public override int GetResultType()
            {
                return DataType.DATATYPE_STRING;
            }

            public override AbstractData GetResult(ExprExecContext exprExecContext)
            {
                // Evaluation needs a ROLExecContext as the global context; the cast throws for any
                // other type.
                ROLExecContext context = (ROLExecContext)exprExecContext.GlobalContext;
                IContext ndqContext = context.Context;
                return new StringData(GetDefaultPeriod(ndqContext));
            }

            #endregion

            /// <summary>
            /// Returns an empty string when the task has no period rows in range. Only the first
            /// listed row is used, and only for its period type; the actual result comes from the
            /// system option for that type, the task id as text and the current time.
            /// </summary>
            public string GetDefaultPeriod(IContext context)
            {
                string defaultPeriod = string.Empty;
                List<string> periodsInTask = this.GetPeriodsInTask(context, _taskId);
                if (periodsInTask != null && periodsInTask.Count > 0)
                {
                    defaultPeriod = EntityTreeSystemOption.GetDefaultPeriod(new PeriodWrapper(periodsInTask[0]).Type, _taskId.ToString(), System.DateTime.Now);
                }
                return defaultPeriod;
            }

            /// <summary>
            /// Builds the list of period keys for the task, or returns an empty list when the task
            /// define is not found or no view was picked.
            /// </summary>
            private List<string> GetPeriodsInTask(IContext context, int task)
            {
                List<string> values = new List<string>();
                IRunTimeViewCtlWithAuthority authority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
                TaskDefine taskDefine = authority.QueryTaskDefine(task);
                if (taskDefine == null)
                {
                    return values;
                }
                ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
                int[] ids = taskDefine.MasterEntitiesID;
                IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
                IEntityViewRuntimeController viewController = manager.GetEntityViewRuntimeController();
                EntityViewDefine entityViewDefine = null;
                int i;
                // Walks the task's master entities and stops at the first whose table is a period
                // entity; that view is the one queried below.
                for (i = 0; i < ids.Length; i++)
                {
                    entityViewDefine = viewController.QueryEntityView(ids[i]);
                    if (simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                    {
                        break;
                    }
                }
                if (entityViewDefine == null)
                {
                    return values;
                }
                IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
                query.MasterKeys = new com.miletra.expression.common.NameValueSet();
                query.LoadMode = EntityLoadMode.EntityOnly;
                // Rows are filtered by the caller's authority, versions are not restricted by
                // date, and the data area code is empty.
                query.FilterRowByAuthority = true;
                query.EntityView = entityViewDefine;
                query.QueryVersionDate = TableDefine.DateVersionForAll;
                query.DefaultTaskId = task;
                query.DataAreaCode = "";
                // Both bounds are the first dates of periods. A row is kept when its own first
                // date lies from the start of FromPeriod through the start of ToPeriod inclusive,
                // so a row starting after ToPeriod begins is skipped.
                System.DateTime fromPeriodStart = new PeriodWrapper(taskDefine.FromPeriod).GetFirstDate();
                System.DateTime toPeriodStart = new PeriodWrapper(taskDefine.ToPeriod).GetFirstDate();
                using (IEntityTable table = query.ExecuteQuery(context))
                {
                    for (int j = 0; j < table.Count; j++)
                    {
                        IDataRow row = table[j];
                        System.DateTime dt = new PeriodWrapper(((object)row.EntityKey).ToString()).GetFirstDate();
                        if (dt < fromPeriodStart || dt > toPeriodStart)
                        {
                            continue;
                        }
                        // The key data, not the EntityKey text used for the date check, is what
                        // gets returned.
                        values.Add(row.EntityKeyData);
                    }
                }
                return values;
            }

        }

        public DefaultPeriod()
            : base("DEFAULTPERIOD", "取默认时期", "其它函数")
        {
            Description = "取当前时间对应对应的时期";
        }

        #region FunctionNodeCreator 成员 

        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            return new DefaultPeriodNode(token, function);
        }

        #endregion
    }
}
