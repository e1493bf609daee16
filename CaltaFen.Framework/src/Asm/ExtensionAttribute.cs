using System;

namespace CaltaFen.Framework.Asm
{
    /// <summary>
    /// Base of the attributes that an assembly carries to declare what it adds to the program
    /// (windows, wizards, services...). When SettingsEngine loads the assembly it hands each such
    /// attribute to every ExtensionPoint, which takes the kinds it knows and ignores the rest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public abstract class ExtensionAttribute : Attribute
    {
    }
}
