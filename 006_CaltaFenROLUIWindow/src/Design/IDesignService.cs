/*
 * Declares three design-time calls: a bool toggle and two string-to-string selectors.
 */
#region

using CaltaFen.ROL.UI.Window.Core;

#endregion

namespace CaltaFen.ROL.UI.Window.Design
{
    public interface IDesignService
    {
        bool Config(bool config);

        string ProviderTypeSelector(string value);

        string ModelTypeSelector(string value);
    }
}
