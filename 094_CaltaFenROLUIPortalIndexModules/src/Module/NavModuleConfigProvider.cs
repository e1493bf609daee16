/*
 * Carries the values of a navigation-module configuration form as plain settable auto-properties
 * with no logic of their own, implementing INavModuleConfigProvider through them for the form and
 * its page to read and write.
 */
using CaltaFen.ROL.UI.Controls;
using System;
using System.Web;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    public class NavModuleConfigProvider : WebFromProvider, INavModuleConfigProvider
    {
        public String[] TabChnaged { get; set; }

        public String NavModleName { get; set; }

        public String NavModleDesc { get; set; }

        public String GetSelectedTab { get; set; }

        public string AlertMsg { get; set; }

        public string ConfirmMsg { get; set; }

        public bool IsUseDefaultImg { get; set; }

        public string CurrentModule { get; set; }

        public string ConfigPage { get; set; }

        public string CloseWindow { get; set; }

        public string CurrentModuleGuid { get; set; }
    }
}
