/*
 * Evaluates a float-copy call inside the expression engine. It looks up the copy definition named
 * by the first argument, runs the copy for the current dimension keys, and reports which field
 * UIDs the copy reads and writes. The definition is fetched from the engine once and then cached.
 * The read and write UID sets are computed together on first demand, by building source and
 * destination data queries from the definition's field maps and inspecting only their fields.
 * InitNode must run before the UID methods, because those queries use the task id it stores.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.expression.token;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Impl;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class DoFloatCopyNode : EBDA_FunctionNode
    {
        /// <summary>
        /// Definition identifier, taken from the literal first argument; it is also returned as the
        /// execute identifier.
        /// </summary>
        private readonly string _fcid;
        private readonly IEBDA_Engine _engine;
        /// <summary>
        /// Set by InitNode from the parser's default task id. It stays 0 until then, and ParseUids
        /// uses it both for parsing the definition and for finding the master dimension.
        /// </summary>
        private int _taskId;
        /// <summary>
        /// Filled lazily by GetInfo; volatile so that the unlocked first check sees a fully
        /// assigned reference.
        /// </summary>
        private volatile FloatCopyInfo _info;
        /// <summary>
        /// Read and write UID caches, where null means not yet computed. ParseUids assigns them,
        /// and the getters copy their contents into the caller's set instead of handing them out.
        /// </summary>
        private volatile HashSet<int> _rFieldUids;
        private volatile HashSet<int> _wFieldUids;
        private readonly Object _infoLock = new object();
        /// <summary>
        /// An upgradeable read lock followed by a write lock lets one thread run ParseUids while
        /// the others wait and then reuse its result.
        /// </summary>
        private readonly ReaderWriterLockSlim _uidsLock = new ReaderWriterLockSlim();

        internal DoFloatCopyNode(Token token, EBDA_Function function, NodeList parameters, IEBDA_Engine engine) : base(token, function, parameters)
        {
            if (engine == null) { throw new ArgumentNullException("engine"); }
            _fcid = GetArgumentX(0);
            _engine = engine;
        }

        /// <summary>
        /// Double-checked locking: the unlocked check serves the common case, and the check inside
        /// the lock stops two threads from both asking the engine for the definition.
        /// </summary>
        private FloatCopyInfo GetInfo()
        {
            if (_info != null) { return _info; }
            lock (_infoLock)
            {
                if (_info != null) { return _info; }
                return _info = _engine.GetFloatCopyDefine(_fcid).ToInfo();
            }
        }

        public override int GetResultType()
        {
            return com.miletra.expression.data.AbstractData.TYPE_VOID;
        }

        public override void InitNode(GlobalParser globalParser)
        {
            _taskId = globalParser.DefaultTaskId;
        }

        public override String GetExecuteIdentifier()
        {
            return _fcid;
        }

        /// <summary>
        /// The fast path copies the cached set without locking. Otherwise it takes the upgradeable
        /// lock and checks again, since another thread may have filled the cache while this one
        /// waited. Only then does it parse under the write lock. The cache is read again after the
        /// locks are released, and if ParseUids left it null an exception is thrown.
        /// </summary>
        public override void GetReadFieldUIDs(HashSet<int> uids)
        {
            HashSet<int> set = _rFieldUids;
            if (set != null)
            {
                foreach (int uid in set) { uids.Add(uid); }
                return;
            }
            _uidsLock.EnterUpgradeableReadLock();
            try
            {
                set = _rFieldUids;
                if (set != null)
                {
                    foreach (int uid in set) { uids.Add(uid); }
                    return;
                }
                _uidsLock.EnterWriteLock();
                try { ParseUids(); }
                finally { _uidsLock.ExitWriteLock(); }
            }
            finally { _uidsLock.ExitUpgradeableReadLock(); }
            set = _rFieldUids;
            if (set != null)
            {
                foreach (int uid in set) { uids.Add(uid); }
                return;
            }
            throw new Exception("程序实现错误");
        }

        /// <summary>
        /// Uses the same locked lazy fill as GetReadFieldUIDs. One ParseUids call fills both
        /// caches, so whichever getter runs first pays for the parse.
        /// </summary>
        public override void GetWriteFieldUIDs(HashSet<int> uids)
        {
            HashSet<int> set = _wFieldUids;
            if (set != null)
            {
                foreach (int uid in set) { uids.Add(uid); }
                return;
            }
            _uidsLock.EnterUpgradeableReadLock();
            try
            {
                set = _wFieldUids;
                if (set != null)
                {
                    foreach (int uid in set) { uids.Add(uid); }
                    return;
                }
                _uidsLock.EnterWriteLock();
                try { ParseUids(); }
                finally { _uidsLock.ExitWriteLock(); }
            }
            finally { _uidsLock.ExitUpgradeableReadLock(); }
            set = _wFieldUids;
            if (set != null)
            {
                foreach (int uid in set) { uids.Add(uid); }
                return;
            }
            throw new Exception("程序实现错误");
        }

        /// <summary>
        /// Requires a non-empty set of current dimension values; a null or empty set throws before
        /// any data is touched. The task id passed on comes from the execution context, not from
        /// _taskId. The method returns VOID, matching the void result type.
        /// </summary>
        public override com.miletra.expression.data.AbstractData GetResult(ExprExecContext context)
        {
            ROLExecContext rolContext = (ROLExecContext)context.GlobalContext;
            INameValueProvider dimValues = context.CurrentDimValues;
            if (dimValues == null || dimValues.Count == 0)
            {
                throw new Exception("传递给FloatCopy的当前维度键值集为空");
            }
            FloatCopyImpl.DoFloatCopy(rolContext.Context, GetInfo(), rolContext.TaskId, dimValues);
            return com.miletra.expression.data.VoidData.VOID;
        }

        /// <summary>
        /// Builds a source query with the definition's task, form and row filter, and a destination
        /// query with its task and form. It adds one expression column per field map to each query
        /// and collects the UIDs of the fields each built query resolves. For example, maps A to X
        /// and B to Y give read UIDs for A and B and write UIDs for X and Y. With no source task,
        /// only the destination side is built and the read set becomes empty.
        /// </summary>
        private void ParseUids()
        {
            int taskId = _taskId;
            FloatCopyInfo info = GetInfo();
            // EnsureParsed is called with the node's task id before any of the definition's
            // properties are read here.
            info.EnsureParsed(taskId);
            int? srcTaskId = info.SrcTaskId;
            if (srcTaskId == null)
            {
                ParseOnlyDestUids();
                _rFieldUids = new HashSet<int>();
                return;
            }
            IContext ctx = AppUtils.CurrentContext;
            String masterDim = ROLDataUtils.GetMasterDimName(ctx, taskId);
            NameValueSet nvs = new NameValueSet();
            // The master keys carry only the task's master dimension, with a fixed value, and are
            // set on both queries before BuildQuery.
            nvs[masterDim] = "IgnoreIsOK";

            DefinitionsCache cache = (DefinitionsCache)Context.GetRolContext(ctx).Instance.CompiledCache;
            DataQueryImpl srcDQ = new DataQueryImpl(cache);
            srcDQ.DefaultTaskId = srcTaskId.Value;
            srcDQ.DefaultGroupName = info.SrcFormCode;
            srcDQ.RowFilter = info.Condition;
            srcDQ.MasterKeys = new NameValueSet(nvs);
            DataQueryImpl destDQ = new DataQueryImpl(cache);
            destDQ.DefaultTaskId = info.DestTaskId;
            destDQ.DefaultGroupName = info.DestFormCode;
            destDQ.MasterKeys = new NameValueSet(nvs);
            IList<IFieldMap> fmList = info.FieldMaps;
            foreach (IFieldMap fm in fmList)
            {
                srcDQ.AddExpressionColumn(fm.SrcFieldName);
                destDQ.AddExpressionColumn(fm.DestFieldName);
            }
            // Only the QueryFields of the built query are used; the query is not run here.
            QueryFields qFields = srcDQ.BuildQuery(ctx).QueryFields;
            HashSet<int> rIds = new HashSet<int>();
            for (int i = 0, c = qFields.Count; i < c; i++)
            {
                rIds.Add(qFields[i].UID);
            }
            // The read set is published before the write set. A concurrent unlocked
            // GetWriteFieldUIDs may still see null, fall through to the lock and wait there for
            // this call to finish.
            _rFieldUids = rIds;
            qFields = destDQ.BuildQuery(ctx).QueryFields;
            HashSet<int> wIds = new HashSet<int>();
            for (int i = 0, c = qFields.Count; i < c; i++)
            {
                wIds.Add(qFields[i].UID);
            }
            _wFieldUids = wIds;
        }

        /// <summary>
        /// Destination half of ParseUids, used for a definition without a source task. It fills
        /// only _wFieldUids and leaves the read set to the caller.
        /// </summary>
        private void ParseOnlyDestUids()
        {
            int taskId = _taskId;
            FloatCopyInfo info = GetInfo();
            info.EnsureParsed(taskId);
            IContext ctx = AppUtils.CurrentContext;
            String masterDim = ROLDataUtils.GetMasterDimName(ctx, taskId);
            NameValueSet nvs = new NameValueSet();
            nvs[masterDim] = "IgnoreIsOK";

            DefinitionsCache cache = (DefinitionsCache)Context.GetRolContext(ctx).Instance.CompiledCache;
            DataQueryImpl destDQ = new DataQueryImpl(cache);
            destDQ.DefaultTaskId = info.DestTaskId;
            destDQ.DefaultGroupName = info.DestFormCode;
            destDQ.MasterKeys = new NameValueSet(nvs);
            IList<IFieldMap> fmList = info.FieldMaps;
            foreach (IFieldMap fm in fmList)
            {
                destDQ.AddExpressionColumn(fm.DestFieldName);
            }
            QueryFields qFields = destDQ.BuildQuery(ctx).QueryFields;
            HashSet<int> wIds = new HashSet<int>();
            for (int i = 0, c = qFields.Count; i < c; i++)
            {
                wIds.Add(qFields[i].UID);
            }
            _wFieldUids = wIds;
        }
    }
}
