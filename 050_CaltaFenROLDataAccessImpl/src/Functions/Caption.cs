/*
 * Provides the CAPTION formula function, which turns an enumeration code into its caption using an
 * entity cache. Caption declares the parameters and creates a CaptionNode in createFunctionNode;
 * its own evaluation methods throw, so the node does the work. At InitNode the node resolves the
 * entity table, either from the table the code field references or from a constant name, plus an
 * optional view title. GetResult then looks each code up in the cache, including semicolon-joined
 * combinations.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.miletra.commons.data;
using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.expression.token;
using com.miletra.expression.parsing;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>
    /// 缓存枚举
    /// </summary>
    internal class Caption : Function, FunctionNodeCreator
    {
        public Caption(QueryAllocator queryAllocator)
            : base("CAPTION", "取枚举含义", "其它函数")
        {
            this.Description = "取指定枚举编码对应的含义。自动从取枚编码指标中匹配默认视图。";

            // TABLENAME and VIEWTITLE are declared as string parameters with an empty-string
            // default.
            this.appendParameter("Code", "枚举编码指标", 0);
            this.appendParameter("TABLENAME", "枚举表名", AbstractData.typeString, true, false, string.Empty);
            this.appendParameter("VIEWTITLE", "视图名称", AbstractData.typeString, true, false, string.Empty);
            this._queryAllocator = queryAllocator;
        }

        /// <summary>
        /// Result-type judging and direct evaluation always throw; the function only works through
        /// the CaptionNode built by createFunctionNode.
        /// </summary>
        public override int judgeResultType(NodeList parameters)
        {
            throw new InvalidOperationException("函数不被支持，或者使用方式不正确");
        }
        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            throw new InvalidOperationException("函数不被支持，或者使用方式不正确");
        }
        /// <summary>
        /// Reported as not convertible to SQL for any database type.
        /// </summary>
        public override bool canConvertToSQL(int databaseType, NodeList parameters)
        {
            return false;
        }
        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            // Exactly three parameter slots are required. The first is then cast to NodeContainer
            // and its query fields allocated, so that FindEntityTableName can read its QueryField
            // when the node is initialised.
            if (parameters.Count != 3)
            {
                throw new ExpressionException("CAPTION函数的参数个数不是1.");
            }
            ((NodeContainer)parameters[0]).AllocAllQueryFields(this._queryAllocator);
            FunctionNode node = new CaptionNode(token, function);
            node.Parameters = parameters;
            return node;
        }

        private readonly QueryAllocator _queryAllocator;
    }

    /// <summary>
    /// 取枚举含义的函数节点
    /// </summary>
    internal class CaptionNode : FunctionNode
    {
        /// <summary>
        /// Built in InitNode from the table name and view title; while null, GetResult throws.
        /// </summary>
        private NodeEntityCacheHelper _entityCacheHelper;

        public CaptionNode(Token token, Function function) : base(token, function)
        {

        }

        /// <summary>
        /// Errors in the table or view parameters surface here as ExpressionException, before any
        /// GetResult.
        /// </summary>
        public override void InitNode(GlobalParser globalParser)
        {
            _entityCacheHelper = new NodeEntityCacheHelper(FindEntityTableName(parameters[0], parameters[1]),
                FindEntityViewTitle(parameters[2]));
        }

        public override int GetResultType()
        {
            return AbstractData.typeString;
        }
        public override AbstractData GetResult(ExprExecContext context)
        {
            // A missing helper, or a helper that yields no cache, ends in the ExecuteException at
            // the bottom.
            if (null != _entityCacheHelper)
            {
                EntityCache cache = _entityCacheHelper.GetCache(context);
                if (null != cache)
                {
                    Node code = parameters[0];
                    // A null code returns a null string before splitting, so SplitKeyData never
                    // sees a null from here.
                    AbstractData data2 = code.GetResult(context);

                    // 枚举编码为空时直接返回空值
                    if (data2.isNull)
                    {
                        return AbstractData.getNullValue(AbstractData.typeString);
                    }

                    // 支持传枚举组合值，返回组合的含义值
                    List<AbstractData> keyDatas = SplitKeyData(data2);
                    // A single key is looked up as the original data object. String codes not
                    // found by key get a second try through FindNearly, and no match gives a null
                    // string.
                    if (keyDatas.Count == 1)
                    {
                        var row = cache.EntityTable.FindByEntityKey(data2.AsObject);
                        if (row == null && data2.dataType == AbstractData.typeString)
                        {
                            row = cache.EntityTable.FindNearly(data2.AsString);
                        }

                        if (row != null)
                        {
                            return new StringData(row.RowCaption);
                        }
                        else
                        {
                            return AbstractData.getNullValue(AbstractData.typeString);
                        }
                    }
                    else
                    {
                        // Example: for "01;02", where 01 has caption "Head" and 02 is not found,
                        // the result is "Head;02". Keys whose caption is empty are skipped along
                        // with their separator, and a value made only of separators has no keys
                        // and returns an empty string.
                        StringBuilder builder = new StringBuilder();

                        // 跳过为空的含义
                        bool condition1 = false;
                        foreach (AbstractData abstractData in keyDatas)
                        {
                            var row = cache.EntityTable.FindByEntityKey(abstractData.AsObject);
                            if (row == null && abstractData.dataType == AbstractData.typeString)
                            {
                                row = cache.EntityTable.FindNearly(abstractData.AsString);
                            }
                            // 如果未找到，使用自身数值，而不显示空
                            string keyCaption = abstractData.AsString;
                            if (row != null)
                            {
                                keyCaption = row.RowCaption;
                            }
                            if (!string.IsNullOrEmpty(keyCaption))
                            {
                                // 多个含义之间以分号分隔
                                if (condition1)
                                {
                                    builder.Append(';');
                                }
                                else
                                {
                                    condition1 = true;
                                }

                                builder.Append(keyCaption);
                            }
                        }
                        return new StringData(builder.ToString());
                    }
                }
            }

            throw new ExecuteException("CAPTION函数执行失败，未能获取枚举缓存。");
        }

        public override bool ContainsDynamicData
        {
            get { return true; }
        }

        /// <summary>
        /// Only the code parameter is exposed as a child; the table name and view title are
        /// constants consumed in InitNode.
        /// </summary>
        public override int ChildCount
        {
            get { return 1; }
        }

        public override Node GetChild(int index)
        { 
            if (index != 0)
            {
                throw new IndexOutOfRangeException();
            }
            return parameters[index];
        }

        /// <summary>
        /// 查找枚举表名
        /// </summary>
        /// <param name="codeNode">枚举编码指标节点</param>
        /// <param name="tableNameNode">枚举表名指定的参数</param>
        /// <returns></returns>
        private static string FindEntityTableName(Node codeNode, Node tableNameNode)
        {
            // Table and field definitions come from the runtime controller of a newly created
            // definitions manager.
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsRuntimeController controller = manager.GetRuntimeController();

            // With the table name omitted, the table is derived from the code field: its field
            // definition's ReferField leads to the referenced field, and that field's owner table
            // is returned.
            if (object.ReferenceEquals(tableNameNode, VoidNode.VOID))
            {
                DynamicDataNode queryMeasure = codeNode as DynamicDataNode;
                if (queryMeasure == null)
                    throw new ExpressionException("CAPTION函数的枚举编码参数不是指标，不能找到实体视图。");

                QueryField queryField = queryMeasure.QueryField;
                TableDefine tableDefine = controller.QueryTableDefineByCode(queryField.TableName);
                FieldDefine fieldDefine = controller.QueryFieldByCodeInTable(
                    queryField.FieldName, tableDefine.ID);

                FieldDefine refFieldDefine = controller.QueryFieldDefine(fieldDefine.ReferField);
                if (refFieldDefine == null)
                    throw new ExpressionException("CAPTION函数未能找到引用的实体。");

                TableDefine refTableDefine = controller.QueryTableDefine(refFieldDefine.OwnerTableID);
                if (refTableDefine == null)
                    throw new ExpressionException("CAPTION函数未能找到引用的实体。");

                return refTableDefine.TableName;
            }
            // A constant name is checked against the table definitions and returned upper-cased,
            // so "dept" becomes "DEPT".
            if (tableNameNode is StaticDataNode)
            {
                string entityTableName = tableNameNode.GetResult(null).AsString;
                TableDefine tableDefine = controller.QueryTableDefineByCode(entityTableName);
                if (tableDefine == null)
                    throw new ExpressionException("CAPTION函数中指定的枚举表不存在。");

                return entityTableName.ToUpper();
            }
            // Any other node, such as a field or a computed expression, is rejected.
            throw new ExpressionException("CAPTION函数的枚举表名参数只能是常量。");
        }

        /// <summary>
        /// 获取视图名称，若参数为空，则返回null
        /// </summary>
        /// <param name="viewTitleNode"></param>
        /// <returns></returns>
        private static string FindEntityViewTitle(Node viewTitleNode)
        {
            if (object.ReferenceEquals(viewTitleNode, VoidNode.VOID))
            {
                return null;
            }

            if (viewTitleNode is StaticDataNode)
            {
                return viewTitleNode.GetResult(null).AsString;
            }
            throw new ExpressionException("CAPTION函数的视图名称参数只能是常量。");
        }

        /// <summary>
        /// 拆分组合编码，在策略中单独实现了这部分逻辑，而在指标公式中没有，对于多枚举指标，显示机构编码组合时用到这个函数，
        /// 在这里增加对组合编码的支持
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        private static List<AbstractData> SplitKeyData(AbstractData keyData)
        {
            List<AbstractData> keyDatas = new List<AbstractData>();
            if (keyData.isNull)
            {
                return keyDatas;
            }
            // Empty entries are dropped, so "A;;B" gives two keys and ";" gives none.
            string[] keys = keyData.AsString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // A single key keeps the original data object and its type, so a numeric code stays
            // numeric; several keys are rebuilt from their strings with AbstractData.valueOf.
            if (keys.Length == 1)
            {
                keyDatas.Add(keyData);
                return keyDatas;
            }
            foreach (string key in keys)
            {
                keyDatas.Add(AbstractData.valueOf(key));
            }
            return keyDatas;
        }
    }
}
