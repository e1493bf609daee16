using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 工具条按钮配置的数据访问：按模块（页签、模块关联、模块名称）、任务、用户保存按钮状态
    /// （SYS_TOOLBARCONFIG），模块的按钮名称表（SYS_TOOLBARBUTTON），新配置标记（SYS_TOOLBARNEWCONFIG）。
    /// 三张表的结构见 CreateTablesSql。
    /// </summary>
    public class ToolBarConfigDAO : IToolBarConfigDAO
    {
        private const string ConfigTable = "SYS_TOOLBARCONFIG";
        private const string ButtonTable = "SYS_TOOLBARBUTTON";
        private const string NewConfigTable = "SYS_TOOLBARNEWCONFIG";

        /// <summary>
        /// 本 DAO 所用的表
        /// </summary>
        public static readonly string[] CreateTablesSql =
        {
            "create table SYS_TOOLBARCONFIG (TC_TABREF varchar(100), TC_MODULEREF varchar(100), TC_MODULE varchar(100), " +
            "TC_TASKID integer, TC_USERKEY integer, TC_BUTTONNAME varchar(100), TC_STATUS integer)",
            "create table SYS_TOOLBARBUTTON (TB_MODULE varchar(100), TB_BUTTONNAME varchar(100))",
            "create table SYS_TOOLBARNEWCONFIG (NC_VALUE varchar(100))"
        };

        private static IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }

        private static IDao Dao
        {
            get { return Context.Dao; }
        }

        private static string Token
        {
            get { return Dao.DatabaseParameterToken; }
        }

        /// <summary>
        /// 无参的增删改不带数据：本 DAO 不持有待写的记录，没有可写的内容。
        /// </summary>
        public bool Insert()
        {
            return false;
        }

        public bool Update()
        {
            return false;
        }

        public bool Delete()
        {
            return false;
        }

        /// <summary>
        /// 所有按钮状态：模块名称 -> 任务标识（TaskSign）-> 配置；任务已不存在的记录略过。
        /// </summary>
        public IDictionary<string, IDictionary<string, IList<ToolBarConfig>>> GetAllConfigs()
        {
            IRunTimeViewController runtimeView = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            Dictionary<int, string> taskSigns = new Dictionary<int, string>();
            IDictionary<string, IDictionary<string, IList<ToolBarConfig>>> configs = new Dictionary<string, IDictionary<string, IList<ToolBarConfig>>>();
            using (IDataReader reader = Dao.ExecuteReader("select TC_MODULE, TC_TASKID, TC_BUTTONNAME, TC_STATUS from " + ConfigTable))
            {
                while (reader.Read())
                {
                    int taskId = Convert.ToInt32(reader[1]);
                    string taskSign;
                    if (!taskSigns.TryGetValue(taskId, out taskSign))
                    {
                        TaskDefine task = runtimeView.QueryTaskDefine(taskId);
                        taskSign = task == null ? null : task.TaskSign;
                        taskSigns[taskId] = taskSign;
                    }
                    if (taskSign == null)
                    {
                        continue;
                    }
                    string module = Convert.ToString(reader[0]);
                    IDictionary<string, IList<ToolBarConfig>> byTask;
                    if (!configs.TryGetValue(module, out byTask))
                    {
                        byTask = new Dictionary<string, IList<ToolBarConfig>>();
                        configs.Add(module, byTask);
                    }
                    IList<ToolBarConfig> list;
                    if (!byTask.TryGetValue(taskSign, out list))
                    {
                        list = new List<ToolBarConfig>();
                        byTask.Add(taskSign, list);
                    }
                    list.Add(new ToolBarConfig
                    {
                        ModuleCode = module,
                        TaskSign = taskSign,
                        ButtonName = Convert.ToString(reader[2]),
                        Status = (ButtonStatus)Convert.ToInt32(reader[3])
                    });
                }
            }
            return configs;
        }

        /// <summary>
        /// 是否记有新配置标记
        /// </summary>
        public bool HaveNewConfig()
        {
            object value = Dao.ExecuteScalar("select NC_VALUE from " + NewConfigTable);
            return value != null && value != DBNull.Value && Convert.ToString(value).Length > 0;
        }

        /// <summary>
        /// 以 value 替换新配置标记
        /// </summary>
        public void UpdateNewConfig(string value)
        {
            Dao.ExecuteNonQuery("delete from " + NewConfigTable);
            Dao.ExecuteNonQuery("insert into " + NewConfigTable + " (NC_VALUE) values (" + Token + "NC_VALUE)",
                Dao.CreateParameter("NC_VALUE", DbType.String, value));
        }

        /// <summary>
        /// 登记模块的一个按钮；isCheckCount 时先去掉该模块已有的同名按钮，不重复登记。
        /// </summary>
        public bool Insert(string module, string name, bool isCheckCount)
        {
            if (isCheckCount)
            {
                Dao.ExecuteNonQuery("delete from " + ButtonTable + " where TB_MODULE = " + Token + "TB_MODULE and TB_BUTTONNAME = " + Token + "TB_BUTTONNAME",
                    Dao.CreateParameter("TB_MODULE", DbType.String, module),
                    Dao.CreateParameter("TB_BUTTONNAME", DbType.String, name));
            }
            Dao.ExecuteNonQuery("insert into " + ButtonTable + " (TB_MODULE, TB_BUTTONNAME) values (" + Token + "TB_MODULE, " + Token + "TB_BUTTONNAME)",
                Dao.CreateParameter("TB_MODULE", DbType.String, module),
                Dao.CreateParameter("TB_BUTTONNAME", DbType.String, name));
            return true;
        }

        /// <summary>
        /// 模块已登记的按钮数
        /// </summary>
        public int QueryButtonCountWithModule(string module)
        {
            return Convert.ToInt32(Dao.ExecuteScalar("select count(1) from " + ButtonTable + " where TB_MODULE = " + Token + "TB_MODULE",
                Dao.CreateParameter("TB_MODULE", DbType.String, module)));
        }

        /// <summary>
        /// 保存用户在模块中一个按钮（其任务为 button.TaskId）的状态，替换原有的状态。
        /// </summary>
        public bool Upldate(ModuleConfigration module, ToolBarButton buttons, int userKey)
        {
            List<IDaParameter> parameters = ModuleParameters(module, buttons.TaskId, userKey);
            parameters.Add(Dao.CreateParameter("TC_BUTTONNAME", DbType.String, buttons.Name));
            Dao.ExecuteNonQuery("delete from " + ConfigTable + ModuleWhere() + " and TC_BUTTONNAME = " + Token + "TC_BUTTONNAME",
                parameters.ToArray());

            Dao.ExecuteNonQuery("insert into " + ConfigTable + " (TC_TABREF, TC_MODULEREF, TC_MODULE, TC_TASKID, TC_USERKEY, TC_BUTTONNAME, TC_STATUS) values (" +
                Token + "TC_TABREF, " + Token + "TC_MODULEREF, " + Token + "TC_MODULE, " + Token + "TC_TASKID, " + Token + "TC_USERKEY, " +
                Token + "TC_BUTTONNAME, " + Token + "TC_STATUS)",
                Dao.CreateParameter("TC_TABREF", DbType.String, module.TabRef),
                Dao.CreateParameter("TC_MODULEREF", DbType.String, module.ModuleRef),
                Dao.CreateParameter("TC_MODULE", DbType.String, module.ModuleName),
                Dao.CreateParameter("TC_TASKID", DbType.Int32, buttons.TaskId),
                Dao.CreateParameter("TC_USERKEY", DbType.Int32, userKey),
                Dao.CreateParameter("TC_BUTTONNAME", DbType.String, buttons.Name),
                Dao.CreateParameter("TC_STATUS", DbType.Int32, (int)buttons.Status));
            return true;
        }

        /// <summary>
        /// 删除页签中一个模块的按钮状态；moduleRef 为 null 时删除整个页签的。
        /// </summary>
        public bool Delete(string tabRef, string moduleRef)
        {
            StringBuilder sql = new StringBuilder("delete from ").Append(ConfigTable).Append(" where TC_TABREF = ").Append(Token).Append("TC_TABREF");
            List<IDaParameter> parameters = new List<IDaParameter> { Dao.CreateParameter("TC_TABREF", DbType.String, tabRef) };
            if (moduleRef != null)
            {
                sql.Append(" and TC_MODULEREF = ").Append(Token).Append("TC_MODULEREF");
                parameters.Add(Dao.CreateParameter("TC_MODULEREF", DbType.String, moduleRef));
            }
            Dao.ExecuteNonQuery(sql.ToString(), parameters.ToArray());
            return true;
        }

        /// <summary>
        /// 用户在模块中某任务下的按钮状态：按钮名称 -> 按钮
        /// </summary>
        public Dictionary<string, ToolBarButton> QueryButtonConfigs(ModuleConfigration module, int taskId, int userKey)
        {
            Dictionary<string, ToolBarButton> buttons = new Dictionary<string, ToolBarButton>();
            using (IDataReader reader = Dao.ExecuteReader("select TC_BUTTONNAME, TC_STATUS from " + ConfigTable + ModuleWhere(),
                ModuleParameters(module, taskId, userKey).ToArray()))
            {
                while (reader.Read())
                {
                    ToolBarButton button = new ToolBarButton
                    {
                        Name = Convert.ToString(reader[0]),
                        TaskId = taskId,
                        Status = (ButtonStatus)Convert.ToInt32(reader[1])
                    };
                    buttons[button.Name] = button;
                }
            }
            return buttons;
        }

        /// <summary>
        /// 删除用户在模块中某任务下的按钮状态
        /// </summary>
        public bool Delete(ModuleConfigration module, int taskId, int userKey)
        {
            Dao.ExecuteNonQuery("delete from " + ConfigTable + ModuleWhere(), ModuleParameters(module, taskId, userKey).ToArray());
            return true;
        }

        private static string ModuleWhere()
        {
            return " where TC_TABREF = " + Token + "TC_TABREF and TC_MODULEREF = " + Token + "TC_MODULEREF and TC_TASKID = " + Token +
                "TC_TASKID and TC_USERKEY = " + Token + "TC_USERKEY";
        }

        private static List<IDaParameter> ModuleParameters(ModuleConfigration module, int taskId, int userKey)
        {
            return new List<IDaParameter>
            {
                Dao.CreateParameter("TC_TABREF", DbType.String, module.TabRef),
                Dao.CreateParameter("TC_MODULEREF", DbType.String, module.ModuleRef),
                Dao.CreateParameter("TC_TASKID", DbType.Int32, taskId),
                Dao.CreateParameter("TC_USERKEY", DbType.Int32, userKey)
            };
        }
    }
}
