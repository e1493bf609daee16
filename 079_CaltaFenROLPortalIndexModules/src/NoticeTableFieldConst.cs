using System;

namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// Table, column and sequence names used by the notice-board storage. Changing one of these
    /// strings changes which database object the code reads or writes.
    /// </summary>
    public class NoticeTableFieldConst
    {

        #region 表、域、序列前缀

        /// <summary>
        /// 系统表的前缀
        /// </summary>
        public const String PRE_SYS_TABLE = "SYS_";


        /// <summary>
        /// 主键域的前缀
        /// </summary>
        public const String PRE_PK_FIELD = "PK_";

        /// <summary>
        /// 索引域的前缀
        /// </summary>
        public const String PRE_IDX_FIELD = "IDX_";

        /// <summary>
        /// 触发器的前缀
        /// </summary>
        public const String PRE_TRIGGER = "T_";

        /// <summary>
        /// 存储过程的前缀
        /// </summary>
        public const String PRE_PROC = "P_";

        /// <summary>
        /// 函数的前缀
        /// </summary>
        public const String PRE_FUNC = "F_";

        /// <summary>
        /// 实体设计器保存当前位置的前缀
        /// </summary>
        public const string PRE_DESIGN_TIME = "DES_";

        /// <summary>
        /// 获得序列的下一个值
        /// </summary>
        public const String Seq_Sys_NextVal = "nextval";

        /// <summary>
        /// 获得序列的当前值（即已获得的最大值）
        /// </summary>
        public const String Seq_Sys_CurrVal = "currval";

        /// <summary>
        /// 对ORACLE和INFORMIX的序列而言，表示一个单记录表
        /// </summary>
        public const String Seq_Sys_Dual = "dual";

        /// <summary>
        /// 获取Sql语句中的参数替代符
        /// </summary>
        public const String SQL_PARAM_MARK = ":";

        /// <summary>
        /// 公告栏取序列号的名称
        /// </summary>
        public const String Seq_CharacterNotice = "SEQ_CharacterNotice";

        /// <summary>
        /// 布局方案取序列号的名称
        /// </summary>
        public const String Seq_LayoutScheme = "SEQ_LayoutScheme";

        /// <summary>
        /// 布局属性取序列号的名称
        /// </summary>
        public const String Seq_LayoutSchemeProperty = "SEQ_LayoutSchemeProperty";

        /// <summary>
        /// 窗口属性取序列号的名称
        /// </summary>
        public const String Seq_LayoutSchemeWindowProperty = "SEQ_LayoutSchemeWindowProperty";

        /// <summary>
        /// 文件下载取序列号的名称
        /// </summary>
        public const String Seq_FileDataDownLoad = "SEQ_FileDataDownLoad";

        /// <summary>
        /// 用户角色取序列号的名称
        /// </summary>
        public const String Seq_CharacterInModule = "SEQ_CharacterInModule";

        #region /*******************公告栏模块表名称********************/
        /// <summary>
        /// CharacterNotice
        /// </summary>
        public const String TABLE_NAME_CHARACTERNOTICE = "CharacterNotice";
        /// <summary>
        /// CID
        /// </summary>
        public const String CN_ID = "cn_id";
        /// <summary>
        /// CTitle
        /// </summary>
        public const String CN_TITLE = "cn_title";
       /// <summary>
        /// 标题样式
       /// </summary>
        public const String CN_TITLESTYLE = "cn_titlestyle";
        /// <summary>
        /// CContent
        /// </summary>
        public const String CN_CONTENT = "cn_content";
        /// <summary>
        /// CCreateDate
        /// </summary>
        public const String CN_CREATEDATE = "cn_createdate";
        /// <summary>
        /// CEditDate
        /// </summary>
        public const String CN_EDITDATE = "cn_editdate";
        /// <summary>
        /// CAuthor
        /// </summary>
        public const String CN_AUTHOR = "cn_author";
        /// <summary>
        /// CNoticeType
        /// </summary>
        public const String CN_NOTICETYPE = "cn_noticetype";
        /// <summary>
        /// CCreateUserID
        /// </summary>
        public const String CN_CREATEUSERID = "cn_createuserid";
        /// <summary>
        /// CCreateUserIp
        /// </summary>
        public const String CN_CREATEUSERIP = "cn_createuserip";
        /// <summary>
        /// IsShow
        /// </summary>
        public const String CN_ISSHOW = "cn_isshow";
        /// <summary>
        /// CIsImport
        /// </summary>
        public const String CN_ISIMPORT = "cn_isimport";
        /// <summary>
        /// Order
        /// </summary>
        public const String CN_ORDER = "cn_order";
        /// <summary>
        /// 发布者UserID
        /// </summary>
        public const String CN_UserID = "cn_userid";
        /// <summary>
        /// 公告栏附加属性
        /// </summary>
        public const string CN_PROPERTY= "cn_property";
        #endregion



        #region /********************布局方案表名称*******************/
        /// <summary>
        /// LayoutScheme
        /// </summary>
        public const string TABLE_NAME_LayoutScheme = "LayoutScheme";
        /// <summary>
        /// LSID
        /// </summary>
        public const String LS_ID = "ls_id";
        /// <summary>
        /// LSTitle
        /// </summary>
        public const String LS_TITLE = "ls_title";
        /// <summary>
        /// LSchemeStyle
        /// </summary>
        public const String LS_SCHEMESTYLE = "ls_schemestyle";
        /// <summary>
        /// LSchemePageUrl
        /// </summary>
        public const String LS_SCHEMEPAGEURL = "ls_schemepageurl";
        /// <summary>
        /// LSchemePageSelectLayout
        /// </summary>
        public const String LS_SCHEMEPAGESELECTLAYOUT = "ls_schemepageselectlayout";
        /// <summary>
        /// LSOrder
        /// </summary>
        public const String LS_ORDER = "ls_order";
        #endregion

        #region /********************布局方案属性表名称*******************/
        /// <summary>
        /// LayoutSchemeProperty
        /// </summary>
        public const string TABLE_NAME_LayoutSchemeProperty = "LayoutSchemeProperty";
        /// <summary>
        /// LSPID
        /// </summary>
        public const String LSP_ID = "lsp_id";
        /// <summary>
        /// LSPShowTitle
        /// </summary>
        public const String LSP_SHOWTITLE = "lsp_showtitle";
        /// <summary>
        /// LSPTitleColor
        /// </summary>
        public const String LSP_TITLECOLOR = "lsp_titlecolor";
        /// <summary>
        /// LSPTitleIcon
        /// </summary>
        public const String LSP_TITLEICON = "lsp_titleicon";
        /// <summary>
        /// LSPTitleBarIcon
        /// </summary>
        public const String LSP_TITLEBARICON = "lsp_titlebaricon";
        /// <summary>
        /// LSPWindowBackGroundImg
        /// </summary>
        public const String LSP_WINDOWBACKGROUNDIMG = "lsp_windowbackgroundimg";
        /// <summary>
        /// LSPHeight
        /// </summary>
        public const String LSP_HEIGHT = "lsp_height";
        /// <summary>
        /// LSPWidth
        /// </summary>
        public const String LSP_WIDTH = "lsp_width";
        /// <summary>
        /// LSPIsShow
        /// </summary>
        public const String LSP_ISSHOW = "lsp_isshow";
        #endregion

        #region /********************窗口属性表名称*******************/
        /// <summary>
        /// LayoutSchemeWindowProperty
        /// </summary>
        public const string TABLE_NAME_LayoutSchemeWindowProperty = "LayoutSchemeWindowProperty";
        /// <summary>
        /// ID
        /// </summary>
        public const String LSWP_ID = "lswp_id";
        /// <summary>
        /// LayoutSchemeID
        /// </summary>
        public const String LSWP_LAYOUTSCHEMEID = "lswp_LayoutSchemeId";
        /// <summary>
        /// Title
        /// </summary>
        public const String LSWP_TITLE = "lswp_Title";
        /// <summary>
        /// WindowProperty
        /// </summary>
        public const String LSWP_WINDOWPROPERTY = "lswp_WindowProperty";
        /// <summary>
        /// Module
        /// </summary>
        public const String LSWP_MODULE = "lswp_Module";
        /// <summary>
        /// Position
        /// </summary>
        public const String LSWP_POSITION = "lswp_Position";
        /// <summary>
        /// Order
        /// </summary>
        public const String LSWP_ORDER = "lswp_Order";
        /// <summary>
        /// LSWPShowTitleBar
        /// </summary>
        public const String LSWP_ShowTitleBar = "lswp_showtitlebar";
        #endregion

        #region /********************角色表名称*******************/
        /// <summary>
        /// CharacterInModule
        /// </summary>
        public const string TABLE_NAME_CHARACTERINMODULE = "CharacterInModule";
        /// <summary>
        /// ID
        /// </summary>
        public const String CIM_ID = "ID";
        /// <summary>
        /// CHARACTERID
        /// </summary>
        public const String CIM_CHARACTERID = "CHARACTERID";
        /// <summary>
        /// SHOWMODULEID
        /// </summary>
        public const String CIM_SHOWMODULEID = "SHOWMODULEID";
        #endregion

        #region /********************文件下载表名称*******************/
        /// <summary>
        /// FileDataDownLoad
        /// </summary>
        public const string TABLE_NAME_FileDataDownLoad = "FileDataDownLoad";
        /// <summary>
        /// FDDLID
        /// </summary>
        public const string FDDL_ID = "fddl_id";
        /// <summary>
        /// FDDLTitle
        /// </summary>
        public const string FDDL_TITLE = "fddl_title";
        /// <summary>
        /// FDDLDescription
        /// </summary>
        public const string FDDL_DESCRIPTION = "fddl_description";
        /// <summary>
        /// FDDLCreateDate
        /// </summary>
        public const string FDDL_CREATEDATE = "fddl_createdate";
        /// <summary>
        /// FDDLFileName
        /// </summary>
        public const string FDDL_FILENAME = "fddl_filename";
       /// <summary>
        /// FDDLFileBinary
       /// </summary>
        public const string FDDL_FILEBINARY = "fddl_filebinary";
        /// <summary>
        /// FDDLUserID
        /// </summary>
        public const string FDDL_USERID = "fddl_userid";
        /// <summary>
        /// FDDLShowModuleId
        /// </summary>
        public const string FDDL_SHOWMODULEID = "showmoduleid";

        /// <summary>
        /// FDDLDownloadCount
        /// </summary>
        public const string FDDL_DOWNLOADCOUNT = "fddl_downloadcount";
        #endregion
        #endregion
    }
}
