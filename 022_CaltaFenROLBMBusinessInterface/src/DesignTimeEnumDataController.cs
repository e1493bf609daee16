/*
 * Serves design-time dictionary data, formula syntax checks and field reference lookups.
 * Dictionary rows arrive from GetEnumData as one string, split into rows on newlines and into
 * values on backticks. They become EnumNode objects, linked into a tree by code-length levels from
 * DictTreeStruct or by a parent-pointer field. Writes flatten a node tree back into that text and
 * pass it to UpdateTableDataForEnum, after ClearTableDataForEnum when the whole table is replaced.
 * Update and delete read the current rows through GetEnumDataByTable, merge or filter them in
 * memory, and rewrite the whole table. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 服务端的设计时字典数据控制器：字典表（DES_ 表）的数据以节点树读写，公式的设计时语法检查，数据项的引用情况。
    /// 字典数据经数据定义设计时控制器的 GetEnumData/UpdateTableDataForEnum 读写（值以 ` 分隔、行以换行分隔）。
    /// </summary>
    public class DesignTimeEnumDataController : IDesignTimeEnumDataController
    {
        /// <summary>
        /// Each access goes back to the factory. The controller keeps no manager reference of its
        /// own, so one method may work with several manager instances.
        /// </summary>
        private static IDataDefinitionsManager Definitions
        {
            get { return DataDefinitionsManagerFactory.NewInstance(); }
        }

        #region 字典数据

        public EnumClass GetEnumDataByTable(int tableId)
        {
            TableDefine table = Definitions.GetDesignTimeController().QueryTableDefine(tableId);
            if (table == null)
                throw new Exception(string.Format("ID为{0}的存储表不存在", tableId));
            // Only the view marked IsDefault is used. If the table has none, the view is null and
            // ReadEnumData copies no caption, icon or parent-pointer ids, so titles fall back to
            // codes and the tree can come only from DictTreeStruct.
            EntityViewDefine view = Definitions.GetEntityViewDesignTimeController().GetEntityViewByTable(tableId)
                .FirstOrDefault(v => v.IsDefault);
            return ReadEnumData(table, view);
        }

        public EnumClass GetEnumDataByEntityView(int entityViewId)
        {
            // Here the given view decides caption, icon and parent pointer, and its TableID
            // decides which rows are read.
            EntityViewDefine view = Definitions.GetEntityViewDesignTimeController().QueryEntityView(entityViewId);
            if (view == null)
                throw new Exception(string.Format("ID为{0}的实体视图不存在", entityViewId));
            TableDefine table = Definitions.GetDesignTimeController().QueryTableDefine(view.TableID);
            if (table == null)
                throw new Exception(string.Format("ID为{0}的存储表不存在", view.TableID));
            return ReadEnumData(table, view);
        }

        public List<EnumClass> GetEnumDatasByTable(List<int> tableIds)
        {
            // Results keep the order of tableIds. The first missing table throws, so no partial
            // list is returned.
            return tableIds.Select(GetEnumDataByTable).ToList();
        }

        public List<EnumClass> GetEnumDatasByEntityView(List<int> entityViewIds)
        {
            return entityViewIds.Select(GetEnumDataByEntityView).ToList();
        }

        /// <summary>
        /// 以 ec 的节点替换字典表的全部数据
        /// </summary>
        public bool SaveEnumData(EnumClass ec)
        {
            // AllNodes flattens depth-first, so each parent row is written before its children.
            // Passing true clears the table before the new rows go in.
            WriteRows(ec.TableID, AllNodes(ec.Nodes), true);
            return true;
        }

        public bool SaveEnumDatas(List<EnumClass> ecs)
        {
            foreach (EnumClass ec in ecs)
            {
                // Each class is saved separately, so a failure on one leaves the earlier ones
                // already written.
                SaveEnumData(ec);
            }
            return true;
        }

        /// <summary>
        /// 追加 ec 的节点为新行
        /// </summary>
        public void InsertEnumData(EnumClass ec)
        {
            // Nothing here looks for codes already present in the table. The rows are appended as
            // they are.
            WriteRows(ec.TableID, AllNodes(ec.Nodes), false);
        }

        /// <summary>
        /// 以 ec 的节点替换编码相同的行，其余行不变
        /// </summary>
        public void UpdateEnumData(EnumClass ec)
        {
            List<EnumNode> given = AllNodes(ec.Nodes);
            // A null code is keyed as the empty string. When two given nodes share a code, the
            // later one wins.
            Dictionary<string, EnumNode> byCode = new Dictionary<string, EnumNode>();
            foreach (EnumNode node in given)
            {
                byCode[node.Code ?? ""] = node;
            }
            // Only existing rows are mapped, so a given node whose code is not yet in the table is
            // not added. Example: table rows 01 and 02, given node 01 with a new title; the result
            // writes the given 01 and the stored 02, in table order.
            List<EnumNode> rows = AllNodes(GetEnumDataByTable(ec.TableID).Nodes)
                .Select(n => byCode.ContainsKey(n.Code ?? "") ? byCode[n.Code ?? ""] : n).ToList();
            WriteRows(ec.TableID, rows, true);
        }

        /// <summary>
        /// The cascadeDeletion flag also removes the rows below each deleted node.
        /// </summary>
        public void DeleteEnumData(EnumClass ec, bool cascadeDeletion)
        {
            HashSet<string> codes = new HashSet<string>(AllNodes(ec.Nodes).Select(n => n.Code ?? ""));
            List<EnumNode> rows = new List<EnumNode>();
            // The current tree is read fresh and filtered against the requested codes, then the
            // survivors replace the whole table.
            CollectKept(GetEnumDataByTable(ec.TableID).Nodes, codes, cascadeDeletion, rows);
            WriteRows(ec.TableID, rows, true);
        }

        /// <summary>
        /// Walks the tree depth-first and keeps every node whose code is not in codes. A deleted
        /// node's children are still visited unless cascade is set. Example: rows 01 and 0101,
        /// deleting 01 keeps 0101 without cascade and keeps nothing with it.
        /// </summary>
        private static void CollectKept(List<EnumNode> nodes, HashSet<string> codes, bool cascade, List<EnumNode> kept)
        {
            foreach (EnumNode node in nodes)
            {
                bool deleted = codes.Contains(node.Code ?? "");
                if (!deleted)
                {
                    kept.Add(node);
                }
                if (!(deleted && cascade) && node.ChildNodes != null)
                {
                    CollectKept(node.ChildNodes, codes, cascade, kept);
                }
            }
        }

        /// <summary>
        /// Pre-order flattening. A null list gives an empty result, so leaf nodes need no
        /// ChildNodes list.
        /// </summary>
        private static List<EnumNode> AllNodes(List<EnumNode> nodes)
        {
            List<EnumNode> all = new List<EnumNode>();
            if (nodes != null)
            {
                foreach (EnumNode node in nodes)
                {
                    all.Add(node);
                    all.AddRange(AllNodes(node.ChildNodes));
                }
            }
            return all;
        }

        /// <summary>
        /// The stored columns are the table's fields in order (a custom dictionary leaves out its
        /// filter-user-data field, as UpdateTableDataForEnum reads them); a field the node gives no
        /// value for is written empty.
        /// </summary>
        private static void WriteRows(int tableId, List<EnumNode> nodes, bool replace)
        {
            IDataDefinitionsDesignController ctrl = Definitions.GetDesignTimeController();
            TableDefine table = ctrl.QueryTableDefine(tableId);
            if (table == null)
                throw new Exception(string.Format("ID为{0}的存储表不存在", tableId));
            // Column order here must match the order UpdateTableDataForEnum expects. Only custom
            // dictionaries drop their filter-user-data fields.
            List<FieldDefine> fields = ctrl.GetAllFieldsInTable(tableId)
                .Where(f => table.Kind != TableKind.TableKind_CustomDict || f.ValueType != FieldValueType.FieldValueType_FilterUserData).ToList();
            StringBuilder data = new StringBuilder();
            foreach (EnumNode node in nodes)
            {
                string[] values = new string[fields.Count];
                for (int i = 0; i < fields.Count; i++)
                {
                    // Each column is found by its field id in node.FieldIds, so the node's own
                    // value order need not follow the table. Example: fields [5,7,9] and a node
                    // with FieldIds [7,5] and Values ["b","a"] give the line "a`b`".
                    int at = node.FieldIds.IndexOf(fields[i].ID);
                    values[i] = at >= 0 && at < node.Values.Count ? node.Values[at] ?? "" : "";
                }
                // Values must not contain a backtick or a newline, because neither is escaped and
                // both act as separators.
                data.Append(string.Join("`", values)).Append('\n');
            }
            // The table is cleared only after every row has been formatted. An exception while
            // building the text therefore leaves the stored data as it was.
            if (replace)
            {
                ctrl.ClearTableDataForEnum(tableId);
            }
            ctrl.UpdateTableDataForEnum(tableId, data.ToString());
        }

        /// <summary>
        /// Reads the rows of the table as nodes: the code is the first business-key field (else the
        /// first field), the title the view's first caption field (else the code). The tree follows
        /// the table's code structure (DictTreeStruct, lengths per level) when it has one, else the
        /// view's parent pointer field; a node whose parent is not found is a root.
        /// </summary>
        private static EnumClass ReadEnumData(TableDefine table, EntityViewDefine view)
        {
            IDataDefinitionsDesignController ctrl = Definitions.GetDesignTimeController();
            // Temporary fields are left out. The position of a field id in fieldIds is the column
            // index of its value in each row.
            List<FieldDefine> fields = ctrl.GetAllFieldsInTable(table.ID).Where(f => !f.Temporary).ToList();
            List<int> fieldIds = fields.Select(f => f.ID).ToList();

            EnumClass ec = new EnumClass();
            ec.TableID = table.ID;
            ec.Title = table.Title;
            ec.ServerCode = table.ServerCode;
            ec.DictTreeStruct = table.DictTreeStruct;
            ec.EntityKeyFieldId = table.BizKeyFieldsID;
            ec.EnumColCount = fields.Count;
            if (view != null)
            {
                ec.EntityViewId = view.ID;
                ec.RowCaptionFieldId = view.CaptionFieldsID;
                ec.IconFieldId = view.IconId;
                ec.ParentPointerId = view.ParentPointerFieldID;
            }

            // If the first business-key field is not among the columns, IndexOf gives -1 and the
            // code falls back to column 0. Example: key field id 12 at position 2 gives codeAt 2.
            int codeAt = ec.EntityKeyFieldId.Length > 0 ? fieldIds.IndexOf(ec.EntityKeyFieldId[0]) : -1;
            if (codeAt < 0) codeAt = 0;
            // A titleAt of -1 makes each node's title equal its code.
            int titleAt = ec.RowCaptionFieldId != null && ec.RowCaptionFieldId.Length > 0 ? fieldIds.IndexOf(ec.RowCaptionFieldId[0]) : -1;
            // A ParentPointerId of 0 means the view has no parent-pointer field.
            int parentAt = ec.ParentPointerId != 0 ? fieldIds.IndexOf(ec.ParentPointerId) : -1;

            List<EnumNode> nodes = new List<EnumNode>();
            List<string> parents = new List<string>();
            // With no non-temporary fields the stored data is not fetched at all and the result
            // has no nodes.
            string data = fields.Count == 0 ? null : ctrl.GetEnumData(table.ID);
            foreach (string row in (data ?? "").Split('\n'))
            {
                // Empty rows are skipped, including the one after the final newline.
                if (row.Length == 0) continue;
                string[] values = row.Split('`');
                EnumNode node = new EnumNode();
                node.FieldIds = new List<int>(fieldIds);
                node.Values = new List<string>(values);
                // A row shorter than codeAt gets an empty code.
                node.Code = values.Length > codeAt ? values[codeAt] : "";
                node.Title = titleAt >= 0 && values.Length > titleAt ? values[titleAt] : node.Code;
                nodes.Add(node);
                // parents stays index-aligned with nodes; null means the row gives no parent code.
                parents.Add(parentAt >= 0 && values.Length > parentAt ? values[parentAt] : null);
            }

            List<int> lengths = new List<int>();
            if (!string.IsNullOrEmpty(table.DictTreeStruct))
            {
                foreach (string width in table.DictTreeStruct.Split(','))
                {
                    // Widths are summed into the code length that ends each level. Example:
                    // "2,2,3" gives [2,4,7]. A non-numeric width makes int.Parse throw.
                    lengths.Add((lengths.Count == 0 ? 0 : lengths[lengths.Count - 1]) + int.Parse(width));
                }
            }
            Dictionary<string, EnumNode> byCode = new Dictionary<string, EnumNode>();
            foreach (EnumNode node in nodes)
            {
                // When codes repeat, the last row with that code becomes the node that children
                // attach to.
                byCode[node.Code] = node;
            }
            Dictionary<EnumNode, EnumNode> parentOf = new Dictionary<EnumNode, EnumNode>();
            for (int i = 0; i < nodes.Count; i++)
            {
                string parentCode = parents[i];
                if (lengths.Count > 0)
                {
                    // A level structure overrides the parent-pointer values. Example: lengths
                    // [2,4,7] and code "0101" give level 1 and parent code "01". A code at level
                    // 0, or with a length that matches no level, gets a null parent and becomes a
                    // root.
                    int level = lengths.IndexOf(nodes[i].Code.Length);
                    parentCode = level > 0 ? nodes[i].Code.Substring(0, lengths[level - 1]) : null;
                }
                EnumNode parent;
                // A node naming itself as parent, or a parent code that no row has, leaves the
                // node without a parent, so it is added as a root below.
                if (!string.IsNullOrEmpty(parentCode) && parentCode != nodes[i].Code && byCode.TryGetValue(parentCode, out parent))
                {
                    parentOf[nodes[i]] = parent;
                    if (parent.ChildNodes == null) parent.ChildNodes = new List<EnumNode>();
                    parent.ChildNodes.Add(nodes[i]);
                }
            }
            foreach (EnumNode node in nodes)
            {
                if (!parentOf.ContainsKey(node))
                {
                    // Roots keep the order of their rows, and each root starts its subtree at
                    // level 0.
                    ec.Nodes.Add(node);
                    SetLevels(node, 0, new List<string>(), new List<string>());
                }
            }
            return ec;
        }

        /// <summary>
        /// ParentNode stays unset: the tree goes out over the XML serializer, which refuses a cycle.
        /// </summary>
        private static void SetLevels(EnumNode node, int level, List<string> codes, List<string> titles)
        {
            // Each call copies the path lists before adding its own entry, so siblings never share
            // a list. Example: node 0101 under 01 gets CodeFormation ["01","0101"] and level 1.
            node.Level = level;
            codes = new List<string>(codes) { node.Code };
            titles = new List<string>(titles) { node.Title };
            node.CodeFormation = codes.ToArray();
            node.TitleFormation = titles.ToArray();
            if (node.ChildNodes != null)
            {
                foreach (EnumNode child in node.ChildNodes)
                {
                    SetLevels(child, level + 1, codes, titles);
                }
            }
        }

        #endregion

        #region 语法检查

        private static IFormulaSyntaxChecker Checker(int taskId, int formId)
        {
            // Each checker is tied to the current application context and to one task and form.
            return DefaultDataAccessProvider.NewDesignFormulaSyntaxChecker(CaltaFen.Nep.AppUtils.CurrentContext, taskId, formId);
        }

        /// <summary>
        /// The checker's message when the expression is wrong, an empty string when it is right.
        /// </summary>
        public string SyntaxCheck(CheckExprType exprType, int taskId, int formId, string mainExpression, string subExpression)
        {
            return Check(Checker(taskId, formId), exprType, mainExpression, subExpression);
        }

        private static string Check(IFormulaSyntaxChecker checker, CheckExprType exprType, string mainExpression, string subExpression)
        {
            // Condition, calculate and evaluate kinds check only the main expression. Check and
            // balance kinds also take the sub expression. Any other enum value is treated as an
            // evaluation.
            string errorMsg;
            bool ok;
            switch (exprType)
            {
                case CheckExprType.et_Condition:
                    ok = checker.CheckConditionSyntax(mainExpression, out errorMsg);
                    break;
                case CheckExprType.et_Check:
                    ok = checker.CheckCheckSyntax(mainExpression, subExpression, out errorMsg);
                    break;
                case CheckExprType.et_Calculate:
                    ok = checker.CheckCalculateSyntax(mainExpression, out errorMsg);
                    break;
                case CheckExprType.et_Balance:
                    ok = checker.CheckBalanceSyntax(mainExpression, subExpression, out errorMsg);
                    break;
                default:
                    ok = checker.CheckEvaluateSyntax(mainExpression, out errorMsg);
                    break;
            }
            return ok ? "" : errorMsg ?? "";
        }

        public List<string> FormulasSyntaxCheck(List<CheckExprType> exprs, int taskId, int formId, List<string> mainExpres, List<string> subExpres)
        {
            // One checker serves the whole batch. Results line up with exprs by index. mainExpres
            // must be at least as long as exprs, while subExpres may be null or shorter, in which
            // case null is passed.
            IFormulaSyntaxChecker checker = Checker(taskId, formId);
            List<string> results = new List<string>();
            for (int i = 0; i < exprs.Count; i++)
            {
                results.Add(Check(checker, exprs[i], mainExpres[i], subExpres != null && i < subExpres.Count ? subExpres[i] : null));
            }
            return results;
        }

        public string CheckAnalFetchSyntax(int formId, string expression, int analTaskId)
        {
            Exception error;
            // The analysis task id both builds the checker and goes to the check itself. On
            // failure the returned text is the message of the exception the checker hands back.
            return Checker(analTaskId, formId).CheckAnalFetchSyntax(expression, analTaskId, out error) ? "" : error.Message;
        }

        public string CheckAnalFilterSyntax(int formId, string expression, int analTaskId)
        {
            Exception error;
            return Checker(analTaskId, formId).CheckAnalFilterSyntax(expression, analTaskId, out error) ? "" : error.Message;
        }

        /// <summary>
        /// The formula flag names the formula's kind: FlagA an evaluation, FlagT a check, FlagS a
        /// calculation, FlagU a condition; the default form is the one of that name in the task.
        /// </summary>
        public string ValidateEFDCFormula(string expression, int defaultTaskId, string defaultFormName, string formulaFlag)
        {
            // defaultFormName is looked up as a form code in the task. An empty or unknown one
            // gives form id 0.
            return Check(Checker(defaultTaskId, DefaultFormId(defaultTaskId, defaultFormName)), FlagType(formulaFlag), expression, null);
        }

        public List<string> ValidateEFDCFormulas(List<string> expressions, int defaultTaskId, string defaultFormCode, List<string> formulaFlags)
        {
            IFormulaSyntaxChecker checker = Checker(defaultTaskId, DefaultFormId(defaultTaskId, defaultFormCode));
            List<string> results = new List<string>();
            for (int i = 0; i < expressions.Count; i++)
            {
                // formulaFlags is read in step with expressions, so it must be at least as long.
                results.Add(Check(checker, FlagType(formulaFlags[i]), expressions[i], null));
            }
            return results;
        }

        private static CheckExprType FlagType(string formulaFlag)
        {
            // Matching ignores case. Null or any other flag means an evaluation. Example: "flags"
            // gives et_Calculate.
            switch ((formulaFlag ?? "").ToUpperInvariant())
            {
                case "FLAGT": return CheckExprType.et_Check;
                case "FLAGS": return CheckExprType.et_Calculate;
                case "FLAGU": return CheckExprType.et_Condition;
                default: return CheckExprType.et_Evaluate;
            }
        }

        private static int DefaultFormId(int taskId, string formCode)
        {
            // Form id 0 stands for no default form.
            if (string.IsNullOrEmpty(formCode))
                return 0;
            FormDefine form = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryFormDefineByCodeInTaskWithoutBinaryData(taskId, formCode);
            return form == null ? 0 : form.ID;
        }

        #endregion

        /// <summary>
        /// One entry a field, in the order given: the fields, tables, entity views and data links
        /// that refer to it, as far as checkEntity asks (INDICATOR_SET asks for all four).
        /// </summary>
        public List<FieldRefrenceInfo> GetFieldRefrenceInfo(List<FieldDefine> fieldDefines, bool miniMode, RefrenceEntity checkEntity)
        {
            IDataDefinitionsDesignController dataCtrl = Definitions.GetDesignTimeController();
            IEntityViewDesigntimeController viewCtrl = Definitions.GetEntityViewDesignTimeController();
            IDesignTimeViewController formCtrl = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
            // A category that is not requested leaves its list on the info unassigned. A requested
            // category whose lookup returns null gets an empty list instead.
            bool all = (checkEntity & RefrenceEntity.INDICATOR_SET) != 0;
            List<FieldRefrenceInfo> infos = new List<FieldRefrenceInfo>();
            foreach (FieldDefine field in fieldDefines)
            {
                FieldRefrenceInfo info = new FieldRefrenceInfo { Field = field, MiniMode = miniMode };
                if (all || (checkEntity & RefrenceEntity.re_Field) != 0)
                    info.RefrencedField = dataCtrl.GetRefrencedFieldByField(field) ?? new List<FieldDefine>();
                if (all || (checkEntity & RefrenceEntity.re_Table) != 0)
                    info.RefrencedTable = dataCtrl.GetRefrencedTableByField(field) ?? new List<TableDefine>();
                if (all || (checkEntity & RefrenceEntity.re_EntityView) != 0)
                    info.RefrencedEntityView = viewCtrl.GetRefrencedEntityViewByField(field) ?? new List<EntityViewDefine>();
                if (all || (checkEntity & RefrenceEntity.re_DataLink) != 0)
                    info.RefrencedDataLink = formCtrl.GetRefrencedDataLinkByField(field) ?? new List<DataLinkDefine>();
                infos.Add(info);
            }
            return infos;
        }
    }
}
