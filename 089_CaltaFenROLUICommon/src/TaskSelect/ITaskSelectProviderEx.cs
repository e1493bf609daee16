/*
 * Extends task selection with two write-only members. AllSchemeList has a setter script that
 * passes its value to onSetSchemeList, while ClearAllScheme carries no script attribute.
 */
using CaltaFen.ROL.UI.Controls;
using System.Web.UI;
using CaltaFen.Csweb.Base;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.UI.Common.TaskSelect
{
    [ModelProvider(typeof(TaskSelectProviderEx))]
    public interface ITaskSelectProviderEx : ITaskSelectProvider, IWebFormProvider
    {
        [ModelScriptSetter("this.onSetSchemeList(value);")]
        string AllSchemeList { set;}
        bool ClearAllScheme { set; }
    }
}
