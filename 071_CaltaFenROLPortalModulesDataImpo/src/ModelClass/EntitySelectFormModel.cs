/*
 * Web form model for choosing entities, with a provider carrying the txtSearch value. Command
 * tells the Search and ShowAll command names apart.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Web;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    /// <summary>
    /// Storage for the txtSearch value exposed through IEntitySelectFormProvider.
    /// </summary>
    public class EntitySelectFormProvider : WebFromProvider, IEntitySelectFormProvider
    {
        public string txtSearch { get; set; }
    }

    [Model]
    public class EntitySelectFormModel : WebForm<IEntitySelectFormProvider>, ICommand
    {
        public EntitySelectFormModel(string name, Model.ScopeCode scope)
            : base(name, scope) { }

        public override void OnLoad(HttpContext context)
        {
        }


        public override void Command()
        {
            if (Provider.CommandName == "Search")
            {
            }
            else if (Provider.CommandName == "ShowAll")
            {
            }
        }
    }

}
