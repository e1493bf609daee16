using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Model of a web table (the client model started by WebTableControl): the provider carries
    /// the rows, the page and the selected rows, and the command the table's client sent.
    /// </summary>
    public class WebTable : Model<IWebTableProvider>, IWebTable
    {
        public WebTable()
        {
        }

        public WebTable(String name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
