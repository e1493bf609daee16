/*
 * Defines serializable payloads for information display. InformationData tags an arbitrary Data
 * object with a ViewType string, whose known values are the constants, and a Forced flag.
 * CheckErrorData gathers the fields of one formula check result, such as its kind, expression,
 * block id, explanation lines and related links.
 */
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.QueryPanel.MSG
{
    [Serializable]
    public class InformationData
    {
        public const string Debug = "debug";

        public const string Info = "info";

        public const string CheckInfo = "CheckInfo";

        public const string Description = "Description";

        public const string FmlView = "FmlView";

        /// <summary>
        /// ViewType is stored as given and not validated, so any string, not only the constants, is
        /// accepted.
        /// </summary>
        public InformationData(string viewType, object data, bool forced) {
            ViewType = viewType;
            Data = data;
            Forced = forced;
        }

        public string ViewType { get; set; }

        public Object Data {get; set;}

        public bool Forced { get; set; }

        /// <summary>
        /// For example, NewDebug("x", false) yields ViewType "debug" with Data "x" and Forced
        /// false.
        /// </summary>
        public static InformationData NewDebug(string debug, bool forced) {
            return new InformationData(Debug, debug, forced);
        }

        public static InformationData NewInfo(string info, bool forced) {
            return new InformationData(Info, info, forced);
        }
    }

    [Serializable]
    public class CheckErrorData
    {
        public string Title { get; set; }

        public FormulaCheckKind Kind { get; set; }

        public string CheckErrorColor { get; set; }

        public string Expression { get; set; }

        public string Description { get; set; }

        public string ContextData { get; set; }

        public int BlockId { get; set; }

        public List<string> RelatedDataLinks { get; set; }

        public com.miletra.expression.common.INameValueProvider DataKeyInfo { get; set; }

        public List<string> ErrorExplain { get; set; }
    }
}
