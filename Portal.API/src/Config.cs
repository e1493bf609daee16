using System.IO;
using System.Web;

namespace Portal.API
{
    /// <summary>
    /// Where the portal lives: the URLs of its pages and the folders of its modules, controls,
    /// layouts and containers under the web application's root.
    /// </summary>
    public static class Config
    {
        private const string DefaultPage = "Default.aspx";
        private const string ModulesFolder = "Modules";
        private const string ControlsFolder = "Controls";
        private const string LayoutsFolder = "Layouts";
        private const string ContainersFolder = "Containers";
        private const string PortalDefinitionFile = "Portal.config";

        /// <summary>
        /// The application's virtual root, ending with "/".
        /// </summary>
        private static string ApplicationRoot
        {
            get
            {
                string root = HttpRuntime.AppDomainAppVirtualPath;
                if (string.IsNullOrEmpty(root))
                {
                    return "/";
                }
                return root.EndsWith("/") ? root : root + "/";
            }
        }

        /// <summary>
        /// The portal page showing the given tab.
        /// </summary>
        public static string GetTabUrl(string tabRef)
        {
            string url = ApplicationRoot + DefaultPage;
            if (!string.IsNullOrEmpty(tabRef))
            {
                url += "?TabRef=" + HttpUtility.UrlEncode(tabRef);
            }
            return url;
        }

        /// <summary>
        /// Script that sends the browser to the portal's default page:
        /// window.location.href='&lt;url&gt;';
        /// </summary>
        public static string GetDefultPageUrl()
        {
            return "window.location.href='" + ApplicationRoot + DefaultPage + "';";
        }

        /// <summary>
        /// As GetDefultPageUrl, for a session signed on from another system (sso=1 kept on the
        /// URL).
        /// </summary>
        public static string SSOGetDefultPageUrl()
        {
            return "window.location.href='" + ApplicationRoot + DefaultPage + "?sso=1';";
        }

        /// <summary>
        /// The physical folder of the web application, ending with a separator.
        /// </summary>
        public static string GetProjectPhysicalPath()
        {
            string path = HttpRuntime.AppDomainAppPath;
            if (string.IsNullOrEmpty(path))
            {
                path = System.AppDomain.CurrentDomain.BaseDirectory;
            }
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }

        public static string GetModulesPhysicalPath()
        {
            return GetProjectPhysicalPath() + ModulesFolder;
        }

        public static string GetControlsPhysicalPath()
        {
            return GetProjectPhysicalPath() + ControlsFolder;
        }

        /// <summary>
        /// The layouts folder, ending with a separator: its URL when virtualPath, else its
        /// physical path.
        /// </summary>
        public static string GetLayoutPath(bool virtualPath)
        {
            return GetFolder(LayoutsFolder, virtualPath);
        }

        /// <summary>
        /// The containers folder, ending with a separator: its URL when virtualPath, else its
        /// physical path.
        /// </summary>
        public static string GetContainerPath(bool virtualPath)
        {
            return GetFolder(ContainersFolder, virtualPath);
        }

        /// <summary>
        /// The file the portal definition is written to.
        /// </summary>
        public static string PortalDefinitionPhysicalPath
        {
            get { return GetProjectPhysicalPath() + PortalDefinitionFile; }
        }

        private static string GetFolder(string folder, bool virtualPath)
        {
            if (virtualPath)
            {
                return ApplicationRoot + folder + "/";
            }
            return GetProjectPhysicalPath() + folder + Path.DirectorySeparatorChar;
        }
    }
}
