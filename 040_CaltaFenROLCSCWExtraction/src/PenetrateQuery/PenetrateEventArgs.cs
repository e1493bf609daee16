/*
 * Carries one penetrate request between handlers: cell row and column, expression, data link ids,
 * two flags and a free-form string map.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.CS.CWExtraction.PenetrateQuery
{
    [Serializable]
    public class PenetrateEventArgs : EventArgs
    {
        private Dictionary<string, string> dictString;
        public List<int> DataLinks { get; set; }
        public string Expression { get; set; }
        public bool IsFinancial { get; set; }
        public bool NeedPenetrate { get; set; }
        public string Description { get; set; }
        public int RowNum { get; set; }
        public int ColNum { get; set; }
        /// <summary>
        /// The getter creates an empty dictionary on first read, so callers can add entries
        /// directly; assigning null just makes the next read create a fresh one.
        /// </summary>
        public Dictionary<string, string> DictString
        {
            get
            {
                if (dictString == null)
                {
                    dictString = new Dictionary<string, string>();
                }
                return dictString;
            }
            set { dictString = value; }
        }
    }
}
