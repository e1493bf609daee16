/*
 * Maintains a subject list kept in an enum dictionary that has a runtime copy and a design-time
 * copy. SubjectEnumCode reads the dictionary code from configuration, and the query properties use
 * it to load the table, default view and fields into static caches, building a fresh query sorted
 * on the first field on every access. Add, update and delete first call CanSynchData, which
 * demands matching structures, then commit the runtime table before the design-time table. Reads
 * use only the runtime table and scan all rows in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// 科目管理工具类
    /// </summary>
    public class SubjectManager : ISubjectManager
    {
        #region 构造函数和属性

        /// <summary>
        /// Context handed to every query execution; it is the only per-instance state besides the
        /// four controllers.
        /// </summary>
        private readonly IContext _context;
        /// <summary>
        /// Each of the four controllers comes from a new factory instance created when the manager
        /// is constructed.
        /// </summary>
        private readonly IDataDefinitionsRuntimeController _runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        private readonly IDataDefinitionsDesignController _designController = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
        private readonly IEntityViewRuntimeController _entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
        private readonly IEntityViewDesigntimeController _entityViewDesigntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController();

        /// <summary>
        /// Static caches shared by every SubjectManager; they are filled on first need and nothing
        /// here clears them, so definitions loaded once stay for the rest of the process even if
        /// the configured dictionary code changes.
        /// </summary>
        private static TableDefine _runTimeTable;
        private static TableDefine _desTimeTable;
        private static EntityViewDefine _runTimeView;
        private static EntityViewDefine _desTimeView;
        private static ICollection<FieldDefine> _runTimeFields;
        private static ICollection<FieldDefine> _desTimeFields;

        public SubjectManager(IContext context)
        {
            _context = context;
        }

        /// <summary>
        /// 科目枚举编码
        /// </summary>
        public string SubjectEnumCode
        {
            // Creates a ConfigureManager and rereads the link table on each access; the query
            // properties and CanSynchData read it again for every definition that is still
            // uncached.
            get
            {
                ConfigureManager cm = new ConfigureManager();
                var linkedEnumCodes = cm.GetLinkEnumCode();

                // A null or empty "Subject" entry becomes an explicit error, so the controllers
                // are never asked for a table with a blank code.
                if (string.IsNullOrEmpty(linkedEnumCodes["Subject"]))
                {
                    throw new Exception("未找到科目所关联的枚举字典！");
                }

                return linkedEnumCodes["Subject"];
            }
        }

        /// <summary>
        /// 科目枚举运行期实体执行器
        /// </summary>
        public IEntityQuery RunTimeEntityQuery
        {
            get
            {
                // Loading is lazy: the table is fetched only while the cache is empty, and a
                // failed lookup leaves it null, so the next access tries again before throwing.
                if (_runTimeTable == null)
                {
                    _runTimeTable = _runtimeController.QueryTableDefineByCode(SubjectEnumCode);
                }

                if (_runTimeTable == null)
                {
                    throw new Exception("获取科目枚举运行期存储表出错！");
                }

                if (_runTimeView == null)
                {
                    _runTimeView = _entityViewRuntimeController.GetDefaultEntityViewByTable(_runTimeTable.ID);
                }

                if (_runTimeView == null)
                {
                    throw new Exception("获取科目枚举运行期视图出错！");
                }

                if (_runTimeFields == null)
                {
                    _runTimeFields = _runtimeController.GetAllFieldsInTable(_runTimeTable.ID);
                }

                // A new query object is built on each access, so callers get independent queries
                // while sharing the cached definitions.
                IEntityQuery query = new EntityManager().GetEntityQuery(_context, _runTimeView);
                // Only the runtime query sets FilterRowByAuthority to false; the design-time
                // property below does not touch it.
                query.FilterRowByAuthority = false;
                new EntityManager().AddFieldDefines(query, _runTimeFields);

                // The first field is treated as the subject code here and in the write methods,
                // where index 1 is the title; an empty field list makes ElementAt(0) throw.
                query.AddSortNoItem(_runTimeFields.ElementAt(0), false, EntityQuerySortMode.Order);

                return query;
            }
        }

        /// <summary>
        /// 科目枚举设计期实体执行器
        /// </summary>
        public IEntityQuery DesTimeEntityQuery
        {
            get
            {
                if (_desTimeTable == null)
                {
                    _desTimeTable = _designController.QueryTableDefinesByCode(SubjectEnumCode);
                }

                if (_desTimeTable == null)
                {
                    throw new Exception("获取科目枚举设计期存储表出错！");
                }

                if (_desTimeView == null)
                {
                    _desTimeView = _entityViewDesigntimeController.GetDefaultEntityViewByTable(_desTimeTable.ID);
                }

                if (_desTimeView == null)
                {
                    throw new Exception("获取科目枚举设计期视图出错！");
                }

                if (_desTimeFields == null)
                {
                    _desTimeFields = _designController.GetAllFieldsInTable(_desTimeTable.ID);
                }

                // Built through a separate EntityManager call and marked with DesignTimeData;
                // apart from that it is set up in the same order as the runtime query.
                IEntityQuery query = new EntityManager().GetDesTimeEntityQuery(_context, _desTimeView);
                new EntityManager().AddFieldDefines(query, _desTimeFields);
                query.DesignTimeData = true;

                query.AddSortNoItem(_desTimeFields.ElementAt(0), false, EntityQuerySortMode.Order);

                return query;
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 是否能同步并操作数据
        /// </summary>
        /// <returns></returns>
        private bool CanSynchData()
        {
            // Repeats the lazy loading of both properties so the check can run before either query
            // is built; a missing table or view throws rather than returning false.
            if (_runTimeTable == null)
            {
                _runTimeTable = _runtimeController.QueryTableDefineByCode(SubjectEnumCode);
            }

            if (_runTimeTable == null)
            {
                throw new Exception("获取科目枚举运行期存储表出错！");
            }

            if (_runTimeView == null)
            {
                _runTimeView = _entityViewRuntimeController.GetDefaultEntityViewByTable(_runTimeTable.ID);
            }

            if (_runTimeView == null)
            {
                throw new Exception("获取科目枚举运行期视图出错！");
            }

            if (_desTimeTable == null)
            {
                _desTimeTable = _designController.QueryTableDefinesByCode(SubjectEnumCode);
            }

            if (_desTimeTable == null)
            {
                throw new Exception("获取科目枚举设计期存储表出错！");
            }

            if (_desTimeView == null)
            {
                _desTimeView = _entityViewDesigntimeController.GetDefaultEntityViewByTable(_desTimeTable.ID);
            }

            if (_desTimeView == null)
            {
                throw new Exception("获取科目枚举设计期视图出错！");
            }

            //比较表和视图结构是否完全相同
            if (!_runTimeView.Equals(_desTimeView))
            {
                // Views, then tables, then field lists must compare equal through their own
                // Equals; any difference makes every write method throw.
                return false;
            }

            if (!_runTimeTable.Equals(_desTimeTable))
            {
                return false;
            }

            // Field lists are loaded only after views and tables match, so an earlier mismatch
            // returns false without fetching them.
            if (_runTimeFields == null)
            {
                _runTimeFields = _runtimeController.GetAllFieldsInTable(_runTimeTable.ID);
            }

            if (_desTimeFields == null)
            {
                _desTimeFields = _designController.GetAllFieldsInTable(_desTimeTable.ID);
            }

            if (_runTimeFields.Count != _desTimeFields.Count)
            {
                return false;
            }

            // Fields are compared by position, so the same fields in another order count as a
            // mismatch; this matters because the writes address code and title by index 0 and 1.
            for (int i = 0; i < _runTimeFields.Count; i++)
            {
                if (!_runTimeFields.ElementAt(i).Equals(_desTimeFields.ElementAt(i)))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 创建科目（同步操作运行期和设计期）
        /// </summary>
        /// <param name="subjectDefine">科目定义</param>
        /// <returns>创建成功返回true</returns>
        public bool AddSubject(SubjectDefine subjectDefine)
        {
            //是否能同步数据判断
            if (!CanSynchData())
            {
                // A structural mismatch is raised as an exception, so the write methods either
                // return true or throw.
                throw new Exception("科目枚举运行期与设计期结构不一致，无法操作！");
            }

            //运行期新增科目
            using (IEntityTable tbl = RunTimeEntityQuery.ExecuteQuery(_context))
            {
                // Only the first two fields are filled: index 0 receives the code and index 1 the
                // title, and ValidateAll is called before CommitChanges(false).
                IDataRow row = tbl.NewEmptyRow(true);

                row.SetAsString(_runTimeFields.ElementAt(0), subjectDefine.Code);
                row.SetAsString(_runTimeFields.ElementAt(1), subjectDefine.Title);
                row.ValidateAll();

                // The runtime row is committed and its table disposed before the design-time query
                // is executed, so the two inserts are separate commits.
                tbl.CommitChanges(false);
            }

            //设计期新增科目
            using (IEntityTable tbl2 = DesTimeEntityQuery.ExecuteQuery(_context))
            {
                IDataRow row = tbl2.NewEmptyRow(true);

                row.SetAsString(_desTimeFields.ElementAt(0), subjectDefine.Code);
                row.SetAsString(_desTimeFields.ElementAt(1), subjectDefine.Title);
                row.ValidateAll();

                tbl2.CommitChanges(false);
            }

            return true;
        }

        /// <summary>
        /// 编辑科目（同步操作运行期和设计期）
        /// </summary>
        /// <param name="subjectDefine">科目定义</param>
        /// <returns>编辑成功返回true</returns>
        public bool UpdateSubject(SubjectDefine subjectDefine)
        {
            //是否能同步数据判断
            if (!CanSynchData())
            {
                throw new Exception("科目枚举运行期与设计期结构不一致，无法操作！");
            }

            //运行期修改科目
            using (IEntityTable tbl = RunTimeEntityQuery.ExecuteQuery(_context))
            {
                // The row is found by the subject code, so the code itself cannot be changed here;
                // only the title at index 1 is rewritten.
                IDataRow row = tbl.FindByEntityKey(subjectDefine.Code);

                if (row == null)
                {
                    throw new Exception("科目编码已被修改，无法编辑！");
                }

                row.SetAsString(_runTimeFields.ElementAt(1), subjectDefine.Title);
                row.ValidateAll();

                tbl.CommitChanges(false);
            }

            //设计期修改科目
            using (IEntityTable tbl2 = DesTimeEntityQuery.ExecuteQuery(_context))
            {
                IDataRow row = tbl2.FindByEntityKey(subjectDefine.Code);

                if (row == null)
                {
                    throw new Exception("科目编码已被修改，无法编辑！");
                }
                row.SetAsString(_desTimeFields.ElementAt(1), subjectDefine.Title);
                row.ValidateAll();

                tbl2.CommitChanges(false);
            }

            return true;
        }

        /// <summary>
        /// 删除科目（同步操作运行期和设计期）
        /// </summary>
        /// <param name="subjectCode">科目编码</param>
        /// <returns>删除成功返回true</returns>
        public bool DeleteSubject(string subjectCode)
        {
            //是否能同步数据判断
            if (!CanSynchData())
            {
                throw new Exception("科目枚举运行期与设计期结构不一致，无法操作！");
            }

            //运行期
            using (IEntityTable tbl = RunTimeEntityQuery.ExecuteQuery(_context))
            {
                IDataRow row = tbl.FindByEntityKey(subjectCode);
                // A code with no matching row is skipped; the method still commits and returns
                // true, so deleting an unknown subject raises no error.
                if (row != null)
                {
                    tbl.DeleteRow(row.RowKeyData);
                }

                tbl.CommitChanges(false);
            }

            //设计期
            using (IEntityTable tbl2 = DesTimeEntityQuery.ExecuteQuery(_context))
            {
                IDataRow row = tbl2.FindByEntityKey(subjectCode);
                if (row != null)
                {
                    tbl2.DeleteRow(row.RowKeyData);
                }

                tbl2.CommitChanges(false);
            }

            return true;
        }

        /// <summary>
        /// 查询科目（运行期）
        /// </summary>
        /// <param name="subjectCode">科目编码</param>
        /// <returns>科目定义对象</returns>
        public SubjectDefine QuerySubject(string subjectCode)
        {
            //运行期
            using (IEntityTable tbl = RunTimeEntityQuery.ExecuteReader(_context))
            {
                SubjectDefine subjectDefine = new SubjectDefine();
                ICollection<IDataRow> rows = tbl.GetAllRows();
                foreach (IDataRow row in rows)
                {
                    // Linear scan of every runtime row; the key must match exactly and the first
                    // match wins. The title comes from RowCaption, not from field index 1.
                    if (row.EntityKeyData.Equals(subjectCode))
                    {
                        subjectDefine.Code = row.EntityKeyData;
                        subjectDefine.Title = row.RowCaption;

                        return subjectDefine;
                    }
                }

                // Null, not an exception, signals an unknown code.
                return null;
            }
        }

        /// <summary>
        /// 查询所有科目（运行期）
        /// </summary>
        /// <returns>所有科目定义合集</returns>
        public IList<SubjectDefine> GetAllSubjects()
        {
            //运行期
            using (IEntityTable tbl = RunTimeEntityQuery.ExecuteReader(_context))
            {
                List<SubjectDefine> list = new List<SubjectDefine>();
                var rows = tbl.GetAllRows();
                // Each runtime row becomes a SubjectDefine with the entity key as code and the
                // caption as title; an empty table yields an empty list, not null.
                foreach (var row in rows)
                {
                    SubjectDefine subjectDefine = new SubjectDefine();
                    subjectDefine.Code = row.EntityKeyData;
                    subjectDefine.Title = row.RowCaption;
                    list.Add(subjectDefine);
                }

                return list;
            }
        }

        /// <summary>
        /// 按省、子系统查询科目（运行期）
        /// </summary>
        /// <param name="provCode">省Code</param>
        /// <param name="formCode">子系统Code</param>
        /// <param name="filterKeyWord">科目筛选关键字</param>
        /// <returns>符合条件的所有科目定义合集</returns>
        public IList<SubjectDefine> GetAllSubjects(string provCode, string formCode, string filterKeyWord)
        {
            using (IEntityTable tbl = RunTimeEntityQuery.ExecuteReader(_context))
            {
                List<SubjectDefine> list = new List<SubjectDefine>();
                var rows = tbl.GetAllRows();
                foreach (var row in rows)
                {
                    // Keys are read as hyphen-separated segments compared with provCode at index 0
                    // and formCode at index 2. For key "11-T01-F02-001", provCode "11" and
                    // formCode "F02" match; a key with fewer than three segments makes
                    // parameters[2] throw IndexOutOfRangeException.
                    string[] parameters = row.EntityKeyData.Split('-');

                    if (parameters[0].Equals(provCode) && parameters[2].Equals(formCode))
                    {
                        //根据关键字过滤科目
                        if (string.IsNullOrEmpty(filterKeyWord) || row.EntityKeyData.Contains(filterKeyWord) || row.RowCaption.Contains(filterKeyWord))
                        {
                            // With a null or empty keyword every key match is kept; otherwise the
                            // keyword must occur, case-sensitively, in the code or in the caption.
                            SubjectDefine subjectDefine = new SubjectDefine();
                            subjectDefine.Code = row.EntityKeyData;
                            subjectDefine.Title = row.RowCaption;
                            list.Add(subjectDefine);
                        }
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// 按省、任务、子系统查询科目（运行期）
        /// </summary>
        /// <param name="provCode">省Code</param>
        /// <param name="taskCode">任务Code</param>
        /// <param name="formCode">子系统Code</param>
        /// <param name="filterKeyWord">科目筛选关键字</param>
        /// <returns>符合条件的所有科目定义合集</returns>
        public IList<SubjectDefine> GetAllSubjects(string provCode, string taskCode, string formCode, string filterKeyWord)
        {
            using (IEntityTable tbl = RunTimeEntityQuery.ExecuteReader(_context))
            {
                List<SubjectDefine> list = new List<SubjectDefine>();
                var rows = tbl.GetAllRows();
                foreach (var row in rows)
                {
                    string[] parameters = row.EntityKeyData.Split('-');

                    // Same key layout as the three-argument overload, but segment 1 must also
                    // equal taskCode, so "11-T01-F02-001" matches only for taskCode "T01".
                    if (parameters[0].Equals(provCode) && parameters[1].Equals(taskCode) && parameters[2].Equals(formCode))
                    {
                        //根据关键字过滤科目
                        if (string.IsNullOrEmpty(filterKeyWord) || row.EntityKeyData.Contains(filterKeyWord) || row.RowCaption.Contains(filterKeyWord))
                        {
                            SubjectDefine subjectDefine = new SubjectDefine();
                            subjectDefine.Code = row.EntityKeyData;
                            subjectDefine.Title = row.RowCaption;
                            list.Add(subjectDefine);
                        }
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// 根据字段表达式查询科目
        /// </summary>
        /// <param name="codeExp">字段表达式</param>
        /// <returns>科目定义</returns>
        public IList<SubjectDefine> GetSubjectsByField(string codeExp)
        {
            using (IEntityTable tbl = RunTimeEntityQuery.ExecuteReader(_context))
            {
                List<SubjectDefine> list = new List<SubjectDefine>();
                var rows = tbl.GetAllRows();
                foreach (var row in rows)
                {
                    // A plain substring test on the whole key, not a parsed expression: codeExp
                    // "F02" matches "11-T01-F02-001" and any other key containing those
                    // characters.
                    if (row.EntityKeyData.Contains(codeExp))
                    {
                        SubjectDefine subjectDefine = new SubjectDefine();
                        subjectDefine.Code = row.EntityKeyData;
                        subjectDefine.Title = row.RowCaption;
                        list.Add(subjectDefine);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// 判断科目标题是否存在
        /// </summary>
        /// <param name="formCode">所属子系统编码</param>
        /// <param name="subjectTitle">科目标题</param>
        /// <param name="subjectCode">科目编码</param>
        /// <returns></returns>
        public bool IsSubjectExist(string formCode, string subjectTitle, ref string subjectCode)
        {
            //空字符串或全空格直接返回false
            if (string.IsNullOrEmpty(subjectTitle.Trim(' ')))
            {
                // Trim(' ') removes only spaces, so a title made of tabs goes on to the search; a
                // null title throws before this check.
                return false;
            }

            using (IEntityTable tbl = RunTimeEntityQuery.ExecuteReader(_context))
            {
                ICollection<IDataRow> all = tbl.GetAllRows();
                foreach (IDataRow row in all)
                {
                    string[] parameters = row.EntityKeyData.Split('-');

                    // Only the subsystem segment and the exact caption are matched, with province
                    // and task ignored, so the first row with this title in any province wins; a
                    // key with fewer than three segments throws.
                    if (parameters[2].Equals(formCode) && row.RowCaption != null && row.RowCaption.Equals(subjectTitle))
                    {
                        // subjectCode is written only on a match; when false is returned the
                        // caller's value stays as it was passed in.
                        subjectCode = row.EntityKeyData;
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion
    }
}
