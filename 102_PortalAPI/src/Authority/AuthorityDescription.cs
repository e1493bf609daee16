/*
 * Builds the portal's catalogue of modules, layouts and containers from configuration files on
 * disk and hands it out through one shared instance. Load returns that instance. ModuleGroups,
 * Layouts and Containers each read their XML source on first access and cache the list until an
 * internal setter replaces it. Modules are found by walking two folder trees, reading every
 * ModuleSettings.config there and filing each module under its group attribute; the module lookup
 * methods then search those cached groups by code. The two title properties ask PortalDao for
 * numeric default titles and pick the next free number.
 */
using System;
using System.Collections.Generic;

namespace Portal.API.Authority
{
    public class PortalDecribption
    {
        #region private field

        /// <summary>
        /// Layout.xml and Container.xml are each read from one fixed folder, while
        /// ModuleSettings.config is looked for in every folder of the module trees.
        /// </summary>
        private const string XmlFNContainer = "Container.xml";
        private const string XmlFNLayout = "Layout.xml";
        private const string XmlFNModuleSetting = "ModuleSettings.config";

        //ModuleSettings.config中的属性名
        private const string XmlATNCode = "code";
        /// <summary>
        /// Attribute names read from module, layout, cell and container nodes; a missing text
        /// attribute becomes an empty string.
        /// </summary>
        private const string XmlATNTitle = "title";
        private const string XmlATNDeccription = "description";
        private const string XmlATNGroup = "group";
        /// <summary>
        /// For public and AllowAdminAccess only the presence of the attribute is checked, so any
        /// value, including "false", yields true.
        /// </summary>
        private const string XmlATNIsPublic = "public";
        private const string XmlATNAllowAdminAccess = "AllowAdminAccess";
        private const string XmlATNType = "type";
        /// <summary>
        /// csenable counts as set only when its text is exactly "true", compared case-sensitively.
        /// </summary>
        private const string XmlATNCsEnable = "csenable";
        /// <summary>
        /// showmode is parsed case-insensitively into ShowMode; a missing attribute gives
        /// ShowMode.Standard.
        /// </summary>
        private const string XmlATNShowMode = "showmode";
        
        /// <summary>
        /// Group code given to modules whose group attribute is missing; LoadModuleGroup drops this
        /// group if it ends up with no modules.
        /// </summary>
        private const string DefaultModuleGroup = "默认类型分组";

        /// <summary>
        /// The one instance created by Load; because it is static, its cached lists live for the
        /// whole application domain.
        /// </summary>
        private static PortalDecribption _description;

        /// <summary>
        /// Caches filled lazily by the matching properties; null means not yet loaded, so assigning
        /// null through an internal setter forces a reload on the next read.
        /// </summary>
        private List<RolModuleGroup> _moduleGroups;
        private List<RolLayout> _layouts;
        private List<RolContainer> _containers;

        #endregion private field

        #region constructed function

        /// <summary>
        /// Private so that Load is the only way to obtain an instance.
        /// </summary>
        private PortalDecribption()
        {
        }

        #endregion constructed function

        #region public property

        /// <summary>
        /// 下一个标签页标题
        /// </summary>
        public string NextTabTitle
        {
            // PortalDao is queried on every read and nothing is cached; every title that converts
            // to an int is collected, sorted, and searched for the first gap.
            get
            {
                List<string> titles = PortalDao.GetTabWithDefaultTitle();
                List<int> nums = new List<int>();
                foreach (string title in titles)
                {
                    try
                    {
                        // Titles that are not plain integers throw FormatException or
                        // OverflowException here and are skipped.
                        nums.Add(Convert.ToInt32(title));
                    }
                    catch (Exception)
                    {
                        //不用管
                    }
                }
                // Sorting is required because the gap search below only compares neighbours.
                nums.Sort();

                // Starting at 1 keeps nums[i-1] valid; with zero or one number the loop body never
                // runs.
                for (int i = 1; i < nums.Count; i++)
                {
                    // The first gap wins: with 1, 2, 4 the check fails at i = 2 and the result is
                    // DefaultTabTitle + 3.
                    if (nums[i] != nums[i-1] + 1)
                    {
                        return PortalDao.DefaultTabTitle + (nums[i-1] + 1);
                    }
                }
                // With no gap, 1, 2, 3 gives DefaultTabTitle + 4; with no numeric titles at all
                // the result is DefaultTabTitle + 1.
                return PortalDao.DefaultTabTitle + (nums.Count > 0 ? (nums[nums.Count - 1] + 1).ToString() : "1");
            }
        }

