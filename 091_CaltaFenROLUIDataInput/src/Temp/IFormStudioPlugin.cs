/*
 * Contract for a studio plugin. It gives an identity and display text, a LoadOrder string and a
 * collection of required plugin strings. It has three lifecycle calls, PlugIn, Initialize and
 * PlugOut, and each one receives the context and the studio.
 */
using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public interface IFormStudioPlugin
    {
        string UniqueCode { get; }

        string Caption { get; }

        string Description { get; }

        string LoadOrder { get; }

        ICollection<string> RequiredPlugins { get; }

        void PlugIn(IContext context, IPluggableFormStudio studio);

        void Initialize(IContext context, IPluggableFormStudio studio);

        void PlugOut(IContext context, IPluggableFormStudio studio);
    }
}
