/*
 * Builds a two-way map between stored unit keys and Asc unit keys by evaluating a formula over the
 * DW table. InitEntityMap must run before any lookup. It queries every field of that table for the
 * given period, data area and task, and adds the formula as an extra expression column. For each
 * row it reads the Dwzdm field, the Dwlx field and the formula result. Only rows whose Dwlx value
 * reads "0" and whose result is longer than one character are mapped, and the first pairing seen
 * for a key is kept. Conflicting pairs are gathered and reported through RecordLog as a hidden
 * info entry, not as an error.
 */
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataTransfer.AscParam;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataTransfer.AscParamMap
{
    internal class AsiEntityMapByFormula : IAsiEntityMap
    {
        private readonly Dictionary<string, string> _jqrnEntityKeyToAscEntityKey = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _ascEntityKeyToJqrnEntityKey = new Dictionary<string, string>();

        private readonly string _formula;
        private readonly int _taskId;
        private readonly string _period;
        private readonly string _dataArea;

        /// <summary>
        /// Only stores the arguments; both maps stay empty until InitEntityMap runs.
        /// </summary>
        public AsiEntityMapByFormula(string formula, int taskId, string period, string dataArea)
        {
            _formula = formula;
            _taskId = taskId;
            _period = period;
            _dataArea = dataArea;
        }

        public void InitEntityMap(IContext context)
        {
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(context);
            dataQuery.MasterKeys = new com.miletra.expression.common.NameValueSet();
            // The period is supplied as the value of a named master key, restricting rows to that
            // period.
            dataQuery.MasterKeys["时期"] = _period;
            dataQuery.DataAreaCode = _dataArea;
            dataQuery.DefaultTaskId = _taskId;
            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine dwTableDefine = XmlDataTransform.GetDwTableDefine(_taskId, context);
            if (dwTableDefine == null) { throw new System.ApplicationException("参数有误！无法找到DW表"); }
            System.Collections.Generic.ICollection<FieldDefine> allFieldsInTable = runtimeController.GetAllFieldsInTable(dwTableDefine.ID);
            int jqrnEntiytIndex = 0;
            int flagIndex = 0;
            CaltaFen.ROL.Definitions.FieldDefine dwzdmFieldInfo = XmlDataTransform.GetDwDwzdmFieldDefine(_taskId, context);
            CaltaFen.ROL.Definitions.FieldDefine dwlxFieldInfo = XmlDataTransform.GetDwDwlxFieldDefine(_taskId, context);
            foreach (FieldDefine field in allFieldsInTable)
            {
                // Every field is added as a column so that the Dwzdm and Dwlx columns can be
                // located by code. Their indexes stay 0 if no code matches.
                int index = dataQuery.AddColumn(field);
                if (field.Code == dwzdmFieldInfo.Code)
                {
                    jqrnEntiytIndex = index;
                }

                if (field.Code == dwlxFieldInfo.Code)
                {
                    flagIndex = index;
                }
            }
            // The query engine evaluates the formula for each row, and its result becomes the Asc
            // unit key.
            int formIndex = dataQuery.AddExpressionColumn(_formula);
            StringBuilder dupString = new StringBuilder();
            using (IReadonlyTable readonlyTable = dataQuery.ExecuteReader(context))
            {
                for (int i = 0; i < readonlyTable.Count; i++)
                {
                    IDataRow row = readonlyTable[i];
                    string symbol = row.GetAsString(flagIndex);
                    // Rows whose Dwlx value is anything other than "0" contribute no mapping.
                    if (symbol != "0")
                        continue;
                    string jqrnEntityKey = row.GetAsString(jqrnEntiytIndex);
                    string ascEntityKey = row.GetAsString(formIndex);
                    // Results of length 0 or 1 count as no mapping: "1" is skipped, while "12" is
                    // mapped.
                    if (!string.IsNullOrEmpty(ascEntityKey) && ascEntityKey.Length > 1)
                    {
                        // On a repeated stored key, the first Asc key is kept and both pairs are
                        // written to the conflict text.
                        if (!_jqrnEntityKeyToAscEntityKey.ContainsKey(jqrnEntityKey))
                        {
                            _jqrnEntityKeyToAscEntityKey.Add(jqrnEntityKey, ascEntityKey);
                        }
                        else
                        {
                            dupString.Append(jqrnEntityKey).Append("=").AppendLine(ascEntityKey);
                            dupString.Append(jqrnEntityKey).Append("=").AppendLine(_jqrnEntityKeyToAscEntityKey[jqrnEntityKey]);
                        }

                        // The reverse map is checked separately, so a row can conflict in one
                        // direction yet still be added in the other.
                        if (!_ascEntityKeyToJqrnEntityKey.ContainsKey(ascEntityKey))
                        {
                            _ascEntityKeyToJqrnEntityKey.Add(ascEntityKey, jqrnEntityKey);
                        }
                        else
                        {
                            dupString.Append(_ascEntityKeyToJqrnEntityKey[ascEntityKey]).Append("=").AppendLine(ascEntityKey);
                            dupString.Append(jqrnEntityKey).Append("=").AppendLine(ascEntityKey);
                        }
                    }
                }
            }
            if (dupString.Length > 0)
            {
                // The log entry has IsShowInUi off and is raised only if a handler is attached;
                // the load itself never fails because of conflicts.
                LogInfoForShow infoForShow = new LogInfoForShow(LogKind.Info, ResAsiTransfer.EntityMapParser, string.Format(ResAsiTransfer.EntityMapConfigConflict, dupString));
                infoForShow.IsShowInUi = false;
                if (this.RecordLog != null)
                    this.RecordLog(this, infoForShow);
            }
        }

        public event RecordLogInfo RecordLog;

        public bool HasMap
        {
            // True once at least one row has been mapped, and therefore false before InitEntityMap
            // runs.
            get { return !(_jqrnEntityKeyToAscEntityKey.Count == 0); }
        }

        public bool TryGetAscEntityKeyByJqrnEntityKey(string jqrnEntityKey, out string ascEntityKey)
        {
            return _jqrnEntityKeyToAscEntityKey.TryGetValue(jqrnEntityKey, out ascEntityKey);
        }

        public bool TryGetJqrnEntityKeyByAscEntityKey(string ascEntityKey, out string jqrnEntityKey)
        {
            return _ascEntityKeyToJqrnEntityKey.TryGetValue(ascEntityKey, out jqrnEntityKey);
        }
    }
}