        /// <summary>
        /// 下一个模块标题
        /// </summary>
        public string NextModuleTitle
        {
            // Same gap search as NextTabTitle, but over PortalDao's module titles and prefixed
            // with DefaultModuleTitle; for example 1, 3 yields DefaultModuleTitle + 2.
            get
            {
                List<string> titles = PortalDao.GetModuleWithDefaultTitle();
                List<int> nums = new List<int>();
                foreach (string title in titles)
                {
                    try
                    {
                        nums.Add(Convert.ToInt32(title));
                    }
                    catch (Exception)
                    {
                        //不用管
                    }
                }
                nums.Sort();

                for (int i = 1; i < nums.Count; i++)
                {
                    if (nums[i] != nums[i - 1] + 1)
                    {
                        return PortalDao.DefaultModuleTitle + (nums[i - 1] + 1);
                    }
                }
                return PortalDao.DefaultModuleTitle + (nums.Count > 0 ? (nums[nums.Count - 1] + 1).ToString() : "1");
            }
        }
        /// <summary>
        /// 加载门户描述
        /// </summary>
        public static PortalDecribption Load()
        {
            // Creates the instance on the first call; every later call returns the same object.
            if (_description == null)
            {
                _description = new PortalDecribption();
            }
            return _description;
        }

        

        /// <summary>
        /// 模块分组
        /// </summary>
        public List<RolModuleGroup> ModuleGroups
        {
            get
            {
                // The first read builds the groups by scanning the module folders. Later reads
                // return the same list object, so changes a caller makes to it are seen by every
                // user of the shared instance.
                if (_moduleGroups == null)
                {
                    _moduleGroups = LoadModuleGroup();
                }
                return _moduleGroups;
            }

            // Lets code in this assembly replace the cached list, or clear it with null so the
            // next read reloads from disk.
            internal set
            {
                _moduleGroups = value;
            }
        }

        /// <summary>
        /// 布局
        /// </summary>
        public List<RolLayout> Layouts
        {
            get
            {
                // If XmlDocument.Load throws, the exception leaves this getter and the cache stays
                // null, so the next read tries again.
                if (_layouts == null)
                {
                    _layouts = LoadLayout();
                }
                return _layouts;
            }

            internal set
            {
                _layouts = value;
            }
        }

        /// <summary>
        /// 容器
        /// </summary>
        public List<RolContainer> Containers
        {
            get
            {
                // Same lazy pattern as Layouts, reading Container.xml once.
                if (_containers == null)
                {
                    _containers = LoadContainer();
                }
                return _containers;
            }

            internal set
            {
                _containers = value;
            }
        }
        #endregion public property

        #region private method

        /// <summary>
        /// 加载模块分组
        /// </summary>
        private static List<RolModuleGroup> LoadModuleGroup()
        {
            List<RolModuleGroup> moduleGroups = new List<RolModuleGroup> ();

            // Both trees feed one shared list. Because ExsitCode skips codes already present, a
            // module under the modules path wins over one with the same code under the controls
            // path.
            LoadModulesFromFloder(Config.GetModulesPhysicalPath(), moduleGroups);
            LoadModulesFromFloder(Config.GetControlsPhysicalPath(), moduleGroups);

            //删除空默认分组
            foreach (RolModuleGroup moduleGroup in moduleGroups)
            {
                // Only a default group with no modules is removed, and only the first such group.
                if (moduleGroup.Code.Equals(DefaultModuleGroup)
                    && moduleGroup.Modules.Count == 0)
                {
                    // The break right after Remove matters: continuing the foreach over a list
                    // that was just changed would throw InvalidOperationException.
                    moduleGroups.Remove(moduleGroup);
                    break;
                }
            }
            return moduleGroups;
        }


