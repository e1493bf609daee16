/*
 * Imports users, roles, user–role links and user–unit links from an uploaded file section into the
 * authority store, and tallies the outcome for each kind of object. A caller gets a runner from
 * ImportUserRunnerCreator, calls Prepare with the file section, then calls Import with the
 * parameters. The synchronous ImportUserRunner does the work inline; AsyncImportUserRunner wraps
 * one and runs its DoImport through context.AsyncDo, guarded by an interlocked flag. Each run
 * resets its state, imports every role before any user so that role codes resolve to keys when
 * links are written, and then writes one log entry per kind. Each ImportObjectResult records
 * inserted, updated and failed keys under its own lock, and its ToString renders them for those
 * logs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using com.miletra.authority;
using com.miletra.authority.actors;
using com.miletra.authority.control;
using com.miletra.authority.impl.actors;
using com.miletra.authority.resources;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.Nep.Async;
using CaltaFen.ROL.Authority.ActorManage;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Imports;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.Authority.ImportUsers
{
    /// <summary>
    /// 用户导入异常类
    /// </summary>
    public class ImportUserException : Exception
    {
        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="errorMessage">错误消息</param>
        internal ImportUserException(string errorMessage) : base(errorMessage)
        { }
    }

    /// <summary>
    /// 用户导入结果
    /// </summary>
    public class ImportUserResult
    {
        /// <summary>
        /// 用户导入结果
        /// </summary>
        public readonly ImportObjectResult ImportUsersResult;

        /// <summary>
        /// 职责导入结果
        /// </summary>
        public readonly ImportObjectResult ImportRoleResult;

        /// <summary>
        /// 用户职责关联导入结果
        /// </summary>
        public readonly ImportObjectResult ImportUserRoleLinkResult;

        /// <summary>
        /// 用户单位关联导入结果
        /// </summary>
        public readonly ImportObjectResult ImportUserUnitlinkResult;

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="userImportData">导入的用户及相关数据</param>
        internal ImportUserResult(UserImportData userImportData)
        {
            if (null == userImportData)
            {
                throw new ArgumentNullException("userImportData");
            }

            // Each tally takes its expected total from the loaded data. That total later caps how
            // many successes can be recorded and is the base for NoImportedCount.
            this.ImportUsersResult = new ImportObjectResult("用户", userImportData.UserCount);
            this.ImportRoleResult = new ImportObjectResult("职责", userImportData.RoleCount);
            this.ImportUserRoleLinkResult = new ImportObjectResult("用户职责关联", userImportData.UserRoleLinkCount);
            this.ImportUserUnitlinkResult = new ImportObjectResult("用户单位关联", userImportData.UserUnitLinkCount);
        }

        /// <summary>
        /// 某类对象的导入结果
        /// </summary>
        public class ImportObjectResult
        {
            /// <summary>
            /// Every counter and list below is read and written only while holding this lock, so
            /// success and failure calls from different threads update a consistent set of values.
            /// </summary>
            private readonly object _lockObject = new object();  //并发锁的对象
            private readonly string _objectName;   //对象名称
            private readonly int _countToImport;   //要导入的数量
            private int _countInserted = 0; //插入的数量
            /// <summary>
            /// The key lists and the failure list are created lazily on first use. Null means
            /// nothing has been recorded, and every reader treats null as zero or empty.
            /// </summary>
            private List<string> _objectKeyInserted;    //插入的对象标识
            private int _countUpdated = 0;  //更新的数量
            private List<string> _objectKeyUpdated; //更新的对象标识
            private List<ImportFaileInfo> _importFaileInfos;    //导入失败的信息

            internal ImportObjectResult(string objectName, int countToImport)
            {
                this._objectName = objectName;
                this._countToImport = countToImport;
            }
            
            /// <summary>
            /// 要导入的数量
            /// </summary>
            public int ToImportCount { get { lock (this._lockObject) return this._countToImport; } }
            /// <summary>
            /// 插入的数量
            /// </summary>
            public int InsertedCount { get { lock (this._lockObject) return this._countInserted; } }

            /// <summary>
            /// 更新的数量
            /// </summary>
            public int UpdatedCount { get { lock (this._lockObject) return this._countUpdated; } }

            /// <summary>
            /// 导入失败的数量
            /// </summary>
            public int FailingCount
            {
                get
                {
                    // No failure list yet means no failures, so this returns 0 rather than
                    // dereferencing null.
                    lock (this._lockObject)
                        return (null == this._importFaileInfos) ? 0 : this._importFaileInfos.Count;
                }
            }

            /// <summary>
            /// 未导入的数量
            /// </summary>
            public int NoImportedCount
            {
                get
                {
                    // Counts everything recorded neither as a success nor as a failure. For
                    // example, 10 to import with 4 inserted, 3 updated and 1 failed gives 10 - 4 -
                    // 3 - 1 = 2. Existing objects that were left alone and links that already
                    // existed end up here, because the runner records nothing for them.
                    lock (this._lockObject)
                        return (null == this._importFaileInfos)
                                    ? (this._countToImport - this._countInserted - this._countUpdated)
                                    : (this._countToImport - this._countInserted - this._countUpdated - this._importFaileInfos.Count);
                }
            }

            /// <summary>
            /// 导入成功对象1个
            /// </summary>
            /// <param name="objectKey">导入的对象标识</param>
            /// <param name="isInsert">是否插入标识</param>
            internal void ImportOneSuccessed(string objectKey, bool isInsert)
            {
                // Both null and empty keys are rejected with ArgumentNullException, so every
                // stored key has text.
                if (string.IsNullOrEmpty(objectKey))
                {
                    throw new ArgumentNullException("objectKey");
                }

                lock (this._lockObject)
                {
                    // Successes beyond the expected total are silently dropped, so inserted plus
                    // updated never exceeds ToImportCount. With a total of 2, a third success call
                    // changes nothing. Failures have no such cap.
                    if (this._countInserted + this._countUpdated < this._countToImport)
                    {
                        if (isInsert)
                        {
                            this._countInserted++;
                            // Created on the first insert with a small initial capacity; the list
                            // grows as keys are added.
                            if (null == this._objectKeyInserted) this._objectKeyInserted = new List<string>(2);
                            this._objectKeyInserted.Add(objectKey);
                        }
                        else
                        {
                            this._countUpdated++;
                            if (null == this._objectKeyUpdated) this._objectKeyUpdated = new List<string>(2);
                            this._objectKeyUpdated.Add(objectKey);
                        }
                    }
                }
            }

            /// <summary>
            /// 导入失败对象1个
            /// </summary>
            /// <param name="objectKey">导入的对象标识</param>
            /// <param name="information">失败信息</param>
            internal void ImportOneFailed(string objectKey, string information)
            {
                // Same key rule as for successes. The failure information itself may be null and
                // is stored as given.
                if (string.IsNullOrEmpty(objectKey))
                {
                    throw new ArgumentNullException("objectKey");
                }

                lock (this._lockObject)
                {
                    // The failure list is created lazily, which is also what makes FailingCount
                    // and NoImportedCount treat the null case as zero failures.
                    if (null == this._importFaileInfos)
                    {
                        this._importFaileInfos = new List<ImportFaileInfo>(2);
                    }
                    this._importFaileInfos.Add(new ImportFaileInfo { ObjectKeyToImport = objectKey, Information = information });
                }
            }

            /// <summary>
            /// 获取插入的数据信息（键）枚举器
            /// </summary>
            /// <returns>插入的数据信息（键）枚举器</returns>
            public IEnumerator<string> GetInsertedInfosEnumerator()
            {
                // When nothing was inserted, this returns an enumerator over a fresh empty list so
                // callers never receive null. Otherwise it enumerates the stored list itself.
                lock (this._lockObject)
                {
                    return (null == this._objectKeyInserted)
                                ? new List<string>().GetEnumerator()
                                : this._objectKeyInserted.GetEnumerator();
                }
            }

            /// <summary>
            /// 获取更新的数据信息（键）枚举器
            /// </summary>
            /// <returns>更新的数据信息（键）枚举器</returns>
            public IEnumerator<string> GetUpdatedInfosEnumerator()
            {
                // Follows the same empty-or-stored rule as the inserted-keys enumerator, applied
                // to updated keys.
                lock (this._lockObject)
                {
                    return (null == this._objectKeyUpdated)
                                ? new List<string>().GetEnumerator()
                                : this._objectKeyUpdated.GetEnumerator();
                }
            }

            /// <summary>
            /// 获取导入失败的信息枚举器
            /// </summary>
            /// <returns>导入失败的信息枚举器</returns>
            public IEnumerator<ImportFaileInfo> GetFaileInfosEnumerator()
            {
                // Follows the same empty-or-stored rule, applied to failure entries. The entries
                // it yields are the ImportFaileInfo objects that ImportOneFailed created.
                lock (this._lockObject)
                {
                    return (null == this._importFaileInfos)
                                ? new List<ImportFaileInfo>().GetEnumerator()
                                : this._importFaileInfos.GetEnumerator();
                }
            }

            /// <summary>
            /// 返回一个表示当前实例中导入结果的字符串。
            /// </summary>
            /// <returns>表示当前实例中导入结果的字符串</returns>
            public override string ToString()
            {
                // Passing -1 for both limits gives the detailed layout with no cut-off. The loop
                // counters start at 0 and only increase, so they never equal -1, and every
                // inserted, updated and failed key is listed. WriteLog uses this form.
                return this.ToString(-1, -1);
            }

            /// <summary>
            /// 返回一个表示当前实例中导入结果的字符串。
            /// </summary>
            /// <param name="maxFailingInfoCount">包含导入失败对象的详细信息的最大数量。</param>
            /// <returns>表示当前实例中导入结果的字符串</returns>
            public string ToString(int maxFailingInfoCount)
            {
                // A first limit of 0 selects the one-line summary layout. maxFailingInfoCount then
                // caps the listed failures: 0 omits them and -1 lists them all.
                return this.ToString(0, maxFailingInfoCount);
            }

            /// <summary>
            /// 返回一个表示当前实例中导入结果的字符串。
            /// </summary>
            /// <param name="maximportedInfoCount">包含添加和更新的对象的详细信息的最大数量。</param>
            /// <param name="maxFailingInfoCount">包含导入失败对象的详细信息的最大数量。</param>
            /// <returns>表示当前实例中导入结果的字符串</returns>
            private string ToString(int maximportedInfoCount, int maxFailingInfoCount)
            {
                StringBuilder sbResult = new StringBuilder();
                // Both layouts start with the object name and the expected total. The other counts
                // are appended only when they are positive.
                sbResult.Append("有效"); sbResult.Append(this._objectName); sbResult.Append(this.ToImportCount); sbResult.Append("个");

                #region 添加详细信息

                // A nonzero limit for inserted and updated keys selects the multi-line detailed
                // layout. Zero falls through to the comma-separated summary in the else branch.
                if (maximportedInfoCount != 0)
                {
                    //输出插入的用户
                    if (InsertedCount > 0)
                    {
                        sbResult.AppendLine();
                        sbResult.Append("\t"); sbResult.Append("新增"); sbResult.Append(InsertedCount); sbResult.Append("个。");
                        sbResult.AppendLine();
                        sbResult.Append("\t\t");
                        IEnumerator<string> enumerator = GetInsertedInfosEnumerator();
                        // cover counts keys printed against the limit. lineCover wraps the output
                        // after every three keys onto a new doubly indented line.
                        int cover = 0, lineCover = 0;
                        while (enumerator.MoveNext())
                        {
                            sbResult.Append("【"); sbResult.Append(enumerator.Current); sbResult.Append("】、");
                            cover++; lineCover++;
                            // The cut-off applies only when more keys exist than the limit. With a
                            // limit of 5 and 8 inserted, five keys are printed, followed by a line
                            // pointing to the detailed log. With exactly 5 inserted, all five are
                            // printed and no notice appears.
                            if (cover == maximportedInfoCount && InsertedCount > maximportedInfoCount)
                            {
                                sbResult.AppendLine();
                                sbResult.Append("\t\t"); sbResult.Append("更多"); sbResult.Append(this._objectName); sbResult.AppendLine("新增信息请查阅详细日志。");
                                break;
                            }

                            // Starts a new indented line after every third key so that long key
                            // lists stay readable.
                            if (lineCover == 3)
                            {
                                lineCover = 0;
                                sbResult.AppendLine();
                                sbResult.Append("\t\t");
                            }
                        }
                    }

                    //输出更新的用户
                    if (UpdatedCount > 0)
                    {
                        sbResult.AppendLine();
                        sbResult.Append("\t"); sbResult.Append("更新"); sbResult.Append(UpdatedCount); sbResult.Append("个。");
                        sbResult.AppendLine();
                        sbResult.Append("\t\t");
                        // Updated keys use the same limit and three-per-line wrapping as inserted
                        // keys, with their own counters.
                        IEnumerator<string> enumerator = GetUpdatedInfosEnumerator();
                        int cover = 0, lineCover = 0;
                        while (enumerator.MoveNext())
                        {
                            sbResult.Append("【"); sbResult.Append(enumerator.Current); sbResult.Append("】、");
                            cover++; lineCover++;
                            // As with inserted keys, the notice about more entries appears only
                            // when the updated count exceeds the limit.
                            if (cover == maximportedInfoCount && UpdatedCount > maximportedInfoCount)
                            {
                                sbResult.AppendLine();
                                sbResult.Append("\t\t"); sbResult.Append("更多"); sbResult.Append(this._objectName); sbResult.AppendLine("更新信息请查阅详细日志。");
                                break;
                            }

                            if (lineCover == 3)
                            {
                                lineCover = 0;
                                sbResult.AppendLine();
                                sbResult.Append("\t\t");
                            }
                        }
                    }

                    //输出失败的用户
                    if (NoImportedCount > 0)
                    {
                        sbResult.AppendLine();
                        // Skipped objects are shown only as a count, because no keys are recorded
                        // for them.
                        sbResult.Append("\t"); sbResult.Append("已存在未处理"); sbResult.Append(NoImportedCount); sbResult.Append("个。");
                    }

                    if (FailingCount > 0)
                    {
                        sbResult.AppendLine();
                        sbResult.Append("\t"); sbResult.Append("出错"); sbResult.Append(FailingCount); sbResult.Append("个。");
                        // Failures are listed one per line with their message. A limit of 0 shows
                        // only the count, and -1 lists every failure.
                        if (maxFailingInfoCount != 0)
                        {
                            IEnumerator<ImportFaileInfo> enumerator = GetFaileInfosEnumerator();
                            int covered = 0;
                            while (enumerator.MoveNext())
                            {
                                // Null entries are skipped and do not count toward the limit.
                                if (null != enumerator.Current)
                                {
                                    sbResult.AppendLine(); sbResult.Append("\t\t");
                                    sbResult.Append("【"); sbResult.Append(enumerator.Current.ObjectKeyToImport);
                                    sbResult.Append("】-"); sbResult.Append(enumerator.Current.Information);
                                    covered++;
                                    // The cut-off mirrors the success lists. With a limit of 3 and
                                    // 5 failures, three entries are printed and then a line points
                                    // to the system log.
                                    if (covered == maxFailingInfoCount && FailingCount > maxFailingInfoCount)
                                    {
                                        sbResult.AppendLine(); sbResult.Append("\t\t"); sbResult.Append("更多"); sbResult.Append(this._objectName); sbResult.AppendLine("出错信息请查阅系统日志。");
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion

                else
                {
                    // In the summary layout each positive count becomes a comma clause, and the
                    // text ends with a full stop. For 10 to import, 4 inserted and 3 updated, the
                    // header is followed by an inserted-4 clause, an updated-3 clause and a
                    // not-processed-3 clause.
                    if (InsertedCount > 0)
                    {
                        sbResult.Append("，新增"); sbResult.Append(InsertedCount); sbResult.Append("个");
                    }
                    if (UpdatedCount > 0)
                    {
                        sbResult.Append("，更新"); sbResult.Append(UpdatedCount); sbResult.Append("个");
                    }
                    if (NoImportedCount > 0)
                    {
                        sbResult.Append("，已存在未处理"); sbResult.Append(NoImportedCount); sbResult.Append("个");
                    }
                    if (FailingCount > 0)
                    {
                        sbResult.Append("，出错"); sbResult.Append(FailingCount); sbResult.Append("个");
                    }
                    sbResult.Append("。");

                    // In the summary layout, failure details are added on tab-indented lines only
                    // when failures exist and the limit is not 0, using the same cut-off rule as
                    // the detailed layout.
                    if (FailingCount > 0 && maxFailingInfoCount != 0)
                    {
                        IEnumerator<ImportFaileInfo> enumerator = GetFaileInfosEnumerator();
                        int covered = 0;
                        while (enumerator.MoveNext())
                        {
                            if (null != enumerator.Current)
                            {
                                sbResult.AppendLine(); sbResult.Append("\t");
                                sbResult.Append("【"); sbResult.Append(enumerator.Current.ObjectKeyToImport);
                                sbResult.Append("】-"); sbResult.Append(enumerator.Current.Information);
                                covered++;
                                if (covered == maxFailingInfoCount && FailingCount > maxFailingInfoCount)
                                {
                                    sbResult.AppendLine(); sbResult.Append("\t"); sbResult.Append("更多"); sbResult.Append(this._objectName); sbResult.AppendLine("出错信息请查阅系统日志。");
                                    break;
                                }
                            }
                        }
                    }
                }

                return sbResult.ToString();
            }
        }

        /// <summary>
        /// 导入失败的对象信息
        /// </summary>
        public class ImportFaileInfo
        {
            /// <summary>
            /// 导入失败的对象键
            /// </summary>
            public string ObjectKeyToImport { get; internal set; }

            /// <summary>
            /// 导入失败的信息
            /// </summary>
            public string Information { get; internal set; }
        }
    }

    /// <summary>
    /// 用户导入作业状态
    /// </summary>
    public class ImportUserJobState : JobState
    {
        /// <summary>
        /// Set only by the internal constructor. The synchronous runner builds this state after
        /// DoImport has returned, which is why this class always reports IsFinished as true.
        /// </summary>
        private readonly ImportUserResult _importResult;

        /// <summary>
        /// 创建实例
        /// </summary>
        protected ImportUserJobState() { }

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="importResult">导入结果</param>
        internal ImportUserJobState(ImportUserResult importResult)
        {
            // A null result is rejected, so a state built through this constructor always exposes
            // the result of a run.
            if (null == importResult)
            {
                throw new ArgumentNullException("importResult");
            }

            this._importResult = importResult;
        }

        /// <summary>
        /// 获取操作是否已完成。
        /// </summary>
        public override bool IsFinished { get { return true; } }

        /// <summary>
        /// 导入的结果。
        /// </summary>
        public virtual ImportUserResult ImportResult { get { return this._importResult; } }
    }

    /// <summary>
    /// 异步的用户导入的作业状态
    /// 【只起到包装作用，所有方法全转由异步任务实现】
    /// </summary>
    public class AsyncImportUserJobState : ImportUserJobState
    {
        /// <summary>
        /// Every query delegates to this handle: IsFinished is true only once its State is
        /// Completed, and ImportResult reads its Result.
        /// </summary>
        private readonly IAsyncHandle<ImportUserResult> _asyncHandle;

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="asyncHandler">导入操作的异步处理对象</param>
        public AsyncImportUserJobState(IAsyncHandle<ImportUserResult> asyncHandler)
        {
            // Casting to object makes this a reference comparison with null, whatever equality
            // operators the handle type defines.
            if (null == (object)asyncHandler) throw new ArgumentNullException();
            this._asyncHandle = asyncHandler;
        }

        /// <summary>
        /// 获取操作是否已完成。
        /// </summary>
        public override bool IsFinished { get { return this._asyncHandle.State == AsyncState.Completed; } }

        /// <summary>
        /// 导入的结果。
        /// </summary>
        public override ImportUserResult ImportResult { get { return this._asyncHandle.Result; } }
    }

    /// <summary>
    /// 异步的用户导入执行器。
    /// </summary>
    internal class AsyncImportUserRunner : IImportUserRunner
    {
        /// <summary>
        /// Created on the first Prepare and reused afterwards, so the prepared data and role map
        /// live on this wrapped runner between runs.
        /// </summary>
        private ImportUserRunner _importUserRunner; //实际的导入执行器
        /// <summary>
        /// Import moves this flag from 0 to 1 atomically. It goes back to 0 either in Import's
        /// catch block, if the launch fails, or in DoImport's finally block, when the background
        /// run ends.
        /// </summary>
        private int _executing = 0; //是否正在执行的标识：0为不是，1为是。

        /// <summary>
        /// 用户导入准备，在异步实现中，导入用户操作将从上传文件流读取数据，
        /// 故在导入操作之前需要将上传文件提前保存，且重取上传文件流。
        /// </summary>
        /// <param name="context">执行上下文</param>
        /// <param name="uploadFileSection">上传的文件流的段</param>
        public void Prepare(IContext context, UploadFileStream.Section uploadFileSection)
        {
            // A compare-exchange of 0 with 0 never changes the flag and serves only as an atomic
            // read. Prepare refuses while a run is active because it would replace the data the
            // running import is reading.
            if (1 == Interlocked.CompareExchange(ref this._executing, 0, 0))
            {
                throw new ImportUserException("正在执行中，不能重入");
            }

            // The wrapped runner is created only once; later Prepare calls reload data into the
            // same instance.
            if (null == this._importUserRunner)
            {
                this._importUserRunner = new ImportUserRunner();
            }
            this._importUserRunner.Prepare(context, uploadFileSection);
        }

        /// <summary>
        /// 导入文件中的用户数据。
        /// </summary>
        /// <param name="context">执行上下文</param>
        /// <param name="paramter">导入的参数</param>
        /// <returns>导入作业的状态</returns>
        /// <exception cref="ArgumentNullException">若paramter为null，则引发此异常。</exception>
        public ImportUserJobState Import(IContext context, ImportUserParamter paramter)
        {
            // Atomically claims the runner. If the flag was already 1, another import owns it and
            // this call fails without touching the flag.
            if (1 == Interlocked.CompareExchange(ref this._executing, 1, 0))
            {
                throw new ImportUserException("正在执行中，不能重入");
            }

            IAsyncHandle<ImportUserResult> importHandle;
            try
            {
                // Import before Prepare is rejected here. The catch block below releases the flag,
                // so the runner can still be prepared and used.
                if (null == this._importUserRunner)
                {
                    throw new ApplicationException("用户导入异步执行器使用错误，对未进行准备的执行器调用了导入操作。");
                }

                if (null == paramter) throw new ArgumentNullException("paramter");

                // Validation and the launch share one try block, so any exception before the
                // background task starts releases the flag. After the launch, DoImport's finally
                // block clears it instead. The task receives a clone of the parameters rather than
                // the caller's instance.
                paramter.Check();
                //开启异步导入
                importHandle = context.AsyncDo<ImportUserParamter, ImportUserResult>(this.DoImport, (ImportUserParamter)paramter.Clone());
            }
            catch
            {
                // Releases the claim taken above before rethrowing, so a failed start does not
                // leave the runner permanently marked as busy.
                Interlocked.Exchange(ref this._executing, 0);
                throw;
            }

            // Returns at once. Callers poll the returned state until the handle reports Completed,
            // then read the result.
            return new AsyncImportUserJobState(importHandle);
        }

        /// <summary>
        /// 检验从上传文件流。
        /// </summary>
        /// <param name="uploadFileSection">上传的文件流的段</param>
        public void CheckFile(CaltaFen.ROL.UI.Model.Types.UploadFileStream.Section uploadFileSection)
        {
            // 异步执行器，暂不支持校验
            throw new System.NotSupportedException();
        }

        #region 私有方法

        /// <summary>
        /// Runs on the asynchronous task. The finally block clears the flag whether the import
        /// returns or throws, which allows a new Prepare and Import afterwards.
        /// </summary>
        private ImportUserResult DoImport(IContext context, ImportUserParamter paramter)
        {
            try
            {
                return this._importUserRunner.DoImport(context, paramter);
            }
            finally
            {
                Interlocked.Exchange(ref this._executing, 0);
            }
        }

        #endregion
    }

    /// <summary>
    /// 用户导入执行器
    /// </summary>
    internal class ImportUserRunner : IImportUserRunner
    {
        #region 管理器
        //由于同名归集，各涉及对象的管理器必须为特化实现，而非com.miletra.authority.ActorManager等的接口实现
        private readonly com.miletra.authority.actors.ActorManager _actorManager = com.miletra.authority.Integration.Default.ActorManager;
        /// <summary>
        /// Like the fields around them, these managers are fixed when the runner is constructed.
        /// The user and role managers are new instances, while the actor and link managers come
        /// from the default integration.
        /// </summary>
        private readonly MyUserManager _userManager = new MyUserManager();
        private readonly MyRoleManager _roleManager = new MyRoleManager();
        private readonly UserEntityLinkManager _userEntityLinkManager = com.miletra.authority.Integration.Default.UserEntityLinkManager;
        /// <summary>
        /// This manager is taken from the actor resource category and is used only by
        /// WriteOwnerControlString to grant access on newly inserted roles and users.
        /// </summary>
        private readonly ControlStringManager _controlStringManager = ((ResourceRegistry)com.miletra.authority.Integration.Default).getResourceCategory(ActorResourceCategory.CODE).ControlStringManager;
        /// <summary>
        /// The control string written for each newly inserted role or user when the operator key is
        /// not 1.
        /// </summary>
        private readonly string _ownerControlString = ActorResourceCategory.FullAccessControlString;
        #endregion

        /// <summary>
        /// Null until Prepare succeeds. Import checks it, and every run reads roles, users and
        /// links from it.
        /// </summary>
        private UserImportData _dataToImport;    //导入的数据
        private ImportUserParamter _runParamter; //用户导入时所需的各个参数
        /// <summary>
        /// Replaced at the start of every run by BeforeImport, so each run's tallies start from
        /// zero.
        /// </summary>
        private ImportUserResult _importResult;  //用户导入时的结果

        //导入信息
        private Dictionary<string, int> _roleCodeToKey; //导入职责的代码与键的对应关系
        /// <summary>
        /// Read from the context at the start of each run. Role inserts and updates and link
        /// inserts are attributed to it, and it decides whether owner control strings are written.
        /// </summary>
        private int _operatorKey;   //导入的操作员键

        /// <summary>
        /// 用户导入准备
        /// </summary>
        /// <param name="context">执行上下文</param>
        /// <param name="uploadFileSection">上传的文件流的段</param>
        public void Prepare(IContext context, UploadFileStream.Section uploadFileSection)
        {
            // Loads with the flag false, whereas CheckFile loads the same kind of section with
            // true. The data is kept for later Import calls.
            this._dataToImport = UserDataloader.LoadDataFromFile(uploadFileSection, false);
            // A file yielding no users, no roles and no links of either kind is rejected, so a
            // prepared runner always has at least one object to import.
            if (this._dataToImport.UserCount == 0 && this._dataToImport.RoleCount == 0 && this._dataToImport.UserRoleLinkCount == 0 && this._dataToImport.UserUnitLinkCount == 0)
            {
                throw new ImportUserException("用户导入错误，未能从文件中找到有效的数据。");
            }
        }

        /// <summary>
        /// 导入文件中的用户数据。
        /// </summary>
        /// <param name="context">执行上下文</param>
        /// <param name="paramter">导入的参数</param>
        /// <returns>导入作业的状态</returns>
        /// <exception cref="ArgumentNullException">若paramter为null，则引发此异常。</exception>
        public ImportUserJobState Import(IContext context, ImportUserParamter paramter)
        {
            // Guards against Import before Prepare.
            if (null == this._dataToImport)
            {
                throw new ApplicationException("用户导入异步执行器使用错误，对未进行准备的执行器调用了导入操作。");
            }

            if (null == paramter) throw new ArgumentNullException("paramter");
            // The work happens inline. The returned state therefore always reports IsFinished as
            // true and already holds the result.
            paramter.Check();
            ImportUserResult result = this.DoImport(context, paramter);

            return new ImportUserJobState(result);
        }

        /// <summary>
        /// 检验从上传文件流。
        /// </summary>
        /// <param name="uploadFileSection">上传的文件流的段</param>
        public void CheckFile(CaltaFen.ROL.UI.Model.Types.UploadFileStream.Section uploadFileSection)
        {
            //加载时即可检验
            UserDataloader.LoadDataFromFile(uploadFileSection, true);
        }

        #region 私有方法

        /// <summary>
        /// Runs the three steps in order on the shared fields and overwrites the stored parameters.
        /// It is not re-entrant by itself; the asynchronous wrapper's flag is what keeps two runs
        /// from overlapping. It is internal so that wrapper can call it.
        /// </summary>
        internal ImportUserResult DoImport(IContext context, ImportUserParamter paramter)
        {
            _runParamter = paramter;
            this.BeforeImport(context);

            this.Import();

            this.AfterImport(context);

            return this._importResult;
        }

        private void BeforeImport(IContext context)
        {
            // A fresh result whose totals come from the loaded data. Re-running the same prepared
            // data therefore tallies from scratch.
            this._importResult = new ImportUserResult(this._dataToImport); //创建结果对象

            // The role map is created once and cleared on later runs, so role keys from an earlier
            // run never resolve links in this one.
            if (null == this._roleCodeToKey)
            {
                this._roleCodeToKey = new Dictionary<string, int>(this._dataToImport.RoleCount);
            }
            else
            {
                this._roleCodeToKey.Clear();
            }

            // The operator is re-read on every run, so each run is attributed to whoever started
            // that run.
            this._operatorKey = CaltaFen.Nep.Context.GetRolContext(context).UserID; //操作员
        }

        private void AfterImport(IContext context)
        {
            // Logging happens only after all imports. An exception escaping Import therefore skips
            // the logs for that run.
            this.WriteLog(context);
        }

        private void Import()
        {
            // Roles must be imported before users. ImportUserRoleLink resolves role codes only
            // through the role map that ImportRole fills, so doing users first would skip every
            // user–role link.
            IEnumerator<CaltaFen.ROL.Authority.Actors.MyRole> roleEnumerator = this._dataToImport.GetRoleEnumerator();
            while (roleEnumerator.MoveNext())
            {
                this.ImportRole(roleEnumerator.Current);
            }

            IEnumerator<RolUser> userEnumerator = this._dataToImport.GetUserEnumerator();
            while (userEnumerator.MoveNext())
            {
                this.ImportUser(userEnumerator.Current);
            }
        }

        /// <summary>
        /// Handles three cases: a new role is inserted; an existing role is updated when
        /// UpdateIfCodeExists is set; otherwise the existing role is only recorded in the role map.
        /// In all three cases a successfully resolved code maps to a role key.
        /// </summary>
        private void ImportRole(CaltaFen.ROL.Authority.Actors.MyRole role)
        {
            if (null == role)
            {
                return; //职位不应出现该情况
            }

            // Existence is decided by role code alone, through the specialised role manager.
            MyRole existRole = this._roleManager.findRole(role.Code) as MyRole;
            if (null == existRole)
            {
                try
                {
                    int roleKey = this._actorManager.insertRole(this._operatorKey, role); //添加职位

                    #region 设置删除权限

                    // The owner control string is written for the new role only when the operator
                    // key is not 1.
                    if (this._operatorKey != 1)
                    {
                        this.WriteOwnerControlString(roleKey);
                    }

                    #endregion

                    // The new key goes into the map only after the insert and control-string steps
                    // have succeeded. A failure in either leaves the code unmapped, so links to
                    // this role are skipped.
                    this._roleCodeToKey[role.Code] = roleKey;
                    // Roles are keyed in the results as title followed by the code in full-width
                    // parentheses.
                    this._importResult.ImportRoleResult.ImportOneSuccessed(string.Format("{0}（{1}）", role.Title, role.Code), true);
                }
                catch (Exception ex)
                {
                    // The exception message becomes the failure information, and the import
                    // continues with the next role.
                    this._importResult.ImportRoleResult.ImportOneFailed(string.Format("{0}（{1}）", role.Title, role.Code), ex.Message);
                }
            }
            else if (this._runParamter.UpdateIfCodeExists)
            {
                //覆盖的
                try
                {
                    // The existing key is copied onto the imported object before the update, so
                    // the update targets the stored record. This changes the object held in the
                    // loaded data.
                    role.Key = existRole.Key;
                    this._actorManager.updateRole(this._operatorKey, role); //更新职位
                    this._roleCodeToKey[role.Code] = existRole.Key;
                    this._importResult.ImportRoleResult.ImportOneSuccessed(string.Format("{0}（{1}）", role.Title, role.Code), false);
                }
                catch (Exception ex)
                {
                    this._importResult.ImportRoleResult.ImportOneFailed(string.Format("{0}（{1}）", role.Title, role.Code), ex.Message);
                }
            }
            else
            {
                //不覆盖的情况需记下编码与key的对应关系，以下导入用户职位关联时，可用到
                this._roleCodeToKey[role.Code] = existRole.Key;
            }
        }

        /// <summary>
        /// Inserts a new user or updates or adopts an existing one, then imports that user's role
        /// and unit links using the resolved key.
        /// </summary>
        private void ImportUser(RolUser user)
        {
            if (null == user)
            {
                return; //用户不应该出现
            }

            // Existence is decided by user code alone.
            RolUser existUser = this._userManager.findUser(user.Code) as RolUser;
            // 0 means that no user key was resolved, and the link import at the end is skipped.
            int userKey = 0;
            if (null == existUser)
            {
                try
                {
                    // New users get the parameter password, or their own code when no password is
                    // supplied. Existing users that are updated keep whatever password the
                    // imported object carries.
                    user.Password = this._runParamter.Password ?? user.Code; //设置密码
                    // Unlike insertRole, this insert is not given the operator key.
                    userKey = this._actorManager.insertUser(user);

                    #region 设置删除权限

                    // The owner control string is written for the new user under the same
                    // operator-key rule as for roles.
                    if (this._operatorKey != 1)
                    {
                        this.WriteOwnerControlString(userKey);
                    }

                    #endregion

                    this._importResult.ImportUsersResult.ImportOneSuccessed(string.Format("{0}（{1}）", user.Title, user.Code), true);
                }
                catch (Exception ex)
                {
                    this._importResult.ImportUsersResult.ImportOneFailed(string.Format("{0}（{1}）", user.Title, user.Code), ex.Message);
                }
            }
            else if (this._runParamter.UpdateIfCodeExists)
            {
                //覆盖的
                try
                {
                    // userKey is set before the update. A failed update is still recorded as a
                    // failure, but links are then imported for the existing user.
                    userKey = existUser.Key;
                    user.Key = existUser.Key;
                    this._actorManager.updateUser(this._operatorKey, user); //更新用户
                    this._importResult.ImportUsersResult.ImportOneSuccessed(string.Format("{0}（{1}）", user.Title, user.Code), false);
                }
                catch (Exception ex)
                {
                    this._importResult.ImportUsersResult.ImportOneFailed(string.Format("{0}（{1}）", user.Title, user.Code), ex.Message);
                }
            }
            else if (this._runParamter.AddUserLinkIfCodeExists)
            {
                //存在不覆盖的情况下，且添加用户时，则需要添加与该用户的用户职位关联等关系。
                userKey = existUser.Key;
            }

            // Links are skipped when an insert failed before returning a key, or when an existing
            // user was neither updated nor flagged by AddUserLinkIfCodeExists.
            if (userKey <= 0) return; //如果不存在该用户，关联等关系就不必导入了

            // Links are looked up by the user's code in the loaded data, so they follow the user
            // regardless of which branch resolved the key.
            IEnumerator<string> roleCodeEnumerator = this._dataToImport.GetUserRoleLinkEnumerator(user.Code);
            while (roleCodeEnumerator.MoveNext())
            {
                this.ImportUserRoleLink(userKey, user.Code, roleCodeEnumerator.Current);
            }

            IEnumerator<string> unitIdsEnumerator = this._dataToImport.GetUserUnitLinkEnumerator(user.Code);
            while (unitIdsEnumerator.MoveNext())
            {
                // Empty unit entries are skipped. Only the text before the first '|' is used as
                // the unit code, so an entry "A|B" links unit "A".
                if (!string.IsNullOrEmpty(unitIdsEnumerator.Current))
                {
                    ImportUserUnitLink(userKey, user.Code, unitIdsEnumerator.Current.Split('|')[0]);
                }
            }
        }

        /// <summary>
        /// A link is written only when the role code is in this run's role map. Unknown codes are
        /// ignored without being counted, so they show up only in NoImportedCount.
        /// </summary>
        private void ImportUserRoleLink(int userKey, string userCode, string roleCode)
        {
            int roleKey;
            if (this._roleCodeToKey.TryGetValue(roleCode, out roleKey))
            {
                // An existing link is left untouched and not counted, so it also shows up in
                // NoImportedCount.
                if (!this._actorManager.existLink(userKey, roleKey))
                {
                    try
                    {
                        this._actorManager.insertUserLink(this._operatorKey, userKey, roleKey);
                        this._importResult.ImportUserRoleLinkResult.ImportOneSuccessed(string.Format("用户：{0}-职责：{1}", userCode, roleCode), true);
                    }
                    catch (Exception ex)
                    {
                        this._importResult.ImportUserRoleLinkResult.ImportOneFailed(string.Format("用户：{0}-职责：{1}", userCode, roleCode), ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Unit links are checked and inserted by unit code directly, without a lookup table like
        /// the one used for roles.
        /// </summary>
        private void ImportUserUnitLink(int userKey, string userCode, string unitCode)
        {
            // An existing user–unit link is skipped without being counted.
            if (!this._userEntityLinkManager.ExistLink(userKey, unitCode))
            {
                try
                {
                    // The insert is not given the operator key. A thrown exception becomes a
                    // failure entry, and the import continues with the next link.
                    this._userEntityLinkManager.InsertUserLink(userKey, unitCode);
                    this._importResult.ImportUserUnitlinkResult.ImportOneSuccessed(string.Format("用户：{0}-单位：{1}", userCode, unitCode), true);
                }
                catch (Exception ex)
                {
                    this._importResult.ImportUserUnitlinkResult.ImportOneFailed(string.Format("用户：{0}-单位：{1}", userCode, unitCode), ex.Message);
                }
            }
        }

        /// <summary>
        /// Takes the new role or user key as an object resource key. It repeats the operator-key
        /// check, so calling it for operator 1 does nothing.
        /// </summary>
        private void WriteOwnerControlString(object resKey)
        {
            if(this._operatorKey != 1)
            {
                // The full-access control string is forced onto the resource on behalf of the
                // operator.
                this._controlStringManager.forceControlString(this._operatorKey, resKey, this._ownerControlString);
            }
        }

        /// <summary>
        /// Writes four entries, one per kind of object, each using the unlimited detailed ToString.
        /// The operator key is read again from the context.
        /// </summary>
        private void WriteLog(IContext context)
        {
            int operatorKey = CaltaFen.Nep.Context.GetRolContext(context).UserID; //操作员

            //导入用户日志
            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.CreateData, "导入用户", this._importResult.ImportUsersResult.ToString(), operatorKey, "权限管理");
            // Each summary is written through the context's in-transaction logging call, one call
            // per kind of object, in a fixed order.
            context.LogInsideTransaction(logInfo); //添加用户导入日志

            //导入职责日志
            logInfo = LogUtils.NewLogInfo(LogKind.CreateData, "导入职责", this._importResult.ImportRoleResult.ToString(), operatorKey, "权限管理");
            context.LogInsideTransaction(logInfo);

            //导入用户职责关联日志
            logInfo = LogUtils.NewLogInfo(LogKind.CreateData, "导入用户职责关联", this._importResult.ImportUserRoleLinkResult.ToString(), operatorKey, "权限管理");
            context.LogInsideTransaction(logInfo);

            //导入用户单位关联日志
            logInfo = LogUtils.NewLogInfo(LogKind.CreateData, "导入用户单位关联", this._importResult.ImportUserUnitlinkResult.ToString(), operatorKey, "权限管理");
            context.LogInsideTransaction(logInfo);
        }

        #endregion
    }

    /// <summary>
    /// 创建用户导入执行器的工厂类
    /// </summary>
    public static class ImportUserRunnerCreator
    {
        /// <summary>
        /// 创建用户导入执行器
        /// </summary>
        /// <param name="runAsynchronous">是否异步执行</param>
        /// <returns>用户导入执行器</returns>
        public static IImportUserRunner CreateImportUserRunner(bool runAsynchronous)
        {
            // The caller chooses the execution mode. Both runners require Prepare before Import,
            // but only the synchronous one supports CheckFile.
            if (runAsynchronous)
            {
                return new AsyncImportUserRunner();
            }
            else
            {
                return new ImportUserRunner();
            }
        }

    }
}
