/*
 * Keeps a list of sub-system records in two parallel stores, a runtime table and a design-time
 * table, both located through the enum code that SubSysEnumCode reads from configuration. The
 * table, default view and field list of each store are loaded lazily into static fields that
 * RunTimeEntityQuery, DesTimeEntityQuery and CanSynchData share. Each record is written by field
 * position: field 0 holds the code, field 1 the title and field 2 the business mode as text. Every
 * write first calls CanSynchData to require equal structure in both stores, then changes and
 * commits the runtime table, then the design-time table. Reads scan only the runtime table and
 * filter on dash-separated segments of each row's key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using System.Web;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public class SubSystemManager : ISubSystemManager
    {
        /// <summary>
        /// Request context passed to every query build and execution; it is set once in the
        /// constructor.
        /// </summary>
        private readonly IContext _context;
        /// <summary>
        /// Each of the four controllers comes from its own factory instance, created for every
        /// SubSystemManager; runtime lookups go through the two runtime controllers and design-time
        /// lookups through the other two.
        /// </summary>
        private readonly IDataDefinitionsRuntimeController _runtimeController =
            DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        private readonly IDataDefinitionsDesignController _designController =
            DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();

        private readonly IEntityViewRuntimeController _entityViewRuntimeController =
            DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

        private readonly IEntityViewDesigntimeController _entityViewDesigntimeController =
            DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController();

        /// <summary>
        /// These six definitions are static, so whichever instance loads them first fills them for
        /// every instance in the process; this class assigns each one only while it is null and
        /// never clears it.
        /// </summary>
        private static TableDefine _runTimeTable;
        private static TableDefine _desTimeTable;
        private static EntityViewDefine _runTimeView;
        private static EntityViewDefine _desTimeView;
        private static ICollection<FieldDefine> _runTimeFields;
        private static ICollection<FieldDefine> _desTimeFields;

        public SubSystemManager(IContext context)
        {
            _context = context;
        }

        public string SubSysEnumCode
        {
            // Reads the link-enum map from a new ConfigureManager on every access; the Dictionary
            // indexer throws KeyNotFoundException when the SubSystem key is absent, and a null or
            // empty value throws below, so a returned code is never empty.
            get
            {
                Dictionary<string, string> linkEnum = new ConfigureManager().GetLinkEnumCode();
                if (string.IsNullOrEmpty(linkEnum["SubSystem"]))
                {
                    throw new Exception("未找到子系统所关联的枚举字典！");
                }
                return linkEnum["SubSystem"];
            }
        }

        public IEntityQuery RunTimeEntityQuery
        {
            // Builds a fresh query over the runtime default view on each access, after loading the
            // table, view and field list in that order, because the view and fields are looked up
            // by the table's ID. Authority row filtering is switched off, all cached fields are
            // added, and rows are sorted on field 0, which the write methods fill with the code;
            // an empty field list makes ElementAt(0) throw. The read methods depend on this getter
            // having filled _runTimeFields before they index it.
            get
            {
                try
                {
                    if (_runTimeTable == null)
                    {
                        _runTimeTable = _runtimeController.QueryTableDefineByCode(SubSysEnumCode);
                    }
                    if (_runTimeTable == null)
                    {
                        throw new Exception("获取子系统枚举运行期存储表出错！");
                    }
                    if (_runTimeView == null)
                    {
                        _runTimeView = _entityViewRuntimeController.GetDefaultEntityViewByTable(_runTimeTable.ID);
                    }
                    if (_runTimeView == null)
                    {
                        throw new Exception("获取子系统枚举运行期视图出错！");
                    }
                    if (_runTimeFields == null)
                    {
                        _runTimeFields = _runtimeController.GetAllFieldsInTable(_runTimeTable.ID);
                    }
                    IEntityQuery entityQuery = new EntityManager().GetEntityQuery(_context, _runTimeView);
                    entityQuery.FilterRowByAuthority = false;
                    new EntityManager().AddFieldDefines(entityQuery, _runTimeFields);
                    entityQuery.AddSortNoItem(_runTimeFields.ElementAt(0),false,EntityQuerySortMode.Order);
                    return entityQuery;
                }
                catch (Exception)
                {
                    // Rethrows the original exception with its stack trace intact; the catch adds
                    // no handling of its own.
                    throw;
                }
            }
        }

        public IEntityQuery DesTimeEntityQuery
        {
            // Same lazy load as RunTimeEntityQuery but through the design-time controllers; the
            // query is flagged as design-time data, and this getter leaves FilterRowByAuthority
            // unchanged.
            get
            {
                try
                {
                    if (_desTimeTable == null)
                    {
                        _desTimeTable = _designController.QueryTableDefinesByCode(SubSysEnumCode);
                    }
                    if (_desTimeTable == null)
                    {
                        throw new Exception("获取子系统枚举设计期存储表出错！");
                    }
                    if (_desTimeView == null)
                    {
                        _desTimeView = _entityViewDesigntimeController.GetDefaultEntityViewByTable(_desTimeTable.ID);
                    }
                    if (_desTimeView == null)
                    {
                        throw new Exception("获取子系统枚举设计期视图出错！");
                    }
                    if (_desTimeFields == null)
                    {
                        _desTimeFields = _designController.GetAllFieldsInTable(_desTimeTable.ID);
                    }
                    IEntityQuery entityQuery = new EntityManager().GetDesTimeEntityQuery(_context, _desTimeView);
                    new EntityManager().AddFieldDefines(entityQuery, _desTimeFields);
                    entityQuery.DesignTimeData = true;
                    entityQuery.AddSortNoItem(_desTimeFields.ElementAt(0),false,EntityQuerySortMode.Order);
                    return entityQuery;
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        #region 辅助方法

        /// <summary>
        /// Returns true only when the two stores match: the views must be Equal, the tables must be
        /// Equal, the field lists must have the same count, and each field at index i must Equal
        /// its partner. A missing table or view throws rather than returning false. As a side
        /// effect it fills all six static definitions, which the write methods then index by
        /// position.
        /// </summary>
        private bool CanSynchData()
        {
            //获取运行期视图和表定义
            if (_runTimeTable == null)
            {
                _runTimeTable = _runtimeController.QueryTableDefineByCode(SubSysEnumCode);
            }
            if (_runTimeTable == null)
            {
                throw new Exception("获取子系统枚举运行期存储表出错！");
            }
            if (_runTimeView == null)
            {
                _runTimeView = _entityViewRuntimeController.GetDefaultEntityViewByTable(_runTimeTable.ID);
            }
            if (_runTimeView == null)
            {
                throw new Exception("获取子系统枚举运行期视图出错！");
            }
            //获取设计期视图和表定义
            if (_desTimeTable == null)
            {
                _desTimeTable = _designController.QueryTableDefinesByCode(SubSysEnumCode);
            }
            if (_desTimeTable == null)
            {
                throw new Exception("获取子系统枚举设计期存储表出错！");
            }
            if (_desTimeView == null)
            {
                _desTimeView = _entityViewDesigntimeController.GetDefaultEntityViewByTable(_desTimeTable.ID);
            }
            if (_desTimeView == null)
            {
                throw new Exception("获取子系统枚举设计期视图出错！");
            }
            //开始比对
            #region 视图和表定义比对
            if (!_runTimeView.Equals(_desTimeView))
            {
                return false;
            }
            if (!_runTimeTable.Equals(_desTimeTable))
            {
                return false;
            }
            if (_runTimeFields == null)
            {
                _runTimeFields = _runtimeController.GetAllFieldsInTable(_runTimeTable.ID);
            }
            if (_desTimeFields == null)
            {
                _desTimeFields = _designController.GetAllFieldsInTable(_desTimeTable.ID);
            }
            // Example: 3 runtime fields against 4 design-time fields returns false here before any
            // field is compared.
            if (_runTimeFields.Count != _desTimeFields.Count)
            {
                return false;
            }
            // Fields are compared pairwise by position, so the same fields in a different order
            // also count as a mismatch.
            for (int i = 0; i < _runTimeFields.Count; i++)
            {
                if (!_runTimeFields.ElementAt(i).Equals(_desTimeFields.ElementAt(i)))
                {
                    return false;
                }
            }
            #endregion
            return true;
        }
        #endregion

        /// <summary>
        /// Appends a row with the code, title and business mode to each store, runtime first. The
        /// two commits are separate, so an exception while writing the design-time table leaves the
        /// runtime row already committed. The method returns true whenever no exception is thrown.
        /// </summary>
        public bool AddSubSystem(SubSystemDefine subSystemDefine)
        {
            #region 先写入运行期表

            // CanSynchData also loads the cached field lists that the positional SetAsString calls
            // below index into.
            if (!CanSynchData())
            {
                throw new Exception("子系统枚举运行期与设计期结构不一致，无法操作！");
            }
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteQuery(_context))
            {
                // Values are set by field position, relying on the positional match that
                // CanSynchData has just checked; each row is validated before its table's commit.
                IDataRow runTimeDataRow = runTimeEntityTable.NewEmptyRow(true);
                runTimeDataRow.SetAsString(_runTimeFields.ElementAt(0), subSystemDefine.Code);
                runTimeDataRow.SetAsString(_runTimeFields.ElementAt(1), subSystemDefine.Title);
                // BusinessMode is stored as its ToString text; the read methods turn it back into
                // a number with int.Parse.
                runTimeDataRow.SetAsString(_runTimeFields.ElementAt(2), subSystemDefine.BusinessMode.ToString());
                runTimeDataRow.ValidateAll();
                runTimeEntityTable.CommitChanges(false);
            }
            #endregion


            #region 再写入设计期表

            using (IEntityTable desTimeEntityTable = DesTimeEntityQuery.ExecuteQuery(_context))
            {
                IDataRow desTimeDataRow = desTimeEntityTable.NewEmptyRow(true);
                desTimeDataRow.SetAsString(_desTimeFields.ElementAt(0), subSystemDefine.Code);
                desTimeDataRow.SetAsString(_desTimeFields.ElementAt(1), subSystemDefine.Title);
                desTimeDataRow.SetAsString(_desTimeFields.ElementAt(2), subSystemDefine.BusinessMode.ToString());
                desTimeDataRow.ValidateAll();
                desTimeEntityTable.CommitChanges(false);
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Finds the row in each store whose entity key equals the code and overwrites only its
        /// title and business mode; the code itself is never changed. A row missing from either
        /// store throws, and when only the design-time row is missing, the runtime update has
        /// already been committed.
        /// </summary>
        public bool UpdateSubSystem(SubSystemDefine subSystemDefine)
        {
            #region 先写入运行期表

            if (!CanSynchData())
            {
                throw new Exception("子系统枚举运行期与设计期结构不一致，无法操作！");
            }
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteQuery(_context))
            {
                IDataRow runTimeDataRow = runTimeEntityTable.FindByEntityKey(subSystemDefine.Code);
                if (runTimeDataRow == null)
                {
                    throw new Exception("子系统编码已被修改，无法编辑！");
                }
                runTimeDataRow.SetAsString(_runTimeFields.ElementAt(1), subSystemDefine.Title);
                runTimeDataRow.SetAsString(_runTimeFields.ElementAt(2), subSystemDefine.BusinessMode.ToString());
                runTimeDataRow.ValidateAll();
                runTimeEntityTable.CommitChanges(false);
            }
            #endregion


            #region 再写入设计期表

            using (IEntityTable desTimeEntityTable = DesTimeEntityQuery.ExecuteQuery(_context))
            {
                IDataRow desTimeDataRow = desTimeEntityTable.FindByEntityKey(subSystemDefine.Code);
                if (desTimeDataRow == null)
                {
                    throw new Exception("子系统编码已被修改，无法编辑！");
                }
                desTimeDataRow.SetAsString(_desTimeFields.ElementAt(1), subSystemDefine.Title);
                desTimeDataRow.SetAsString(_desTimeFields.ElementAt(2), subSystemDefine.BusinessMode.ToString());
                desTimeDataRow.ValidateAll();
                desTimeEntityTable.CommitChanges(false);
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Deletes the row keyed by the code in both stores. A code absent from a store is skipped
        /// and CommitChanges still runs, so deleting an unknown code returns true without error.
        /// </summary>
        public bool DeleteSubSystem(string subSystemCode)
        {
            #region 先写入运行期表
            if (!CanSynchData())
            {
                throw new Exception("子系统枚举运行期与设计期结构不一致，无法操作！");
            }
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteQuery(_context))
            {
                IDataRow runTimeDataRow = runTimeEntityTable.FindByEntityKey(subSystemCode);
                if (runTimeDataRow != null)
                {
                    // DeleteRow takes the row's RowKeyData, not the code that was used to find the
                    // row.
                    runTimeEntityTable.DeleteRow(runTimeDataRow.RowKeyData);
                }
                runTimeEntityTable.CommitChanges(false);
            }
            #endregion


            #region 再写入设计期表

            using (IEntityTable desTimeEntityTable = DesTimeEntityQuery.ExecuteQuery(_context))
            {
                IDataRow desTimeDataRow = desTimeEntityTable.FindByEntityKey(subSystemCode);
                if (desTimeDataRow != null)
                {
                    desTimeEntityTable.DeleteRow(desTimeDataRow.RowKeyData);
                }
                desTimeEntityTable.CommitChanges(false);
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Scans every runtime row rather than calling FindByEntityKey and returns the first row
        /// whose key equals the code, or null when none does. Title comes from the row caption.
        /// BusinessMode keeps its default when the stored text is null or empty, and non-numeric
        /// text makes int.Parse throw FormatException.
        /// </summary>
        public SubSystemDefine QuerySubSystem(string subSystemCode)
        {
            // RunTimeEntityQuery is evaluated before _runTimeFields is indexed below, and on a
            // first call that evaluation is what fills the cached list.
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteReader(_context))
            {
                SubSystemDefine subSysDefine = new SubSystemDefine();
                var dataRows = runTimeEntityTable.GetAllRows();
                foreach (var dataRow in dataRows)
                {
                    if (dataRow.EntityKeyData.Equals(subSystemCode))
                    {
                        subSysDefine.Code = dataRow.EntityKeyData;
                        subSysDefine.Title = dataRow.RowCaption;
                        if (dataRow.GetAsString(_runTimeFields.ElementAt(2)) != null && !String.IsNullOrEmpty(dataRow.GetAsString(_runTimeFields.ElementAt(2))))
                        {
                            subSysDefine.BusinessMode = int.Parse(dataRow.GetAsString(_runTimeFields.ElementAt(2)));
                        }
                        return subSysDefine;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 返回所有子系统信息
        /// </summary>
        /// <returns></returns>
        public IList<SubSystemDefine> GetAllSubSystems()
        {
            // Maps every runtime row to a SubSystemDefine in the order the reader returns them,
            // the same way QuerySubSystem maps a single row; an empty table gives an empty list.
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteReader(_context))
            {
                List<SubSystemDefine> subSystemDefinesList = new List<SubSystemDefine>();
                var dataRows = runTimeEntityTable.GetAllRows();
                foreach (var dataRow in dataRows)
                {
                    SubSystemDefine subSysDefine = new SubSystemDefine();
                    subSysDefine.Code = dataRow.EntityKeyData;
                    subSysDefine.Title = dataRow.RowCaption;
                    if (dataRow.GetAsString(_runTimeFields.ElementAt(2)) != null && !String.IsNullOrEmpty(dataRow.GetAsString(_runTimeFields.ElementAt(2))))
                    {
                        subSysDefine.BusinessMode = int.Parse(dataRow.GetAsString(_runTimeFields.ElementAt(2)));
                    }
                    subSystemDefinesList.Add(subSysDefine);
                }
                return subSystemDefinesList;
            }
        }

        /// <summary>
        /// Keeps rows whose key has segment 0 equal to provCode and segment 2 equal to formCode,
        /// ignoring segment 1. Every key must split into at least three dash-separated parts, or
        /// the index throws IndexOutOfRangeException. For key P1-T9-F2-003, provCode P1 and
        /// formCode F2 match whatever the task segment holds.
        /// </summary>
        public IList<SubSystemDefine> GetAllSubSystems(string provCode, string formCode, string filterKeyWord)
        {
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteReader(_context))
            {
                List<SubSystemDefine> subSystemDefinesList = new List<SubSystemDefine>();
                var dataRows = runTimeEntityTable.GetAllRows();
                foreach (var dataRow in dataRows)
                {
                    var subSysCodes = dataRow.EntityKeyData.Split('-');
                    if (subSysCodes[0].Equals(provCode)
                        && subSysCodes[2].Equals(formCode))
                    {
                        // A null or empty keyword keeps every row that passed the code filter;
                        // otherwise the upper-cased keyword must occur in the upper-cased key or
                        // caption, so keyword lab matches the caption Lab Test.
                        if (string.IsNullOrEmpty(filterKeyWord)
                            || dataRow.EntityKeyData.ToUpper().Contains(filterKeyWord.ToUpper())
                            || dataRow.RowCaption.ToUpper().Contains(filterKeyWord.ToUpper()))
                        {
                            SubSystemDefine subSysDefine = new SubSystemDefine();
                            subSysDefine.Code = dataRow.EntityKeyData;
                            subSysDefine.Title = dataRow.RowCaption;
                            if (dataRow.GetAsString(_runTimeFields.ElementAt(2)) != null && !String.IsNullOrEmpty(dataRow.GetAsString(_runTimeFields.ElementAt(2))))
                            {
                                subSysDefine.BusinessMode = int.Parse(dataRow.GetAsString(_runTimeFields.ElementAt(2)));
                            }
                            subSystemDefinesList.Add(subSysDefine);
                        }
                    }
                }
                return subSystemDefinesList;
            }
        }

        /// <summary>
        /// Same filter as the three-argument overload, with segment 1 also required to equal
        /// taskCode, so key P1-T9-F2-003 matches only provCode P1, taskCode T9 and formCode F2.
        /// </summary>
        public IList<SubSystemDefine> GetAllSubSystems(string provCode, string taskCode, string formCode, string filterKeyWord)
        {
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteReader(_context))
            {
                List<SubSystemDefine> subSystemDefinesList = new List<SubSystemDefine>();
                var dataRows = runTimeEntityTable.GetAllRows();
                foreach (var dataRow in dataRows)
                {
                    var subSysCodes = dataRow.EntityKeyData.Split('-');
                    if (subSysCodes[0].Equals(provCode)
                        && subSysCodes[1].Equals(taskCode)
                        && subSysCodes[2].Equals(formCode))
                    {
                        if (string.IsNullOrEmpty(filterKeyWord)
                            || dataRow.EntityKeyData.ToUpper().Contains(filterKeyWord.ToUpper())
                            || dataRow.RowCaption.ToUpper().Contains(filterKeyWord.ToUpper()))
                        {
                            SubSystemDefine subSysDefine = new SubSystemDefine();
                            subSysDefine.Code = dataRow.EntityKeyData;
                            subSysDefine.Title = dataRow.RowCaption;
                            if (dataRow.GetAsString(_runTimeFields.ElementAt(2)) != null && !String.IsNullOrEmpty(dataRow.GetAsString(_runTimeFields.ElementAt(2))))
                            {
                                subSysDefine.BusinessMode = int.Parse(dataRow.GetAsString(_runTimeFields.ElementAt(2)));
                            }
                            subSystemDefinesList.Add(subSysDefine);
                        }
                    }
                }
                return subSystemDefinesList;
            }
        }

        /// <summary>
        /// Exchanges the title and business mode of the two rows in both stores while each row
        /// keeps its code. Example: rows 001 with title A and 002 with title B become 001 with
        /// title B and 002 with title A. If either code is missing from a store, that block throws
        /// before anything in that store changes.
        /// </summary>
        public bool SwapSusSystemOrder(string prevCode, string nextCode)
        {
            #region 先写入运行期数据            
            if (!CanSynchData())
            {
                throw new Exception("子系统枚举运行期与设计期结构不一致，无法操作！");
            }
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteQuery(_context))
            {
                IDataRow prevDataRow = runTimeEntityTable.FindByEntityKey(prevCode);
                IDataRow nextDataRow = runTimeEntityTable.FindByEntityKey(nextCode);
                if (prevDataRow == null || nextDataRow == null)
                {
                    throw new Exception("子系统编码错误！");
                }
                // The first row's values are saved before it is overwritten so the second row can
                // take them afterwards; the title is read from RowCaption but written to field 1.
                var temp1 = prevDataRow.RowCaption;
                var temp2 = prevDataRow.GetAsString(_runTimeFields.ElementAt(2));
                prevDataRow.SetAsString(_runTimeFields.ElementAt(1), nextDataRow.RowCaption);
                prevDataRow.SetAsString(_runTimeFields.ElementAt(2), nextDataRow.GetAsString(_runTimeFields.ElementAt(2)));
                prevDataRow.ValidateAll();
                nextDataRow.SetAsString(_runTimeFields.ElementAt(1), temp1);
                nextDataRow.SetAsString(_runTimeFields.ElementAt(2), temp2);
                nextDataRow.ValidateAll();
                runTimeEntityTable.CommitChanges(false);
            }
            #endregion


            #region 再写入设计期数据
            using (IEntityTable desTimeEntityTable = DesTimeEntityQuery.ExecuteQuery(_context))
            {
                IDataRow prevDataRow = desTimeEntityTable.FindByEntityKey(prevCode);
                IDataRow nextDataRow = desTimeEntityTable.FindByEntityKey(nextCode);
                if (prevDataRow == null || nextDataRow == null)
                {
                    throw new Exception("子系统编码错误！");
                }
                var temp1 = prevDataRow.RowCaption;
                var temp2 = prevDataRow.GetAsString(_desTimeFields.ElementAt(2));
                prevDataRow.SetAsString(_desTimeFields.ElementAt(1), nextDataRow.RowCaption);
                prevDataRow.SetAsString(_desTimeFields.ElementAt(2), nextDataRow.GetAsString(_desTimeFields.ElementAt(2)));
                prevDataRow.ValidateAll();
                nextDataRow.SetAsString(_desTimeFields.ElementAt(1), temp1);
                nextDataRow.SetAsString(_desTimeFields.ElementAt(2), temp2);
                nextDataRow.ValidateAll();
                desTimeEntityTable.CommitChanges(false);
            }
            #endregion
            return true;
        }

        public bool IsSubSystemExist(string subSystemCode)
        {
            // Checks only the runtime table, with an exact, case-sensitive match on the entity
            // key.
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteReader(_context))
            {
                return runTimeEntityTable.GetAllRows().Any(dataRow => dataRow.EntityKeyData.Equals(subSystemCode));
            }
        }

        /// <summary>
        /// Finds the first runtime row whose key has segment 2 equal to formCode and whose caption
        /// equals title exactly. On a hit, the row's key is written to subSystemCode; on a miss,
        /// subSystemCode keeps the value the caller passed in.
        /// </summary>
        public bool IsSubSysTitleExist(string formCode, string title, ref string subSystemCode)
        {
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteReader(_context))
            {
                var dataRows = runTimeEntityTable.GetAllRows();
                foreach (var dataRow in dataRows)
                {
                    var subSysCodes = dataRow.EntityKeyData.Split('-');
                    if (subSysCodes[2].Equals(formCode)
                        && dataRow.RowCaption != null && dataRow.RowCaption.Equals(title))
                    {
                        subSystemCode = dataRow.EntityKeyData;
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Same search as the two-code overload, with segment 0 of the key also required to equal
        /// provCode.
        /// </summary>
        public bool IsSubSysTitleExist(string provCode, string formCode, string title, ref string subSystemCode)
        {
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteReader(_context))
            {
                var dataRows = runTimeEntityTable.GetAllRows();
                foreach (var dataRow in dataRows)
                {
                    var subSysCodes = dataRow.EntityKeyData.Split('-');
                    if (subSysCodes[0].Equals(provCode) && subSysCodes[2].Equals(formCode)
                        && dataRow.RowCaption != null && dataRow.RowCaption.Equals(title))
                    {
                        subSystemCode = dataRow.EntityKeyData;
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 获取子系统编码序列
        /// </summary>
        /// <param name="provCode">省公司编码</param>
        /// <param name="formCode">表单编码</param>
        /// <returns></returns>
        public string GetCodeOrder(string provCode, string formCode)
        {
            string result = String.Empty;
            using (IEntityTable runTimeEntityTable = RunTimeEntityQuery.ExecuteReader(_context))
            {
                var dataRows = runTimeEntityTable.GetAllRows();
                var temp = string.Empty;
                foreach (var dataRow in dataRows)
                {
                    var subSysCodes = dataRow.EntityKeyData.Split('-');
                    if (subSysCodes[0].Equals(provCode) && subSysCodes[2].Equals(formCode))
                    {
                        // temp ends up holding the key of the last matching row in the order
                        // GetAllRows returns them, which need not be the row with the highest
                        // order number.
                        temp = dataRow.EntityKeyData;
                    }
                }
                // With no matching row, the sequence starts at 001.
                if (string.IsNullOrEmpty(temp))
                {
                    return "001";
                }
                int codeOrder = 0;
                // Segment 3 of the key is the order number. A key with no fourth segment throws
                // IndexOutOfRangeException, and text that does not parse to a positive number
                // leaves codeOrder at 0 or below, which throws just after.
                int.TryParse(temp.Split('-')[3], out codeOrder);
                if (codeOrder <= 0)
                {
                    throw new Exception("获取子系统编码序列出错！");
                }
                codeOrder++;
                // The next number is zero-padded to three digits: 7 becomes 008, 12 becomes 013
                // and 99 becomes 100; from 999 on, the result grows past three digits, so 999
                // gives 1000.
                if (codeOrder < 10)
                {
                    result = "00" + codeOrder;
                }
                else if (codeOrder < 100)
                {
                    result = "0" + codeOrder;
                }
                else
                {
                    result = codeOrder.ToString();
                }
            }
            return result;
        }
    }
}
