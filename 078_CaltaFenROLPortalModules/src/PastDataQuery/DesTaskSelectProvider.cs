/*
 * Empty provider joining the base TaskSelectProvider to IDesTaskSelectProvider for the destination
 * picker.
 */
using CaltaFen.ROL.Definitions.Basic;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class DesTaskSelectProvider : TaskSelectProvider, IDesTaskSelectProvider
    {
    }
}
