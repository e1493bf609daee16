/*
 * Sorts the fields of an entity view's table into groups for an entity-tree UI, and reads, writes
 * and resolves field values. The constructor runs an entity query for the view at the given
 * version date and keeps the loaded table and its definition. It then classifies every field of
 * the view's table into five lists with GetClassifiedFieldDefines, builds MainFields, OtherFields
 * and ParentFields from those lists, and records reference views. GetValue later uses the same
 * loaded table to caption parent references. GetEnumValue keeps a per-instance cache of
 * reference-table captions. The static helpers work on any IFieldsInfo or row and do not use
 * instance state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Common;
using System.Xml.Serialization;
using CaltaFen.Nep;
using com.miletra.dna.core.query;
using CaltaFen.ROL.UI.Query;
using System.Collections;
using CaltaFen.ROL.UI;
using com.miletra.dna.core;
using com.miletra.dna.core.query.resource;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UI.MultiStage;
using CaltaFen.Framework;
using CaltaFen.ROL.Workflow;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class FieldDefineHelper
    {
        private List<FieldDefine> _MainFields = new List<FieldDefine>();
        private List<FieldDefine> _OtherFields = new List<FieldDefine>();
        private List<FieldDefine> _ParentFields = new List<FieldDefine>();
        /// <summary>
        /// Maps a field code to the id of the default view of the field it refers to. It is filled
        /// only by _AppendReferViews during construction.
        /// </summary>
        private Dictionary<string, int> _ReferViews = new Dictionary<string, int>();
        private IContext _context;
        private EntityViewDefine _EntityViewDefine;
        private DateTime _QueryVersionDate;
        private IEntityTable _EntityTable;
        private TableDefine _tableDefine;
        /// <summary>
        /// The five lists from GetClassifiedFieldDefines, by index: 0 main, 1 other, 2 calculated
        /// title fields, 3 hidden, 4 parent-referring. The constructor copies from them, and list 3
        /// is kept only here.
        /// </summary>
        private List<FieldDefine>[] _ClassfiedFields;
        public List<FieldDefine> MainFields
        {
            get { return _MainFields; }
        }
        /// <summary>
        /// Write-only. It replaces the context used later by GetValue and GetEnumValue lookups, but
        /// it does not re-run the query the constructor made with the earlier context.
        /// </summary>
        public IContext SetContext
        {
            set
            {
                _context = value;
            }
        }
        public List<FieldDefine> OtherFields
        {
            get { return _OtherFields; }
        }
        public List<FieldDefine> ParentFields
        {
            get { return _ParentFields; }
        }
        /// <summary>
        /// Builds a new array on every read, in the same order as ParentFields.
        /// </summary>
        public int[] ParentFieldIds
        {
            get
            {
                int[] ids = new int[ParentFields.Count];
                for (int i = 0; i < ParentFields.Count; i++)
                {
                    ids[i] = ParentFields[i].ID;
                }

                return ids;
            }
        }
        /// <summary>
        /// Returns a fresh list, MainFields followed by OtherFields. Hidden fields are not
        /// included, and adding to the result changes neither source list.
        /// </summary>
        public List<FieldDefine> AllFields
        {
            get
            {
                List<FieldDefine> all = new List<FieldDefine>();
                all.AddRange(MainFields);
                all.AddRange(OtherFields);
                return all;
            }
        }
        public Dictionary<string, int> ReferViews
        {
            get { return _ReferViews; }
        }

        public FieldDefineHelper(IContext context, EntityViewDefine entityViewDefine, DateTime queryVersionDate)
        {
            _context = context;
            _EntityViewDefine = entityViewDefine;
            _QueryVersionDate = queryVersionDate;

            // The loaded table must exist before classification, because its definition supplies
            // the business keys and row id, and it resolves calculated fields.
            IEntityQuery query = EntityUtil.NewEntityQuery(_context, entityViewDefine, _QueryVersionDate);
            _EntityTable = query.ExecuteReader(_context);
            _tableDefine = _EntityTable.EntityTableDefine;

            ICollection<FieldDefine> fds = new List<FieldDefine>();
            fds = EntityUtil.GetAllFieldsInTable(entityViewDefine.TableID);
            // Fields come from the view's table id, while the loaded table supplies the table
            // definition and the related-field lookup.
            _ClassfiedFields = GetClassifiedFieldDefines(entityViewDefine, _EntityTable, fds);

            // MainFields holds list 0 followed by the calculated title fields of list 2, and
            // OtherFields is list 1 alone.
            _MainFields.AddRange(_ClassfiedFields[0]);
            _MainFields.AddRange(_ClassfiedFields[2]);

            _OtherFields.AddRange(_ClassfiedFields[1]);

            _ParentFields.AddRange(_ClassfiedFields[4]);

            // Only lists 0 and 1 feed ReferViews, so calculated title fields get no entry.
            // _tableDefine must already be set here, because _AppendReferViews calls
            // IsParentField.
            _AppendReferViews(_ClassfiedFields[0]);
            _AppendReferViews(_ClassfiedFields[1]);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a field code is already present, so each code
        /// may be added only once.
        /// </summary>
        private void _AppendReferViews(IEnumerable<FieldDefine> fieldDefines)
        {
            EntityViewDefine view;
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                // Skips fields with no reference (0) and fields referring to the table's own first
                // business-key field. A null view from the lookup is skipped as well.
                if (IsParentField(fieldDefine.ReferField) || fieldDefine.ReferField == 0)
                {
                    continue;
                }

                view = EntityUtil.GetDefaultViewByFieldDefine(fieldDefine.ReferField);
                if (view != null)
                {
                    _ReferViews.Add(fieldDefine.Code, view.ID);
                }
            }
        }

        /// <summary>
        /// Compares against the first business-key field id of the loaded table. BizKeyFieldsID
        /// must be non-empty or the index throws.
        /// </summary>
        private bool IsParentField(int fieldId)
        {
            return _tableDefine.BizKeyFieldsID[0] == fieldId;
        }

        /// <summary>
        /// Returns a pair {key, caption}. For a parent-referring field, the caption comes from the
        /// matching row in the loaded table, or a fixed not-found text when no row matches, and it
        /// is "" when the key is empty. For any other field with ReferField &gt; 0, the caption is
        /// read from the row's caption column. For fields without a reference, the caption is null.
        /// </summary>
        public string[] GetValue(FieldDefine aFieldDefine, IDataRow row, Dictionary<string, int> referFieldDefineIndex)
        {
            string keyValue = row.GetAsString(aFieldDefine);
            // A null value becomes "", so the returned key is never null.
            keyValue = keyValue ?? "";
            string captionValue = null;

            if (IsParentField(aFieldDefine.ReferField))
            {
                if (!string.IsNullOrEmpty(keyValue))
                {
                    // Only rows in the table loaded by the constructor are searched, so a parent
                    // outside that result gets the not-found text.
                    var parent = _EntityTable.FindByEntityKey(keyValue);
                    captionValue = (parent != null) ? parent.RowCaption : "找不到父结点";
                }
                else
                {
                    captionValue = "";
                }
            }
            else if (aFieldDefine.ReferField > 0)
            {
                // referFieldDefineIndex must contain this field's code, or the indexer throws
                // KeyNotFoundException.
                captionValue = row.GetAsString(referFieldDefineIndex[aFieldDefine.Code]);
                if (!string.IsNullOrEmpty(keyValue))
                {
                    if (string.IsNullOrEmpty(captionValue))
                    {
                        // Each ';'-separated key is titled on its own, and the titles are rejoined
                        // in the same order. For example, with an empty caption column, "01;02"
                        // becomes "t01;t02". An empty piece such as the middle of "01;;02" is
                        // looked up as an empty key.
                        string[] keys = keyValue.Split(new char[] { ';' });
                        string[] captions = new string[keys.Length];
                        for (int i = 0; i < keys.Length; i++)
                        {
                            string key = keys[i];

                            captions[i] = EntityUtil.GetTitleByFieldDefine(_context, aFieldDefine.ReferField, key);
                        }
                        captionValue = string.Join(";", captions);
                    }
                }
            }
            return new string[] { keyValue, captionValue };
        }

        /// <summary>
        /// 得到单数据中主数据的索引数据
        /// </summary>
        /// <param name="entityTable">Table</param>
        /// <returns>内码与审批编码的索引数组</returns>
        public static int[] GetMasterFieldIndexdArray(IEntityTable entityTable)
        {
            // Finds the row-id field among the table's columns. If it has a Calculation, the
            // master fields are the fields that calculation relates to. Otherwise the master field
            // is the row-id field itself. The result is their column indexes in that order, or
            // null when the row-id field is not a column.
            int rowIdFieldId = entityTable.EntityTableDefine.RowIDFieldID;

            IFieldsInfo fieldsInfo = entityTable.FieldsInfo;

            List<FieldDefine> masterFields = null;
            for (int i = 0; i < fieldsInfo.FieldCount; i++)
            {
                FieldDefine fd = fieldsInfo.GetFieldDefine(i);
                if (fd != null && rowIdFieldId == fd.ID)
                {
                    if (!string.IsNullOrEmpty(fd.Calculation))
                    {
                        masterFields = entityTable.GetRelatedFields(fd.Calculation,
                            ((IReadonlyTable)entityTable).DefaultTaskId, entityTable.EntityTableDefine.TableName);
                    }
                    else
                    {
                        masterFields = new List<FieldDefine>();
                        masterFields.Add(fd);
                    }
                    // Only the first column matching the row-id field is used.
                    break;
                }
            }

            if (masterFields != null)
            {
                int[] masterfiledIndex = new int[masterFields.Count];
                for (int i = 0; i < masterFields.Count; i++)
                {
                    masterfiledIndex[i] = fieldsInfo.IndexOf(masterFields[i]);
                }
                return masterfiledIndex;
            }

            return null;
        }

        /// <summary>
        /// Buckets fields in input order, and the result's index order is the contract the
        /// constructor relies on. BLOB and ORGUNIT fields are dropped entirely. The row-id field
        /// goes to main, or, if it is calculated, to the title list with its related fields added
        /// to main. Uncalculated fields go to main if they are a business key, a view caption
        /// field, non-nullable or parent-referring. Otherwise they go to hidden if the code starts
        /// "SYS_" or the title starts with either fixed two-character prefix, and to other in every
        /// remaining case. Calculated fields go to the title list.
        /// </summary>
        public static List<FieldDefine>[] GetClassifiedFieldDefines(EntityViewDefine entityViewDefine, IEntityTable entityTable, ICollection<FieldDefine> fieldDefines)
        {
            List<FieldDefine> mainFields = new List<FieldDefine>();

            List<FieldDefine> otherFields = new List<FieldDefine>();

            List<FieldDefine> fieldsInEntityTitle = new List<FieldDefine>();

            List<FieldDefine> fieldsHiden = new List<FieldDefine>();

            List<FieldDefine> fieldsParent = new List<FieldDefine>();

            // Ids already placed, so when the same id arrives again the first placement wins. The
            // calculated row-id field is added to the title list without going through this set.
            HashSet<int> existsFieldIds = new HashSet<int>();

            TableDefine tableDefine = entityTable.EntityTableDefine;
            for (int i = 0; i < fieldDefines.Count; i++)
            {
                FieldDefine fd = fieldDefines.ElementAt(i);

                if (fd.ValueType == FieldValueType.BLOB
                    || fd.ValueType == FieldValueType.ORGUNIT)
                {
                    continue;
                }

                // This check runs before and independently of the classification below, so a
                // parent-referring field also lands in one of the other lists.
                if (fd.ReferField == tableDefine.BizKeyFieldsID[0])
                {
                    fieldsParent.Add(fd);
                }

                if (tableDefine.RowIDFieldID == fd.ID)//内码
                {
                    if (!string.IsNullOrEmpty(fd.Calculation))
                    {
                        fieldsInEntityTitle.Add(fd);

                        // Related fields of the calculated row id go to main, skipping ids already
                        // placed.
                        IList<FieldDefine> RelatedFieldDefines = entityTable.GetRelatedFields(fd.Calculation, entityTable.DefaultTaskId, entityTable.EntityTableDefine.TableName);
                        foreach (var relatedFieldDefine in RelatedFieldDefines)
                        {
                            if (!existsFieldIds.Contains(relatedFieldDefine.ID))
                            {
                                mainFields.Add(relatedFieldDefine);
                                existsFieldIds.Add(relatedFieldDefine.ID);
                            }
                        }
                    }
                    else
                    {
                        if (!existsFieldIds.Contains(fd.ID))
                        {
                            mainFields.Add(fd);
                            existsFieldIds.Add(fd.ID);
                        }
                    }
                }
                else if (string.IsNullOrEmpty(fd.Calculation))
                {
                    if (tableDefine.BizKeyFieldsID.Contains(fd.ID)//业务键字段
                        || entityViewDefine.CaptionFieldsID.Contains(fd.ID)//实体标题字段
                        || fd.ValueType == FieldValueType.ORGUNIT//扩展组织字段
                        || !fd.Nullable//非空字段
                        || fd.ReferField == tableDefine.BizKeyFieldsID[0]//父节点字段
                        )
                    {
                        if (!existsFieldIds.Contains(fd.ID))
                        {
                            mainFields.Add(fd);
                            existsFieldIds.Add(fd.ID);
                        }
                    }
                    else if (fd.Code.Length >= 4 && fd.Code.Substring(0, 4) == "SYS_")
                    {
                        if (!existsFieldIds.Contains(fd.ID))
                        {
                            fieldsHiden.Add(fd);
                            existsFieldIds.Add(fd.ID);
                        }
                    }
                    else
                    {
                        if (fd.Title.Length >= 2 && (fd.Title.Substring(0, 2) == "隐含" || fd.Title.Substring(0, 2) == "隐藏"))
                        {
                            if (existsFieldIds.Contains(fd.ID))
                            {
                                continue;
                            }

                            fieldsHiden.Add(fd);
                            existsFieldIds.Add(fd.ID);
                        }
                        else
                        {
                            if (!existsFieldIds.Contains(fd.ID))
                            {
                                otherFields.Add(fd);
                                existsFieldIds.Add(fd.ID);
                            }
                        }
                    }
                }
                else
                {
                    if (!existsFieldIds.Contains(fd.ID))
                    {
                        fieldsInEntityTitle.Add(fd);
                        existsFieldIds.Add(fd.ID);
                    }
                }
            }

            // The index order must match the constructor's reads: 0 main, 1 other, 2 title, 3
            // hidden, 4 parent.
            List<FieldDefine>[] lists = new List<FieldDefine>[]{
                mainFields,otherFields, fieldsInEntityTitle, fieldsHiden, fieldsParent
            };
            return lists;
        }

        /// <summary>
        /// An index with no field definition, a calculated field or a BLOB field is never writable.
        /// Otherwise fieldsInfo decides, for insert or edit mode.
        /// </summary>
        public static bool CanWrite(IFieldsInfo fieldsInfo, int fieldIndex, bool insertMode)
        {
            FieldDefine fd = fieldsInfo.GetFieldDefine(fieldIndex);
            if (fd == null)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(fd.Calculation))
            {
                return false;
            }

            if (fd.ValueType == FieldValueType.BLOB)
            {
                return false;
            }

            return fieldsInfo.GetCanWrite(fieldIndex, insertMode);
        }

        /// <summary>
        /// Linear scan for an exact, case-sensitive Code match. The first match is returned, or
        /// null when there is none.
        /// </summary>
        public static FieldDefine FindFieldDefine(IFieldsInfo fieldsInfo, string fieldCode)
        {
            for (int i = 0; i < fieldsInfo.FieldCount; i++)
            {
                FieldDefine fd = fieldsInfo.GetFieldDefine(i);
                if (fd != null && fd.Code == fieldCode)
                {
                    return fd;
                }
            }

            return null;
        }
        /// <summary>
        /// A null row or field returns without writing. An AuthorizationException raised by the
        /// write is caught, so a denied write returns normally and the caller gets no signal.
        /// </summary>
        public static void SetValue(IDataRow row, TableDefine tableDefine, FieldDefine fieldDefine, string fieldValue, DateTime versionDate,
            bool insertMode, IContext context)
        {
            try
            {
                if (row == null || fieldDefine == null)
                {
                    return;
                }
                row.SetAsString(fieldDefine, fieldValue);
            }
            catch (com.miletra.authority.AuthorizationException)
            {
            }
        }
        /// <summary>
        /// The field is resolved by column index before delegating. A null row throws here when
        /// row.FieldsInfo is read.
        /// </summary>
        public static void SetValue(IDataRow row, TableDefine tableDefine, int fieldIndex, string fieldValue, DateTime versionDate,
            bool insertMode, IContext context)
        {
            SetValue(row, tableDefine, row.FieldsInfo.GetFieldDefine(fieldIndex), fieldValue, versionDate, insertMode, context);
        }

        /// <summary>
        /// 获取表中第一个组织机构类型的字段定义
        /// </summary>
        /// <param name="tableId">表定义ID</param>
        /// <returns>返回组织机构类型的字段定义</returns>
        public static FieldDefine GetInputOrderField(int tableId)
        {
            ICollection<FieldDefine> fds = EntityUtil.GetAllFieldsInTable(tableId);
            foreach (var fd in fds)
            {
                if (fd.ValueType == FieldValueType.ORGUNIT)
                {
                    return fd;
                }

            }

            return null;
        }

        /// <summary>
        /// 由枚举型字段的标题获得标题
        /// </summary>
        /// <param name="fieldDefine">字段定义</param>
        /// <param name="inputValue">输入的值</param>
        /// <returns>返回标题</returns>
        public string GetEnumValue(FieldDefine fieldDefine, string inputValue)
        {
            if (fieldDefine != null && fieldDefine.ReferField > 0)//属于枚举型字段
            {
                //判断缓存里是否存在此枚举定义的值

                Dictionary<string, string> keyCaptions;
                // The first call for a ReferField loads every row of the referred table's default
                // view. Later calls reuse that map for the helper's lifetime, so changes made
                // afterwards are not seen.
                if (_keyCaptionsCache.ContainsKey(fieldDefine.ReferField))
                {
                    keyCaptions = _keyCaptionsCache[fieldDefine.ReferField];
                }
                else
                {
                    FieldDefine referFieldDefine = EntityUtil.GetFieldDefine(fieldDefine.ReferField);
                    EntityViewDefine referView = EntityUtil.GetDefaultView(referFieldDefine.OwnerTableID);
                    IEntityQuery query = EntityUtil.NewEntityQuery(_context, referView, TableDefine.DateVersionForAll);
                    // Authority filtering is turned off, so captions resolve across all rows, not
                    // only those the current user may see.
                    query.FilterRowByAuthority = false;
                    IEntityTable referTable = query.ExecuteReader(_context);
                    IList<IDataRow> rows = referTable.GetAllRows();

                    // Rows that share an entity key, such as several versions, keep the caption of
                    // the first one read.
                    keyCaptions = rows.GroupBy(r => r.EntityKeyData).ToDictionary(g => g.Key, g => g.First().RowCaption);
                    _keyCaptionsCache.Add(fieldDefine.ReferField, keyCaptions);
                }
                string inputValueStr = string.IsNullOrEmpty(inputValue) ? string.Empty : inputValue.Split('|')[0].Trim();
                if (keyCaptions.ContainsKey(inputValueStr)) //用键值判断
                {
                    return inputValueStr;
                }

                // If several keys share this caption, the one returned follows the dictionary's
                // enumeration order.
                string key1 = keyCaptions.Keys.FirstOrDefault(k => inputValueStr.Equals(keyCaptions[k]));                //用标题分隔判断
                if (!string.IsNullOrEmpty(key1))
                {
                    return key1;
                }


                return inputValue;
            }
            return inputValue;

        }

        /// <summary>
        /// Keyed by refer field id. Entries are never removed or refreshed.
        /// </summary>
        private Dictionary<int, Dictionary<string, string>> _keyCaptionsCache = new Dictionary<int, Dictionary<string, string>>();
    }
}