        /// <summary>
        /// 加载布局
        /// </summary>
        private static List<RolLayout> LoadLayout()
        {
            List<RolLayout> layouts = new List<RolLayout>();

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // The file name is joined to the layout path by plain concatenation, not Path.Combine;
            // XmlDocument.Load throws if the file is missing or malformed.
            xmlDoc.Load(Config.GetLayoutPath(false) + XmlFNLayout);

            // Expects a root element named layouts holding layout elements with cell children; any
            // other root gives an empty list rather than an error.
            System.Xml.XmlNode layoutsNode = xmlDoc.SelectSingleNode("layouts");

            if (layoutsNode != null)
            {
                System.Xml.XmlNodeList layoutNodes = layoutsNode.SelectNodes("layout");

                if (layoutNodes != null)
                {
                    foreach (System.Xml.XmlNode layoutNode in layoutNodes)
                    {
                        // Missing code, title or description attributes become empty strings, so
                        // no entry is skipped for lacking them.
                        string code = layoutNode.Attributes[XmlATNCode] == null ? string.Empty : layoutNode.Attributes[XmlATNCode].InnerText;
                        string title = layoutNode.Attributes[XmlATNTitle] == null ? string.Empty : layoutNode.Attributes[XmlATNTitle].InnerText;
                        string description = layoutNode.Attributes[XmlATNDeccription] == null ? string.Empty : layoutNode.Attributes[XmlATNDeccription].InnerText;

                        List<RolCell> cells = new List<RolCell>();

                        System.Xml.XmlNodeList cellNodes = layoutNode.SelectNodes("cell");

                        if (cellNodes != null)
                        {
                            foreach (System.Xml.XmlNode cellNode in cellNodes)
                            {
                                string cellCode = cellNode.Attributes[XmlATNCode] == null ? string.Empty : cellNode.Attributes[XmlATNCode].InnerText;
                                string cellTitle = cellNode.Attributes[XmlATNTitle] == null ? string.Empty : cellNode.Attributes[XmlATNTitle].InnerText;
                                string cellDescription = cellNode.Attributes[XmlATNDeccription] == null ? string.Empty : cellNode.Attributes[XmlATNDeccription].InnerText;

                                RolCell cell = new RolCell(cellCode, cellTitle, cellDescription);
                                cells.Add(cell);
                            }
                        }

                        // The constructor's empty Cells list is replaced by the list parsed above;
                        // a layout with no cell children still gets an empty list.
                        RolLayout layout = new RolLayout(code, title, description);
                        layout.Cells = cells;

                        layouts.Add(layout);
                    }
                }
            }

            return layouts;
        }

        /// <summary>
        /// 加载容器
        /// </summary>
        private static List<RolContainer> LoadContainer()
        {
            List<RolContainer> containers = new List<RolContainer>();

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // Same scheme as LoadLayout, with root Containers and child Container elements; XPath
            // matches these element names case-sensitively.
            xmlDoc.Load(Config.GetContainerPath(false) + XmlFNContainer);

            System.Xml.XmlNode containersNode = xmlDoc.SelectSingleNode("Containers");

            if (containersNode != null)
            {
                System.Xml.XmlNodeList containerNodes = containersNode.SelectNodes("Container");

                if (containerNodes != null)
                {
                    foreach (System.Xml.XmlNode containerNode in containerNodes)
                    {
                        string code = containerNode.Attributes[XmlATNCode] == null ? string.Empty : containerNode.Attributes[XmlATNCode].InnerText;
                        string title = containerNode.Attributes[XmlATNTitle] == null ? string.Empty : containerNode.Attributes[XmlATNTitle].InnerText;
                        string description = containerNode.Attributes[XmlATNDeccription] == null ? string.Empty : containerNode.Attributes[XmlATNDeccription].InnerText;

                        RolContainer container = new RolContainer(code, title, description);
                        containers.Add(container);
                    }
                }
            }
            return containers;
        }

