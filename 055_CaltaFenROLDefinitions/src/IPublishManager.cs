/*
 * Declares IPublishManager as an empty internal class, not an interface, with no members.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.Library;

using CaltaFen.ROL.MultiStageDeploy;


namespace CaltaFen.ROL.Definitions
{
    class IPublishManager
    {
    }
}
