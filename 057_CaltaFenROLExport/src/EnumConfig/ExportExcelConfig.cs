/*
 * Loads an optional INI file that decides, per task, which enumeration dictionaries may be
 * exported to Excel and how enumeration values are shown, and then answers questions about that
 * configuration. TryLoadIniFile must run first. Until it does, the instance keeps its constructor
 * defaults: EnumItemsSupport is false, so both query methods throw InvalidOperationException.
 * Loading checks every task sign and enum code against the runtime view and data definitions. It
 * stores the accepted ones in TaskEnumConfig objects keyed by task sign and gathers every rejected
 * entry into one error message instead of stopping. IsDataLinkRefEnumInConfigFile later resolves a
 * data link to a table code and looks it up in the task's accepted codes.
 */
namespace CaltaFen.ROL.Export.EnumConfig
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    using CaltaFen.JavaLib.text;
    using CaltaFen.ROL.Definitions;

    /// <summary>
    /// 操作Excel的配置类
    /// </summary>
    internal class ExportExcelConfig
    {
        /// <summary>
        /// Excel操作配置文件所对应的绝对路径
        /// </summary>
        private static readonly string _ExcelConfigFilePath;

        /// <summary>
        /// 操作Excel配置文件中，描述Excel操作配置的节点名称
        /// </summary>
        private const string SectionExcelExportConfig = "ExcelExportConfig";

        /// <summary>
        /// 操作Excel配置文件中，描述枚举选择器操作方式的字段名称
        /// </summary>
        private const string IdentEnumItemsSupport = "EnumItemsSupport";

        /// <summary>
        /// 操作和配置文件中，描述数据链接中，枚举显示方式的字段名称
        /// </summary>
        private const string IdentEnumShowMode = "EnumShowMode";

        /// <summary>
        /// 操作对应的枚举类型，对应枚举值
        /// </summary>
        private int _enumShowModeCode;

        /// <summary>
        /// 操作Excel配置文件中，描述Excel任务配置的节点名称
        /// </summary>
        private const string SectionTasks = "Tasks";

        /// <summary>
        /// 操作Excel配置文件中，任务所在节点的总数
        /// </summary>
        private const string IdentCount = "Count";

        /// <summary>
        /// 操作Excel配置文件中，每个任务枚举数据，所在节点的格式
        /// </summary>
        private const string SectionFormatTaskConfigEnums = "TaskConfigEnums-{0}";

        /// <summary>
        /// Excel操作配置文件中，配置操作枚举类型的节点名称
        /// </summary>
        private const string SectionEnumShowType = "EnumShowType";

        /// <summary>
        /// 操作任务枚举配置的集合
        /// </summary>
        private readonly Dictionary<string, TaskEnumConfig> _taskEnumConfigs;

        /// <summary>
        /// ExportExcelConfig类的静态构造方法
        /// </summary>
        static ExportExcelConfig()
        {
            // Resolved once per AppDomain, so every instance reads the same file,
            // BaseDirectory\Data\ExcelData\ExcelExport.ini.
            _ExcelConfigFilePath = AppDomain.CurrentDomain.BaseDirectory;
            _ExcelConfigFilePath = Path.Combine(_ExcelConfigFilePath, "Data");
            _ExcelConfigFilePath = Path.Combine(_ExcelConfigFilePath, "ExcelData");
            _ExcelConfigFilePath = Path.Combine(_ExcelConfigFilePath, "ExcelExport.ini");
        }

        /// <summary>
        /// True only when the EnumItemsSupport key under ExcelExportConfig holds exactly 1. Any
        /// other value, or a missing file, leaves it false, and GetEnumMode and
        /// IsDataLinkRefEnumInConfigFile then throw.
        /// </summary>
        public bool EnumItemsSupport { get; private set; }

        #region 构造方法

        /// <summary>
        /// ExportExcel类的构造方法
        /// </summary>
        internal ExportExcelConfig()
        {
            // Keyed by task sign, so each task has at most one enum configuration; the capacity of
            // 4 is only a sizing hint.
            this._taskEnumConfigs = new Dictionary<string, TaskEnumConfig>(4);
            // These defaults stay in force when the INI file is missing: title display mode, and
            // enumeration support off.
            this._enumShowModeCode = EnumShowMode.EnumShowTitle.ModeCode;
            this.EnumItemsSupport = false;
        }

        #endregion 构造方法

        #region 私有方法

        /// <summary>
        /// 尝试添加任务枚举配置
        /// </summary>
        /// <param name="taskEnumConfig">需要添加的任务枚举配置</param>
        /// <param name="errorMsg">操作过程中出现的错误信息</param>
        /// <returns>操作是否成功</returns>
        private bool TryAddTaskEnumConfig(TaskEnumConfig taskEnumConfig, out string errorMsg)
        {
            // Duplicate task signs are rejected rather than merged: the first configuration added
            // for a sign wins and the later one is reported as an error.
            if (!this._taskEnumConfigs.ContainsKey(taskEnumConfig.TaskSign))
            {
                this._taskEnumConfigs.Add(taskEnumConfig.TaskSign, taskEnumConfig);
                errorMsg = string.Empty;
                return true;
            }
            errorMsg = string.Format("任务【{0}】的枚举配置已经添加。", taskEnumConfig.TaskSign);
            return false;
        }

        #endregion 私有方法

        #region 配置读写方法

        /// <summary>
        /// 尝试将INI的配置读入到内存对象中。
        /// </summary>
        /// <param name="errorMsg">操作过程中出现的异常信息</param>
        /// <returns>操作是否成功</returns>
        internal bool TryLoadIniFile(out string errorMsg)
        {
            //如果不存在Excel导出配置的文件，直接返回成功
            if (!File.Exists(_ExcelConfigFilePath)) {
                // A missing file is not an error; the instance keeps its constructor defaults and
                // the method reports success.
                errorMsg = string.Empty;
                return true;
            }
            // Collects every problem found while reading. The result depends only on whether
            // anything was appended, so valid entries are still loaded when others fail.
            StringBuilder builder = new StringBuilder(128);
            IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            using (IniFiles iniFiles = new IniFiles(_ExcelConfigFilePath))
            {
                int enumItemsSupportCode = iniFiles.ReadInteger(SectionExcelExportConfig, IdentEnumItemsSupport, 0);

                //将数据链接中枚举的显示方式读入到内存中。
                this._enumShowModeCode = iniFiles.ReadInteger(SectionExcelExportConfig, IdentEnumShowMode, EnumShowMode.EnumShowTitle.ModeCode);
                // An invalid show-mode code is reported but still kept in _enumShowModeCode, so
                // the return value, not the field, tells the caller whether the loaded
                // configuration is usable.
                if (!EnumShowMode.IsCodeValidate(this._enumShowModeCode))
                {
                    builder.Append("枚举显示方式值【").Append(this._enumShowModeCode).Append("】不合法。");
                }
                this.EnumItemsSupport = enumItemsSupportCode == 1;

                // Task signs are listed under [Tasks] as Count plus keys "0" to Count-1. For
                // example, Count=2, 0=T1, 1=T2 yields two candidate tasks; a missing Count reads
                // as 0 and loads no tasks.
                int count = iniFiles.ReadInteger(SectionTasks, IdentCount, 0);
                for (int index = 0; index < count; index++)
                {
                    string taskSign = iniFiles.ReadString(SectionTasks, index.ToString(), string.Empty);
                    if (string.IsNullOrEmpty(taskSign))
                    {
                        builder.Append("第【").Append(index).Append("】个任务的标识为空。");
                        continue;
                    }
                    // Each sign must name an existing task in the runtime view definitions.
                    // Unknown signs are reported and skipped, which also keeps the TaskEnumConfig
                    // constructor, which repeats this lookup, from throwing.
                    TaskDefine taskDefine = runTimeViewController.QueryTaskDefineByCode(taskSign);
                    if (taskDefine == null)
                    {
                        builder.Append("任务【").Append(taskSign).Append("】不存在。");
                        continue;
                    }
                    TaskEnumConfig enumConfig = new TaskEnumConfig(taskSign);
                    string addErrorMsg;
                    // For a duplicate sign the rest of this iteration is skipped, so that entry's
                    // TaskConfigEnums section is never read.
                    if (!this.TryAddTaskEnumConfig(enumConfig, out addErrorMsg))
                    {
                        builder.Append(addErrorMsg);
                        continue;
                    }
                    // The enum section is named after the task's position in [Tasks], not its
                    // sign. The task under key "1" reads TaskConfigEnums-1, whose Count and keys
                    // "0" to Count-1 hold enum dictionary codes.
                    string taskIdentSection = string.Format(SectionFormatTaskConfigEnums, index);
                    //读取每个结点中枚举的代码集合
                    int enumCount = iniFiles.ReadInteger(taskIdentSection, IdentCount, 0);
                    for (int enumIndex = 0; enumIndex < enumCount; enumIndex++)
                    {
                        string enumCode = iniFiles.ReadString(taskIdentSection, enumIndex.ToString(), string.Empty);
                        // Empty codes, and codes rejected by TryAddConfigEnums as duplicates or
                        // unknown tables, are reported with their position. The task stays
                        // registered with whatever codes were accepted.
                        if (string.IsNullOrEmpty(enumCode))
                        {
                            builder.Append("任务【").Append(enumConfig.TaskSign).Append("】下第【").Append(enumIndex).Append("】项配置枚举为空。");
                        }
                        else if (!enumConfig.TryAddConfigEnums(enumCode, out addErrorMsg))
                        {
                            builder.Append("任务【").Append(enumConfig.TaskSign).Append("】下第【").Append(enumIndex).Append("】项配置枚举有误：").Append(addErrorMsg);
                        }
                    }
                }
            }

            // Success only if nothing was appended at any step; otherwise all messages are
            // returned joined in the order they were found.
            if (builder.Length == 0)
            {
                errorMsg = string.Empty;
                return true;
            }
            errorMsg = builder.ToString();
            return false;
        }

        #endregion 配置读写方法

        #region 枚举配置接口相关方法

        /// <summary>
        /// 判定数据链接在ini配置下，判定数据链接关联的枚举字典可以加载或不可以加载，如果传入的数据链接非法，抛出异常
        /// </summary>
        /// <param name="taskId">数据链接所在的任务标识</param>
        /// <param name="dataLink">需要判定的数据链接</param>
        /// <param name="errorException">如果操作过程中出现错误，记录具体的错误异常</param>
        /// <returns>如果数据链接关联的枚举描述在ini配置中存在，返回True，反之False</returns>
        internal bool IsDataLinkRefEnumInConfigFile(int taskId, DataLinkDefine dataLink, out Exception errorException)
        {
            #region 读取配置文件

            // Unlike the input checks below, a disabled configuration is signalled by an exception
            // rather than through errorException.
            if (!this.EnumItemsSupport)
            {
                throw new InvalidOperationException("配置文件不支持枚举导入。");
            }

            #endregion 读取配置文件

            #region 依赖配置条件判定

            // Input problems return false with errorException set. Callers must inspect
            // errorException to tell an error from a plain "not configured" answer, which also
            // returns false.
            if (dataLink == null)
            {
                errorException = new ArgumentNullException("dataLink");
                return false;
            }
            // A SelectorViewID of 0 means the link has no enumeration selector view, so there is
            // nothing to match.
            if (dataLink.SelectorViewID == 0)
            {
                errorException = new ArgumentException(string.Format("传入的数据链接【{0}】没有关联枚举字典", dataLink.ID), "dataLink");
                return false;
            }
            var runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // The task id is turned into a task definition because configurations are keyed by the
            // task's sign.
            var taskDefine = runTimeViewController.QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                errorException = new ArgumentException(string.Format("传入的任务【{0}】不存在。", taskId), "taskId");
                return false;
            }

            #endregion 依赖配置条件判定

            #region 寻找配置项

            TaskEnumConfig enumConfig;
            // A task with no entry in the INI file is not an error: the result is false with
            // errorException null.
            if (!this._taskEnumConfigs.TryGetValue(taskDefine.TaskSign, out enumConfig))
            {
                errorException = null;
                return false;
            }
            // Resolution chain: SelectorViewID gives the entity view, its TableID gives the table
            // definition, and that table's Code is compared with the configured enum codes.
            var runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            var entityViewDifine = entityViewRuntimeController.QueryEntityView(dataLink.SelectorViewID);
            if (entityViewDifine == null)
            {
                errorException = new ArgumentException(string.Format("数据链接【{0}】对应的实体视图【{1}】不存在。", dataLink.ID, dataLink.SelectorViewID), "dataLink");
                return false;
            }
            TableDefine tableDefine = runtimeController.QueryTableDefine(entityViewDifine.TableID);
            if (tableDefine == null)
            {
                errorException = new ArgumentException(string.Format("数据链接【{0}】关联的实体视图【{1}】，对应的存储表【{2}】不存在", dataLink.ID, dataLink.SelectorViewID, entityViewDifine.TableID), "dataLink");
                return false;
            }
            errorException = null;
            // An exact match against the codes stored by TryAddConfigEnums, using the HashSet's
            // default string comparison.
            return enumConfig.ContainEnum(tableDefine.Code);

            #endregion 寻找配置项
        }

        /// <summary>
        /// 获取枚举显示方式
        /// </summary>
        /// <param name="enumStyle">从已显示的Excel样式的枚举中得到的枚举值（这些枚举可能是数据库已经指定的，或者是配置文件已经指定的）</param>
        /// <returns>和配置文件匹配的枚举值</returns>
        internal EnumShowMode GetEnumMode(EnumShowMode enumStyle)
        {
            #region 参数校验

            // Same precondition as IsDataLinkRefEnumInConfigFile: the configuration must be loaded
            // with enumeration support on.
            if (!this.EnumItemsSupport)
            {
                throw new InvalidOperationException("配置文件不支持枚举导入。");
            }

            #endregion 参数校验

            #region 寻找配置项

            // Passes the configured code together with the caller's style. The code may be the
            // EnumShowTitle default or a value reported as invalid during loading; EnumShowMode
            // decides the result.
            return EnumShowMode.GetEnumShowMode(this._enumShowModeCode, enumStyle);

            #endregion 寻找配置项
        }

        /// <summary>
        /// 用于描述能够被Excel导入导出管理的任务
        /// </summary>
        private class TaskEnumConfig
        {
            /// <summary>
            /// 任务标识
            /// </summary>
            internal string TaskSign { get; private set; }

            /// <summary>
            /// 配置任务所对应的枚举字典代码集合
            /// </summary>
            private readonly List<string> _needConfigEnums;

            /// <summary>
            /// 配置任务所对应的枚举字典代码的Hash集合
            /// </summary>
            private readonly HashSet<string> _configEnumsHash;

            #region 构造方法

            /// <summary>
            /// Excel影响的任务的构造方法
            /// </summary>
            /// <param name="taskSign">影响的任务标识</param>
            internal TaskEnumConfig(string taskSign)
            {
                // The list keeps insertion order for Count and enumeration, while the HashSet
                // gives fast duplicate checks and lookups. Both change only together, in
                // TryAddConfigEnums(string).
                this._needConfigEnums = new List<string>();
                this._configEnumsHash = new HashSet<string>();

                // The sign is checked again here and an unknown task throws ArgumentException, so
                // an instance always refers to a task that existed when it was built.
                var taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefineByCode(taskSign);
                if (taskDefine == null)
                {
                    throw new ArgumentException(string.Format("任务【{0}】不存在。", taskSign));
                }
                this.TaskSign = taskSign;
            }

            #endregion 构造方法

            #region 方法

            /// <summary>
            /// 向纳入Excel导入导出管理的任务集合中，添加若干枚举配置
            /// </summary>
            /// <param name="configEnums">需要进行配置的枚举</param>
            /// <param name="errorMsg">添加枚举过程中出现的错误信息</param>
            /// <returns>尝试添加枚举配置过程中是否出现了异常</returns>
            internal bool TryAddConfigEnums(ICollection<string> configEnums, out string errorMsg)
            {
                // A null or empty collection succeeds without changing anything.
                if (configEnums == null || configEnums.Count == 0)
                {
                    errorMsg = string.Empty;
                    return true;
                }
                StringBuilder builder = new StringBuilder(128);
                int index = 0;
                // Each code goes through the single-string overload. A failure does not stop the
                // loop, so valid codes in the same collection are still added.
                foreach (string enumCode in configEnums)
                {
                    errorMsg = string.Empty;
                    if (this.TryAddConfigEnums(enumCode, out errorMsg))
                    {
                        continue;
                    }
                    // The number in each message is a running count of failures starting at 0, not
                    // the item's position in the collection.
                    builder.AppendFormat("第{0}项添加有误：", index++).Append(errorMsg);
                }
                if (builder.Length == 0)
                {
                    errorMsg = string.Empty;
                    return true;
                }
                errorMsg = builder.ToString();
                return false;
            }

            /// <summary>
            /// 向纳入Excel导入导出管理的任务集合中，添加若干枚举配置
            /// </summary>
            /// <param name="configEnum">需要进行配置的枚举</param>
            /// <param name="errorMsg">添加枚举过程中出现的错误信息</param>
            /// <returns>尝试添加枚举配置过程中是否出现了异常</returns>
            internal bool TryAddConfigEnums(string configEnum, out string errorMsg)
            {
                // Checks run in the order empty, duplicate, table lookup, so a duplicate code
                // never triggers a definition query.
                if (string.IsNullOrEmpty(configEnum))
                {
                    errorMsg = "枚举名称为空。";
                    return false;
                }
                if (this._configEnumsHash.Contains(configEnum))
                {
                    errorMsg = string.Format("已经添加了枚举{0}。", configEnum);
                    return false;
                }
                // A code is accepted only if a table with that code exists in the runtime data
                // definitions.
                TableDefine table = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCode(configEnum);
                if (table == null)
                {
                    errorMsg = string.Format("枚举字典【{0}】不存在。", configEnum);
                    return false;
                }
                // Both collections are updated only after every check passes, which keeps them in
                // step.
                this._configEnumsHash.Add(configEnum);
                this._needConfigEnums.Add(configEnum);

                errorMsg = string.Empty;
                return true;
            }

            /// <summary>
            /// 描述需要进行枚举配置的任务中，是否包含枚举字典
            /// </summary>
            /// <param name="enumCode">待查询的枚举字典代码</param>
            /// <returns>需要进行的枚举配置的任务中，是否配置了该项枚举</returns>
            internal bool ContainEnum(string enumCode)
            {
                return this._configEnumsHash.Contains(enumCode);
            }

            /// <summary>
            /// 描述需要进行枚举配置的任务中，枚举的总数
            /// </summary>
            internal int Count
            {
                get
                {
                    return this._needConfigEnums.Count;
                }
            }

            /// <summary>
            /// 获得枚举任务枚举配置的枚举变量
            /// </summary>
            /// <returns>任务枚举配置的枚举变量</returns>
            internal List<string>.Enumerator GetEnumerator()
            {
                // Returning the List enumerator lets foreach iterate a TaskEnumConfig directly, in
                // the order its codes were added.
                return this._needConfigEnums.GetEnumerator();
            }

            #endregion 方法
        }

        #endregion 枚举配置接口相关方法
    }
}
