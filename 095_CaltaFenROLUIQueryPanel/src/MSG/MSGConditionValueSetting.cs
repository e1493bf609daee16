/*
 * Serializable holder for condition settings. ConditionValueDict maps integer keys to condition
 * values, and FormularVarDict maps formula variable names to values, alongside an operation name
 * and a flag. The parameterless constructor leaves every property null or false.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.QueryPanel.MSG
{
    [Serializable]
    public class MSGConditionValueSetting
    {
        public Dictionary<int, string> ConditionValueDict { get; set; }

        public Dictionary<string, string> FormularVarDict { get; set; }

        public string OperateName { get; set; }

        public bool IsSetConditionByDialog { get; set; }

        public MSGConditionValueSetting()
        {

        }

        public MSGConditionValueSetting(Dictionary<int, string> conditionDict
            , Dictionary<string, string> formularVarDict, string operateName, bool isCancel)
        {
            this.ConditionValueDict = conditionDict;
            this.FormularVarDict = formularVarDict;
            this.OperateName = operateName;
            this.IsSetConditionByDialog = isCancel;
        }
    }
}
