/*
 * Chooses the authority mode once, in the static constructor, from the mode attribute of the first
 * AuthorityMode element in /WebConfig/Authority.config. A value of "1" or one containing "三员"
 * selects ThreeMgerMode; a missing file, node or attribute, or any other value, selects
 * OneMgerMode. Subclasses implement configuration, per-category registration and unit
 * create/modify hooks.
 */
using System.IO;
using System.Xml;

namespace CaltaFen.ROL.Authority.AuthorityMode
{
    public abstract class AuthorityMode
    {
        /// <summary>
        /// Only subclasses can set this, through the protected setter.
        /// </summary>
        public object ModeAttributes { get; protected set; }
        /// <summary>
        /// App-relative path, resolved to a physical file through HostingEnvironment.MapPath in the
        /// static constructor.
        /// </summary>
        protected const string ConfigFilePath = "/WebConfig/Authority.config";
        public abstract void ApplyConfiguration();
        internal abstract void OnCategoryRegister(com.miletra.authority.Integration integration, com.miletra.authority.resources.ResourceCategory resourceCategory);
        public abstract void OnUnitCreated(ROL.DataAccess.IDataRow dataRow);
        public abstract void OnUnitModified(ROL.DataAccess.IDataRow dataRow);

        /// <summary>
        /// Static initializers run in textual order before the static constructor body, so both
        /// mode instances already exist when the body assigns one of them to CurrentMode.
        /// </summary>
        public static readonly AuthorityMode CurrentMode = null;
        public static readonly AuthorityMode OneMgerMode = new OneMgerAuthorityMode();
        public static readonly AuthorityMode ThreeMgerMode = new ThreeMgerAuthorityMode();

        private static readonly object _lockObject = new object();

        static AuthorityMode()
        {
            if (CurrentMode == null)
            {
                lock (_lockObject)
                {
                    if (CurrentMode == null)
                    {
                        var configPath = System.Web.Hosting.HostingEnvironment.MapPath(ConfigFilePath);
                        if (File.Exists(configPath))
                        {
                            // The file is opened for read only and shares access with other
                            // processes that hold it open.
                            var fs = File.Open(configPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            var xd = new XmlDocument();
                            // With no resolver, Load does not fetch external resources such as
                            // DTDs referenced by the file.
                            xd.XmlResolver = null;
                            try
                            {
                                xd.Load(fs);
                            }
                            finally
                            {
                                // The stream is closed even if Load throws; such an exception
                                // escapes the static constructor as a TypeInitializationException.
                                fs.Close();
                            }
                            var modeNode = xd.SelectSingleNode("//AuthorityMode");
                            if (modeNode != null && modeNode.Attributes != null)
                            {
                                XmlAttribute authorityModeAttribute = modeNode.Attributes["mode"];
                                if (authorityModeAttribute != null)
                                {
                                    string authorityModeStr = authorityModeAttribute.Value;
                                    if (!string.IsNullOrEmpty(authorityModeStr))
                                    {
                                        // mode="1" or mode="三员" picks three-manager mode, while
                                        // mode="0" or an empty value falls through to one-manager
                                        // mode.
                                        if ((authorityModeStr.Equals("1") ||
                                             authorityModeStr.IndexOf("三员", System.StringComparison.Ordinal) >= 0))
                                        {
                                            CurrentMode = ThreeMgerMode;
                                            // Returning here skips the one-manager fallback
                                            // assignment below.
                                            return;
                                        }
                                    }
                                }
                            }

                        }
                        CurrentMode = OneMgerMode;
                    }
                }

            }
        }
    }
}
