/*
 * Serializable subclass of LayoutSchemeWindowProperty that adds no members of its own.
 */
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using System;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{
    [Serializable()]
    public class CSLayoutSchemeWindowProperty : LayoutSchemeWindowProperty
    {
    }
}