        /// <summary>
        /// 加载控件（容器&&模块）
        /// </summary>
        private static void LoadModulesFromFloder(string directory, System.Collections.IList moduleGroups)
        {
            // Scans directory and, recursively, all its subfolders. In each folder that has a
            // ModuleSettings.config, every valid module element becomes a RolModule and joins the
            // group whose code equals its group attribute; the group is created if needed.
            string modulePath = System.IO.Path.Combine(directory, XmlFNModuleSetting);

            if (System.IO.File.Exists(modulePath))
            {
                // The length of the project root path, used below to cut that prefix off directory
                // when building a virtual path; directory is assumed to lie under the project
                // root.
                int wLength = Config.GetProjectPhysicalPath().Length;//WebRootPath物理路径的长度

                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(modulePath);

                System.Xml.XmlNode modulesNode = xmlDoc.SelectSingleNode("modules");

                // A file without a modules root, or without module children, ends this call early,
                // and then its subfolders are not scanned either.
                if (modulesNode == null)
                {
                    return;
                }

                System.Xml.XmlNodeList moduleNodes = modulesNode.SelectNodes("module");

                if (moduleNodes == null || moduleNodes.Count == 0)
                {
                    return;
                }

                foreach (System.Xml.XmlNode moduleNode in moduleNodes)
                {
                    // A module is skipped if it has no code attribute, if its ctrl child is
                    // missing or empty, or if ExsitCode finds its code already loaded. The first
                    // definition met in the walk is therefore kept.
                    if (moduleNode != null && moduleNode.Attributes[XmlATNCode] != null)
                    {
                        System.Xml.XmlNode ctrlNode = moduleNode.SelectSingleNode("ctrl");

                        if (ctrlNode != null && !string.IsNullOrEmpty(ctrlNode.InnerText))
                        {
                            //门户ProjectRoot模式
                            string code = moduleNode.Attributes[XmlATNCode].InnerText;

                            if (!ExsitCode(moduleGroups, code))
                            {
                                string title = moduleNode.Attributes[XmlATNTitle] == null ? string.Empty : moduleNode.Attributes[XmlATNTitle].InnerText;
                                string description = moduleNode.Attributes[XmlATNDeccription] == null ? string.Empty : moduleNode.Attributes[XmlATNDeccription].InnerText;
                                // A missing group attribute falls back to DefaultModuleGroup.
                                string group = moduleNode.Attributes[XmlATNGroup] == null ? DefaultModuleGroup : moduleNode.Attributes[XmlATNGroup].InnerText;
                                bool isPublic = moduleNode.Attributes[XmlATNIsPublic] == null ? false : true;
                                bool allowAdminAccess = moduleNode.Attributes[XmlATNAllowAdminAccess] == null ? false : true;

                                System.Xml.XmlNode ctrlPathNode = moduleNode.SelectSingleNode("ctrlpath");

                                string virtualpath = string.Empty;

                                // Without a ctrlpath, the path comes from the folder: for a
                                // project root of C:\Site\ (length 8) and directory
                                // C:\Site\Modules\News, Substring gives Modules\News and the
                                // result is ~/Modules/News/.
                                if (ctrlPathNode == null || string.IsNullOrEmpty(ctrlPathNode.InnerText))
                                {
                                    virtualpath = "~/" + directory.Substring(wLength).Replace('\\', '/') + "/";
                                }
                                else
                                {
                                    // An explicit ctrlpath is taken verbatim; GetModuleDefaultPage
                                    // later joins it to the ctrl text by plain concatenation, with
                                    // no slash added between them.
                                    virtualpath = ctrlPathNode.InnerText;
                                }

                                // Enum.Parse throws ArgumentException for a showmode value that
                                // names no ShowMode member, which aborts the whole module load.
                                ShowMode showmode = moduleNode.Attributes[XmlATNShowMode] == null ? ShowMode.Standard : (ShowMode)Enum.Parse(typeof(ShowMode), moduleNode.Attributes[XmlATNShowMode].InnerText, true);
                                bool csEnable = moduleNode.Attributes[XmlATNCsEnable] != null && moduleNode.Attributes[XmlATNCsEnable].InnerText.Equals("true");

                                // The ctrl text becomes DefaultPage; CsEnable and ShowMode are not
                                // constructor arguments and are set right after.
                                RolModule module = new RolModule(code, title, description, group, isPublic, allowAdminAccess, virtualpath, ctrlNode.InnerText);
                                module.CsEnable = csEnable;
                                module.ShowMode = showmode;

                                // Group codes are compared case-sensitively. An unknown code
                                // creates a new group appended at the end, so group order follows
                                // the order in which codes are first met.
                                bool groupExsited = false;
                                foreach (RolModuleGroup moduleGroup in moduleGroups)
                                {
                                    if (moduleGroup.Code.Equals(module.Group))
                                    {
                                        moduleGroup.Modules.Add(module);
                                        groupExsited = true;
                                        break;
                                    }
                                }
                                if (!groupExsited)
                                {
                                    RolModuleGroup moduleGroup = new RolModuleGroup(module.Group);
                                    moduleGroup.Modules.Add(module);
                                    moduleGroups.Add(moduleGroup);
                                }
                            }
                        }
                    }
                }
            }

            // Subfolders are scanned whether or not this folder had a settings file, in the order
            // GetDirectories returns them.
            string[] directories = System.IO.Directory.GetDirectories(directory);

            foreach (string direct in directories)
            {
                LoadModulesFromFloder(direct, moduleGroups);
            }
        }
        

