/*
 * Defines the history version record, a manager that exposes version lookup, creation and deletion
 * through the IHistoryVersion interface, and a per-form container for a version's data. The
 * manager keeps no state of its own and passes each call straight to the DAO singleton, so
 * numbering, ordering and null results come from there. VersionForm pairs one version and form ID
 * with dictionaries of float and fixed data keyed by area. It flattens the fixed data into one
 * FixedFormData per area key and row, each carrying the same version and form ID.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataState.HistoryVersion
{
    /// <summary>
    /// 历史版本对象
    /// </summary>
    public class HistoryVersion
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="versionguid">版本ID</param>
        /// <param name="versionnumber">版本号</param>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时间点</param>
        /// <param name="datakeyinfo">区域信息</param>
        /// <param name="formid">报表定义ID</param>
        /// <param name="createtime">创建时间</param>
        public HistoryVersion(Guid versionguid, int versionnumber, int taskid, string period, string datakeyinfo, int formid, DateTime createtime)
        {
            // All seven values are stored as given with no checks; the DAO passes them in
            // SYS_VERSION column order.
            this.VersionGuid = versionguid;
            this.VersionNumber = versionnumber;
            this.TaskID = taskid;
            this.Period = period;
            this.DataKeyInfo = datakeyinfo;
            this.FormID = formid;
            this.CreateTime = createtime;
        }

        /// <summary>
        /// 版本ID
        /// </summary>
        public Guid VersionGuid { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public int VersionNumber { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskID { get; set; }

        /// <summary>
        /// 时间点
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 数据区域信息
        /// </summary>
        public string DataKeyInfo { get; set; }

        /// <summary>
        /// 报表定义ID
        /// </summary>
        public int FormID { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// 版本管理类
    /// </summary>
    public class HistoryVersionManager : IHistoryVersion
    {
        #region 单例
        /// <summary>
        /// Created when the class is initialized; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static HistoryVersionManager _Instance =
            new HistoryVersionManager();

        private HistoryVersionManager()
        { }

        /// <summary>
        /// 实例
        /// </summary>
        public static IHistoryVersion Instance
        {
            // Typed as the interface, so callers reach only the IHistoryVersion members.
            get { return _Instance; }
        }
        #endregion

        #region 获取历史版本
        /// <summary>
        /// 获取历史版本集合
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时间点</param>
        /// <param name="datakeyinfo">数据区域信息</param>
        /// <param name="formid">报表定义ID</param>
        /// <returns>历史版本集合</returns>
        public HistoryVersion[] GetHistoryVersions(int taskid, string period, string datakeyinfo, int formid)
        {
            // Newest first by version number, or an empty array when nothing matches.
            return HistoryVersionDAO.Instance.GetHistoryVersions(taskid, period, datakeyinfo, formid);
        }

        /// <summary>
        /// 获取最新的历史版本
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时间点</param>
        /// <param name="datakeyinfo">数据区域信息</param>
        /// <param name="formid">报表定义ID</param>
        /// <returns>历史版本</returns>
        public HistoryVersion GetLastHistoryVersion(int taskid, string period, string datakeyinfo, int formid)
        {
            // The highest-numbered version, or null if the combination has none.
            return HistoryVersionDAO.Instance.GetLastHistoryVersion(taskid, period, datakeyinfo, formid);
        }

        /// <summary>
        /// 获取指定版本
        /// </summary>
        /// <param name="versionguid">版本ID</param>
        /// <returns>历史版本</returns>
        public HistoryVersion GetHistoryVersion(Guid versionguid)
        {
            // Null when no version has this ID.
            return HistoryVersionDAO.Instance.GetHistoryVersion(versionguid);
        }
        #endregion

        #region 新增历史版本
        /// <summary>
        /// 新增历史版本
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时间点</param>
        /// <param name="datakeyinfo">数据区域信息</param>
        /// <param name="formid">报表定义ID</param>
        public void AddHistoryVersion(int taskid, string period, string datakeyinfo, int formid)
        {
            // The DAO reads the current latest version and stores the next number, starting at 1
            // when there is none.
            HistoryVersionDAO.Instance.AddHistoryVersion(taskid, period, datakeyinfo, formid);
        }
        #endregion

        #region 删除历史版本
        /// <summary>
        /// 删除指定历史版本
        /// </summary>
        /// <param name="versionguid">版本ID</param>
        public void DeleteHistoryVersion(string versionguid)
        {
            // The ID is a string here but a Guid in GetHistoryVersion; it is compared against the
            // stored V_ID text.
            HistoryVersionDAO.Instance.DeleteHistoryVersion(versionguid);
        }

        /// <summary>
        /// 删除指定任务、报表定义、时间点、数据区域下的历史版本
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时间点</param>
        /// <param name="datakeyinfo">数据区域信息</param>
        /// <param name="formid">报表定义ID</param>
        public void DeleteHistoryVersions(int taskid, string period, string datakeyinfo, int formid)
        {
            // Removes only the versions of this one form and data area under the task and period.
            HistoryVersionDAO.Instance.DeleteHistoryVersions(taskid, period, datakeyinfo, formid);
        }

        /// <summary>
        /// 删除指定任务、时间点下的历史版本
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时间点</param>
        public void DeleteHistoryVersions(int taskid, string period)
        {
            // Removes versions of every form and data area under the task and period.
            HistoryVersionDAO.Instance.DeleteHistoryVersions(taskid, period);
        }

        /// <summary>
        /// 删除指定任务的历史版本
        /// </summary>
        /// <param name="taskid">任务ID</param>
        public void DeleteHistoryVersions(int taskid)
        {
            // Removes every version of the task across all periods.
            HistoryVersionDAO.Instance.DeleteHistoryVersions(taskid);
        }
        #endregion
    }


    /// <summary>
    /// 历史版本中某一张报表的所有数据
    /// </summary>
    public class VersionForm
    {
        /// <summary>
        /// 版本对象
        /// </summary>
        public HistoryVersion Version { get; set; }

        /// <summary>
        /// 报表定义Id
        /// </summary>
        public int FormID { get; set; }

        /// <summary>
        /// 浮动数据集合
        /// 键：区域Key
        /// 值：区域对应的数据
        /// </summary>
        public Dictionary<string, CaltaFen.ROL.DataAccess.IDataTable> FloatForms { get; set; }

        /// <summary>
        /// 固定数据集合
        /// 键：区域Key
        /// 值：行号与对应的数据
        /// </summary>
        public Dictionary<string, Dictionary<int, string>> FixedForms { get; set; }

        private FloatFormData[] GetFloatDataByChangedType(DataChangedType type)
        {
            List<FloatFormData> results = new List<FloatFormData>();
            foreach (string areakey in this.FloatForms.Keys)
            {
                CaltaFen.ROL.DataAccess.IDataTable table = this.FloatForms[areakey];
                for (int i = 0; i < table.Count; i++)
                {
                    CaltaFen.ROL.DataAccess.IDataRow grid = table[i];
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// 获取所有浮动数据
        /// </summary>
        /// <returns>浮动数据集合</returns>
        public FloatFormData[] GetAllFloatData()
        {
            List<FloatFormData> floatdatas = new List<FloatFormData>();

            // Results are concatenated in the fixed order Added, Modified, Deleted.
            floatdatas.AddRange(this.GetFloatDataByChangedType(DataChangedType.Added));
            floatdatas.AddRange(this.GetFloatDataByChangedType(DataChangedType.Modified));
            floatdatas.AddRange(this.GetFloatDataByChangedType(DataChangedType.Deleted));
            return floatdatas.ToArray();
        }

        /// <summary>
        /// 获取固定数据集合
        /// </summary>
        /// <returns>固定数据集合</returns>
        public FixedFormData[] GetAllFixedData()
        {
            // FixedForms must be set before calling. Each area key and row pair in the nested
            // dictionaries becomes one entry, so area A with rows 1 and 2 plus area B with row 5
            // yields three FixedFormData objects.
            List<FixedFormData> results = new List<FixedFormData>();
            foreach (string areakey in this.FixedForms.Keys)
            {
                foreach (int row in this.FixedForms[areakey].Keys)
                {
                    string data = this.FixedForms[areakey][row];
                    // Every entry shares this object's Version and FormID, and only the area key,
                    // row and text differ.
                    FixedFormData fixedform = new FixedFormData(this.Version,
                        this.FormID, areakey, row, data);

                    results.Add(fixedform);
                }
            }

            return results.ToArray();
        }
    }
}
