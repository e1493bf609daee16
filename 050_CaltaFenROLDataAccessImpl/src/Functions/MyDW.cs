/*
 * Implements MYDW, which returns the keys of the entities linked to the current user, each
 * followed by a semicolon, optionally with their direct or all children. GetMyDW reads three
 * constant boolean arguments and serves parts of the answer from entries cached in the IContext
 * under names suffixed with the data area. Otherwise it calls GetMyDWWithoutCache, which queries
 * the task's first non-period master entity and refills those entries. In SQL, a long result is
 * moved into a temporary table and referenced by a subquery. SQL conversion needs InitContext to
 * have run and a USER_ID variable in the parser.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using static com.miletra.authority.Integration;
using com.miletra.expression;
using com.miletra.expression.@var;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;
using com.miletra.util;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    sealed class MyDW : Function, FunctionNodeCreator
    {
        public MyDW()
            : base("MYDW", "获取当前用户关联的单位（可以包含关联单位的直接下级或者所有下级）", "其它函数")
        {
            Description = "获取当前用户关联的单位（可以包含关联单位的直接下级或者所有下级）";
            // When an argument is omitted or dynamic, GetMyDW applies these defaults: contain own
            // true, get children false, all children false. The third only matters when the second
            // is true.
            appendParameter("IsContainOwn", "是否包含当前关联的单位，默认值为true（包含当前关联的单位）", DataType.DATATYPE_BOOLEAN, true, false, string.Empty);
            appendParameter("IsGetChildren", "是否获取下级单位，默认值为false（不获取直接下级单位或者所有下级单位，此时第三个参数不起作用）", DataType.DATATYPE_BOOLEAN, true, false, string.Empty);
            appendParameter("IsGetAllChildren", "是否获取所有下级单位，该参数只在第二个参数为true时起作用，默认值为false（获取直接下级单位）", DataType.DATATYPE_BOOLEAN, true, false, string.Empty);
        }

        private sealed class MyDWNode : FunctionNode
        {
            /// <summary>
            /// Prefixes of the IContext cache keys; each is joined with an underscore and the data
            /// area, e.g. MYDW_A for data area A, or MYDW_ for an empty one.
            /// </summary>
            private const string Const_MyDW = "MYDW";
            private const string Const_MyDirectDW = "MYDIRECTDW";
            private const string Const_MyAllChildren = "MYALLCHILDREN";
            /// <summary>
            /// Null until InitContext; canConvertToSQL then refuses, and generateSQLExpression
            /// falls back to the ambient context.
            /// </summary>
            private ExprGlobalContext _exprGlobalContext;
            /// <summary>
            /// Filled from the parser's default task only while still not positive; used only when
            /// the SQL path has no ROLExecContext.
            /// </summary>
            private int _taskId;
            /// <summary>
            /// Static, so the count is shared by every node in the process; it is incremented on
            /// each SQL generation.
            /// </summary>
            private static int curDWCount;
            /// <summary>
            /// Set in InitNode when any parser variable manager defines USER_ID.
            /// </summary>
            private bool _isRealTimeQuery;

            public MyDWNode(Token token, Function function, NodeList parameters)
                : base(token, function)
            {
                this.parameters = parameters;
                this._exprGlobalContext = null;
                this._isRealTimeQuery = false;
                _taskId = 0;
            }

            #region FunctionNode 成员 

            public override void InitContext(ExprGlobalContext exprGlobalContext)
            {
                this._exprGlobalContext = exprGlobalContext;
            }

            public override void InitNode(GlobalParser globalParser)
            {
                this._isRealTimeQuery = false;
                // The loop has no early exit, so a USER_ID found in any manager sets the flag.
                // InitNode resets the flag first, so a repeated call reflects the current
                // variables.
                foreach (VariableManager vm in globalParser.Variables)
                {
                    if (vm.find("USER_ID") != null)
                    {
                        this._isRealTimeQuery = true;
                    }
                }
                if (_taskId <= 0)
                {
                    _taskId = globalParser.DefaultTaskId;
                }
            }

            public override bool canConvertToSQL(int databaseType)
            {
                // All three must hold: every argument convertible to SQL, a USER_ID variable seen
                // in InitNode, and a context from InitContext.
                return this.parameters.canConvertToSQL(databaseType) && this._isRealTimeQuery
                    && this._exprGlobalContext != null;
            }

            public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
            {
                curDWCount++;

                ROLExecContext context = this._exprGlobalContext as ROLExecContext;

                string myDwResult;
                IDao myDao;
                // Without a ROLExecContext, the ambient context, this node's task id and an empty
                // data area are used. Otherwise the execution context's task and data area are
                // used, which also selects different cache keys.
                if (context == null)
                {
                    IContext ndqContext = AppUtils.CurrentContext;
                    myDwResult = GetMyDW(ndqContext, _taskId, string.Empty);
                    myDao = ndqContext.Dao;
                }
                else
                {
                    IContext ndqContext = context.Context;
                    myDwResult = GetMyDW(context.Context, context.TaskId, context.DataAreaCode);
                    myDao = ndqContext.Dao;
                }

                // Results up to 3900 characters are emitted as a quoted literal, e.g. 'A;B;'.
                // Longer ones are stored in a temporary table and replaced by an unquoted subquery
                // over that table.
                if (myDwResult.Length > 3900)
                {
                    myDwResult = PrepareTempTableData(myDao, myDwResult);

                    sqlBuffer.AppendFormat("{0}", myDwResult);
                }
                else
                {
                    sqlBuffer.AppendFormat("'{0}'", myDwResult);
                }
            }

            /// <summary>
            /// Creates a one-column temporary table, inserts the whole joined string as a single
            /// row through a bound parameter, and returns a parenthesised subquery over it. The
            /// table name is TMP_ followed by an OrderGenerator string.
            /// </summary>
            private string PrepareTempTableData(IDao dao, string stringBuilder)
            {
                System.Text.StringBuilder sqlSb = new System.Text.StringBuilder(256);

                IDdlOps ddlOpt = dao.ForDdlOps();
                string tempTableName = string.Format("TMP_{0}", OrderGenerator.NewStringOrder());
                TempTableDropper dropper = new TempTableDropper(1);
                try
                {
                    sqlSb.Length = 0;
                    // DM gets a global temporary table with a CLOB column whose rows are deleted
                    // on commit. Other databases get a temporary table with a text column, and
                    // MySql additionally uses the Memory engine.
                    if (dao.DatabaseType == DatabaseType.DM)
                    {
                        sqlSb.Append("Create Global Temporary Table ");
                    }
                    else
                    {
                        sqlSb.Append("Create Temporary Table ");
                    }
                    sqlSb.Append(tempTableName); //临时表名
                    sqlSb.Append(" (code ");//建列信息
                    if (dao.DatabaseType == DatabaseType.DM)
                    {
                        sqlSb.Append("CLOB");
                    }
                    else
                    {
                        sqlSb.Append("text");
                    }
                    sqlSb.Append(")");
                    if (dao.DatabaseType == DatabaseType.DM)
                    {
                        sqlSb.Append(" On Commit Delete Rows");
                    }
                    else if (dao.DatabaseType == DatabaseType.MySql)
                    {
                        sqlSb.Append("  Engine = Memory");
                    }
                    ddlOpt.DoCreate(sqlSb.ToString());
                    // The table is registered with the dropper only after DoCreate succeeds, so
                    // the finally block schedules a drop at transaction completion only for a
                    // table that exists.
                    dropper.AddTempTable(tempTableName);
                }
                finally
                {
                    if (dropper.TempTableCount > 0)
                    {
                        dropper.DropTempTablesOnTransactionCompleted(dao);
                    }
                }
                sqlSb.Length = 0;
                sqlSb.Append("INSERT INTO ").Append(tempTableName).Append("(code) VALUES (:p1)");
                // The statement is written with :p1; for databases other than DM, the colon is
                // replaced by the provider's parameter token.
                if (dao.DatabaseType != DatabaseType.DM)
                {
                    sqlSb.Replace(":", dao.DatabaseParameterToken);
                }
                IDaParameter param = dao.CreateParameter("p1", DbType.String, stringBuilder);
                dao.ExecuteNonQuery(sqlSb.ToString(), param);

                string result = string.Format(" (select code from {0}) ", tempTableName);
                return result;
            }

            public override int GetResultType()
            {
                return DataType.DATATYPE_STRING;
            }

            public override AbstractData GetResult(ExprExecContext exprExecContext)
            {
                ROLExecContext context = (ROLExecContext)exprExecContext.GlobalContext;
                IContext ndqContext = context.Context;
                string result = this.GetMyDW(ndqContext, context.TaskId, context.DataAreaCode);
                return new StringData(result);
            }

            #endregion

            private string GetMyDW(IContext context, int taskId, string dataArea)
            {
                System.Text.StringBuilder value = new System.Text.StringBuilder();
                bool isContainOwn = true;
                // An argument is read only when it is present and not dynamic, and it is evaluated
                // with a null execution context; otherwise the default above stays.
                if (!parameters[0].ContainsDynamicData && !(parameters[0] is VoidNode))
                {
                    isContainOwn = parameters[0].GetResult(null).AsBool;
                }
                bool isGetChildren = false;
                if (!parameters[1].ContainsDynamicData && !(parameters[1] is VoidNode))
                {
                    isGetChildren = parameters[1].GetResult(null).AsBool;
                }
                bool isGetAllChildren = false;
                if (!parameters[2].ContainsDynamicData && !(parameters[2] is VoidNode))
                {
                    isGetAllChildren = parameters[2].GetResult(null).AsBool;
                }
                string myDW = string.Format("{0}_{1}", Const_MyDW, dataArea);
                string myDirectDW = string.Format("{0}_{1}", Const_MyDirectDW, dataArea);
                string myAllChildren = string.Format("{0}_{1}", Const_MyAllChildren, dataArea);

                // A cache miss on any needed part abandons the partial result and recomputes
                // everything through GetMyDWWithoutCache, which also refreshes the cache entries.
                if (isContainOwn)
                {
                    if (context.ContainsKey(myDW) && context[myDW] != null)
                    {
                        string contextDW = context[myDW].ToString();
                        value.Append(contextDW);
                    }
                    else
                    {
                        return GetMyDWWithoutCache(context, taskId, dataArea, true, isGetChildren, isGetAllChildren);
                    }
                }

                // With children requested, the cached pieces are concatenated with own keys first.
                // For example, MYDW_ holding A; and MYDIRECTDW_ holding B;C; give A;B;C;.
                if (isGetChildren)
                {
                    if (isGetAllChildren)
                    {
                        if (context.ContainsKey(myAllChildren) && context[myAllChildren] != null)
                        {
                            string contextAllChildren = context[myAllChildren].ToString();
                            value.Append(contextAllChildren);
                        }
                        else
                        {
                            return GetMyDWWithoutCache(context, taskId, dataArea, isContainOwn, true, true);
                        }
                    }
                    else
                    {
                        if (context.ContainsKey(myDirectDW) && context[myDirectDW] != null)
                        {
                            string contextDirectDW = context[myDirectDW].ToString();
                            value.Append(contextDirectDW);
                        }
                        else
                        {
                            return GetMyDWWithoutCache(context, taskId, dataArea, isContainOwn, true, false);
                        }
                    }
                    return value.ToString();
                }
                // When children are not requested, the value built from the cache is not returned;
                // the keys are recomputed by the uncached path.
                return GetMyDWWithoutCache(context, taskId, dataArea, isContainOwn, false, isGetAllChildren);
            }

            /// <summary>
            /// Computes the answer from the database and stores each piece it builds in the context
            /// cache. Returns an empty string when the context is missing, the task id is not
            /// positive, the task define is not found, or a master entity view met before the first
            /// non-period one is missing.
            /// </summary>
            private string GetMyDWWithoutCache(IContext context, int taskId, string dataArea, bool isContainOwn, bool isGetChildren, bool isGetAllChildren)
            {
                if (context == null || taskId <= 0)
                {
                    return string.Empty;
                }
                CaltaFen.Framework.ROLContext rolContext = CaltaFen.Nep.Context.GetRolContext(context);
                DefinitionsCache definitionsCache = (DefinitionsCache)rolContext.Instance.CompiledCache;
                TaskDefine taskDefine = definitionsCache.ViewDefinitions.GetTask(taskId);
                if (taskDefine == null)
                {
                    return string.Empty;
                }

                System.Text.StringBuilder strMyDW = new System.Text.StringBuilder();
                com.miletra.expression.@var.Variable userIDVariable = rolContext.EnvVariables.find("USER_ID");
                int userId;
                // The USER_ID environment variable wins over the context's user, and a value of
                // zero also falls back to the context's user.
                if (userIDVariable == null)
                {
                    userId = rolContext.UserID;
                }
                else
                {
                    userId = userIDVariable.VarValue.AsInt;
                }

                if (userId == 0)
                    userId = rolContext.UserID;

                System.Collections.IList linkedEntitiesKey = new System.Collections.Generic.List<string>();
                Default.UserEntityLinkManager.getUserLinkedEntitysKey(userId, linkedEntitiesKey);

                EntityViewDefine entityViewDefine = null;
                // The first master entity whose table is not a period entity is the one queried.
                foreach (int entityId in taskDefine.MasterEntitiesID)
                {
                    var tmpDefine = definitionsCache.DataDefinitions.EntityViewController.QueryEntityView(entityId);
                    if (tmpDefine == null)
                    {
                        return string.Empty;
                    }
                    if (!definitionsCache.DataDefinitions.IsPeriodEntity(tmpDefine.TableID))
                    {
                        entityViewDefine = tmpDefine;
                        break;
                    }
                }

                var query = DefaultDataAccessProvider.NewEntityQuery(context);
                query.EntityView = entityViewDefine;
                query.DataAreaCode = dataArea;
                query.MasterKeys = new com.miletra.expression.common.NameValueSet();
                query.DefaultTaskId = taskId;
                // No authority filter is applied, so every row of the view in the data area is
                // available for the lookups below.
                query.AuthorityOperations = -1;
                query.FilterRowByAuthority = false;

                var table = query.ExecuteQuery(context);
                try
                {
                    // Linked keys with no row in the queried table are dropped, and iterating
                    // backwards keeps RemoveAt from shifting entries not yet visited. For example,
                    // linked keys A and X with no row for X leave only A.
                    for (int i = linkedEntitiesKey.Count - 1; i >= 0; i--)
                    {
                        string entityKey = linkedEntitiesKey[i].ToString();
                        IDataRow row = table.FindByEntityKey(entityKey);
                        if (row == null)
                        {
                            linkedEntitiesKey.RemoveAt(i);
                        }
                    }
                    StringBuilder sb = new StringBuilder();
                    // sb mirrors strMyDW for one piece at a time, so each cache entry holds only
                    // its own keys; it is cleared before the children piece.
                    if (isContainOwn)
                    {
                        foreach (object entitykey in linkedEntitiesKey)
                        {
                            strMyDW.AppendFormat("{0};", entitykey);
                            sb.AppendFormat("{0};", entitykey);
                        }
                        string key = string.Format("{0}_{1}", Const_MyDW, dataArea);
                        context[key] = sb.ToString();
                    }
                    if (isGetChildren)
                    {
                        if (isGetAllChildren)
                        {
                            sb.Length = 0;
                            // The full tree is built before GetAllChildRows is called for each
                            // linked key.
                            table.BuildFullTree();
                            foreach (var entityKey in linkedEntitiesKey)
                            {
                                var children = table.GetAllChildRows(entityKey);
                                foreach (var childRow in children)
                                {
                                    strMyDW.AppendFormat("{0};", childRow.EntityKeyData);
                                    sb.AppendFormat("{0};", childRow.EntityKeyData);
                                }
                            }
                            string allChildrenKey = string.Format("{0}_{1}", Const_MyAllChildren, dataArea);
                            context[allChildrenKey] = sb.ToString();
                        }
                        else
                        {
                            sb.Length = 0;
                            foreach (var entityKey in linkedEntitiesKey)
                            {
                                var children = table.GetChildRows(entityKey);
                                foreach (var childRow in children)
                                {
                                    strMyDW.AppendFormat("{0};", childRow.EntityKeyData);
                                    sb.AppendFormat("{0};", childRow.EntityKeyData);
                                }
                            }
                            string directChildrenKey = string.Format("{0}_{1}", Const_MyDirectDW, dataArea);
                            context[directChildrenKey] = sb.ToString();
                        }
                    }
                }
                finally
                {
                    // The table is disposed even when a lookup throws.
                    if (table != null)
                        table.Dispose();
                }
                return strMyDW.ToString();
            }
        }

        #region FunctionNodeCreator 成员 

        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            return new MyDWNode(token, function, parameters);
        }

        #endregion
    }
}
