/*
 * Base for the Temp UI parts, each of which is initialized with a context and the services object.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public interface IPFSUIModel
    {
        void Initialize(IContext context, IPFSServices services);

    }
}
