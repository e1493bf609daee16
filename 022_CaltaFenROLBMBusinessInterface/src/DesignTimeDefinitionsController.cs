/*
 * Serves design-time definition requests by passing each one to the matching manager. View, data,
 * formula, print-template and entity-view controllers handle deletion and lookups.
 * ParamTableProvider sequences supply new IDs, the multi-stage deployment manager supplies server
 * details, and the expression parser's default syntax supplies the formula function tree. Managers
 * are obtained afresh on every use through the private properties, so the only shared state is the
 * last integer order, guarded by OrderLock. Whether business tables already hold data is found by
 * counting rows directly in the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataManage;
using com.miletra.expression.functions;
using com.miletra.expression.operators;
using com.miletra.expression.parsing;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 服务端的设计时定义控制器：定义标识的分配与按标识删除、服务端信息、公式编号与公式函数列表、全局序号、
    /// 批量定义处理与业务数据存在性判断，交给各定义控制器与参数表序列。
    /// </summary>
    public class DesignTimeDefinitionsController : IDesignTimeDefinitionsController
    {
        /// <summary>
        /// Each access goes back to its factory; nothing is cached in this class.
        /// </summary>
        private static IDataDefinitionsManager Data
        {
            get { return DataDefinitionsManagerFactory.NewInstance(); }
        }

        private static IDesignTimeViewController View
        {
            get { return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController(); }
        }

        private static IFormulaDefinitionsDesignController Formula
        {
            get { return FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController(); }
        }

        /// <summary>
        /// The sequence of each definition table (ParamTableProvider's); the group links have none.
        /// </summary>
        private static ParamTableType SequenceOf(DefinitionTableType dTableTye)
        {
            // An unlisted type, such as a group link, throws NotSupportedException before any
            // sequence value is drawn.
            switch (dTableTye)
            {
                case DefinitionTableType.dtt_Task: return ParamTableType.TASKDEFINE;
                case DefinitionTableType.dtt_FormGroup: return ParamTableType.FORMGROUP;
                case DefinitionTableType.dtt_Form: return ParamTableType.FORM;
                case DefinitionTableType.dtt_DataRegion: return ParamTableType.DATAREGION;
                case DefinitionTableType.dtt_DataLink: return ParamTableType.DATALINK;
                case DefinitionTableType.dtt_Field: return ParamTableType.FIELD;
                case DefinitionTableType.dtt_Table: return ParamTableType.TABLE;
                case DefinitionTableType.dtt_FieldGroup: return ParamTableType.FIELDGROUP;
                case DefinitionTableType.dtt_Formula: return ParamTableType.FORMULA;
                case DefinitionTableType.dtt_FormulaScheme: return ParamTableType.FORMULASCHEME;
                case DefinitionTableType.dtt_Print: return ParamTableType.PRINTFORMAT;
                case DefinitionTableType.dtt_PrintGroup: return ParamTableType.PRINTFORMATGROUP;
                case DefinitionTableType.dtt_EntityView: return ParamTableType.ENTITYVIEW;
                default: throw new NotSupportedException("不支持的参数表类型：" + dTableTye);
            }
        }

        public int[] GetDefintionsIds(DefinitionTableType dTableTye, int count)
        {
            ParamTableType sequence = SequenceOf(dTableTye);
            // count 0 gives an empty array, and a negative count makes the array allocation throw.
            int[] ids = new int[count];
            for (int i = 0; i < count; i++)
            {
                // Each slot takes the next value of the table's sequence, in array order.
                ids[i] = ParamTableProvider.GetSeqValueForNext(sequence);
            }
            return ids;
        }

        /// <summary>
        /// Each definition is deleted with what hangs on it, as its own controller deletes it.
        /// </summary>
        public void DeleteDefinitionsByIds(DefinitionTableType dTableTye, int[] ids)
        {
            foreach (int id in ids)
            {
                // The type is checked per ID, so an unsupported type throws at the first ID and
                // nothing is deleted.
                switch (dTableTye)
                {
                    case DefinitionTableType.dtt_Task: View.DeleteTaskDefine(id, true); break;
                    case DefinitionTableType.dtt_FormGroup: View.DeleteFormGroup(id); break;
                    case DefinitionTableType.dtt_Form: View.DeleteFormDefine(id, true); break;
                    case DefinitionTableType.dtt_DataRegion: View.DeleteDataRegionDefine(id, true); break;
                    case DefinitionTableType.dtt_DataLink: View.DeleteDataLinkDefine(id); break;
                    case DefinitionTableType.dtt_Field: Data.GetDesignTimeController().DeleteFieldDefine(id); break;
                    case DefinitionTableType.dtt_Table: Data.GetDesignTimeController().DeleteTableDefine(id, true); break;
                    case DefinitionTableType.dtt_FieldGroup: Data.GetDesignTimeController().DeleteFieldGroup(id, true); break;
                    case DefinitionTableType.dtt_Formula: Formula.DeleteFormulaDefine(id); break;
                    case DefinitionTableType.dtt_FormulaScheme: Formula.DeleteFormulaSchemeDefine(id); break;
                    case DefinitionTableType.dtt_Print: PrintTempletManagerFactory.NewInstance().GetDesignTimeController().DelPrintTempletById(id); break;
                    case DefinitionTableType.dtt_PrintGroup: PrintTempletManagerFactory.NewInstance().GetDesignTimeController().DelPrintTempletGroup(id); break;
                    case DefinitionTableType.dtt_EntityView: Data.GetEntityViewDesignTimeController().DeleteEntityView(id); break;
                    default: throw new NotSupportedException("不支持的参数表类型：" + dTableTye);
                }
            }
        }

        /// <summary>
        /// The local server of a multi-stage deployment; a single server has no code.
        /// </summary>
        public ServerInfo GetServerInfo()
        {
            // Uses empty strings rather than nulls, so a single-server setup still returns usable
            // text.
            ServerInfo info = new ServerInfo { Code = "", Title = "", FormulaCode = "" };
            IMSDDataManager deploy = MSDManagerFactory.GetDataManageInstance();
            if (deploy.AllowMultiStageDeploy && deploy.LocalServer != null)
            {
                Server local = deploy.LocalServer;
                // A null code becomes an empty string, and FormulaCode always equals Code.
                info.Code = local.Code == null ? "" : local.Code.ToString();
                info.Title = local.Title;
                info.FormulaCode = info.Code;
            }
            return info;
        }

        /// <summary>
        /// count codes not yet used in the scheme, numbered from FromNum: the form's index code, the
        /// server's code and the number (value chosen here: the three written one after another).
        /// </summary>
        public List<string> GetFormulaCodes(int FormulaSchemeId, string ServerCode, string FormIndexCode, int FromNum, int count)
        {
            // Codes compare without regard to case. With FormIndexCode A, no ServerCode, FromNum
            // 1, count 2 and existing codes A1 and a3, the result is A2 and A4.
            HashSet<string> used = new HashSet<string>(Formula.GetAllFormulasInScheme(FormulaSchemeId).Select(f => f.Code), StringComparer.OrdinalIgnoreCase);
            List<string> codes = new List<string>();
            // The loop ends only when count codes are found; count 0 returns an empty list at
            // once.
            for (int number = FromNum; codes.Count < count; number++)
            {
                // A null prefix or server code counts as empty text.
                string code = (FormIndexCode ?? "") + (ServerCode ?? "") + number;
                if (!used.Contains(code))
                {
                    codes.Add(code);
                }
            }
            return codes;
        }

        /// <summary>
        /// The groups of FormulaFunConst (no parent code), then the expression syntax's operators
        /// and functions under their groups.
        /// </summary>
        public List<FormulaFunItem> GetAllFormulaFunItems()
        {
            // The five groups come first with an empty ParentCode, so callers building a tree meet
            // parents before children.
            List<FormulaFunItem> items = new List<FormulaFunItem>();
            items.Add(Group(FormulaFunConst.FormulaCommonId, FormulaFunConst.FormulaCommonTitle, FormulaFunType.fft_Common));
            items.Add(Group(FormulaFunConst.FormulaOperationId, FormulaFunConst.FormulaOperationTitle, FormulaFunType.fft_Operation));
            items.Add(Group(FormulaFunConst.FormulaFunctionId, FormulaFunConst.FormulaFunctionTitle, FormulaFunType.fft_Function));
            items.Add(Group(FormulaFunConst.FormulaSystemVarId, FormulaFunConst.FormulaSystemVarTitle, FormulaFunType.fft_SystemVar));
            items.Add(Group(FormulaFunConst.FormulaOtherId, FormulaFunConst.FormulaOtherTitle, FormulaFunType.fft_Other));

            List<Operator> operators = new List<Operator>();
            Parser.DEFAULT_SYNTAX.listOperators(operators);
            foreach (Operator oper in operators)
            {
                // TreeCode prefixes the group ID, so an operator and a function with the same text
                // still get different tree codes.
                items.Add(new FormulaFunItem
                {
                    Code = oper.Sign, Title = oper.Title, ShowText = oper.Sign, TreeCode = FormulaFunConst.FormulaOperationId + oper.Sign,
                    ParentCode = FormulaFunConst.FormulaOperationId, FunType = FormulaFunType.fft_Operation
                });
            }
            List<Function> functions = new List<Function>();
            Parser.DEFAULT_SYNTAX.listFunctions(functions);
            foreach (Function function in functions)
            {
                items.Add(new FormulaFunItem
                {
                    Code = function.Name, Title = function.Title, ShowText = function.Syntax, Description = function.Description,
                    TreeCode = FormulaFunConst.FormulaFunctionId + function.Name, ParentCode = FormulaFunConst.FormulaFunctionId,
                    FunType = FormulaFunType.fft_Function
                });
            }
            // Only operators and functions get a parent here. HasChild is therefore true only for
            // a group whose TreeCode is the operation or function group ID and that has at least
            // one item.
            foreach (FormulaFunItem group in items.Where(i => i.IsGroup))
            {
                group.HasChild = items.Any(i => i.ParentCode == group.TreeCode);
            }
            return items;
        }

        private static FormulaFunItem Group(string id, string title, FormulaFunType type)
        {
            return new FormulaFunItem { Code = id, Title = title, ShowText = title, TreeCode = id, ParentCode = "", IsGroup = true, FunType = type };
        }

        public List<FormulaFunItem> GetFormulaFunItem(FormulaFunType funType)
        {
            // Rebuilds the whole list on each call and drops the groups. Since only operator and
            // function items are built, other types return an empty list.
            return GetAllFormulaFunItems().Where(i => !i.IsGroup && i.FunType == funType).ToList();
        }

        public List<string> NewStringOrder(int count)
        {
            List<string> orders = new List<string>();
            for (int i = 0; i < count; i++)
            {
                // One call to the generator per requested order; no lock is taken here.
                orders.Add(com.miletra.util.OrderGenerator.NewStringOrder());
            }
            return orders;
        }

        /// <summary>
        /// Global ids are the natural numbers of the order of the server's unique ids (value chosen
        /// here: the leading 63 bits of a new GUID would not be ordered; the time in ticks with a
        /// counter behind it is).
        /// </summary>
        public List<long> NewIntOrder(int count)
        {
            List<long> orders = new List<long>();
            lock (OrderLock)
            {
                for (int i = 0; i < count; i++)
                {
                    // If two calls fall in the same tick T and the last order was T, they get T+1
                    // and T+2. A clock reading earlier than the last order also takes last plus
                    // one, so values never repeat or go backwards within this process.
                    long next = DateTime.UtcNow.Ticks;
                    _lastOrder = next > _lastOrder ? next : _lastOrder + 1;
                    orders.Add(_lastOrder);
                }
            }
            return orders;
        }

        /// <summary>
        /// Both are static, so the sequence is shared by every controller instance in the process.
        /// </summary>
        private static readonly object OrderLock = new object();
        private static long _lastOrder;

        /// <summary>
        /// One list a table of the field group: that table's business-key fields in key order.
        /// </summary>
        public List<List<FieldDefine>> GetTableEnityKeysInGroup(int groupID)
        {
            IDataDefinitionsDesignController ctrl = Data.GetDesignTimeController();
            List<List<FieldDefine>> keys = new List<List<FieldDefine>>();
            foreach (TableDefine table in ctrl.QueryTableDefineByGroupId(groupID))
            {
                // Fields are fetched in one call, then put back into BizKeyFieldsID order, and an
                // ID with no field returned is dropped. For example, IDs 7 and 3 with fields
                // returned as 3 and 7 give [7, 3]; if 3 is missing, the result is [7].
                List<FieldDefine> fields = ctrl.QueryFieldDefines(table.BizKeyFieldsID);
                keys.Add(table.BizKeyFieldsID.Select(id => fields.FirstOrDefault(f => f.ID == id)).Where(f => f != null).ToList());
            }
            return keys;
        }

        public bool BatchMakeDefinition(byte[] datas)
        {
            // Returns true once the batch call returns; any failure reaches the caller as an
            // exception.
            DefinitionOpratorManager.NewInstance().BacthMakeDefintion(datas);
            return true;
        }

        public bool IsExistBizDataByFormId(int formId)
        {
            // True as soon as any table of the form has a row, because Any stops at the first
            // match.
            return Data.GetDesignTimeController().QueryTableDefineByForm(formId).Any(t => HasRows(t, null));
        }

        public bool IsExistBizDataByTableId(int tableId)
        {
            TableDefine table = Data.GetDesignTimeController().QueryTableDefine(tableId);
            return table != null && HasRows(table, null);
        }

        public bool IsExistBizDataByFieldId(int fieldId)
        {
            IDataDefinitionsDesignController ctrl = Data.GetDesignTimeController();
            FieldDefine field = ctrl.QueryFieldDefine(fieldId);
            // An unknown field or owning table counts as having no data.
            if (field == null)
                return false;
            TableDefine table = ctrl.QueryTableDefine(field.OwnerTableID);
            return table != null && HasRows(table, field.FieldName);
        }

        /// <summary>
        /// Whether the table's business (physical) table holds a row, or a row with a value in the
        /// given column; a table not yet created holds none.
        /// </summary>
        private static bool HasRows(TableDefine table, string column)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // A definition whose physical table is unnamed or not yet created has no data, and no
            // count is run.
            if (string.IsNullOrEmpty(table.TableName) || !dao.ExistsTable(table.TableName))
                return false;
            // With a column given, only rows where it is not null count, so a field whose column
            // is empty in every row reports no data.
            string sql = "select count(*) from " + table.TableName + (column == null ? "" : " where " + column + " is not null");
            // Convert.ToInt64 accepts whatever numeric type the provider returns for count(*).
            return Convert.ToInt64(dao.ExecuteScalar(sql)) > 0;
        }
    }
}
