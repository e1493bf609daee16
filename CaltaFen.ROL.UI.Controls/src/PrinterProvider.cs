/*
 * Holds printer actions as a list of key–value dictionaries; the list starts empty, but the setter
 * can replace it, including with null.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Provider of the printer models.
    /// </summary>
    public class PrinterProvider : IPrinterProvider
    {
        private List<Dictionary<string, object>> _actions = new List<Dictionary<string, object>>();

        public List<Dictionary<string, object>> Actions
        {
            get { return _actions; }
            set { _actions = value; }
        }
    }
}
