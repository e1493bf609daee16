/*
 * Holds the shared registries of data-query and float-copy definitions that the complex expression
 * functions build while parsing. Each registry is a dictionary created on first use and guarded by
 * its own ReaderWriterLockSlim. RegisterFunctions adds the data-query and float-copy functions to
 * a syntax so a parser can recognise them. Each parsed defining node goes through
 * Add_DQ_DefiningFunctionNode or Add_FC_DefiningFunctionNode. A declaring node creates the
 * definition for its name, and any other node for that name is applied to the existing definition
 * through DoVisit. The Get methods return a definition by name or throw
 * DA_DefinitionNotFoundException.
 */
using System.Collections.Generic;
using System.Threading;
using CaltaFen.ROL.DataAccess.Functions.Complex;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Impl;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Impl;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex
{
    /// <summary>基于表达式的数据访问引擎。</summary>
    internal sealed class EBDA_Engine : IEBDA_Engine
    {
        private readonly ReaderWriterLockSlim _queryNameToDefineLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Read and written only under _queryNameToDefineLock; null until the first query is
        /// declared.
        /// </summary>
        private volatile Dictionary<string, DataQueryDefine> _queryNameToDefine;

        private readonly ReaderWriterLockSlim _fcidToDefineLock = new ReaderWriterLockSlim();
        private volatile Dictionary<string, FloatCopyDefine> _fcidToDefine;


        /// <summary>
        /// Called by the public EBDA_Parser constructors on the syntax each parser uses.
        /// </summary>
        internal static void RegisterFunctions(com.miletra.expression.parsing.ExpressionSyntax syntax)
        {
            // 数据查询
            syntax.registerFunction(new DefineDataQuery());
            syntax.registerFunction(new DQ_AddField());
            syntax.registerFunction(new DQ_AddFields());
            syntax.registerFunction(new DQ_SetEntityScope());
            syntax.registerFunction(new DQ_SetFieldGatherType());
            syntax.registerFunction(new DQ_SetGroupByFields());
            syntax.registerFunction(new DQ_SetMasterKey());
            syntax.registerFunction(new DQ_SetRowFilter());
            syntax.registerFunction(new DQ_SetSummarizingMethod());
            syntax.registerFunction(new DQ_GetValue());

            // 浮动行拷贝
            syntax.registerFunction(new DefineFloatCopy());
            syntax.registerFunction(new FC_AutoMapFields());
            syntax.registerFunction(new FC_ClearFirstly());
            syntax.registerFunction(new FC_Condition());
            syntax.registerFunction(new FC_FieldMap());
            syntax.registerFunction(new FC_KeyFields());
            syntax.registerFunction(new FC_Method());
            syntax.registerFunction(new FC_SrcPeriod());
            syntax.registerFunction(new DoFloatCopy());
        }

        // 数据查询

        public void Add_DQ_DefiningFunctionNode(EBDQ_DefiningFunctionNode dqDefFuncNode)
        {
            DataQueryDefine dataQueryDefine;
            // First lookup under a shared read lock, which covers the case where the definition
            // already exists.
            _queryNameToDefineLock.EnterReadLock();
            try
            {
                if (_queryNameToDefine == null
                    || !_queryNameToDefine.TryGetValue(dqDefFuncNode.QueryName, out dataQueryDefine))
                    dataQueryDefine = null;
            }
            finally
            {
                _queryNameToDefineLock.ExitReadLock();
            }

            if (dataQueryDefine == null)
            {
                // Only a DefineDataQuery node may create a definition. Any other data-query node
                // for an unknown name fails here, so the declaration must be parsed before the
                // nodes that use its name.
                var decBlock = dqDefFuncNode as DefineDataQueryNode;
                if (decBlock == null)
                    throw new DA_DefinitionNotFoundException("数据查询", dqDefFuncNode.QueryName);

                // The upgradeable lock admits one potential writer at a time while readers
                // continue. The lookup is repeated because another thread may have added the name
                // after the read lock was released.
                _queryNameToDefineLock.EnterUpgradeableReadLock();
                try
                {
                    bool foundExisted;
                    if (_queryNameToDefine == null)
                    {
                        _queryNameToDefine = new Dictionary<string, DataQueryDefine>();
                        foundExisted = false;
                    }
                    else
                        foundExisted = _queryNameToDefine.TryGetValue(dqDefFuncNode.QueryName, out dataQueryDefine);

                    if (!foundExisted)
                    {
                        // Upgrades to the write lock only when the name is still absent.
                        _queryNameToDefineLock.EnterWriteLock();
                        try
                        {
                            // The new definition is built from the declaring node itself, so that
                            // node is not also visited.
                            _queryNameToDefine.Add(decBlock.QueryName, new DataQueryDefine(decBlock));
                            // Returning inside the nested try blocks still runs both finally
                            // clauses, releasing the write lock and then the upgradeable lock.
                            return;
                        }
                        finally
                        {
                            _queryNameToDefineLock.ExitWriteLock();
                        }
                    }

                }
                finally
                {
                    _queryNameToDefineLock.ExitUpgradeableReadLock();
                }
            }

            // Reached when the definition already existed, found in either lookup. The node then
            // applies itself to that definition, which also happens for a repeated declaration of
            // the same name.
            dqDefFuncNode.DoVisit(dataQueryDefine);
        }

        public DataQueryDefine GetDataQueryDefine(string queryName)
        {
            _queryNameToDefineLock.EnterReadLock();
            try
            {
                // No data query has been declared yet.
                if (_queryNameToDefine == null)
                    throw new DA_DefinitionNotFoundException("数据查询", queryName);

                DataQueryDefine result;
                if (_queryNameToDefine.TryGetValue(queryName, out result))
                    return result;
            }
            finally
            {
                _queryNameToDefineLock.ExitReadLock();
            }

            // Thrown after the finally, so the read lock has already been released.
            throw new DA_DefinitionNotFoundException("数据查询", queryName);
        }

        // 浮动行拷贝

        public void Add_FC_DefiningFunctionNode(FC_DefiningFunctionNode fcDefFuncNode)
        {
            FloatCopyDefine floatCopyDefine;
            // Follows the same read, re-check and write sequence as for data queries, keyed by the
            // float-copy identifier.
            _fcidToDefineLock.EnterReadLock();
            try
            {
                if (_fcidToDefine == null
                    || !_fcidToDefine.TryGetValue(fcDefFuncNode.FCID, out floatCopyDefine))
                    floatCopyDefine = null;
            }
            finally
            {
                _fcidToDefineLock.ExitReadLock();
            }

            if (floatCopyDefine == null)
            {
                // Only a DefineFloatCopy node can create a float-copy definition; other nodes for
                // an unknown FCID throw.
                var decBlock = fcDefFuncNode as FloatCopy.DefineFloatCopyNode;
                if (decBlock == null)
                    throw new DA_DefinitionNotFoundException("浮动行拷贝", fcDefFuncNode.FCID);

                _fcidToDefineLock.EnterUpgradeableReadLock();
                try
                {
                    bool foundExisted;
                    if (_fcidToDefine == null)
                    {
                        _fcidToDefine = new Dictionary<string, FloatCopyDefine>();
                        foundExisted = false;
                    }
                    else
                        foundExisted = _fcidToDefine.TryGetValue(fcDefFuncNode.FCID, out floatCopyDefine);

                    if (!foundExisted)
                    {
                        _fcidToDefineLock.EnterWriteLock();
                        try
                        {
                            _fcidToDefine.Add(decBlock.FCID, new FloatCopyDefine(decBlock));
                            return;
                        }
                        finally
                        {
                            _fcidToDefineLock.ExitWriteLock();
                        }
                    }

                }
                finally
                {
                    _fcidToDefineLock.ExitUpgradeableReadLock();
                }
            }

            // Non-declaring float-copy nodes, and a repeated declaration of an existing FCID, are
            // applied to the stored definition.
            fcDefFuncNode.DoVisit(floatCopyDefine);
        }

        public FloatCopyDefine GetFloatCopyDefine(string fcid)
        {
            _fcidToDefineLock.EnterReadLock();
            try
            {
                // No float copy has been declared yet.
                if (_fcidToDefine == null)
                    throw new DA_DefinitionNotFoundException("浮动行拷贝", fcid);

                FloatCopyDefine result;
                if (_fcidToDefine.TryGetValue(fcid, out result))
                    return result;
            }
            finally
            {
                _fcidToDefineLock.ExitReadLock();
            }

            throw new DA_DefinitionNotFoundException("浮动行拷贝", fcid);
        }
    }
}
