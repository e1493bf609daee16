/*
 * A pluggable local parser that turns identifiers in an expression into data nodes. All definition
 * lookups are left to abstract hooks that a subclass binds to its own definitions source.
 * parseNext checks, in this order: the two-quote statistic shorthand, the '$' suffix and the bare
 * '$' that attach enumeration caption lookups, linked-task tags written as '@n', variables from
 * the global parser, and enumeration code tables inside an InList argument list. If none of these
 * match, it searches for a field by table, then by the FMDM group, then by the default group.
 * GetFloatTables runs a prefix search over the subclass's sorted table names. Enumeration codes
 * are loaded through GetEntityKeyDatas and sorted by SureListIsSorted before being wrapped in a
 * node.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression;
using com.miletra.expression.@var;
using com.miletra.expression.executors;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.expression.parsing;
using com.miletra.expression.token;
using com.miletra.expression.common;
using com.miletra.expression.functions.str;
using com.miletra.text;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.Framework;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    /// <summary>
    /// 解析“枚举代码”和根据系统任务解析ColumnHome时，需要用到的表达式分析器。
    /// </summary>
    public abstract class NbCompatibleParserBase : LocalParser
    {
        /// <summary>
        /// Keyed by enumeration table code; GetEnumCodeNode checks it before loading codes.
        /// </summary>
        private readonly Dictionary<string, List<string>> _cacheEnumCodes;

        /// <summary>
        /// Must be sorted in the order List.BinarySearch uses, because GetFloatTables relies on
        /// that order.
        /// </summary>
        protected abstract List<string> TableNameAfterSort
        {
            get;
        }

        protected abstract TableDefine GetTable(int tableId);

        protected abstract FieldDefine GetField(int fieldId);

        protected abstract TableRunInfo GetTableInfo(string tableName);

        protected abstract QueryField AllocField(string tableName, string fieldName, int dataType, DimensionSet tableDimensions);

        protected abstract EntityViewDefine GetDefaultEntityViewByTable(int tableId);

        protected abstract DynamicDataNode CreateFieldDefineNode(FieldDefine fieldDefine);

        protected abstract string ParseSearchField(int taskId, int taskTag, string groupName, string itemName, string defaultGroupName, out FieldDefine fieldDefine);

        protected abstract string ParseSearchField(string tableSign, string fieldSign, string defaultTableName, out FieldDefine fieldDefine);

        protected abstract FieldDefine FindField(int fieldId);

        protected abstract TableDefine FindTableByCode(string tableCode);

        protected abstract IEnumerable<string> GetEntityKeyDatas(int tableId, IContext context);

        protected abstract TaskDefine FindTask(int taskId);

        protected abstract FieldDefine FindField(string tableName, string fieldName);

        protected abstract void AllocAllQueryFields(NodeContainer node);

        protected NbCompatibleParserBase()
        {
            _cacheEnumCodes = new Dictionary<string, List<string>>();
        }


        public ROLInstance Instance
        {
            get;
            set;
        }

        /// <summary>
        /// 获得联合建模类型浮动表的名称
        /// </summary>
        /// <param name="fixedTable"></param>
        /// <returns></returns>
        public IEnumerable<string> GetFloatTables(string fixedTable)
        {
            // Example: for fixed table T1 and sorted names T1, T1_F1, T1_F2, T2, the prefix T1_F
            // is absent. BinarySearch returns the complement of 1, so the loop yields T1_F1 and
            // T1_F2 and stops at T2.
            string prefix = fixedTable + "_F";
            int index = this.TableNameAfterSort.BinarySearch(prefix);
            if (index < 0)
            {
                index = ~index;
            }
            else
            {
                // An exact match is the prefix itself, which is skipped so that only names longer
                // than the prefix are returned.
                index++;
            }
            int maxIndex = this.TableNameAfterSort.Count;
            while (index < maxIndex)
            {
                string tableName = this.TableNameAfterSort[index++];
                if (!tableName.StartsWith(prefix))
                {
                    // Names sharing the prefix sit next to each other in sorted order, so the
                    // first name without it ends the scan.
                    break;
                }
                yield return tableName;
            }
        }

        public Node parseNext(GlobalParser globalParser, TokenList parsingToken, string current, Node previousNode)
        {
            // Null means no node was produced for this token.
            if (string.IsNullOrEmpty(current))
            {
                return null;
            }
            // Two adjacent single quotes form a statistic shorthand. When followed by a comma and
            // 0, 1, 2 or 3, they give sum, count, max or min, and the digit is consumed.
            if (current.Equals("'") && "'".Equals(parsingToken.NextNonSpace))
            {
                parsingToken.moveNextAndSkipSpaces();
                if (",".Equals(parsingToken.NextNonSpace))
                {
                    parsingToken.moveNextAndSkipSpaces();
                    switch (parsingToken.NextNonSpace)
                    {
                        case "0":
                            parsingToken.moveNextAndSkipSpaces();
                            return StaticDataNode.StatNodeSum;
                        case "1":
                            parsingToken.moveNextAndSkipSpaces();
                            return StaticDataNode.StatNodeCount;
                        case "2":
                            parsingToken.moveNextAndSkipSpaces();
                            return StaticDataNode.StatNodeMax;
                        case "3":
                            parsingToken.moveNextAndSkipSpaces();
                            return StaticDataNode.StatNodeMin;
                    }
                    // Any other token after the comma is left unread by stepping back over the
                    // comma. The shorthand then defaults to sum, just as it does when no comma
                    // follows.
                    parsingToken.movePreviousAndSkipSpaces();
                }
                return StaticDataNode.StatNodeSum;
            }
            // NOTE: 支持标识
            int taskId = 0;
            int currentIndex = 0;
            bool hasSuffix = false;
            // A trailing '$' asks for the enumeration caption instead of the stored value. current
            // is non-empty at this point, so the last index exists.
            if (current[current.Length - 1] == '$')
            {
                hasSuffix = true;
                current = current.Substring(0, current.Length - 1);
            }
            // A bare '$' applies to the node just parsed and attaches the caption lookup to that
            // node instead of creating a new one.
            if (String.IsNullOrEmpty(current))
            {
                FieldDataNode fieldDataNode = previousNode as FieldDataNode;
                if (fieldDataNode == null)
                {
                    // 不支持当前节点查找枚举
                    throw new ParseException(parsingToken.Current, "未能找到数据项，枚举含义查找不支持");
                }
                // Query fields are allocated first, so that QueryField holds the table and field
                // names used in the lookup below.
                this.AllocAllQueryFields(fieldDataNode);
                FieldDefine sourceField = this.FindField(fieldDataNode.QueryField.TableName, fieldDataNode.QueryField.FieldName);
                FieldDefine enumerationField = null;
                // Temporary fields, and fields with no ReferField, have no enumeration dictionary
                // and fail with the error below.
                if (!sourceField.Temporary && sourceField.ReferField > 0)
                {
                    enumerationField = this.FindField(sourceField.ReferField);
                }
                if (enumerationField == null)
                {
                    throw new ExpressionException(fieldDataNode.Token, "没有实际存储或引用枚举字典");
                }
                TableDefine enumerationTable = this.GetTable(enumerationField.OwnerTableID);
                EntityViewDefine enumerationView = this.GetDefaultEntityViewByTable(enumerationTable.ID);
                // Creates one lookup node for each caption field of the enumeration table's
                // default view; LookupValueNodeConcat joins them into the related node.
                LookupValueNode[] nodes = new LookupValueNode[enumerationView.CaptionFieldCount];
                for (int i = 0, c = nodes.Length; i < c; i++)
                {
                    var captionField = this.GetField(enumerationView.CaptionFieldsID[i]);
                    var table = this.GetTableInfo(captionField.TableName);
                    var queryField = this.AllocField(captionField.TableName, captionField.FieldName, ROLConvert.ToExprssionType(captionField.Type), table.Dimensions);
                    nodes[i] = new LookupValueNode(queryField, 0);
                }
                fieldDataNode.RelatedNode = new LookupValueNodeConcat(nodes);
                return previousNode;
            }
            // 去除关联任务标识
            int idIndex;
            // An embedded tag such as Amount@3 sets taskId to 3. The IndexOf > 0 test ignores a
            // leading '@', and a tag that is not numeric leaves the name intact with taskId 0.
            if ((idIndex = current.IndexOf("@")) > 0 && int.TryParse(current.Substring(idIndex + 1), out taskId))
            {
                // This keeps idIndex characters, so only the '@' and the tag are dropped.
                current = current.Substring(0, idIndex);
            }
            if (!StringHelper.isSymbol(current))
            {
                return null;
            }
            if (taskId == 0)
            {
                // The tag may also arrive as separate tokens: '@' followed by a number. The peek
                // works on a copy of the index, so nothing is consumed unless the number parses;
                // in that case currentIndex records where the number ended.
                int nextIndex = parsingToken.CurIndex;
                if (parsingToken.GetNextNonSpace(ref nextIndex) == "@")
                {
                    string taskIdSting = parsingToken.GetNextNonSpace(ref nextIndex);
                    if (int.TryParse(taskIdSting, out taskId))
                    {
                        currentIndex = nextIndex;
                    }
                    else
                    {
                        taskId = 0;
                    }
                }
            }
            VariableManager[] variables = globalParser.Variables;
            // Variables are tried before fields, so a variable that shares a name with a field
            // wins. A '$' suffix skips this step because the caption lookup is built only for
            // field nodes.
            if (!hasSuffix && variables != null) //不考虑带$后缀的枚举含义取值
            {
                foreach (VariableManager manager in variables)
                {
                    DynamicDataNode dynamicDataNode = manager.findItem(taskId, null, current, null);
                    if (dynamicDataNode != null)
                    {
                        dynamicDataNode.Token = parsingToken.Current;
                        // The separate '@n' tag is consumed only after a node has been accepted.
                        if (currentIndex > 0)
                        {
                            parsingToken.RestoreCurrent(currentIndex);
                        }
                        return dynamicDataNode;
                    }
                }
            }
            // NOTE: 先匹配枚举代码
            if (previousNode == null && globalParser.FunctionStack.Count > 0 && globalParser.FunctionStack.Peek() is InList
                && ",".Equals(parsingToken.PreviousNonSpace))
            {
                TableDefine enumCodeTable = null;
                TaskDefine task = this.FindTask(globalParser.DefaultTaskId);
                if (task != null)
                {
                    enumCodeTable = this.FindTableByCode(string.Format("{0}_{1}", task.TaskFileFix, current));
                    if (enumCodeTable != null && enumCodeTable.Kind == TableKind.Enumeration)
                    {
                        return this.GetEnumCodeNode(parsingToken.Current, enumCodeTable);
                    }
                }
                enumCodeTable = this.FindTableByCode(current);
                if (enumCodeTable != null && enumCodeTable.Kind == TableKind.Enumeration)
                {
                    return this.GetEnumCodeNode(parsingToken.Current, enumCodeTable);
                }
            }
            FieldDefine field = null;
            // The table-and-field search runs only when there is no task tag. The returned message
            // strings are ignored; only whether a field was found matters. The task searches then
            // try the FMDM group before the parser's default group.
            if (taskId == 0)
            {
                this.ParseSearchField(null, current, null, out field);
            }
            if (field == null)
            {
                this.ParseSearchField(globalParser.DefaultTaskId, taskId, null, current, "FMDM", out field);
            }
            if (field == null)
            {
                this.ParseSearchField(globalParser.DefaultTaskId, taskId, null, current, globalParser.DefaultGroupName, out field);
            }
            if (field == null)
            {
                //未找到该数据项
                return null;
            }
            DynamicDataNode dataNode = this.CreateFieldDefineNode(field);
            dataNode.Token = parsingToken.Current;
            // Repeats the caption-lookup steps of the bare '$' case, but attaches the result to
            // the newly created field node.
            if (hasSuffix)
            {
                FieldDefine enumerationField = null;
                if (!field.Temporary && field.ReferField > 0)
                {
                    enumerationField = this.FindField(field.ReferField);
                }
                if (enumerationField == null)
                {
                    throw new ExpressionException(dataNode.Token, "没有实际存储或引用枚举字典");
                }
                TableDefine enumerationTable = this.GetTable(enumerationField.OwnerTableID);
                EntityViewDefine enumerationView = this.GetDefaultEntityViewByTable(enumerationTable.ID);
                LookupValueNode[] nodes = new LookupValueNode[enumerationView.CaptionFieldCount];
                for (int i = 0, c = nodes.Length; i < c; i++)
                {
                    var captionField = this.GetField(enumerationView.CaptionFieldsID[i]);
                    var table = this.GetTableInfo(captionField.TableName);
                    var queryField = this.AllocField(captionField.TableName, captionField.FieldName, ROLConvert.ToExprssionType(captionField.Type), table.Dimensions);
                    nodes[i] = new LookupValueNode(queryField, 0);
                }
                dataNode.RelatedNode = new LookupValueNodeConcat(nodes);
            }
            if (currentIndex > 0)
            {
                parsingToken.RestoreCurrent(currentIndex);
            }
            return dataNode;
        }

        /// <summary>
        /// An in-place insertion sort that finds each slot by binary search. Elements not below
        /// their predecessor are skipped, nulls end up first, and a value equal to existing ones is
        /// placed after them. Example: b, d, a becomes a, b, d; at i = 2, a compares below both d
        /// and b, foundIndex stays 0, and b and d shift right by one place.
        /// </summary>
        public static void SureListIsSorted(List<string> dataList)
        {
            for (int i = 1, c = dataList.Count; i < c; i++)
            {
                string currentValue = dataList[i];
                int foundIndex = 0;
                if (currentValue != null)
                {
                    int sureSitedIndex = i - 1;
                    int mid = -1;
                    if (currentValue.CompareTo(dataList[sureSitedIndex]) >= 0)
                    {
                        continue;
                    }

                    while (foundIndex <= sureSitedIndex)
                    {
                        // The upper midpoint lets the loop keep moving right across equal
                        // elements. It stops when it lands on an equal element at the top of the
                        // range.
                        int tryMid = (foundIndex + sureSitedIndex + 1) / 2;
                        mid = currentValue.CompareTo(dataList[tryMid]);
                        if (mid > 0)
                        {
                            foundIndex = tryMid + 1;
                        }
                        else if (mid < 0)
                        {
                            sureSitedIndex = tryMid - 1;
                        }
                        else
                        {
                            foundIndex = tryMid;
                            if (sureSitedIndex == tryMid)
                            {
                                break;
                            }
                        }
                    }
                    // A final equal comparison leaves foundIndex on the last equal element, so the
                    // new value goes just after it. For example, inserting b into a, b, c ends at
                    // index 2.
                    if (mid == 0)
                    {
                        foundIndex++;
                    }
                }
                if (foundIndex != i)
                {
                    // Shifts the elements from foundIndex to i - 1 one place right, then writes
                    // the value into the gap.
                    for (int j = i; j > foundIndex; j--)
                    {
                        dataList[j] = dataList[j - 1];
                    }
                    dataList[foundIndex] = currentValue;
                }
            }
        }

        private Node GetEnumCodeNode(Token token, TableDefine enumTable)
        {
            List<string> enumCodeList;
            // On a miss, codes are read from the enumeration table's entity key data using the
            // current application context. They are then sorted in place before being wrapped in
            // an EnumCodeListNode.
            if (!_cacheEnumCodes.TryGetValue(enumTable.Code, out enumCodeList))
            {
                IContext context = AppUtils.CurrentContext;
                enumCodeList = new List<string>();
                enumCodeList.AddRange(this.GetEntityKeyDatas(enumTable.ID, context));
                SureListIsSorted(enumCodeList);
            }
            return new EnumCodeListNode(token, enumCodeList);
        }
    }
}
