/*
 * Task-selection message types for schemes. One adds a scheme guid; the other turns into JSON
 * through ToString and is built back from a JSON string through an implicit conversion.
 */
using System;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.UI.Common.TaskSelect
{
    public class MsgTaskSelectScheme : EntityTree.MSGTaskSelect
    {
        public string SchemeGuid { get; private set; }

        public MsgTaskSelectScheme(int taskId, string taskTitle, bool hasPeriodTable, Nullable<int> periodViewId, Nullable<int> periodTableId,
                                   string periodKeyData, string periodEntitySelectInfo, string periodTitle, string dataAreaCode, string dataAreaTitle,string schemeTitle)
            : base(taskId, taskTitle, hasPeriodTable, periodViewId, periodTableId, periodKeyData, periodEntitySelectInfo, periodTitle,
            dataAreaCode,dataAreaTitle)
        {
            // The guid property is filled from the last constructor argument, schemeTitle.
            this.SchemeGuid = schemeTitle;
        }
    }

    public class MsgSchemeTaskSelect : CaltaFen.ROL.UI.EntityTree.MSGTaskSelect
    {
        public MsgSchemeTaskSelect(int taskId, string taskTitle, bool hasPeriodTable, Nullable<int> periodViewId, Nullable<int> periodTableId,
                                   string periodKeyData, string periodEntitySelectInfo, string periodTitle, string dataAreaCode, string dataAreaTitle)
            :base( taskId,  taskTitle,  hasPeriodTable,  periodViewId,  periodTableId,
                    periodKeyData,  periodEntitySelectInfo,  periodTitle,  dataAreaCode,  dataAreaTitle)
        { }

        /// <summary>
        /// JavaScriptSerializer needs a parameterless constructor to deserialize into this type.
        /// </summary>
        public MsgSchemeTaskSelect(){}

        public override string ToString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(this);
        }

        /// <summary>
        /// Lets a JSON string be assigned where this type is expected, so ToString output
        /// round-trips back through here. A null or empty string gives null instead of being
        /// parsed.
        /// </summary>
        public static implicit operator MsgSchemeTaskSelect(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Deserialize<MsgSchemeTaskSelect>(json);
        }
    }
}
