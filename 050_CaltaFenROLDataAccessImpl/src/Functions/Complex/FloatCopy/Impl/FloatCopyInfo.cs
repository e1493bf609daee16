/*
 * Holds one float-copy definition and resolves its source and destination identifiers into form
 * codes and task ids once, on first use. EnsureParsed does this under a lock with a double check,
 * writing the resolved values before setting the volatile _parsed flag. The four getters throw
 * until that flag is set. TryParseId splits an identifier into a form code, an optional "_F"
 * region number and an optional "@" link code. GetLinkedTask turns a link code into a linked task
 * through the task-link runtime controller.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Enums;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Impl
{
    sealed class FloatCopyInfo
    {
        readonly internal string FCID;

        readonly internal string Src;
        readonly internal string Dest;
        readonly internal string Condition;
        readonly internal bool IsClearFirstly;
        readonly internal string ClearCondition;
        readonly internal bool IsAutoMapFields;
        readonly internal Method Method;
        readonly internal string[] KeyFields;
        readonly internal IList<IFieldMap> FieldMaps;
        readonly internal string[] SrcPeriodParts;
        readonly internal IList<IOrderBy> SrcOrderBys;

        volatile bool _parsed;
        volatile string _srcFormCode;
        volatile string _destFormCode;
        int? _srcTaskId;
        volatile int _destTaskId;

        readonly object _lock = new object();

        internal FloatCopyInfo(string fcid, string src, string dest, string condition, bool isClearFirstly, string clearCondiction, bool isAutoMapFields,
            Method method, string[] keyFields, IList<IFieldMap> fieldsMap, string[] srcPeriodParts, IList<IOrderBy> srcOrderBys)
        {
            FCID = fcid;
            Src = src;
            Dest = dest;
            Condition = condition;
            IsClearFirstly = isClearFirstly;
            ClearCondition = clearCondiction;
            IsAutoMapFields = isAutoMapFields;

            // A null Method falls back to Append.
            Method = method ?? Method.Append;
            KeyFields = keyFields;
            FieldMaps = fieldsMap;
            SrcPeriodParts = srcPeriodParts;
            SrcOrderBys = srcOrderBys;
        }

        /// <summary>
        /// Throws until EnsureParsed has run, as do DestFormCode, SrcTaskId and DestTaskId.
        /// </summary>
        internal string SrcFormCode
        {
            get
            {
                if (_parsed)
                {
                    return _srcFormCode;
                }
                else
                {
                    throw new Exception("implementation error.");
                }
            }
        }

        internal string DestFormCode
        {
            get
            {
                if (_parsed)
                {
                    return _destFormCode;
                }
                else
                {
                    throw new Exception("implementation error.");
                }
            }
        }

        internal int? SrcTaskId
        {
            get
            {
                if (_parsed)
                {
                    return _srcTaskId;
                }
                else
                {
                    throw new Exception("implementation error.");
                }
            }
        }

        internal int DestTaskId
        {
            get
            {
                if (_parsed)
                {
                    return _destTaskId;
                }
                else
                {
                    throw new Exception("implementation error.");
                }
            }
        }

        /// <summary>
        /// The outer test skips the lock once parsing is done. The inner test stops a thread that
        /// waited on the lock from parsing a second time. With no "@" part in an identifier, its
        /// task resolves to destTaskId.
        /// </summary>
        internal void EnsureParsed(int destTaskId)
        {
            if (!_parsed)
            {
                lock (_lock)
                {
                    if (!_parsed)
                    {
                        ITaskLinkRuntimeController tasklinkRuntimeCtrlr = TaskLinkManagerFactory.NewInstance().GetRuntimeController();

                        string srcFormCode = null;
                        int srcDataRegionId = -1;
                        int? srcTaskId = null;

                        string destFormCode;
                        int destDataRegionId;
                        int? taskLinkTaskId_dest;
                        if (!TryParseId(tasklinkRuntimeCtrlr, this.Dest, destTaskId, out destFormCode, out destDataRegionId, out taskLinkTaskId_dest))
                        {
                            throw new Exception(string.Format("浮动行拷贝目标区域标识（{0}）解析失败", this.Dest));
                        }

                        // An empty Src is allowed and leaves the source task null, which
                        // DoFloatCopy treats as clear-only.
                        if (!string.IsNullOrEmpty(this.Src) && !TryParseId(tasklinkRuntimeCtrlr, this.Src, destTaskId, out srcFormCode, out srcDataRegionId, out srcTaskId))
                        {
                            throw new Exception(string.Format("浮动行拷贝源区域标识（{0}）解析失败", this.Src));
                        }

                        // _parsed is written last, so a thread that reads it as true also sees the
                        // fields written before it.
                        this._srcFormCode = srcFormCode;
                        this._destFormCode = destFormCode;
                        this._srcTaskId = srcTaskId;
                        this._destTaskId = taskLinkTaskId_dest ?? destTaskId;
                        this._parsed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Example: "ABC_F12@3" gives form code "ABC" and region 12, then link code 3 is resolved
        /// through GetLinkedTask. "ABC_F12" keeps linkTaskId equal to taskId, and "ABC" or "ABC@3"
        /// leave the region at -1. Returns false when the region or link code is not a number or
        /// the identifier ends in "@". A "_F" at position 0 is not treated as a separator.
        /// </summary>
        static bool TryParseId(ITaskLinkRuntimeController tasklinkRuntimeCtrlr, string mixedId, int taskId, out string formCode, out int dataRegionId, out int? linkTaskId)
        {
            dataRegionId = -1;
            linkTaskId = taskId;
            int delimIndex = mixedId.LastIndexOf("_F");

            int delimIndex2;
            if (delimIndex > 0)
            {
                formCode = mixedId.Substring(0, delimIndex);
                delimIndex += 2;
                delimIndex2 = mixedId.IndexOf('@', delimIndex + 1);

                if (delimIndex2 < 0)
                {
                    return int.TryParse(mixedId.Substring(delimIndex, mixedId.Length - delimIndex), out dataRegionId);
                }
                else if (!int.TryParse(mixedId.Substring(delimIndex, delimIndex2 - delimIndex), out dataRegionId))
                {
                    return false;
                }
            }
            else
            {
                delimIndex = 0;
                delimIndex2 = mixedId.IndexOf('@', delimIndex + 1);
                if (delimIndex2 < 0)
                {
                    formCode = mixedId;
                    return true;
                }
                else
                {
                    formCode = mixedId.Substring(0, delimIndex2);
                }
            }

            // An "@" with nothing after it has no link code to parse.
            if (delimIndex2 == mixedId.Length - 1)
                return false;

            int taskLinkCode;
            if (!int.TryParse(mixedId.Substring(delimIndex2 + 1, mixedId.Length - delimIndex2 - 1), out taskLinkCode))
            {
                return false;
            }

            linkTaskId = GetLinkedTask(tasklinkRuntimeCtrlr, taskId, taskLinkCode);
            return true;
        }

        /// <summary>
        /// Returns LinkTaskId of the first link of taskId whose Code equals taskLinkCode. Throws
        /// ROLDataException when the task has no links or none matches.
        /// </summary>
        static int GetLinkedTask(ITaskLinkRuntimeController tasklinkRuntimeCtrlr, int taskId, int taskLinkCode)
        {
            IList<TaskLinkDefine> taskLinks = tasklinkRuntimeCtrlr.QueryLinksByTask(taskId);
            if (taskLinks == null || taskLinks.Count == 0)
            {
                throw new ROLDataException(string.Format("查找不到标识为（{0}）的任务的关联任务", taskId));
            }
            foreach (TaskLinkDefine item in taskLinks)
            {
                if (item.Code == taskLinkCode)
                {
                    return item.LinkTaskId;
                }
            }
            throw new ROLDataException(string.Format("查找不到标识为（{0}）的任务对应的关联任务（{1}）", taskId, taskLinkCode));
        }
    }
}
