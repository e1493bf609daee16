/*
 * Works out whether an entity is valid for a task period, using the dated versions of the table
 * behind an entity view. The constructor finds the view's table and its first business key field.
 * If that key refers to a field in another table, it also loads that other table. When either
 * table supports dated versions, it reads every version row for the given keys in one query and
 * keeps each key's begin and end dates in _verInfos. IsValid then checks read rights for the
 * period and whether any stored version overlaps it. IsValid depends on the constructor having
 * filled _verInfos.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Query;


namespace CaltaFen.ROL.Query.Common
{
    public class EntityValidityHelper
    {
        private IContext _context;
        private string _dataAreaCode;
        private IEntityViewRuntimeController _vc;
        private IDataDefinitionsRuntimeController _rc;
        private EntityViewDefine _viewDefine;
        private TableDefine _tableDefine;
        private FieldDefine _keyFieldDefine;
        private bool _isSupportDataVersion;
        private IRunTimeViewController _rv;
        private FieldDefine _refKeyField;
        private TableDefine _refTableDefine;
        private FieldDefine _beginField;
        private FieldDefine _endField;
        /// <summary>
        /// Maps each key value to its [begin, end] version pairs, in the query's row order; it
        /// stays null when dated versions are not supported.
        /// </summary>
        private Dictionary<string, List<DateTime[]>> _verInfos;

        public EntityValidityHelper(int entityViewDefineId, List<string> entityKeys, string dataAreaCode, IContext context)
        {
            _dataAreaCode = dataAreaCode;
            _context = context;
            IDataDefinitionsManager dataManager = DataDefinitionsManagerFactory.NewInstance();
            IViewDefinitionsManager viewManager = ViewDefinitionsManagerFactory.NewInstance();
            _vc = dataManager.GetEntityViewRuntimeController();
            _rc = dataManager.GetRuntimeController();
            _rv = viewManager.GetRuntimeViewController();
            _viewDefine = _vc.QueryEntityView(entityViewDefineId);
            _tableDefine = _rc.QueryTableDefine(_viewDefine.TableID);
            // Only the first business key field is used, so the table must have at least one.
            int bizKeyFieldID = _tableDefine.BizKeyFieldsID[0];
            _keyFieldDefine = _rc.QueryFieldDefine(bizKeyFieldID);
            // A positive ReferField means the key points at a field in another table; the version
            // columns are then read from that table.
            if (_keyFieldDefine.ReferField > 0)
            {
                _refKeyField = _rc.QueryFieldDefine(_keyFieldDefine.ReferField);
                _refTableDefine = _rc.QueryTableDefine(_refKeyField.OwnerTableID);
            }
            // Must come after the referenced table is loaded, because IsSupportDatedVersion reads
            // _refTableDefine.
            _isSupportDataVersion = IsSupportDatedVersion();
            if (_isSupportDataVersion)
            {
                ICollection<FieldDefine> fieldColls;
                // The begin and end fields are matched by exact column name; if a name is missing,
                // that field stays null.
                if (_refTableDefine == null)
                {
                    fieldColls = _rc.GetAllFieldsInTable(_tableDefine.ID);
                    foreach (FieldDefine fd in fieldColls)
                    {
                        if (fd.FieldName == "SYS_VER_BEGIN")
                        {
                            _beginField = fd;
                        }
                        else if (fd.FieldName == "SYS_VER_END")
                        {
                            _endField = fd;
                        }
                    }
                }
                else
                {
                    fieldColls = _rc.GetAllFieldsInTable(_refTableDefine.ID);
                    foreach (FieldDefine fd in fieldColls)
                    {
                        if (fd.FieldName == "SYS_VER_BEGIN")
                        {
                            _beginField = fd;
                        }
                        else if (fd.FieldName == "SYS_VER_END")
                        {
                            _endField = fd;
                        }
                    }
                }                
                IDataQuery query = DefaultDataAccessProvider.NewDataQuery(_context);
                query.DataAreaCode = _dataAreaCode;
                // Asks for every version of each row rather than a single-date snapshot, so one
                // key can return several rows.
                query.QueryVersionDate = TableDefine.AllVersionsDate;
                if (_refKeyField != null)
                {
                    // The referenced key column is added first, but its index is not kept because
                    // nothing reads it back.
                    query.AddColumn(_refKeyField);
                }
                // AddColumn returns the column's index; code is used both for the key filter and
                // to read the key from each row.
                int code = query.AddColumn(_keyFieldDefine);
                int beginIndex = query.AddColumn(_beginField);
                int endIndex = query.AddColumn(_endField);
                query.AddOrderByItem(_keyFieldDefine, false);
                query.AddOrderByItem(_beginField, false);
                // Limits the rows to the keys passed to the constructor.
                query.SetColumnFilterValueList(code, entityKeys);
                using (IReadonlyTable sourceTable = query.ExecuteReader(_context))
                {
                    int count = sourceTable.Count;
                    // count / 2 is only a starting capacity: for 10 rows it is 5, and the
                    // dictionary grows as needed.
                    _verInfos = new Dictionary<string, List<DateTime[]>>(count / 2);
                    string currentKey = null;
                    List<DateTime[]> verInfos = null;
                    for (int i = 0; i < count; ++i)
                    {
                        IDataRow row = sourceTable[i];
                        string key = row.GetAsStringPassAuth(code);
                        // Rows with an empty key are skipped entirely.
                        if (!string.IsNullOrEmpty(key))
                        {
                            // Dates come back as strings and are parsed with the current culture;
                            // text that does not parse throws FormatException.
                            DateTime beginVer = DateTime.Parse(row.GetAsStringPassAuth(beginIndex));
                            DateTime endVer = DateTime.Parse(row.GetAsStringPassAuth(endIndex));
                            // Grouping depends on rows for one key being adjacent, which the
                            // ordering by key provides; a key reappearing later would make Add
                            // throw on the duplicate.
                            if (key != currentKey)
                            {
                                currentKey = key;
                                verInfos = new List<DateTime[]>();
                                _verInfos.Add(currentKey, verInfos);
                                verInfos.Add(new DateTime[] { beginVer, endVer });
                            }
                            else
                            {
                                verInfos.Add(new DateTime[] { beginVer, endVer });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true without any rights check when dated versions are unsupported; otherwise the
        /// entity needs read rights over the period and at least one version overlapping it.
        /// </summary>
        public bool IsValid(string entityId, string period, int taskId)
        {
            if (!_isSupportDataVersion) return true;
            TaskPeriodDurDefine tpdDef = _rv.GetTaskPeriodDurDefine(taskId, period);
            if (DataAuthority.CanReadEntity(_context,_viewDefine,_dataAreaCode, entityId, tpdDef.StartDate, tpdDef.EndDate))
            {
                List<DateTime[]> verList;
                if (_verInfos.TryGetValue(entityId, out verList))
                {
                    foreach (DateTime[] dateBreak in verList)
                    {
                        // Versions are treated as [begin, end), with end excluded. For version
                        // [10, 20), period 15–25 passes the first test. Period 5–12 passes the
                        // second, and 5–30 passes the third. Period 20–30 fails all three.
                        if ((tpdDef.StartDate < dateBreak[1] && tpdDef.StartDate >= dateBreak[0])
                            || (tpdDef.EndDate < dateBreak[1] && tpdDef.EndDate >= dateBreak[0])
                            || (tpdDef.StartDate < dateBreak[0] && tpdDef.EndDate >= dateBreak[1]))                            
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    // The key had no version rows, for example because it was not in entityKeys.
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only TK_DATA tables qualify; either the table's own flag or the referenced table's flag
        /// turns dated versions on.
        /// </summary>
        private bool IsSupportDatedVersion()
        {
            if (_tableDefine.Kind != TableKind.TK_DATA) return false;
            if (_tableDefine.SupportDatedVersion)
            {
                return true;
            }
            else if (_refTableDefine != null && _refTableDefine.SupportDatedVersion)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
