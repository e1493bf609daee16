namespace CaltaFen.ROL.UI.Common.Mapping.FieldMapping
{
    /// <summary>
    /// 映射常量类
    /// </summary>
    public class FieldMappingConst
    {
        /// <summary>
        /// 任务Id
        /// </summary>
        public const string DomainTaskId = "TaskId";

        /// <summary>
        /// 时期
        /// </summary>
        public const string DomainPeriod = "Perioid";

        /// <summary>
        /// 数据区
        /// </summary>
        public const string DomainDataArea = "DataArea";

        /// <summary>
        /// 指标映射id
        /// </summary>
        public const string DomainFieldMappingPath = "FieldMappingPath";

        /// <summary>
        /// 自定义页面类型
        /// </summary>
        public const string FieldMappingClientType = "Client_FieldMappingModel";

        /// <summary>
        /// 模型根目录
        /// </summary>
        public const string FieldMappingUrl = "~/Modules/Common/Mapping/FieldMapping/";

        /// <summary>
        /// 模型名称
        /// </summary>
        public const string FieldMappingModelName = "FieldMappingSModel";

        /// <summary>
        /// 控件名称
        /// </summary>
        public const string FieldMappingCtrlName = "FieldMapping.ascx";

        /// <summary>
        /// 当前指标标题
        /// </summary>
        public static readonly string FieldGridTitle1;

        /// <summary>
        /// 当前指标代码
        /// </summary>
        public static readonly string FieldGridTitle2;

        /// <summary>
        /// 平台指标标题
        /// </summary>
        public const string FieldGridTitle3 = "平台指标代码";

        /// <summary>
        /// 映射类型
        /// </summary>
        public const string FieldMapType = "FieldMapType";

        /// <summary>
        /// 会话数据。JQRN数据使用静态模型，NB的数据使用方法获取
        /// </summary>
        public const string SessionFieldMappingData = "SessionFieldMappingData";

        /// <summary>
        /// Jqrn区域
        /// </summary>
        public const string FieldJqrnGridType = "FieldJqrnGrid";

        /// <summary>
        /// Nb区域
        /// </summary>
        public const string FieldNbGridType = "FieldNbGrid";

        /// <summary>
        /// 选项卡Jqrn名称
        /// </summary>
        public const string TabJqrnName = "JQRN";

        /// <summary>
        /// 选项卡Jqrn标题
        /// </summary>
        public static readonly string TabJqrnTitle;
        /// <summary>
        /// 选项卡Jqrn索引
        /// </summary>
        public const int TabJqrnIndex = 0;

        /// <summary>
        /// 选项卡NB名称
        /// </summary>
        public const string TabNbName = "NB";

        /// <summary>
        /// 选项卡NB标题
        /// </summary>
        public const string TabNbTitle = "平台系统";

        /// <summary>
        /// 选项卡NB索引
        /// </summary>
        public const int TabNbIndex = 1;
        /// <summary>
        /// The portal title is read once per process, so a change to it is not seen until the
        /// application restarts.
        /// </summary>
        static FieldMappingConst()
        {
            // These titles are static readonly instead of const because they include the portal
            // title, which is only known at run time.
            TabJqrnTitle = string.Format("{0}系统", CaltaFen.ROL.Authority.LoginOptions.PortalTitle);
            string title = CaltaFen.ROL.Authority.LoginOptions.PortalTitle;
            FieldGridTitle1 = string.Format("{0}指标标题",title);
            FieldGridTitle2 = string.Format("{0}指标代码", title);
        }
        /// <summary>
        /// 获取模型url
        /// </summary>
        /// <param name="domainId">domain</param>
        /// <returns>url</returns>
        public static string GetFieldMappingUrl( string domainId)
        {
            // Builds the control URL with ModelName and Domain query arguments, for example
            // "~/Modules/Common/Mapping/FieldMapping/FieldMapping.ascx?ModelName=FieldMappingSModel&Domain=abc"
            // for domain "abc". The domain id is inserted without URL encoding.
            return string.Format("{0}{1}?{2}={3}&{4}={5}",
                FieldMappingUrl,
                FieldMappingCtrlName,
                "ModelName",
                FieldMappingModelName,
                "Domain",
                domainId);
        }

        /// <summary>
        /// 获取选项卡model名称
        /// </summary>
        /// <returns></returns>
        public static string GetFieldTabModelName()
        {
            // The tab, tree and grid models use fixed names. These must match the names the
            // controls register under for messages to be routed to them.
            return "TabFieldMappingSModel";
        }

        /// <summary>
        /// 获取树model名称
        /// </summary>
        /// <returns></returns>
        public static string GetFieldTreeModelName()
        {
            return "TreeFieldMappingSModel";
        }

        /// <summary>
        /// 获取Jqrn区域的model名称
        /// </summary>
        /// <returns></returns>
        public static string GetFieldJqrnGridModelName()
        {
            return "JqrnGridFieldMappingSModel";
        }
    }
}
