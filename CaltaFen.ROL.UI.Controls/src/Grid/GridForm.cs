using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// A web grid form with the plain grid provider.
    /// </summary>
    public class GridForm : GridForm<IGridProvider>
    {
        public GridForm()
        {
        }

        public GridForm(String name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
