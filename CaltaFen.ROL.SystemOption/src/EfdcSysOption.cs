namespace CaltaFen.ROL.SystemOption
{
    /// <summary>
    /// System options of the EFDC and ETL interfaces: the service addresses, the ETL export task,
    /// and whether cells filled by EFDC extraction stay editable; per task, the ETL task it runs.
    /// </summary>
    public class EfdcSysOption
    {
        private const string GroupName = "接口";

        private readonly string _taskId;

        /// <summary>The options as the task taskId uses them.</summary>
        public EfdcSysOption(int taskId)
        {
            _taskId = taskId.ToString();
        }

        /// <summary>The ETL task that the task's ETL extraction runs.</summary>
        [SystemOption("EtlTaskName", "ETL任务名称", GroupName, "", 106)]
        public string EtlTaskName
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("EtlTaskName", GroupName, _taskId); }
        }

        [SystemOption("EfdcHttpUrl", "EFDC服务地址", GroupName, "", 100)]
        public static string EfdcHttpUrl
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("EfdcHttpUrl", GroupName); }
        }

        [SystemOption("EfdcPenetrateUrl", "EFDC穿透查询地址", GroupName, "", 101)]
        public static string EfdcPenetrateUrl
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("EfdcPenetrateUrl", GroupName); }
        }

        /// <summary>Whether every cell filled by EFDC extraction stays editable.</summary>
        [SystemOption("EfdcCellAllEdit", "EFDC取数单元格允许编辑", GroupName, false, 102)]
        public static bool EfdcCellAllEdit
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("EfdcCellAllEdit", GroupName); }
        }

        [SystemOption("EtlServiceUrl", "ETL服务地址", GroupName, "", 103)]
        public static string EtlServiceUrl
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("EtlServiceUrl", GroupName); }
        }

        [SystemOption("EtlDataExportServiceUrl", "ETL数据导出服务地址", GroupName, "", 104)]
        public static string EtlDataExportServiceUrl
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("EtlDataExportServiceUrl", GroupName); }
        }

        [SystemOption("EtlDataExportTaskName", "ETL数据导出任务名称", GroupName, "", 105)]
        public static string EtlDataExportTaskName
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>("EtlDataExportTaskName", GroupName); }
        }
    }
}