        /// <summary>
        /// 查找门户模块静态资源是否存在
        /// </summary>
        private static bool ExsitCode(System.Collections.IList modeleGroups, string code)
        {
            // Linear search over every module of every group; a null list counts as no match, and
            // each element is cast to RolModuleGroup by the foreach.
            if (modeleGroups == null)
            {
                return false;
            }

            foreach (RolModuleGroup moduleGroup in modeleGroups)
            {
                foreach (RolModule module in moduleGroup.Modules)
                {
                    if (module.Code.Equals(code))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the VirtualPath of the first module whose code matches exactly, or null if none
        /// does; reading ModuleGroups here triggers the lazy load if it has not yet happened.
        /// </summary>
        public string GetModuleDirectory(string code)
        {
            foreach (RolModuleGroup moduleGroup in this.ModuleGroups)
            {
                foreach (RolModule module in moduleGroup.Modules)
                {
                    if (module.Code.Equals(code))
                    {
                        return module.VirtualPath;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetModuleDirectory, but returns VirtualPath joined to DefaultPage, e.g.
        /// ~/Modules/News/ and view.ascx give ~/Modules/News/view.ascx.
        /// </summary>
        public string GetModuleDefaultPage(string code)
        {
            foreach (RolModuleGroup moduleGroup in this.ModuleGroups)
            {
                foreach (RolModule module in moduleGroup.Modules)
                {
                    if (module.Code.Equals(code))
                    {
                        return module.VirtualPath + module.DefaultPage;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Compares the type argument against module codes and returns the same path as
        /// GetModuleDefaultPage for that code, or null.
        /// </summary>
        public string GetModuleCodeByType(string type)
        {
            foreach (RolModuleGroup moduleGroup in this.ModuleGroups)
            {
                foreach (RolModule module in moduleGroup.Modules)
                {
                    if (module.Code.Equals(type))
                    {
                        return module.VirtualPath + module.DefaultPage;
                    }
                }
            }

            return null;
        }

        #endregion private method
    }

    /// <summary>
    /// One module element of ModuleSettings.config; instances are shared through the cached groups
    /// of the single PortalDecribption instance.
    /// </summary>
    public class RolModule
    {
        #region public property

        /// <summary>
        /// 模块编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 模块标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 模块描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 模块分组
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 是否是公共模块
        /// </summary>
        public bool IsPublic { get; set; }

        /// <summary>
        /// 允许系统管理员使用
        /// </summary>
        public bool AllowAdminAccess { get; set; }

        /// <summary>
        /// 模块相对路径
        /// </summary>
        public string VirtualPath { get; set; }

        /// <summary>
        /// 模块默认页面
        /// </summary>
        public string DefaultPage { get; set; }

        /// <summary>
        /// 是否支持云服务模式
        /// </summary>
        public bool CsEnable { get; set; }

        /// <summary>
        /// 模块展现方式
        /// </summary>
        public ShowMode ShowMode { get; set; }
        #endregion public property

        #region constructed function

        /// <summary>
        /// Sets every property except CsEnable and ShowMode, which keep their defaults until
        /// assigned.
        /// </summary>
        public RolModule(string code, string title, string description, string group, bool isPublic, bool allowAdminAccess, string virtualpath, string defaultPage)
        {
            this.Code = code;
            this.Title = title;
            this.Group = group;
            this.Description = description;
            this.IsPublic = isPublic;
            this.AllowAdminAccess = allowAdminAccess;
            this.VirtualPath = virtualpath;
            this.DefaultPage = defaultPage;
        }
        #endregion constructed function
    }

    public class RolModuleGroup
    {
        #region public property

        /// <summary>
        /// 模块类型编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 属于该分组的模块
        /// </summary>
        public List<RolModule> Modules { get; set; }

        #endregion public property

        #region constructed function

        /// <summary>
        /// Modules starts empty so modules can be added right after construction, as
        /// LoadModulesFromFloder does.
        /// </summary>
        public RolModuleGroup(string code)
        {
            this.Code = code;
            this.Modules = new List<RolModule>();
        }
        #endregion constructed function
    }

    /// <summary>
    /// One cell element of Layout.xml; LoadLayout fills missing attributes with empty strings, not
    /// null.
    /// </summary>
    public class RolCell
    {
        #region public property

        /// <summary>
        /// 单元格编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 单元格标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 单元格描述
        /// </summary>
        public string Description { get; set; }
        #endregion public property

        #region constructed function

        public RolCell(string code, string title, string description)
        {
            this.Code = code;
            this.Title = title;
            this.Description = description;
        }
        #endregion constructed function
    }

    public class RolLayout
    {
        #region public property

        /// <summary>
        /// 布局编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 布局标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 布局描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 布局中的单元格构成
        /// </summary>
        public List<RolCell> Cells { get; set; }

        #endregion public property

        #region constructed function

        public RolLayout(string code, string title, string description)
        {
            this.Code = code;
            this.Title = title;
            this.Description = description;
            // Cells starts as an empty list so it is never null, even for a layout built without
            // cells.
            this.Cells = new List<RolCell>();
        }

        #endregion constructed function
    }

    /// <summary>
    /// One Container element of Container.xml, with missing attributes as empty strings.
    /// </summary>
    public class RolContainer
    {
        #region public property

        /// <summary>
        /// 容器编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 容器标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 容器描述
        /// </summary>
        public string Description { get; set; }
        #endregion public property

        #region constructed function

        public RolContainer(string code, string title, string description)
        {
            this.Code = code;
            this.Title = title;
            this.Description = description;
        }
        #endregion constructed function
    }

    public class RolParameter
    {
        #region public property

        /// <summary>
        /// 参数类型
        /// </summary>
        public CaltaFen.Library.DAO.DataType Type { get; set; }

        /// <summary>
        /// 参数标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 参数编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 参数默认值
        /// </summary>
        public string Default { get; set; }

        #endregion public property

        #region constructed function

        public RolParameter(int type, string title, string code)
        {
            // The int is cast straight to DataType with no range check; C# lets an enum hold a
            // value that matches no named member.
            this.Type = (CaltaFen.Library.DAO.DataType)type;
            this.Title = title;
            this.Code = code;
            // Default starts as an empty string, not null.
            this.Default = "";
        }
        #endregion constructed function
    }
}
