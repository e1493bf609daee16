/*
 * Form provider whose GetSelectedSchemes value is filled on the client by a script getter and read
 * by the scheme toolbar.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;


namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    public partial class SynchronizationManager
    {
        public class SynchronizationManagerProvider : WebFromProvider, ISynchronizationManagerProvider
        {
            public string GetSelectedSchemes { get; set; }
        }

        [ModelProvider(typeof(SynchronizationManagerProvider))]
        public interface ISynchronizationManagerProvider : IWebFormProvider
        {
            /// <summary>
            /// The value comes from the client's onGetSelectedSchemes. Callers split it on commas.
            /// </summary>
            [ModelScriptGetter("return this.onGetSelectedSchemes();")]
            string GetSelectedSchemes { get; }
        }
    }
}
