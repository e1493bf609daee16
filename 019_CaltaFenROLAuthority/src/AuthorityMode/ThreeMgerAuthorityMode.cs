/*
 * Sets up an authority mode built on three fixed administrator roles (keys 10, 11 and 12) plus the
 * admin user with key 1. The constructor reads the StepByStepManagement flag from the XML config
 * file. ApplyConfiguration ensures the admin user and the three roles exist, then builds root
 * units and their administrators from RootUnit elements, stores their user keys in the shared mode
 * attributes and writes errors back into the file. OnCategoryRegister attaches priority policies.
 * The SBS policies decide by live role membership and shared unit links, while the AS policies
 * compare against those stored root keys and so depend on ApplyConfiguration having run. Unit
 * create and modify hooks add missing administrators to units that have no parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;
using System.Xml;
using com.miletra.authority;
using com.miletra.authority.actors;
using com.miletra.authority.control;
using com.miletra.authority.impl;
using com.miletra.authority.impl.actors;
using com.miletra.authority.resources;
using CaltaFen.Framework.Common.LogService.Component;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.Authority.ActorManage;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UserService;
using Exception = System.Exception;

namespace CaltaFen.ROL.Authority.AuthorityMode
{
    /// <summary>
    /// ThreeMger权限模式
    /// </summary>
    class ThreeMgerAuthorityMode : AuthorityMode
    {
        /// <summary>
        /// 系统配置管理员的title
        /// </summary>
        private const string AdminTitle = "系统配置管理员";

        /// <summary>
        /// 构造函数
        /// </summary>
        public ThreeMgerAuthorityMode()
        {
            // The attributes object is created before the file check so that every later cast of
            // ModeAttributes finds this type, here, in OnCategoryRegister and in
            // ApplyRootUnitConfig. When there is no config file, IsStepByStepManagement keeps
            // whatever value this object starts with.
            this.ModeAttributes = new ThreeMgerAuthorityModeAttributes();
            // ConfigFilePath is a virtual path resolved against the hosting application.
            // ApplyRootUnitConfig resolves the same path again and also writes to it.
            String configPath = HostingEnvironment.MapPath(ConfigFilePath);
            if (!File.Exists(configPath))
            {
                // A missing file is not an error: the constructor ends here without setting the
                // step-by-step flag.
                return;
            }
            // The stream is only read here. The finally block closes it even when Load throws on
            // malformed XML, but that exception is not caught and leaves the constructor.
            Stream xmlStream = File.Open(configPath, FileMode.Open, FileAccess.Read);
            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.Load(xmlStream);
            }
            finally
            {
                xmlStream.Close();
            }
            // Step-by-step management is the default. It stays true when the element is absent,
            // has no attributes, or has no non-empty enable attribute.
            bool isStepByStepManagement = true;
            // The leading double slash matches the first StepByStepManagement element anywhere in
            // the document, not only under a particular parent.
            XmlNode stepByStepManagementNode = xmlDocument.SelectSingleNode("//StepByStepManagement");
            if (stepByStepManagementNode != null && stepByStepManagementNode.Attributes != null)
            {
                XmlAttribute enableAttribute = stepByStepManagementNode.Attributes["enable"];
                if (enableAttribute != null && !String.IsNullOrEmpty(enableAttribute.Value))
                {
                    // TryParse accepts true or false in any letter case. On any other text it
                    // writes false into the flag, so enable="yes" turns step-by-step management
                    // off rather than keeping the default true.
                    Boolean.TryParse(enableAttribute.Value, out isStepByStepManagement);
                }
            }
            ((ThreeMgerAuthorityModeAttributes) this.ModeAttributes).IsStepByStepManagement = isStepByStepManagement;
        }

        /// <summary>
        /// 应用配置
        /// </summary>
        public override void ApplyConfiguration()
        {
            // The order matters. Roles 10, 11 and 12 must exist before ApplyRootUnitConfig links
            // users to them. ApplyRootUnitConfig must also run before the AS policies are asked
            // anything, because they compare actors with the root user keys it stores.
            this.InitializeAdmin();
            this.InitializeSystemAdministrator();
            this.InitializeSecurityAdministrator();
            this.InitializeSecurityAuditor();
            this.ApplyRootUnitConfig();
        }

        /// <summary>
        /// 类别注册事件处理
        /// </summary>
        /// <param name="integration"></param>
        /// <param name="resourceCategory"></param>
        internal override void OnCategoryRegister(Integration integration, ResourceCategory resourceCategory)
        {
            // 给所有资源注册的安全保密员优先策略
            resourceCategory.addPriorityPolicy(new SecurityAdministratorOtherResourcePolicy(11, resourceCategory));
            // Every category first gets a policy that gives members of role 11 broad access. For
            // the actor category, the loop below clears that policy and anything registered before
            // it, and other policies replace them.
            if (resourceCategory.Code == ActorResourceCategory.CODE)
            {
                // Removing index 0 until the size reaches zero empties the list whatever its
                // length, including the role 11 policy just added above.
                while (resourceCategory.PriorityPolicySize > 0)
                {
                    resourceCategory.removePriorityPolicy(resourceCategory.getPriorityPolicy(0));
                }
                // 系统配置管理员自己的优先策略
                resourceCategory.addPriorityPolicy(new AdminUserResourcePolicy(1, resourceCategory));
                // The flag is read from CurrentMode rather than from this instance. The cast
                // throws InvalidCastException if the current mode's attributes are of another
                // type.
                ThreeMgerAuthorityModeAttributes modeAttributes = (ThreeMgerAuthorityModeAttributes) CurrentMode.ModeAttributes;
                // 注册自己独特的优先策略
                if (modeAttributes.IsStepByStepManagement)
                {
                    // The SBS policies receive the three role keys and look up role members on
                    // every call. Users linked to a role later are therefore covered without
                    // registering again.
                    resourceCategory.addPriorityPolicy(new SysAdminSBSActorPolicy(10, 11, 12));
                    resourceCategory.addPriorityPolicy(new SecuAdminSBSActorPolicy(10, 11, 12));
                    resourceCategory.addPriorityPolicy(new SecuAuditorSBSActorPolicy(10, 11, 12));
                }
                else
                {
                    // The AS policies share one attributes object and read its root user keys at
                    // call time. Each receives its own role key and 1 as the admin user key, which
                    // matches the user that InitializeAdmin creates.
                    resourceCategory.addPriorityPolicy(new SysAdminASActorPolicy(modeAttributes, 10, 1));
                    resourceCategory.addPriorityPolicy(new SecuAdminASActorPolicy(modeAttributes, 11, 1));
                    resourceCategory.addPriorityPolicy(new SecuAuditorASActorPolicy(modeAttributes, 12, 1));
                }
            }
        }

        /// <summary>
        /// 单位创建时触发，检测机构管理员和三权分立管理员是否存在，不存在则创建
        /// </summary>
        /// <param name="dataRow"></param>
        public override void OnUnitCreated(IDataRow dataRow)
        {
            // A null row is rejected before any lookup is made.
            if (dataRow == null)
            {
                throw new ArgumentNullException("dataRow");
            }
            // Only rows without a parent entity, that is top-level units, get administrators;
            // child units pass through unchanged.
            if (dataRow.ParentEntityKey == null)
            {
                // 机构管理员检测已登记
                this.CheckCreateAdministrators(dataRow);
            }
        }

        /// <summary>
        /// 单位保存时触发，检测机构管理员和三权分立管理员是否存在，不存在则创建
        /// </summary>
        /// <param name="dataRow"></param>
        public override void OnUnitModified(IDataRow dataRow)
        {
            // Same null guard as OnUnitCreated. Because saving runs the same check, a top-level
            // unit that has lost one of its administrator users gets a new one on its next save.
            if (dataRow == null)
            {
                throw new ArgumentNullException("dataRow");
            }
            if (dataRow.ParentEntityKey == null)
            {
                // 机构管理员检测已登记
                this.CheckCreateAdministrators(dataRow);
            }
        }

        #region 私有方法

        /// <summary>
        /// 检测机构管理员和三权分立管理员是否存在，不存在则创建
        /// </summary>
        /// <param name="dataRow"></param>
        private void CheckCreateAdministrators(IDataRow dataRow)
        {
            // 实体Key
            String entityKey = dataRow.EntityKeyData;
            // The unit's entity key identifies it in the user-entity links. The list is filled
            // with every user linked to the unit, whatever their roles.
            UserEntityLinkManager userEntityLinkManager = Integration.Default.UserEntityLinkManager;
            List<int> users = new List<int>();
            userEntityLinkManager.getEntityLinkedUsersKey(entityKey, users);
            ActorManager actorManager = Integration.Default.ActorManager;
            // There is one flag per role (10, 11 and 12). A flag becomes true as soon as any
            // linked user holds that role.
            bool sysAdminExists = false;
            bool secuAdminExists = false;
            bool secuAuditorExists = false;
            foreach (int userKey in users)
            {
                // Testing the flag first skips further existLink calls for a role that has already
                // been found.
                if (!sysAdminExists && actorManager.existLink(userKey, 10))
                {
                    sysAdminExists = true;
                }
                if (!secuAdminExists && actorManager.existLink(userKey, 11))
                {
                    secuAdminExists = true;
                }
                if (!secuAuditorExists && actorManager.existLink(userKey, 12))
                {
                    secuAuditorExists = true;
                }
                // Once all three roles are found, the remaining linked users need not be checked.
                if (sysAdminExists && secuAdminExists && secuAuditorExists)
                {
                    break;
                }
            }
            // A missing role gets a new user. Key 0 lets insertUser assign one. The code is the
            // unit key plus a fixed suffix, the title is the unit caption plus the role title, and
            // the password is set to the code. For unit key U1 the system administrator's code and
            // password are U1system.
            if (!sysAdminExists)
            {
                String id = entityKey + "system";
                RolUser sysUser = new RolUser(0, id, dataRow.RowCaption + "系统管理员");
                sysUser.Password = sysUser.Code;
                int userKey = actorManager.insertUser(sysUser);
                // The new user is linked to role 10 and to the unit, so the next check of this
                // unit finds it and does not create a second one.
                actorManager.insertUserLink(userKey, 10);
                userEntityLinkManager.InsertUserLink(userKey, entityKey);
            }
            if (!secuAdminExists)
            {
                // The suffix is used as it stands. For unit key U1 this gives the code U1seurity,
                // which also becomes the password.
                String id = entityKey + "seurity";
                RolUser secuUser = new RolUser(0, id, dataRow.RowCaption + "安全保密员");
                secuUser.Password = secuUser.Code;
                int userKey = actorManager.insertUser(secuUser);
                // Linking to role 11 and to the unit marks this role as present for later checks
                // of the same unit.
                actorManager.insertUserLink(userKey, 11);
                userEntityLinkManager.InsertUserLink(userKey, entityKey);
            }
            if (!secuAuditorExists)
            {
                // For unit key U1 the auditor's code and password become U1audit.
                String id = entityKey + "audit";
                RolUser auditUser = new RolUser(0, id, dataRow.RowCaption + "安全审计员");
                auditUser.Password = auditUser.Code;
                int userKey = actorManager.insertUser(auditUser);
                // The auditor is linked to role 12 and to the unit, as the other two
                // administrators are.
                actorManager.insertUserLink(userKey, 12);
                userEntityLinkManager.InsertUserLink(userKey, entityKey);
            }
        }

        /// <summary>
        /// 初始化Admin管理员
        /// </summary>
        private void InitializeAdmin()
        {
            // The admin user always has key 1. The AS policies exclude that key through their
            // adminKey argument.
            UserManager umgr = new MyUserManager();
            RolUser admin = umgr.queryUser(1) as RolUser;
            // When no user with key 1 exists, it is created with code admin and password Admin. An
            // existing admin keeps its current password, because the update branch never touches
            // it.
            if (admin == null)
            {
                admin = new RolUser(1, "admin", AdminTitle);
                admin.Password = "Admin";
                umgr.insertUser(admin);
            }
            else
            {
                // An existing admin is forced back to code admin, the fixed title and an unlocked
                // state. updateUser is called only when one of these differed, so a normal restart
                // writes nothing.
                bool updated = false;
                if (!admin.Code.Equals("admin"))
                {
                    admin.Code = "admin";
                    updated = true;
                }
                if (!admin.Title.Equals(AdminTitle))
                {
                    admin.Title = AdminTitle;
                    updated = true;
                }
                // Clearing the lock here makes the admin account usable again after every
                // ApplyConfiguration, whatever locked it.
                if (admin.IsLocked)
                {
                    admin.IsLocked = false;
                    updated = true;
                }
                if (updated)
                {
                    umgr.updateUser(admin);
                }
            }
        }

        /// <summary>
        /// 初始化系统管理员角色
        /// </summary>
        private void InitializeSystemAdministrator()
        {
            // Role 10 is the system administrator role that the policies and the administrator
            // creation refer to. It is created when missing; otherwise its code and title are
            // reset.
            RoleManager rmgr = new MyRoleManager();
            MyRole role = rmgr.queryRole(10) as MyRole;
            if (role == null)
            {
                role = new MyRole(10, "SystemAdministrator", "系统管理员");
                rmgr.insertRole(role);
            }
            else
            {
                // updateRole is called only when the code or the title was changed, so an
                // unchanged role causes no write.
                bool updated = false;
                if (!role.Code.Equals("SystemAdministrator"))
                {
                    role.Code = "SystemAdministrator";
                    updated = true;
                }
                if (!role.Title.Equals("系统管理员"))
                {
                    role.Title = "系统管理员";
                    updated = true;
                }
                if (updated)
                {
                    rmgr.updateRole(role);
                }
            }
        }

        /// <summary>
        /// 初始化安全保密员角色
        /// </summary>
        private void InitializeSecurityAdministrator()
        {
            // Role 11 is handled exactly like role 10, with its own code and title.
            // SecurityAdministratorOtherResourcePolicy and the security administrator policies
            // look up its members by this key.
            RoleManager rmgr = new MyRoleManager();
            MyRole role = rmgr.queryRole(11) as MyRole;
            if (role == null)
            {
                role = new MyRole(11, "SecurityAdministrator", "安全保密员");
                rmgr.insertRole(role);
            }
            else
            {
                // Both fields are compared separately, and a single updateRole call covers either
                // change.
                bool updated = false;
                if (!role.Code.Equals("SecurityAdministrator"))
                {
                    role.Code = "SecurityAdministrator";
                    updated = true;
                }
                if (!role.Title.Equals("安全保密员"))
                {
                    role.Title = "安全保密员";
                    updated = true;
                }
                if (updated)
                {
                    rmgr.updateRole(role);
                }
            }
        }

        /// <summary>
        /// 初始化安全审计员角色
        /// </summary>
        private void InitializeSecurityAuditor()
        {
            // Role 12 follows the same pattern; the auditor policies look up its members by this
            // key.
            RoleManager rmgr = new MyRoleManager();
            MyRole role = rmgr.queryRole(12) as MyRole;
            if (role == null)
            {
                role = new MyRole(12, "SecurityAuditor", "安全审计员");
                rmgr.insertRole(role);
            }
            else
            {
                // As for the other roles, only a differing code or title triggers an update.
                bool updated = false;
                if (!role.Code.Equals("SecurityAuditor"))
                {
                    role.Code = "SecurityAuditor";
                    updated = true;
                }
                if (!role.Title.Equals("安全审计员"))
                {
                    role.Title = "安全审计员";
                    updated = true;
                }
                if (updated)
                {
                    rmgr.updateRole(role);
                }
            }
        }

        /// <summary>
        /// 应用根单位配置
        /// </summary>
        private void ApplyRootUnitConfig()
        {
            // The document parsed by the constructor is not kept, so the file is loaded again.
            // ReadWrite access is requested, but the stream is closed right after loading, and the
            // save at the end writes to the path anew.
            String configPath = HostingEnvironment.MapPath(ConfigFilePath);
            if (!File.Exists(configPath))
            {
                // Without the file, no root units are applied and no root user keys are set, so
                // the AS policies see the attributes' initial key values.
                return;
            }
            Stream xmlStream = File.Open(configPath, FileMode.Open, FileAccess.ReadWrite);
            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.Load(xmlStream);
            }
            finally
            {
                xmlStream.Close();
            }
            // An Authority element must exist somewhere in the document. The RootUnit search below
            // still covers the whole document, not only that element.
            XmlNode authorityNode = xmlDocument.SelectSingleNode("//Authority");
            if (authorityNode == null)
            {
                return;
            }

            XmlNodeList rootUnitNodeList = xmlDocument.SelectNodes("//RootUnit");

            // Without RootUnit elements there is nothing to apply. The method returns before
            // touching the data layer and without saving the file.
            if (rootUnitNodeList == null || rootUnitNodeList.Count == 0)
            {
                return;
            }
            // 查询单位表定义
            TableDefine tbDefinition =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCode("DW");
            // DW is the unit table. If it has no definition, the method returns without saving.
            if (tbDefinition == null)
            {
                return;
            }
            // 查询登记列定义
            ICollection<FieldDefine> fdCollection =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(
                    tbDefinition.ID);
            // Two lookups let an XML attribute name a field either by its title or by its code.
            // Add on the code map throws ArgumentException if two fields share a code, and that
            // exception ends the whole method before any unit is handled.
            Dictionary<string, FieldDefine> fieldCodeMapping = new Dictionary<string, FieldDefine>(fdCollection.Count);
            Dictionary<string, FieldDefine> fieldTitleMapping = new Dictionary<string, FieldDefine>(fdCollection.Count);
            // Titles are usable only while they are unique. At the first repeated title the title
            // map is emptied and never filled again, so every attribute is then matched by code
            // only. For fields titled A, B and A, the map holds A and B until the third field
            // clears it.
            bool duplicatedTitle = false;
            foreach (FieldDefine fieldDefine in fdCollection)
            {
                fieldCodeMapping.Add(fieldDefine.Code, fieldDefine);
                if (!duplicatedTitle)
                {
                    if (fieldTitleMapping.ContainsKey(fieldDefine.Title))
                    {
                        fieldTitleMapping.Clear();
                        duplicatedTitle = true;
                    }
                    else
                    {
                        fieldTitleMapping.Add(fieldDefine.Title, fieldDefine);
                    }
                }
            }
            // 查询默认实体视图
            EntityViewDefine entityViewDefine =
                DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().
                    GetDefaultEntityViewByTable(tbDefinition.ID);
            // The query reads the unit table through its default entity view, in detail mode, with
            // every field added as a column.
            IContext context = AppUtils.CurrentContext;
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            // Row filtering by authority is switched off, so existing units are found no matter
            // what the current context is allowed to see.
            query.FilterRowByAuthority = false;
            query.LoadMode = EntityLoadMode.DetailMode;
            query.EntityView = entityViewDefine;
            // Rows are queried as of the current time.
            query.QueryVersionDate = DateTime.Now;
            foreach (FieldDefine fieldDefine in fdCollection)
            {
                query.AddColumn(fieldDefine);
            }
            // This table is read once here, before any RootUnit is processed, and is used only to
            // tell whether a unit's entity key already exists.
            IEntityTable queryTable = query.ExecuteReader(context);
            // 遍历节点列表
            for (int i = 0, n = rootUnitNodeList.Count; i < n; i++)
            {
                XmlNode rootUnitNode = rootUnitNodeList[i];
                XmlAttributeCollection rootUnitNodeAttributes = rootUnitNode.Attributes;
                // A RootUnit without attributes is skipped entirely: no unit row is built and its
                // administrator child elements are ignored.
                if (rootUnitNodeAttributes == null || rootUnitNodeAttributes.Count == 0)
                {
                    continue;
                }
                // Each RootUnit gets its own table from the same query, and its new row is
                // committed through that table alone.
                IEntityTable dataTable = query.ExecuteQuery(context);
                IDataRow dataRow = dataTable.NewEmptyRow(true);
                try
                {
                    for (int j = 0, m = rootUnitNodeAttributes.Count; j < m; j++)
                    {
                        XmlAttribute xmlAttribute = rootUnitNodeAttributes[j];
                        FieldDefine fieldDefine;
                        // An attribute name is tried as a field title first and then as a field
                        // code. Names matching neither are ignored, and child elements are not
                        // attributes, so they never reach this lookup.
                        if (!fieldTitleMapping.TryGetValue(xmlAttribute.Name, out fieldDefine))
                        {
                            fieldCodeMapping.TryGetValue(xmlAttribute.Name, out fieldDefine);
                        }
                        if (fieldDefine != null)
                        {
                            // Values are written as strings and converted by the row. Any
                            // exception here goes to the catch below.
                            dataRow.SetAsString(fieldDefine, xmlAttribute.Value);
                        }
                    }
                    // ValidateAll runs before the existence check, so an invalid unit is reported
                    // even when it already exists.
                    dataRow.ValidateAll(false);
                    // Only a unit whose entity key is not yet present is committed. An existing
                    // unit is left unchanged, but the key and caption from this row are still used
                    // for its administrators.
                    if (queryTable.FindByEntityKey(dataRow.EntityKeyData) == null)
                    {
                        dataTable.CommitChanges(true);
                    }
                }
                catch (Exception e)
                {
                    // A failure while building, validating or committing the row is recorded as an
                    // XML comment inside this RootUnit. Processing then carries on with the
                    // administrators.
                    AppendErrorCommentNode(e, xmlDocument, rootUnitNode);
                }
                // The key and caption come from the row built above, even when the commit failed
                // or was skipped.
                String unitKey = dataRow.EntityKeyData;
                String unitTitle = dataRow.RowCaption;
                // The .// path searches only the descendants of this RootUnit. A missing element
                // gives null, and ForceUser then falls back to default values.
                XmlNode netUserNode = rootUnitNodeList[i].SelectSingleNode(".//SystemAdministrator");
                // The three root user keys are stored on the shared attributes object that the AS
                // policies read. With several RootUnit elements, each successful ForceUser
                // overwrites the previous value, so the last unit processed wins.
                ThreeMgerAuthorityModeAttributes threeMgerAttributes = ((ThreeMgerAuthorityModeAttributes) this.ModeAttributes);
                try
                {
                    int sysAdminUserKey = ForceUser(netUserNode, 10, unitKey, unitTitle);
                    threeMgerAttributes.RootSysAdminUserKey = sysAdminUserKey;
                }
                catch (Exception e)
                {
                    // An error is written as a comment inside the administrator element when that
                    // element exists. When it is missing, the exception is dropped and the stored
                    // key keeps its previous value.
                    if (netUserNode != null)
                    {
                        AppendErrorCommentNode(e, xmlDocument, netUserNode);
                    }
                }
                netUserNode = rootUnitNodeList[i].SelectSingleNode(".//SecurityAdministrator");
                try
                {
                    // Role 11 is forced the same way, and its user key goes to
                    // RootSecuAdminUserKey.
                    int secuAdminUserKey = ForceUser(netUserNode, 11, unitKey, unitTitle);
                    threeMgerAttributes.RootSecuAdminUserKey = secuAdminUserKey;
                }
                catch (Exception e)
                {
                    if (netUserNode != null)
                    {
                        AppendErrorCommentNode(e, xmlDocument, netUserNode);
                    }
                }
                netUserNode = rootUnitNodeList[i].SelectSingleNode(".//SecurityAuditor");
                try
                {
                    // Role 12 likewise, stored as RootSecuAuditorUserKey.
                    int secuAuditorUserKey = ForceUser(netUserNode, 12, unitKey, unitTitle);
                    threeMgerAttributes.RootSecuAuditorUserKey = secuAuditorUserKey;
                }
                catch (Exception e)
                {
                    if (netUserNode != null)
                    {
                        AppendErrorCommentNode(e, xmlDocument, netUserNode);
                    }
                }
            }
            // The file is saved even when nothing failed. Each failing run inserts another
            // comment, so notes from earlier runs accumulate at the top of the affected elements.
            xmlDocument.Save(configPath);
        }

        /// <summary>
        /// 强制使用配置的用户
        /// </summary>
        /// <param name="userNode">用户节点</param>
        /// <param name="roleKey">角色Key</param>
        /// <param name="unitKey">单位Key</param>
        /// <param name="unitTitle">单位Title</param>
        private static int ForceUser(XmlNode userNode, int roleKey, String unitKey, String unitTitle)
        {
            // All three attributes stay null when the element or its attributes are missing, and
            // null selects the defaults below.
            XmlAttribute idAttribute = null;
            XmlAttribute nameAttribute = null;
            XmlAttribute passwordAttribute = null;
            if (userNode != null && userNode.Attributes != null)
            {
                idAttribute = userNode.Attributes["id"];
                nameAttribute = userNode.Attributes["name"];
                passwordAttribute = userNode.Attributes["password"];
            }
            // When an attribute is absent, id defaults to the unit key plus sysadmin, name to the
            // unit title plus the system administrator title, and password to the id. These
            // defaults do not depend on roleKey; for unit key U1 with no id attribute, the id is
            // U1sysadmin. A present but empty attribute is used as it is.
            String id = idAttribute == null ? unitKey + "sysadmin" : idAttribute.Value;
            String name = nameAttribute == null ? unitTitle + "系统管理员" : nameAttribute.Value;
            String password = passwordAttribute == null ? id : passwordAttribute.Value;
            // The overload below finds or creates the user and links it to the role and the unit.
            return ForceUser(id, name, password, roleKey, unitKey);
        }

        /// <summary>
        /// 强制使用配置的用户
        /// </summary>
        /// <param name="userCode">用户标识</param>
        /// <param name="userTitle">用户名称</param>
        /// <param name="password">密码</param>
        /// <param name="roleKey">角色Key</param>
        /// <param name="unitKey">单位Key</param>
        private static int ForceUser(String userCode, String userTitle, String password, int roleKey, String unitKey)
        {
            // An empty code or title throws here. ApplyRootUnitConfig catches the exception and
            // writes its message as a comment on the administrator element.
            if (String.IsNullOrEmpty(userCode) || String.IsNullOrEmpty(userTitle))
            {
                throw new Exception("管理员登录ID无效。");
            }
            int userKey;
            ActorManager actorManager = Integration.Default.ActorManager;
            // Users are matched by code. An existing user is reused as it is, so a changed name or
            // password in the config does not alter it.
            RolUser user = actorManager.findUser(userCode) as RolUser;
            if (user == null)
            {
                // Key 0 lets insertUser assign the key it returns.
                user = new RolUser(0, userCode, userTitle);
                user.Password = password;
                userKey = actorManager.insertUser(user);
                // The password is registered with PasswordManage only when insertUser returned a
                // positive key.
                if (userKey > 0)
                {
                    PasswordManage.Instance.InsertPwd(userKey, password);
                }
            }
            else
            {
                userKey = user.Key;
            }
            // A key of zero or less skips both links and is returned unchanged, so the caller
            // stores it as the root user key.
            if (userKey > 0)
            {
                // 登记用户与角色关联
                if (!actorManager.existLink(userKey, roleKey))
                {
                    actorManager.insertUserLink(userKey, roleKey);
                }
                // 登记用户与实体关联
                if (!Integration.Default.UserEntityLinkManager.ExistLink(userKey, unitKey))
                {
                    Integration.Default.UserEntityLinkManager.InsertUserLink(userKey, unitKey);
                }
            }
            return userKey;
        }

        /// <summary>
        /// 添加错误的注释节点
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="xmlDocument"></param>
        /// <param name="parentNode"></param>
        private static void AppendErrorCommentNode(Exception exception, XmlDocument xmlDocument, XmlNode parentNode)
        {
            // All three arguments are required, and a null one throws ArgumentNullException. The
            // callers only pass nodes they actually found.
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }
            if (xmlDocument == null)
            {
                throw new ArgumentNullException("xmlDocument");
            }
            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode");
            }
            // The comment text is a fixed prefix followed by the exception message.
            XmlComment errorNode = xmlDocument.CreateComment("配置应用错误，错误原因是：" + exception.Message);
            // The comment becomes the first child of the node, so the newest error appears before
            // older ones and before any child elements. A node without children simply receives it
            // as its only child.
            if (parentNode.FirstChild == null)
            {
                parentNode.AppendChild(errorNode);
            }
            else
            {
                parentNode.InsertBefore(errorNode, parentNode.FirstChild);
            }
        }

        /// <summary>
        /// 获得同单位的所有用户Key
        /// </summary>
        /// <param name="actorKey"></param>
        /// <returns></returns>
        private static HashSet<int> GetUserKeysInSameEntity(int actorKey)
        {
            // Collects the entities the actor is linked to, then the users of each of those
            // entities.
            List<String> ownEntity = new List<string>();
            UserEntityLinkManager userEntityLinkManager = Integration.Default.UserEntityLinkManager;
            userEntityLinkManager.getUserLinkedEntitysKey(actorKey, ownEntity);
            List<int> userKeysInSameEntity = new List<int>();
            foreach (string entityKey in ownEntity)
            {
                // The same list is passed for every entity, so the users of all the actor's units
                // end up together, and the HashSet drops users linked to several of them. The
                // actor is included when linked, which is why callers remove it. An actor without
                // entity links gives an empty set.
                userEntityLinkManager.getEntityLinkedUsersKey(entityKey, userKeysInSameEntity);
            }
            return new HashSet<int>(userKeysInSameEntity);
        }

        #endregion

        #region 内部权限模式策略

        /// <summary>
        /// 系统管理员优先策略
        /// </summary>
        private class SysAdminSBSActorPolicy : ResourceCategoryPolicy
        {
            /// <summary>
            /// Role keys 10, 11 and 12, as passed by OnCategoryRegister. Membership of each role is
            /// looked up on every call.
            /// </summary>
            private readonly int _systemAdministratorKey;
            private readonly int _securityAdministratorKey;
            private readonly int _securityAuditorKey;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="systemAdministratorKey"></param>
            /// <param name="securityAdministratorKey"></param>
            /// <param name="securityAuditorKey"></param>
            public SysAdminSBSActorPolicy(int systemAdministratorKey, int securityAdministratorKey, int securityAuditorKey)
            {
                this._systemAdministratorKey = systemAdministratorKey;
                this._securityAdministratorKey = securityAdministratorKey;
                this._securityAuditorKey = securityAuditorKey;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                // Members of the system administrator role are fetched anew on each call, so
                // changes to the role take effect immediately.
                List<int> users = new List<int>();
                ActorManager actorManager = Integration.Default.ActorManager;
                actorManager.getRoleLinkedUsersKey(this._systemAdministratorKey, users);
                HashSet<int> sysAdministrator = new HashSet<int>(users);
                // Convert.ToInt32 turns a null resource key into 0 and throws for values that
                // cannot be converted.
                int operateResourceKey = Convert.ToInt32(resourceKey);
                bool isSysAdministrator = sysAdministrator.Contains(actorKey); // 是否系统管理员本人
                bool isSelf = operateResourceKey == this._systemAdministratorKey; // 是否操作系统管理员本人
                bool isRole = actorManager.isRoleKey(operateResourceKey);
                // For role resources, only the system administrator role itself gets a decision.
                // Its members may use operation 3 on it, and every other actor or operation is
                // forbidden; other roles get null. For example, a member asking for operation 3 on
                // role 10 gets ActAccess, and the same member asking for operation 1 gets
                // ForbidAccess.
                if (isRole)
                {
                    if (isSelf)
                    {
                        if (isSysAdministrator && operationId == 3)
                        {
                            return ControlData.ActAccess;
                        }
                        return ControlData.ForbidAccess;
                    }
                    return null;
                }
                bool isSysAdministratorUser = sysAdministrator.Contains(operateResourceKey); // 是操作系统管理员用户
                // For user resources, the policy decides only when the actor is a system
                // administrator and the target is not one.
                if (isSysAdministrator && !isSysAdministratorUser)
                {
                    // 判断是否操作安全保密员、安全审计员
                    HashSet<int> userKeysInSameEntity = GetUserKeysInSameEntity(actorKey);
                    // The actor is removed from the set, so this policy never decides about acting
                    // on oneself.
                    userKeysInSameEntity.Remove(actorKey);
                    // Targets outside the actor's units fall through to null.
                    if (userKeysInSameEntity.Contains(operateResourceKey))
                    {
                        // 获得安全保密员
                        List<int> secuAdministratorKeys = new List<int>();
                        // When the target is a security administrator, the checks below are
                        // skipped and the result is null.
                        actorManager.getRoleLinkedUsersKey(this._securityAdministratorKey, secuAdministratorKeys);
                        HashSet<int> secuAdministratorUserKeys = new HashSet<int>(secuAdministratorKeys);
                        // 针对安全保密员是本人的情况，不能再判断是否是操作安全保密员，会控制不了预定义操作
                        if (!secuAdministratorUserKeys.Contains(operateResourceKey))
                        {
                            // 获得安全审计员
                            List<int> secuAuditorKeys = new List<int>();
                            actorManager.getRoleLinkedUsersKey(this._securityAuditorKey, secuAuditorKeys);
                            HashSet<int> secuAuditorUserKeys = new HashSet<int>(secuAuditorKeys);
                            // Security auditors are excluded in the same way, so only ordinary
                            // users of the same unit reach the operation check.
                            if (!secuAuditorUserKeys.Contains(operateResourceKey))
                            {
                                // 针对操作删除、关联角色、维护口令、授权信息编辑、日志退出
                                if (operationId == 0 || operationId == 1 || operationId == 2 || operationId == 4)
                                {
                                    // Operations 0, 1, 2 and 4 are allowed on such users and any
                                    // other operation id is forbidden. For example, operation 3 on
                                    // an ordinary colleague gives ForbidAccess.
                                    return ControlData.ActAccess;
                                }
                                return ControlData.ForbidAccess;
                            }
                        }
                    }
                }
                // Every case not decided above yields null: other actors, administrator targets
                // and users outside the actor's units.
                return null;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="date">判断日期</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
            {
                // The date is ignored; the result depends only on current role membership and unit
                // links.
                return this.GetControlData(actorKey, resourceKey, operationId);
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
            {
                // The date range is ignored in the same way.
                return this.GetControlData(actorKey, resourceKey, operationId);
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey)
            {
                // Adds to the allow and forbid sets the caller passes in and never removes
                // anything from them.
                List<int> users = new List<int>();
                ActorManager actorManager = Integration.Default.ActorManager;
                actorManager.getRoleLinkedUsersKey(this._systemAdministratorKey, users);
                HashSet<int> sysAdministrator = new HashSet<int>(users);
                bool isSysAdministrator = sysAdministrator.Contains(actorKey);
                // A system administrator gets the role 10 key allowed for operations 0 and 3 and
                // forbidden for any other operation.
                if (isSysAdministrator)
                {
                    if (operationId == 0 || operationId == 3)
                    {
                        allowResourcesKey.Add(this._systemAdministratorKey);
                    }
                    else
                    {
                        forbidResourcesKey.Add(this._systemAdministratorKey);
                    }
                    // Colleagues are the other users who share one of the actor's units. With no
                    // colleagues, only the role key decision is made.
                    HashSet<int> userKeysInSameEntity = GetUserKeysInSameEntity(actorKey);
                    userKeysInSameEntity.Remove(actorKey);
                    if (userKeysInSameEntity.Count > 0)
                    {
                        List<int> secuAdminstratorKeys = new List<int>();
                        actorManager.getRoleLinkedUsersKey(this._securityAdministratorKey, secuAdminstratorKeys);
                        HashSet<int> secuAdministratorUserKeys = new HashSet<int>(secuAdminstratorKeys);
                        List<int> secuAuditorKeys = new List<int>();
                        actorManager.getRoleLinkedUsersKey(this._securityAuditorKey, secuAuditorKeys);
                        HashSet<int> secuAuditorUserKeys = new HashSet<int>(secuAuditorKeys);
                        // One target set is chosen for all colleagues: operations 0, 1, 2 and 4
                        // put them into allow, and any other operation puts them into forbid.
                        HashSet<Object> resourcesKey = (operationId == 0 || operationId == 1 || operationId == 2 || operationId == 4)
                                                           ? allowResourcesKey
                                                           : forbidResourcesKey;
                        foreach (int userKey in userKeysInSameEntity)
                        {
                            // Users in any of the three administrator roles are left out,
                            // including other system administrators. Keys already in the chosen
                            // set are not added again.
                            if (!sysAdministrator.Contains(userKey)
                                && !secuAdministratorUserKeys.Contains(userKey)
                                && !secuAuditorUserKeys.Contains(userKey)
                                && !resourcesKey.Contains(userKey))
                            {
                                resourcesKey.Add(userKey);
                            }
                        }
                    }
                }
                else
                {
                    // Any other actor only gets the role 10 key forbidden; no user keys are added.
                    forbidResourcesKey.Add(this._systemAdministratorKey);
                }
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="date">判断日期</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime date)
            {
                // The date is ignored.
                this.GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                // The date range is ignored.
                this.GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
            }

        }

        /// <summary>
        /// 安全保密员优先策略
        /// </summary>
        private class SecuAdminSBSActorPolicy : ResourceCategoryPolicy
        {
            private readonly int _systemAdministratorKey;
            private readonly int _securityAdministratorKey;
            private readonly int _securityAuditorKey;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="systemAdministratorKey"></param>
            /// <param name="securityAdministratorKey"></param>
            /// <param name="securityAuditorKey"></param>
            public SecuAdminSBSActorPolicy(int systemAdministratorKey, int securityAdministratorKey, int securityAuditorKey)
            {
                this._securityAdministratorKey = securityAdministratorKey;
                this._systemAdministratorKey = systemAdministratorKey;
                this._securityAuditorKey = securityAuditorKey;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                List<int> users = new List<int>();
                ActorManager actorManager = Integration.Default.ActorManager;
                // Membership of the security administrator role is fetched on every call.
                actorManager.getRoleLinkedUsersKey(this._securityAdministratorKey, users);
                HashSet<int> secuAdministrator = new HashSet<int>(users);
                int operateResourceKey = Convert.ToInt32(resourceKey);
                bool isSecuAdministrator = secuAdministrator.Contains(actorKey); // 是否安全保密员本人
                bool isSelf = operateResourceKey == this._securityAdministratorKey; // 是否操作安全保密员本人
                bool isRole = actorManager.isRoleKey(operateResourceKey);
                if (isRole)
                {
                    if (isSelf)
                    {
                        // On role 11 itself, only operation 3 by a member is allowed; anything
                        // else on it is forbidden.
                        if (isSecuAdministrator && operationId == 3)
                        {
                            return ControlData.ActAccess;
                        }
                        return ControlData.ForbidAccess;
                    }
                    // A member may use operations 0 or 3 on roles other than 10, 11 and 12. Other
                    // operations or other actors on such roles, and anything on roles 10 and 12,
                    // give null. For example, a member using operation 3 on a role with key 20
                    // gets ActAccess, and with operation 1 gets null.
                    if (operateResourceKey != this._systemAdministratorKey
                        && operateResourceKey != this._securityAuditorKey)
                    {
                        if (isSecuAdministrator && (operationId == 0 || operationId == 3))
                        {
                            return ControlData.ActAccess;
                        }
                    }
                    return null;
                }
                bool isSecuAdministratorUser = secuAdministrator.Contains(operateResourceKey); // 是操作安全保密员用户
                // For user resources, the actor must hold role 11 and the target must not. The
                // target must also share one of the actor's units.
                if (isSecuAdministrator && !isSecuAdministratorUser)
                {
                    // 判断是否操作系统管理员、安全审计员
                    HashSet<int> userKeysInSameEntity = GetUserKeysInSameEntity(actorKey);
                    userKeysInSameEntity.Remove(actorKey);
                    if (userKeysInSameEntity.Contains(operateResourceKey))
                    {
                        // 获得系统管理员
                        List<int> sysAdministratorKeys = new List<int>();
                        // System administrators are fetched so that they can be excluded from the
                        // operation check.
                        actorManager.getRoleLinkedUsersKey(this._systemAdministratorKey, sysAdministratorKeys);
                        HashSet<int> sysAdministratorUserKeys = new HashSet<int>(sysAdministratorKeys);
                        // 针对系统管理员是本人的情况，不能再判断是否是操作系统管理员，会控制不了预定义操作
                        if (!sysAdministratorUserKeys.Contains(operateResourceKey))
                        {
                            // 获得安全审计员
                            List<int> secuAuditorKeys = new List<int>();
                            actorManager.getRoleLinkedUsersKey(this._securityAuditorKey, secuAuditorKeys);
                            HashSet<int> secuAuditorUserKeys = new HashSet<int>(secuAuditorKeys);
                            // With system administrators and auditors excluded, only ordinary
                            // colleagues reach the operation check.
                            if (!secuAuditorUserKeys.Contains(operateResourceKey))
                            {
                                // 针对操作删除、维护口令、授权信息编辑、限制日志退出
                                if (operationId == 0 || operationId == 3 || operationId == 4 || operationId == 5)
                                {
                                    // Operations 0, 3, 4 and 5 are allowed and the rest forbidden.
                                    // Compared with the system administrator policy, 1 and 2 are
                                    // forbidden here, while 3 and 5 are allowed.
                                    return ControlData.ActAccess;
                                }
                                return ControlData.ForbidAccess;
                            }
                        }
                    }
                }
                // Other cases, including targets outside the actor's units, give null.
                return null;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="date">判断日期</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
            {
                // The date is ignored.
                return this.GetControlData(actorKey, resourceKey, operationId);
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
            {
                // The date range is ignored.
                return this.GetControlData(actorKey, resourceKey, operationId);
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey)
            {
                // Follows the same fill pattern as SysAdminSBSActorPolicy, keyed on role 11
                // membership.
                List<int> users = new List<int>();
                ActorManager actorManager = Integration.Default.ActorManager;
                actorManager.getRoleLinkedUsersKey(this._securityAdministratorKey, users);
                HashSet<int> secuAdministrator = new HashSet<int>(users);
                bool isSecuAdministrator = secuAdministrator.Contains(actorKey);
                if (isSecuAdministrator)
                {
                    // Role 11 is allowed for operations 0 and 3 and forbidden for any other
                    // operation.
                    if (operationId == 0 || operationId == 3)
                    {
                        allowResourcesKey.Add(this._securityAdministratorKey);
                    }
                    else
                    {
                        forbidResourcesKey.Add(this._securityAdministratorKey);
                    }
                    HashSet<int> userKeysInSameEntity = GetUserKeysInSameEntity(actorKey);
                    userKeysInSameEntity.Remove(actorKey);
                    if (userKeysInSameEntity.Count > 0)
                    {
                        List<int> sysAdminstratorKeys = new List<int>();
                        actorManager.getRoleLinkedUsersKey(this._systemAdministratorKey, sysAdminstratorKeys);
                        HashSet<int> sysAdministratorUserKeys = new HashSet<int>(sysAdminstratorKeys);
                        List<int> secuAuditorKeys = new List<int>();
                        actorManager.getRoleLinkedUsersKey(this._securityAuditorKey, secuAuditorKeys);
                        HashSet<int> secuAuditorUserKeys = new HashSet<int>(secuAuditorKeys);
                        // Ordinary colleagues go to allow for operations 0, 3, 4 and 5 and to
                        // forbid for the rest.
                        HashSet<Object> resourcesKey = (operationId == 0 || operationId == 3 ||
                                                        operationId == 4 || operationId == 5)
                                                           ? allowResourcesKey
                                                           : forbidResourcesKey;
                        foreach (int userKey in userKeysInSameEntity)
                        {
                            // Members of the three administrator roles are skipped, as are keys
                            // already present in the chosen set.
                            if (!sysAdministratorUserKeys.Contains(userKey)
                                && !secuAdministrator.Contains(userKey)
                                && !secuAuditorUserKeys.Contains(userKey)
                                && !resourcesKey.Contains(userKey))
                            {
                                resourcesKey.Add(userKey);
                            }
                        }
                    }
                }
                else
                {
                    // Non-members only get role 11 forbidden.
                    forbidResourcesKey.Add(this._securityAdministratorKey);
                }
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="date">判断日期</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime date)
            {
                // The date is ignored.
                this.GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                // The date range is ignored.
                this.GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
            }
        }

        /// <summary>
        /// 安全审计员优先策略
        /// </summary>
        private class SecuAuditorSBSActorPolicy : ResourceCategoryPolicy
        {
            private readonly int _systemAdministratorKey;
            private readonly int _securityAdministratorKey;
            private readonly int _securityAuditorKey;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="systemAdministratorKey"></param>
            /// <param name="securityAdministratorKey"></param>
            /// <param name="securityAuditorKey"></param>
            public SecuAuditorSBSActorPolicy(int systemAdministratorKey, int securityAdministratorKey, int securityAuditorKey)
            {
                this._systemAdministratorKey = systemAdministratorKey;
                this._securityAdministratorKey = securityAdministratorKey;
                this._securityAuditorKey = securityAuditorKey;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                List<int> users = new List<int>();
                ActorManager actorManager = Integration.Default.ActorManager;
                // Membership of the security auditor role is fetched on every call.
                actorManager.getRoleLinkedUsersKey(this._securityAuditorKey, users);
                HashSet<int> secuAuditor = new HashSet<int>(users);
                int operateResourceKey = Convert.ToInt32(resourceKey);
                bool isSecuAuditor = secuAuditor.Contains(actorKey); // 是否安全审计员本人
                bool isSelf = operateResourceKey == this._securityAuditorKey; // 是否操作安全审计员本人
                bool isRole = actorManager.isRoleKey(operateResourceKey);
                if (isRole)
                {
                    // On role 12 itself, operation 3 by a member is allowed and everything else is
                    // forbidden; other roles get null.
                    if (isSelf)
                    {
                        if (isSecuAuditor && operationId == 3)
                        {
                            return ControlData.ActAccess;
                        }
                        return ControlData.ForbidAccess;
                    }
                    return null;
                }
                bool isSecuAuditorUser = secuAuditor.Contains(operateResourceKey); // 是操作安全审计员用户
                // The actor must be an auditor and the target must not be one. The target must
                // also share a unit with the actor.
                if (isSecuAuditor && !isSecuAuditorUser)
                {
                    // 判断是否操作系统管理员、安全保密员
                    HashSet<int> userKeysInSameEntity = GetUserKeysInSameEntity(actorKey);
                    userKeysInSameEntity.Remove(actorKey);
                    if (userKeysInSameEntity.Contains(operateResourceKey))
                    {
                        // 获得系统管理员
                        List<int> sysAdministratorKeys = new List<int>();
                        // System and security administrators are looked up so that they take the
                        // separate path further down.
                        actorManager.getRoleLinkedUsersKey(this._systemAdministratorKey, sysAdministratorKeys);
                        HashSet<int> sysAdministratorUserKeys = new HashSet<int>(sysAdministratorKeys);
                        // 针对系统管理员是本人的情况，不能再判断是否是操作系统管理员，会控制不了预定义操作
                        if (!sysAdministratorUserKeys.Contains(operateResourceKey))
                        {
                            // 获得安全保密员
                            List<int> secuAdministratorKeys = new List<int>();
                            actorManager.getRoleLinkedUsersKey(this._securityAdministratorKey, secuAdministratorKeys);
                            HashSet<int> secuAdministratorUserKeys = new HashSet<int>(secuAdministratorKeys);
                            // 针对安全保密员是本人的情况，不能再判断是否是操作安全保密员，会控制不了预定义操作
                            if (!secuAdministratorUserKeys.Contains(operateResourceKey))
                            {
                                // 针对操作删除、口令修改、限制日志清理
                                if (operationId == 0 || operationId == 4 || operationId == 3)
                                {
                                    // For ordinary colleagues, operations 0, 3 and 4 are allowed
                                    // and any other operation is forbidden.
                                    return ControlData.ActAccess;
                                }
                                return ControlData.ForbidAccess;
                            }
                        }
                        // Colleagues holding role 10 or 11 arrive here. Operation 5 is allowed on
                        // them, and any other operation gives null rather than a forbid. For
                        // example, for a system administrator colleague, operation 5 gives
                        // ActAccess and operation 0 gives null.
                        if (operationId == 5)
                        {
                            return ControlData.ActAccess;
                        }
                    }
                }
                // Auditors acting on other auditors, actors who are not auditors, and users
                // outside the actor's units get null.
                return null;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="date">判断日期</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
            {
                // The date is ignored.
                return this.GetControlData(actorKey, resourceKey, operationId);
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
            {
                // The date range is ignored.
                return this.GetControlData(actorKey, resourceKey, operationId);
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey)
            {
                List<int> users = new List<int>();
                ActorManager actorManager = Integration.Default.ActorManager;
                actorManager.getRoleLinkedUsersKey(this._securityAuditorKey, users);
                HashSet<int> secuAuditor = new HashSet<int>(users);
                bool isSecuAuditor = secuAuditor.Contains(actorKey);
                if (isSecuAuditor)
                {
                    // Role 12 is allowed for operations 0 and 3 and forbidden otherwise.
                    if (operationId == 0 || operationId == 3)
                    {
                        allowResourcesKey.Add(this._securityAuditorKey);
                    }
                    else
                    {
                        forbidResourcesKey.Add(this._securityAuditorKey);
                    }
                    HashSet<int> userKeysInSameEntity = GetUserKeysInSameEntity(actorKey);
                    userKeysInSameEntity.Remove(actorKey);
                    if (userKeysInSameEntity.Count > 0)
                    {
                        List<int> sysAdminstratorKeys = new List<int>();
                        actorManager.getRoleLinkedUsersKey(this._systemAdministratorKey, sysAdminstratorKeys);
                        HashSet<int> sysAdministratorUserKeys = new HashSet<int>(sysAdminstratorKeys);
                        List<int> secuAdminstratorKeys = new List<int>();
                        actorManager.getRoleLinkedUsersKey(this._securityAdministratorKey, secuAdminstratorKeys);
                        HashSet<int> secuAdministratorUserKeys = new HashSet<int>(secuAdminstratorKeys);
                        foreach (int userKey in userKeysInSameEntity)
                        {
                            // Only fellow auditors are skipped; system and security administrators
                            // are also sorted into one of the sets.
                            if (!secuAuditor.Contains(userKey))
                            {
                                HashSet<Object> resourcesKey;
                                if (sysAdministratorUserKeys.Contains(userKey) || secuAdministratorUserKeys.Contains(userKey))
                                {
                                    // Colleagues holding role 10 or 11 go to allow for operation 5
                                    // and to forbid for any other operation.
                                    resourcesKey = (operationId == 5) ? allowResourcesKey : forbidResourcesKey;
                                }
                                else
                                {
                                    // Ordinary colleagues go to allow for operations 0, 4 and 3,
                                    // the same operations GetControlData allows.
                                    resourcesKey = (operationId == 0 || operationId == 4 || operationId == 3) ? allowResourcesKey : forbidResourcesKey;
                                }
                                if (!resourcesKey.Contains(userKey))
                                {
                                    resourcesKey.Add(userKey);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Actors who are not auditors get role 12 forbidden and nothing else.
                    forbidResourcesKey.Add(this._securityAuditorKey);
                }
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="date">判断日期</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime date)
            {
                // The date is ignored.
                this.GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                // The date range is ignored.
                this.GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
            }
        }

        /// <summary>
        /// 系统管理员普通优先策略
        /// </summary>
        private class SysAdminASActorPolicy : ResourceCategoryPolicy
        {
            /// <summary>
            /// Shared attributes object holding the root user keys recorded by ApplyRootUnitConfig.
            /// The values are read at call time.
            /// </summary>
            private readonly ThreeMgerAuthorityModeAttributes _attributes;
            private readonly int _systemAdministratorKey;
            /// <summary>
            /// Key of the admin user, 1 as passed by OnCategoryRegister. That user is never treated
            /// as a target here.
            /// </summary>
            private readonly int _adminKey;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="attributes"></param>
            /// <param name="systemAdministratorKey"></param>
            /// <param name="adminKey"></param>
            public SysAdminASActorPolicy(ThreeMgerAuthorityModeAttributes attributes, int systemAdministratorKey, int adminKey)
            {
                this._attributes = attributes;
                this._systemAdministratorKey = systemAdministratorKey;
                this._adminKey = adminKey;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                // The resource key is unboxed directly, so it must be a boxed int; any other type
                // throws InvalidCastException.
                int operateResourceKey = (int) resourceKey;
                bool isRole = Integration.Default.ActorManager.isRoleKey(operateResourceKey);
                if (isRole)
                {
                    // On role 10 itself, only the root system administrator using operation 3 is
                    // allowed, and everything else is forbidden. Other roles get null.
                    if (operateResourceKey == this._systemAdministratorKey)
                    {
                        if (actorKey == this._attributes.RootSysAdminUserKey && operationId == 3)
                        {
                            return ControlData.ActAccess;
                        }
                        return ControlData.ForbidAccess;
                    }
                    return null;
                }
                // There is no unit check here: the root system administrator gets a decision on
                // every user except the three root administrators and the admin user.
                if (actorKey == this._attributes.RootSysAdminUserKey && operateResourceKey != this._attributes.RootSysAdminUserKey
                    && operateResourceKey != this._attributes.RootSecuAdminUserKey && operateResourceKey != this._attributes.RootSecuAuditorUserKey && operateResourceKey != this._adminKey)
                {
                    // Operations 0, 1, 2 and 4 are allowed and the rest are forbidden.
                    if (operationId == 0 || operationId == 1 || operationId == 2 || operationId == 4)
                    {
                        return ControlData.ActAccess;
                    }
                    return ControlData.ForbidAccess;
                }
                // Other actors, and targets that are root administrators or the admin user, get
                // null.
                return null;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="date">判断日期</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
            {
                // The AS policies do not support dated checks and throw NotSupportedException.
                throw new NotSupportedException("SysAdminASActorPolicy不支持未来角色授权.");
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
            {
                // The date-range overload throws in the same way.
                throw new NotSupportedException("SysAdminASActorPolicy不支持未来角色授权.");
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey)
            {
                // Only the root system administrator gets entries. Other actors leave both sets
                // unchanged, and no role key is ever added here.
                if (actorKey != this._attributes.RootSysAdminUserKey)
                {
                    return;
                }
                HashSet<Object> resourcesKey = (operationId == 0 || operationId == 1 || operationId == 2 || operationId == 4)
                                                   ? allowResourcesKey
                                                   : forbidResourcesKey;
                // All user keys come from UserServerProxy, and the loop casts each item to int.
                IList usersKey = UserServerProxy.CreateRoUserManager().getAllUsersKey();
                int sysAdminUserKey = this._attributes.RootSysAdminUserKey;
                int secuAdminUserKey = this._attributes.RootSecuAdminUserKey;
                int secuAuditorUserKey = this._attributes.RootSecuAuditorUserKey;
                foreach (int userKey in usersKey)
                {
                    // The admin user and the three root administrators are left out of both sets.
                    if (userKey != this._adminKey && userKey != sysAdminUserKey
                        && userKey != secuAdminUserKey && userKey != secuAuditorUserKey)
                    {
                        resourcesKey.Add(userKey);
                    }
                }
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="date">判断日期</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime date)
            {
                // Throws because dated checks are not supported.
                throw new NotSupportedException("SysAdminASActorPolicy不支持未来角色授权.");
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                // Throws because date ranges are not supported.
                throw new NotSupportedException("SysAdminASActorPolicy不支持未来角色授权.");
            }

        }

        /// <summary>
        /// 安全保密员优先策略
        /// </summary>
        private class SecuAdminASActorPolicy : ResourceCategoryPolicy
        {
            private readonly ThreeMgerAuthorityModeAttributes _attributes;
            private readonly int _securityAdministratorKey;
            private readonly int _adminKey;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="attributes"></param>
            /// <param name="securityAdministratorKey"></param>
            /// <param name="adminKey"></param>
            public SecuAdminASActorPolicy(ThreeMgerAuthorityModeAttributes attributes, int securityAdministratorKey, int adminKey)
            {
                this._attributes = attributes;
                this._securityAdministratorKey = securityAdministratorKey;
                this._adminKey = adminKey;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                // The resource key is unboxed directly, as in the system administrator AS policy.
                int operateResourceKey = (int) resourceKey;
                bool isRole = Integration.Default.ActorManager.isRoleKey(operateResourceKey);
                if (isRole)
                {
                    // On role 11 itself, only the root security administrator using operation 3 is
                    // allowed.
                    if (operateResourceKey == this._securityAdministratorKey)
                    {
                        if (actorKey == this._attributes.RootSecuAdminUserKey && operationId == 3)
                        {
                            return ControlData.ActAccess;
                        }
                        return ControlData.ForbidAccess;
                    }
                    return null;
                }
                // With no unit check, the root security administrator gets a decision on every
                // user except the root administrators and the admin user.
                if (actorKey == this._attributes.RootSecuAdminUserKey && operateResourceKey != this._attributes.RootSysAdminUserKey
                    && operateResourceKey != this._attributes.RootSecuAdminUserKey && operateResourceKey != this._attributes.RootSecuAuditorUserKey && operateResourceKey != this._adminKey)
                {
                    // Operations 0, 3, 4 and 5 are allowed and the others forbidden.
                    if (operationId == 0 || operationId == 3 || operationId == 4 || operationId == 5)
                    {
                        return ControlData.ActAccess;
                    }
                    return ControlData.ForbidAccess;
                }
                return null;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="date">判断日期</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
            {
                // Throws because dated checks are not supported.
                throw new NotSupportedException("SecuAdminASActorPolicy不支持未来角色授权.");
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
            {
                // Throws because date ranges are not supported.
                throw new NotSupportedException("SecuAdminASActorPolicy不支持未来角色授权.");
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey)
            {
                // Only a call by the root security administrator fills a set.
                if (actorKey != this._attributes.RootSecuAdminUserKey)
                {
                    return;
                }
                // Operations 0, 3, 4 and 5 put ordinary users into allow; other operations put
                // them into forbid.
                HashSet<Object> resourcesKey = (operationId == 0 || operationId == 3 || operationId == 4 || operationId == 5)
                                                   ? allowResourcesKey
                                                   : forbidResourcesKey;
                IList usersKey = UserServerProxy.CreateRoUserManager().getAllUsersKey();
                int sysAdminUserKey = this._attributes.RootSysAdminUserKey;
                int secuAdminUserKey = this._attributes.RootSecuAdminUserKey;
                int secuAuditorUserKey = this._attributes.RootSecuAuditorUserKey;
                foreach (int userKey in usersKey)
                {
                    // The admin user and the root administrators are skipped.
                    if (userKey != this._adminKey && userKey != sysAdminUserKey
                        && userKey != secuAdminUserKey && userKey != secuAuditorUserKey)
                    {
                        resourcesKey.Add(userKey);
                    }
                }
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="date">判断日期</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime date)
            {
                // Throws because dated checks are not supported.
                throw new NotSupportedException("SecuAdminASActorPolicy不支持未来角色授权.");
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                // Throws because date ranges are not supported.
                throw new NotSupportedException("SecuAdminASActorPolicy不支持未来角色授权.");
            }

        }

        /// <summary>
        /// 安全审计员优先策略
        /// </summary>
        private class SecuAuditorASActorPolicy : ResourceCategoryPolicy
        {
            private readonly ThreeMgerAuthorityModeAttributes _attributes;
            private readonly int _securityAuditorKey;
            private readonly int _adminKey;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="attributes"></param>
            /// <param name="securityAuditorKey"></param>
            /// <param name="adminKey"></param>
            public SecuAuditorASActorPolicy(ThreeMgerAuthorityModeAttributes attributes, int securityAuditorKey, int adminKey)
            {
                this._attributes = attributes;
                this._securityAuditorKey = securityAuditorKey;
                this._adminKey = adminKey;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                // The resource key must be a boxed int, as in the other AS policies.
                int operateResourceKey = (int) resourceKey;
                bool isRole = Integration.Default.ActorManager.isRoleKey(operateResourceKey);
                if (isRole)
                {
                    // On role 12 itself, only the root auditor using operation 3 is allowed.
                    if (operateResourceKey == this._securityAuditorKey)
                    {
                        if (actorKey == this._attributes.RootSecuAuditorUserKey && operationId == 3)
                        {
                            return ControlData.ActAccess;
                        }
                        return ControlData.ForbidAccess;
                    }
                    return null;
                }
                // Returning early for every other actor limits the checks below to the root
                // auditor.
                if (actorKey != this._attributes.RootSecuAuditorUserKey)
                {
                    return null;
                }
                // For ordinary users, operations 0, 4 and 3 are allowed and the others forbidden.
                if (operateResourceKey != this._attributes.RootSysAdminUserKey && operateResourceKey != this._attributes.RootSecuAdminUserKey
                    && operateResourceKey != this._attributes.RootSecuAuditorUserKey && operateResourceKey != this._adminKey)
                {
                    if (operationId == 0 || operationId == 4 || operationId == 3)
                    {
                        return ControlData.ActAccess;
                    }
                    return ControlData.ForbidAccess;
                }
                // The root system and security administrators may be acted on only with operation
                // 5. Other operations on them, and any operation on the auditor or the admin user,
                // return null. For example, the root auditor targeting RootSysAdminUserKey gets
                // ActAccess with operation 5 and null with operation 0.
                if ((operateResourceKey == this._attributes.RootSysAdminUserKey || operateResourceKey == this._attributes.RootSecuAdminUserKey)
                    && operationId == 5)
                {
                    return ControlData.ActAccess;
                }
                return null;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="date">判断日期</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
            {
                // Throws because dated checks are not supported.
                throw new NotSupportedException("SecuAuditorASActorPolicy不支持未来角色授权.");
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
            {
                // Throws because date ranges are not supported.
                throw new NotSupportedException("SecuAuditorASActorPolicy不支持未来角色授权.");
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey)
            {
                // Only the root auditor's call fills a set.
                if (actorKey != this._attributes.RootSecuAuditorUserKey)
                {
                    return;
                }
                // Ordinary users go to allow for operations 0, 4 and 3 and otherwise to forbid.
                HashSet<Object> resourcesKey = (operationId == 0 || operationId == 4 || operationId == 3)
                                                   ? allowResourcesKey
                                                   : forbidResourcesKey;
                IList usersKey = UserServerProxy.CreateRoUserManager().getAllUsersKey();
                int sysAdminUserKey = this._attributes.RootSysAdminUserKey;
                int secuAdminUserKey = this._attributes.RootSecuAdminUserKey;
                int secuAuditorUserKey = this._attributes.RootSecuAuditorUserKey;
                foreach (int userKey in usersKey)
                {
                    if (userKey != this._adminKey && userKey != sysAdminUserKey
                        && userKey != secuAdminUserKey && userKey != secuAuditorUserKey)
                    {
                        resourcesKey.Add(userKey);
                    }
                }
                // For operation 5, the root system and security administrator keys are also
                // allowed. With operation 5, ordinary users therefore end up in forbid while those
                // two keys end up in allow.
                if (operationId == 5)
                {
                    allowResourcesKey.Add(sysAdminUserKey);
                    allowResourcesKey.Add(secuAdminUserKey);
                }
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="date">判断日期</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime date)
            {
                // Throws because dated checks are not supported.
                throw new NotSupportedException("SecuAuditorASActorPolicy不支持未来角色授权.");
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                // Throws because date ranges are not supported.
                throw new NotSupportedException("SecuAuditorASActorPolicy不支持未来角色授权.");
            }

        }

        /// <summary>
        /// 安全保密员优先策略
        /// （安全保密员控制所有资源）
        /// </summary>
        private class SecurityAdministratorOtherResourcePolicy : ResourceCategoryPolicy
        {
            /// <summary>
            /// Role key, 11 as passed from OnCategoryRegister.
            /// </summary>
            private readonly int _securityAdministratorKey;
            /// <summary>
            /// Category the policy was registered for, used to list all of its resources.
            /// </summary>
            private readonly ResourceCategory _owner;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="securityAdministratorKey"></param>
            /// <param name="owner"></param>
            public SecurityAdministratorOtherResourcePolicy(int securityAdministratorKey, ResourceCategory owner)
            {
                this._securityAdministratorKey = securityAdministratorKey;
                this._owner = owner;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId)
            {
                // Membership of the role is read on every call.
                List<int> users = new List<int>();
                ActorManager actorManager = Integration.Default.ActorManager;
                actorManager.getRoleLinkedUsersKey(this._securityAdministratorKey, users);
                HashSet<int> secuAdministrator = new HashSet<int>(users);
                bool isSecuAdministrator = secuAdministrator.Contains(actorKey);
                // On any resource of the category, members get AdminAccess for every operation
                // other than 0 and FullAccess for operation 0. Non-members get null.
                if (isSecuAdministrator)
                {
                    if (operationId != 0)
                    {
                        return ControlData.AdminAccess;
                    }
                    return ControlData.FullAccess;
                }
                return null;
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="date">判断日期</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime date)
            {
                // The date is ignored.
                return this.GetControlData(actorKey, resourceKey, operationId);
            }

            /// <summary>
            /// 获得控制参数
            /// </summary>
            /// <param name="actorKey">执行主体的Key值</param>
            /// <param name="resourceKey">资源Key值</param>
            /// <param name="operationId">操作标识</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            /// <returns></returns>
            public ControlData GetControlData(int actorKey, object resourceKey, int operationId, DateTime fromDate, DateTime toDate)
            {
                // The date range is ignored.
                return this.GetControlData(actorKey, resourceKey, operationId);
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey)
            {
                List<int> users = new List<int>();
                ActorManager actorManager = Integration.Default.ActorManager;
                actorManager.getRoleLinkedUsersKey(this._securityAdministratorKey, users);
                HashSet<int> secuAdministrator = new HashSet<int>(users);
                bool isSecuAdministrator = secuAdministrator.Contains(actorKey);
                // Members receive every resource of the owning category in the allow set, whatever
                // the operation. Non-members leave both sets untouched.
                if (isSecuAdministrator)
                {
                    this._owner.GetAllResources(actorKey, allowResourcesKey);
                }
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="date">判断日期</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime date)
            {
                // The date is ignored.
                this.GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
            }

            /// <summary>
            /// 获得在指定操作下可以进行操作的资源运行时Key集合
            /// </summary>
            /// <param name="actorKey">执行主体Key值</param>
            /// <param name="operationId">最优先的操作标识</param>
            /// <param name="allowResourcesKey">返回允许操作的资源的运行时Key</param>
            /// <param name="forbidResourcesKey">返回禁止操作的资源的运行时Key</param>
            /// <param name="fromDate">判断日期从</param>
            /// <param name="toDate">判断日期到</param>
            public void GetCanActResources(int actorKey, int operationId, HashSet<Object> allowResourcesKey, HashSet<Object> forbidResourcesKey, DateTime fromDate, DateTime toDate)
            {
                // The date range is ignored.
                this.GetCanActResources(actorKey, operationId, allowResourcesKey, forbidResourcesKey);
            }
        }

        #endregion
    }
}
