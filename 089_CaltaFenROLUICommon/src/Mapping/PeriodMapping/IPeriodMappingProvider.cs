/*
 * Web form provider tied by attribute to PeriodMappingProvider. Its only member is a write-only
 * AlertMessage, and no script attribute is attached to it.
 */
using CaltaFen.ROL.UI.Controls;
using System.Web.UI;
using CaltaFen.Csweb.Base;
using CaltaFen.ROL.UI.Model.Common;


namespace CaltaFen.ROL.UI.Common.Mapping.PeriodMapping
{
    [ModelProvider(typeof(PeriodMappingProvider))]
    public interface IPeriodMappingProvider : IWebFormProvider
    {
    #region 属性
        string AlertMessage { set; }
    #endregion 属性

    }
}
