/*
 * Defines plain message objects that the role, organisation, user, resource, entity,
 * responsibility and identity screens pass to one another. Each class only stores what its
 * constructor or its caller assigns, with no behaviour beyond that. Several classes carry no data,
 * so only their type means anything. Some pairs hold identical data under the two naming schemes
 * marked by the regions, for example MSGUserCommand and MSG_UserCommand. Constructors that take
 * fewer arguments leave the rest at null, 0 or false, and only MSGFlitrateSetFinish replaces null
 * input with empty arrays. Lists are stored as the references passed in, so sender and receiver
 * share the same list object.
 */
namespace CaltaFen.ROL.Authority.MSG
{
    public class MSG_CheckRoleButton
    {
        /// <summary>
        /// All three values are fixed at construction; the private setters allow no later change
        /// from outside the class.
        /// </summary>
        public MSG_CheckRoleButton(RoleOperateType operatorType,string roleid,string roletag)
        {
            this.OperatorType = operatorType;
            this.RoleId = roleid;
            this.RoleTag = roletag;
        }
        public RoleOperateType OperatorType { get; private set; }
        public string RoleId { get; private set; }
        public string RoleTag { get; private set; }
    }
    /// <summary>
    /// 机构管理相关信息
    /// </summary>
    public class MSGOrgOperate
    {

    }
    /// <summary>
    /// Holds three command strings in private fields, exposed only through read-only properties.
    /// </summary>
    public class MSGRoleOperate
    {
        private string commandname,commandargs,commandtag;
        public MSGRoleOperate(string CommandName,string CommandArgs,string CommandTag)
        {
            this.commandname = CommandName;
            this.commandargs = CommandArgs;
            this.commandtag = CommandTag;
        }
        /// <summary>
        /// Name-only form: CommandArgs and CommandTag stay null, so receivers must check them
        /// before use.
        /// </summary>
        public MSGRoleOperate(string CommandName) { this.commandname = CommandName; }
        public string CommandName { get { return commandname; } }
        public string CommandArgs { get { return commandargs; } }
        public string CommandTag { get { return commandtag; } }
    }
    public class MSGRoleSelectedChange
    {
        private string new_role_gid;
        /// <summary>
        /// The role id is fixed once the message is built; there is no setter.
        /// </summary>
        public MSGRoleSelectedChange(string  NewRoleGid)
        {
            this.new_role_gid =  NewRoleGid;
        }
        public string NewRoleGid
        {
            get
            {
                return new_role_gid;
            }
        }
    }
    /// <summary>
    /// Read-only twin of MSG_UserCommand further down: the same two strings, but exposed without
    /// setters.
    /// </summary>
    public class MSGUserCommand
    {
        private string commandname, commandargs;
        public MSGUserCommand(string commandname, string commandargs)
        {
            this.commandargs = commandargs;
            this.commandname = commandname;
        }
        /// <summary>
        /// 编辑，创建
        /// </summary>
        public string CommandName
        {
            get { return commandname; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string CommandArgs
        {
            get { return commandargs; }
        }
    }
    /// <summary>
    /// Same data as MSG_UserOperate, but here CommandName is read-only while SelectedUsers can
    /// still be replaced.
    /// </summary>
    public class MSGUserOperate
    {
        private string commandname;
        private System.Collections.Generic.List<int> selectedusers;
        /// <summary>
        /// 用户管理模块使用的消息
        /// </summary>
        public MSGUserOperate(string CommandName, System.Collections.Generic.List<int> users)
        {
            this.commandname = CommandName;
            this.selectedusers = users;
        }
        /// <summary>
        /// Leaves SelectedUsers null until a caller assigns it through the setter.
        /// </summary>
        public MSGUserOperate(string CommandName)
        {
            this.commandname = CommandName;
        }
        public string CommandName
        {
            get
            {
                return commandname;
            }
        }
        /// <summary>
        /// The list is handed out by reference, so a receiver that edits it also changes the list
        /// the sender built.
        /// </summary>
        public System.Collections.Generic.List<int> SelectedUsers
        {
            get {
                return selectedusers;
             }
            set {
                selectedusers = value;
            }
        }

    }
    /// <summary>
    /// 选择用户后发送此消息
    /// </summary>
    public class MSGUserSelected
    {
        private int userKey;
        /// <summary>
        /// Carries a single integer user key, with no title or other detail.
        /// </summary>
        public MSGUserSelected(int userKey)
        {
            this.userKey = userKey;
        }
        public int UserKey
        {
            get
            {
                return userKey;
            }
        }
    }
    #region 消息模块重构   message重新修改规则  modelname_operator_to_receiver
    /// <summary>
    /// SelectedUsers is typed as the non-generic IList, so receivers see object items and must cast
    /// each one to UserInformation. Because the setter is public, a list holding other item types
    /// could replace it after construction.
    /// </summary>
    public class MSGSelectOneUser
    {
        public System.Collections.IList SelectedUsers { get; set; }

        public MSGSelectOneUser(System.Collections.Generic.List<UserInformation> users)
        {
            this.SelectedUsers = users;
        }

        /// <summary>
        /// Nested pair of a numeric id and a display title. Both are settable, so a receiver can
        /// edit the items a sender built.
        /// </summary>
        public class UserInformation
        {
            public int Id { get; set; }
            public string Title { get; set; }
        }
    }
    
    #region 机构管理
    /// <summary>
    /// 处理机构相关的消息
    /// </summary>
    public class MSG_CheckOrgButton
    {
        /// <summary>
        /// Parameters come in id, tag order even though the tag is assigned first; the order of
        /// assignment has no effect on the result.
        /// </summary>
        public MSG_CheckOrgButton(OrgOperateType operatorType,string neworgid,string neworgtag)
        {
            this.OperatorType = operatorType;
            this.NewOrgTag = neworgtag;
            this.NewOrgId = neworgid;
        }
        public OrgOperateType OperatorType { get; private set; }
        public string NewOrgId { get; private set; }
        public string NewOrgTag { get; private set; }
    }
    /// <summary>
    /// 删除组织架构 大小写的模式 在列表模式下使用
    /// </summary>
    public class MSG_DeleteOrg_in_ListMode
    {
        /// <summary>
        /// Same shape as MSG_DeleteOrg_in_SerachMode; only the class type tells the two apart.
        /// </summary>
        public MSG_DeleteOrg_in_ListMode(OrgDeleteMode orgDeleteMode)
        {
            this.OrgDeleteMode = orgDeleteMode;
        }
        public OrgDeleteMode  OrgDeleteMode { get; set; }
    }
    public class MSG_DeleteOrg_in_SerachMode
    {
        public MSG_DeleteOrg_in_SerachMode(OrgDeleteMode orgDeleteMode)
        {
            this.OrgDeleteMode = orgDeleteMode;
        }
        public OrgDeleteMode OrgDeleteMode { get; set; }
    }
    /// <summary>
    /// 过滤用户管理中设置过滤条件时，发送的消息
    /// </summary>
    public class MSG_FlitrateSetFinish
    {
        /// <summary>
        /// Unlike MSGFlitrateSetFinish in the other scheme, this version keeps null role or
        /// organisation arrays as null.
        /// </summary>
        public MSG_FlitrateSetFinish ( string str,string[] roles, string[] orgs)
        {
            this.SubString = str;
            this.SelectedRole = roles;
            this.SelectedOrg = orgs;
        }
        public string SubString { get; set; }
        public string[] SelectedRole { get; set; }
        public string[] SelectedOrg { get; set; }
    }
    /// <summary>
    /// Holds the same single string as MSGOrgSelecttoOrgUpdate in the other naming scheme.
    /// </summary>
    public class MSG_OrgSelect_to_OrgUpdate
    {
        public MSG_OrgSelect_to_OrgUpdate(string info)
        {
            this.ParentInfo = info;
        }
        public string ParentInfo { get; set; }
    }
    public class MSG_OrgSelectedChanged
    {
        public MSG_OrgSelectedChanged( string newId,string tag)
        {
            this.NewOrgId = newId;
            this.NewOrgTag = tag;
        }
        public string NewOrgId { get; set; }
        public string NewOrgTag { get; set; }
    }


    /// <summary>
    /// Has no data, so only its type carries meaning.
    /// </summary>
    public class MSG_PrepatpreToCreatOrg
    {
        public MSG_PrepatpreToCreatOrg()
        {
        }
    }
    /// <summary>
    /// Also data-free; creating and sending it is the whole message.
    /// </summary>
    public class MSG_SaveOrg
    {
        public MSG_SaveOrg()
        {
        }
    }
    #endregion

    #region 用户管理模块
    public class MSG_UserCommand
    {
        public MSG_UserCommand(string commandname, string commandargs)
        {
            this.CommandArgs = commandargs;
            this.CommandName = commandname;
        }
        /// <summary>
        /// 编辑，创建
        /// </summary>
        public string CommandName{get;set;}
        /// <summary>
        /// 用户ID
        /// </summary>
        public string CommandArgs{get;set;}
    }
    public class MSG_UserOperate
    {
        /// <summary>
        /// Both properties have public setters, unlike the read-only MSGUserOperate. The name-only
        /// constructor below leaves SelectedUsers null.
        /// </summary>
        public MSG_UserOperate(string commandName, System.Collections.Generic.List<int> users)
        {
            this.CommandName = commandName;
            this.SelectedUsers = users;
        }
        public MSG_UserOperate(string commandName)
        {
            this.CommandName = commandName;
        }
        public string  CommandName{get;set;}

        public System.Collections.Generic.List<int> SelectedUsers{get;set;}
    }
    #endregion

    #region 选择
    /// <summary>
    /// ActorSelect 发过来的消息
    /// 返回用户选择的所有的KEY的集合
    /// </summary>
    public class MSGActorSelected
    {
        /// <summary>
        /// ActorKeys holds untyped keys, so receivers must know their concrete type. MsgId is
        /// stored unchanged next to them.
        /// </summary>
        public MSGActorSelected(System.Collections.Generic.List<object> actorKeys,string msgId)
        {
            this.ActorKeys = actorKeys;
            this.MsgId = msgId;
        }
        public System.Collections.Generic.List<object> ActorKeys { get; set; }
        public string MsgId { get; set; }
    }
    #endregion
    #endregion


    #region 另一套message规则
    /// <summary>
    /// 过滤用户管理中设置过滤条件时完成后，发送的消息
    /// </summary>
    public class MSGFlitrateAuthoritySetFinished
    {
        /// <summary>
        /// Carries nothing; only its type is meaningful.
        /// </summary>
        public MSGFlitrateAuthoritySetFinished()
        {
        }
    }
    /// <summary>
    /// 过滤用户管理中设置过滤条件时，设置完成后，发送的消息
    /// </summary>
    public class MSGFlitrateSetFinish
    {
        public MSGFlitrateSetFinish( string str,string[] roles, string[] orgs)
        {
            this.SubString = str;
            this.SelectedRole = roles;
            this.SelectedOrg = orgs;
            // Null role or organisation arrays become zero-length arrays, so receivers can loop
            // over them without a null check. Example: new MSGFlitrateSetFinish("ab", null, null)
            // gives SelectedRole.Length == 0 and SelectedOrg.Length == 0. SubString is not
            // normalised and can still be null. Because the setters are public, a later assignment
            // can also put null back.
            if (this.SelectedRole == null)
            {
                this.SelectedRole = new string[0];
            }
            if (this.SelectedOrg == null)
            {
                this.SelectedOrg = new string[0];
            }
        }
        public string SubString { get; set; }
        public string[] SelectedRole { get; set; }
        public string[] SelectedOrg { get; set; }
    }
    public class MSGOrgSelecttoOrgUpdate
    {
        public MSGOrgSelecttoOrgUpdate(string info)
        {
            this.ParentInfo = info;
        }
        public string ParentInfo{get;set; }
    }
    public class MSGOrgSelecttoSetUserOrganization
    {
        /// <summary>
        /// Pairs a numeric organisation key with a display string. Both are set here, though their
        /// public setters allow later changes.
        /// </summary>
        public MSGOrgSelecttoSetUserOrganization(int key ,string info)
        {
            this.OrgKey = key;
            this.OrgInfo = info;
        }
        public int OrgKey { get; set; }
        public string OrgInfo { get; set; }
    }
    /// <summary>
    /// 权限管理资源改变消息
    /// </summary>
    public class MSGResourceCategoryChanged
    {
        public MSGResourceCategoryChanged(string resourceKey)
        {
            this.ResourceCategoryKey = resourceKey;
        }
        /// <summary>
        /// With the one-argument constructor, CurrentModelName stays null and cannot be filled in
        /// later, because its setter is private. ResourceCategoryKey, by contrast, stays publicly
        /// writable.
        /// </summary>
        public MSGResourceCategoryChanged(string resourceKey, string currentModelName)
        {
            this.ResourceCategoryKey = resourceKey;
            this.CurrentModelName = currentModelName;
        }
        public string ResourceCategoryKey { get; set; }
        public string CurrentModelName { get; private set;}
    }
    /// <summary>
    /// 权限管理资源改变消息
    /// </summary>
    public class MSGResourceChanged
    {
        public MSGResourceChanged( string resourceKey)
        {
            this.ResourceKey = resourceKey;
        }
        /// <summary>
        /// Both properties have private setters, so the message is fixed after construction. The
        /// one-argument form above leaves CurrentModelName null.
        /// </summary>
        public MSGResourceChanged(string resourceKey, string currentModelName)
        {
            this.ResourceKey = resourceKey;
            this.CurrentModelName = currentModelName;
        }
        public string ResourceKey { get; private set;}
        public string CurrentModelName { get; private set;}
    }
    /// <summary>
    /// 选择角色完成把角色发送到用户详细信息中
    /// </summary>
    public class MSGRoleSelecttoSetUserRole
    {
        /// <summary>
        /// Roles arrive as untyped objects, and the sender's list reference is stored directly.
        /// </summary>
        public MSGRoleSelecttoSetUserRole(System.Collections.Generic.List<object> selectedRoles)
        {
            this.SelectedRoles = selectedRoles;
        }
        public System.Collections.Generic.List<object> SelectedRoles { get; set; }
    }
    /// <summary>
    /// 角色树改变角色选择祝贺
    /// </summary>
    public class MSGROSelectedChange
    {
        private string new_role_gid;
        /// <summary>
        /// Same content as MSGRoleSelectedChange: one role id, read-only after construction.
        /// </summary>
        public MSGROSelectedChange(string newRoleGid)
        {
            new_role_gid = newRoleGid;
        }
        public string NewRoleGid
        {
            get
            {
                return new_role_gid;
            }
        }
    }
    /// <summary>
    /// 用户管理中设置过滤条件后过滤
    /// </summary>
    public class MSGSetFlitrateUsers
    {
        public MSGSetFlitrateUsers(UserFlitrateState  state)
        {
            this.State = state;
        }
        public UserFlitrateState  State { get; set; }
    }
    /// <summary>
    /// 选择用户完成后更新角色控件
    /// </summary>
    public class MSGUserSelecttoUpdateRole
    {
        /// <summary>
        /// Carries ready-made HTML text rather than structured data.
        /// </summary>
        public MSGUserSelecttoUpdateRole(string html)
        {
            this.Html = html;
        }
        public string Html { get; set; }
    }
    /// <summary>
    /// 删除选中的机构或者用户
    /// </summary>
    public class MSGDeleteChecked
    {
        /// <summary>
        /// Only MessageId is set here. DelectObjectId stays 0 and DelectObjectIds stays null until
        /// the sender assigns them, so receivers must check which of the two was filled.
        /// </summary>
        public MSGDeleteChecked(string messageId)
        {
            this.MessageId = messageId;
        }
        /// <summary>
        /// 接收删除命令的ID
        /// </summary>
        public string MessageId { get; set;}
        public int DelectObjectId { get; set; }
        /// <summary>
        /// 组织架构ID
        /// </summary>
        public System.Collections.Generic.List<int> DelectObjectIds{get;set;}
    }
    /// <summary>
    /// 关闭窗口的消息是保存数据还是不保存数据
    /// </summary>
    public class MSGCloseWindowOption
    {
        public CloseWindowOptionState State { get; set; }
        public MSGCloseWindowOption(CloseWindowOptionState state)
        {
            this.State = state;
        }
        /// <summary>
        /// Save is the first member and so the enum's default value; a State that was never
        /// assigned reads as Save, not NoSave.
        /// </summary>
        public enum CloseWindowOptionState
        {
            Save,NoSave
        }
    }
    /// <summary>
    /// 导入增加用户后 用户列表reload的消息
    /// </summary>
    public class MSGUserTableReload
    {
        /// <summary>
        /// 是否重新加载当前窗口
        /// </summary>
        public bool ReloadThisPageOnly
        {
            // No constructor sets this, so it stays false unless the sender sets it to true.
            get;
            set;
        }

    }
    /// <summary>
    /// 搜索用户
    /// </summary>
    public class MSGSearchUser
    {
        public string Mid { get; set; }
        public string Tag { get; set; }

        public MSGSearchUser(string mid,string tag)
        {
            this.Mid = mid;
            this.Tag = tag;
        }
    }
    /// <summary>
    /// 选中的实体改变消息
    /// </summary>
    public class MSGEntityChanged
    {
        public string Mid { get; set; }
        public string EntityKey { get; set; }
        public string EntityTitle { get; set; }
        public long SelectedDate { get; set; }
        /// <summary>
        /// The constructor takes key, title, mid in that order, while Mid is listed first among the
        /// properties. SelectedDate is not set here and stays 0 until assigned.
        /// </summary>
        public MSGEntityChanged(string entityKey, string entityTitle,string mid)
        {
            this.Mid = mid;
            this.EntityKey = entityKey;
            this.EntityTitle = entityTitle;
        }
    }
    /// <summary>
    /// 选择责任状态改变消息
    /// </summary>
    public class MSGResposibilityChanged
    {
        public string Mid { get; set; }
        public string Resposibility { get; set; }
        public string ResposibilityTitle { get; set; }
        public MSGResposibilityChanged(string resposibility,string mid)
        {
            this.Mid = mid;
            this.Resposibility = resposibility;
        }
        /// <summary>
        /// The two-argument form above leaves ResposibilityTitle null; in both forms mid is the
        /// last parameter.
        /// </summary>
        public MSGResposibilityChanged(string resposibility,string resposibilityTitle, string mid)
        {
            this.Mid = mid;
            this.Resposibility = resposibility;
            this.ResposibilityTitle = resposibilityTitle;
        }
    }
    /// <summary>
    /// 是否查看子实体
    /// </summary>
    public class MSGViewChildrenChanged
    {
        public bool ViewTag { get; set; }
        public string Date { get; set; }
        /// <summary>
        /// Date is kept as a string, with no parsing or format check.
        /// </summary>
        public MSGViewChildrenChanged(bool  viewTag,string date)
        {
            this.ViewTag = viewTag;
            this.Date = date;
        }
    }
    /// <summary>
    /// 责任列表过滤
    /// </summary>
    public class MSGFlitrateResposibility
    {
        public string FlitrateString { get; set; }
        public MSGFlitrateResposibility(string flitrateString)
        {
            this.FlitrateString = flitrateString;
        }
    }
    /// <summary>
    /// 责任列表增加生成新的责任后加载
    /// </summary>
    public class MSGResposibilityListReload
    {
        public string Mid { get; set; }
        public MSGResposibilityListReload(string mid)
        {
            this.Mid = mid;
        }
    }
    /// <summary>
    /// 导入用户的信息
    /// </summary>
    public class MSGImportUsers
    {
        /// <summary>
        /// 上传文件获取到的数据段节点
        /// </summary>
        public CaltaFen.ROL.UI.Model.Types.UploadFileStream.Section UploadFileSection{get;set;}
        /// <summary>
        /// 默认密码
        /// </summary>
        public string PassWord{get;set;}
        /// <summary>
        /// 遇到重复用户更新用户
        /// </summary>
        public bool UpdateRepeatUsers
        {
            get;
            set;
        }

        /// <summary>
        /// 遇到重复用户增加上一个文件中实体和责任的关联
        /// </summary>
        public bool AddLinkForRepeatUsers
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the uploaded section reference, the default password and the two
        /// duplicate-handling flags exactly as given; nothing is validated here.
        /// </summary>
        public MSGImportUsers(CaltaFen.ROL.UI.Model.Types.UploadFileStream.Section uploadFileSection, string  passWord, bool updateRepeatUsers, bool addLinkForRepeatUsers)
        {
            this.UploadFileSection = uploadFileSection;
            this.PassWord = passWord;
            this.UpdateRepeatUsers = updateRepeatUsers;
            this.AddLinkForRepeatUsers = addLinkForRepeatUsers;
        }
    }
    /// <summary>
    /// 导出用户数据
    /// </summary>
    public class MSGExportUsers
    {
        public ExportUserParameter.DataSourceID DataSourceId { get; set; }
        public ExportUserParameter.FileTypeID FileTypeId { get; set; }
        /// <summary>
        /// Only stores the two values; their meaning is defined in ExportUserParameter.
        /// </summary>
        public MSGExportUsers(ExportUserParameter.DataSourceID dataSourceID, ExportUserParameter.FileTypeID fileTypeID)
        {
            this.DataSourceId = dataSourceID;
            this.FileTypeId = fileTypeID;
        }
    }
    /// <summary>
    /// 批量生成用户信息
    /// </summary>
    public class MSGGenerateUser
    {
        /// <summary>
        /// 用户ID 从固定位置开始动
        /// </summary>
        public string IdSuffSquStart { get; set; }
        /// <summary>
        /// 用户ID 从固定位置开始动
        /// </summary>
        public string IdSuffTextV { get; set; }
        /// <summary>
        /// 用户名 从固定位置开始动
        /// </summary>
        public string NameSuffSquStart { get; set; }
        /// <summary>
        /// 用户名 从固定位置开始动
        /// </summary>
        public string NameSuffTextV { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string IdV { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string NameV { get; set; }
        /// <summary>
        /// 生成的用户密码
        /// </summary>
        public string Pwd{get;set;}
        /// <summary>
        /// 生成用户个数
        /// </summary>
        public string Num { get; set; }
        /// <summary>
        /// 生成用户是否实体关联
        /// </summary>
        public string EntityType { get; set; }
        /// <summary>
        /// 生成用户是否具备所有责任
        /// </summary>
        public bool AllResposibility{get;set;}

        /// <summary>
        /// 用户ID 是否连续
        /// </summary>
        public string IdType{get;set;}
        /// <summary>
        /// 用户ID 是否加后缀
        /// </summary>
        public bool UserIdSuff { get; set; }
        /// <summary>
        /// MSGGenerateUser has no constructor, so this and every other member start as null or
        /// false until the sender assigns them. Numeric inputs such as Num and the sequence starts
        /// arrive as strings and must be parsed by whoever reads them.
        /// </summary>
        public string IdSuffType { get; set; }
        public string NameType { get; set; }

        /// <summary>
        /// 用户名 是否加后缀
        /// </summary>
        public bool UserNameSuff { get; set; }
        public string NameSuffType { get; set; }



        /// <summary>
        /// 忽略无权责任
        /// </summary>
        public bool IgnoreResposibilityWithoutAuth{get;set;}
        /// <summary>
        /// 遇到用户重复是否更新用户
        /// </summary>
        public bool UpdateWhileExist{get;set;}
    }
    /// <summary>
    /// 实体列表模式切换
    /// </summary>
    public class MSGUserLoadModeChanged
    {
        public bool LinkedToEntity { get; set; }
        public MSGUserLoadModeChanged(bool linktoentity)
        {
            this.LinkedToEntity = linktoentity;
        }
    }
    /// <summary>
    /// 按资源设置权限资源间变换的侦听参数
    /// </summary>
    public class MSG_SetAuthorityByResource_TabIndexChanged
    {
        public MSG_SetAuthorityByResource_TabIndexChanged(int index)
        {
            // Index is passed through as an int without any bounds check.
            this.Index = index;
        }
        public int Index { get; set; }
    }
    /// <summary>
    /// 按资源设置权限资源间变换的侦听参数
    /// </summary>
    public class MSG_SetAuthorityByResource_SetObjectTitle
    {
        public MSG_SetAuthorityByResource_SetObjectTitle(string title, string msg_id)
        {
            this.Title = title;
            this.MSG_ID = msg_id;
        }
        public string  Title { get; set; }
        public string  MSG_ID { get; set; }
    }
    public class MsgCreateIdentity
    {
        /// <summary>
        /// Flag is typed as com.miletra.authority.actors.Identity, and all three values are fixed
        /// after construction.
        /// </summary>
        public MsgCreateIdentity(string identitycode, string identityname, com.miletra.authority.actors.Identity flag)
        {
            this.IdentityCode = identitycode;
            this.IdentityName = identityname;
            this.Flag = flag;
        }
        public string IdentityCode { get; private set; }
        public string IdentityName { get; private set; }
        public com.miletra.authority.actors.Identity Flag { get; private set; }
    }

    public class MsgRemoveIdentity
    {
        /// <summary>
        /// Holds the same single read-only name as MsgCanRemoveIdentity; only the class type
        /// separates the two.
        /// </summary>
        public MsgRemoveIdentity(string identityname)
        {
            this.IdentityName = identityname;
        }
        /// <summary>
        /// IDENTITY_NAME
        /// </summary>
        public string IdentityName { get; private set; }
    }
    public class MsgCanRemoveIdentity
    {
        public MsgCanRemoveIdentity(string identityname)
        {
            this.IdentityName =identityname;
        }
        /// <summary>
        /// IDENTITY_NAME
        /// </summary>
        public string IdentityName { get; private set; }
    }
    public class MsgAddEntityByIdentity
    {
        /// <summary>
        /// Message is an int, fixed at construction.
        /// </summary>
        public MsgAddEntityByIdentity(int message)
        {
            this.Message = message;
        }
        public int Message { get; private set; }
    }

    public class MsgChangeTab
    {
        public MsgChangeTab(int tab)
        {
            this.Tab=tab;
        }
        public int Tab { get; private set; }
    }

    public class MsgSaveIdentitys
    {
        /// <summary>
        /// Flag is a string here, while the neighbouring MsgIsChanged, MsgUpdateTableName and
        /// MsgCancelEditOnIdentity use bool flags.
        /// </summary>
        public MsgSaveIdentitys(string  flag)
        {
            this.Flag = flag;
        }
        public string  Flag { get; private set; }
    }

    public class MsgIsChanged
    { 
        /// <summary>
        /// MsgIsChanged, MsgUpdateTableName and MsgCancelEditOnIdentity each carry one read-only
        /// bool; the class type decides how a receiver reads it.
        /// </summary>
        public MsgIsChanged(bool flag)
        {
            this.Flag = flag;
        }
        public bool Flag { get; private set; }
    }

    public class MsgUpdateTableName
    {
        public MsgUpdateTableName(bool flag)
        {
            this.Flag = flag;
        }
        public bool Flag { get; private set; }
    }
    public class MsgCancelEditOnIdentity
    {
        public MsgCancelEditOnIdentity(bool flag)
        {
            this.Flag = flag;
        }
        public bool Flag { get; private set; }
    }



    public class MsgUserChangedSaveIdentity
    {
        /// <summary>
        /// Data-free; creating and sending it is the whole message.
        /// </summary>
        public MsgUserChangedSaveIdentity()
        {

        }
    }
    #endregion
}
