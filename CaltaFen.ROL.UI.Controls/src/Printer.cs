using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Model of the print control: Action adds the action to the provider's Actions, which the
    /// client's printer runs in order after the request.
    /// </summary>
    public class Printer : Model<IPrinterProvider>, IPrinter
    {
        public Printer()
        {
        }

        public Printer(String name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public void Action(PrintAction action)
        {
            if (Provider.Actions == null)
            {
                Provider.Actions = new List<Dictionary<string, object>>();
            }
            Provider.Actions.Add(action.ToDictionary());
        }
    }
}
