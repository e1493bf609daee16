/*
 * Server-side provider for the entity formula form, holding the values declared by
 * IEntityFormulaProvider as plain auto-properties.
 */
using CaltaFen.ROL.UI.Model;
using Portal.API;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.Definitions;
using System.Web;
using CaltaFen.ROL.UI.Controls;
namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    public class EntityFormulaProvider : WebFromProvider, IEntityFormulaProvider
    {
        public string AlertMessage { get; set; }

        public int TaskId { get; set; }

        public string TaltalixSchemeFormula { get; set; }

        public string CloseWindow { get; set; }

        public bool IsOverWrite
        {
            get;
            set;
        }

        public string Period { get; set; }

        public string PeriodInfo { get; set; }
    }
}
