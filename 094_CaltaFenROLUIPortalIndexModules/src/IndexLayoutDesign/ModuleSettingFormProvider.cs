/*
 * Holds the state of the window-content settings form as plain auto-properties with no logic. It
 * covers the window being edited, both by ids and as LayoutSchemeWindowProperty objects, and URLs
 * for the module's settings and user control together with a base path. It also covers title and
 * title-bar options and output strings such as CloseWindow, AlertMsg, ReturnMsg and
 * RemoveTempWindow.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    public class ModuleSettingFormProvider : WebFromProvider, IModuleSettingFormProvider
    {
        #region IModuleSettingFormProvider 成员
        public string TxtWindowTitle
        {
            get;
            set;
        }

        public string ModuleSettingUrl
        {
            get;
            set;
        }

        public int LayoutSchemeWindowPropertyId
        {
            get;
            set;
        }

        public int LayoutSchemeId
        {
            get;
            set;
        }

        public LayoutSchemeWindowProperty WindowProperty
        {
            get;
            set;
        }

        public string SettingUrl
        {
            get;
            set;
        }

        public string UserControlUrl
        {
            get;
            set;
        }

        public LayoutSchemeWindowProperty CurrentWindowProperty
        {
            get;
            set;
        }

        public string BasePath
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// The properties from here on lie outside the IModuleSettingFormProvider region.
        /// </summary>
        public bool ChkIsShowTitleBar
        {
            get;
            set;
        }

        public string CloseWindow
        {
            get;
            set;
        }

        public bool SetSelect
        {
            get;
            set;
        }

        public string ReturnMsg
        {
            get;
            set;
        }

        public string AlertMsg { get; set; }

        public string RemoveTempWindow { get; set; }


        public bool IsEdit
        {
            get;
            set;
        }
    }
}
