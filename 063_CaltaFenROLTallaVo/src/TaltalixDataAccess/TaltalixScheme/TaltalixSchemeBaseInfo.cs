/*
 * Holds one scheme row and derives its display strings. Every constructor runs InitValue, which
 * looks up the RO task definition by id and throws NoRoTaskException if it is missing, so an
 * instance always has a task flag and title. The constructor taking a server code builds the
 * display title from the owning server, while the others stamp the local server code and use the
 * plain title. Guid strings and the task display title are computed on first use and cached.
 */
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme
{
    public class TaltalixSchemeBaseInfo : ITableData
    {
        public Guid SchemeGuid { get; private set; }

        public string Title { get; private set; }

        private string RolTaskFlag { get; set; }
        private string RolTaskTitle { get; set; }
        // others
        private string _nbTaskGuidStr;
        public int RoTaskId { get; private set; }
        public Guid NbTaskGuid { get; private set; }
        public string NbTaskGuidStr
        {
            get
            {
                if (string.IsNullOrEmpty(_nbTaskGuidStr))
                {
                    // The N format gives 32 hex digits with no hyphens; caching is consistent
                    // because only constructors set NbTaskGuid.
                    _nbTaskGuidStr = NbTaskGuid.ToString("N");
                }
                return _nbTaskGuidStr;
            }
        }

        private string _transTaskGuidStr;
        public Guid TransTaskGuid { get; private set; }
        public string TransTaskGuidStr
        {
            get
            {
                if (string.IsNullOrEmpty(_transTaskGuidStr))
                {
                    _transTaskGuidStr = TransTaskGuid.ToString("N");
                }
                return _transTaskGuidStr;
            }
        }
        public string NbTransScript { get; private set; }
        public DateTime SchemeLastTime { get; private set; }
        public string ServerCode { get; private set; }

        private readonly string _displayTitle;
        public TaltalixSchemeBaseInfo(Guid schemeGuid, string title, int roTaskId, Guid nbTaskGuid, Guid transTaskGuid, string nbTransScript, DateTime schemeLastTime, string serverCode)
        {
            SchemeGuid = schemeGuid;

            InitValue(title, roTaskId, nbTaskGuid, transTaskGuid, nbTransScript, schemeLastTime);

            ServerCode = serverCode;
            // Ordinal comparison of the server code strings; a match shows the plain title, and
            // anything else looks the server up to append its title.
            bool isLocalServer = MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString() == ServerCode;
            if (isLocalServer)
            {
                _displayTitle = Title;
            }
            else
            {
                Server server = MSDManagerFactory.GetDataManageInstance().ServerManager.FindServer(new ServerCode(serverCode));
                // For example, title Budget on a server titled North displays as Budget[North].
                _displayTitle = string.Format("{0}[{1}]", Title, server.Title);
            }
        }
        public TaltalixSchemeBaseInfo(string title, int roTaskId, Guid nbTaskGuid, Guid transTaskGuid, string nbTransScript, DateTime schemeLastTime)
        {
            // A new scheme gets a fresh Guid and is always owned by the local server, so its
            // display title is just Title.
            SchemeGuid = Guid.NewGuid();

            InitValue(title, roTaskId, nbTaskGuid, transTaskGuid, nbTransScript, schemeLastTime);


            ServerCode = MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString();
            _displayTitle = Title;
        }
        private void InitValue(string title, int roTaskId, Guid nbTaskGuid, Guid transTaskGuid, string nbTransScript, DateTime schemeLastTime)
        {
            Title = title;
            RoTaskId = roTaskId;

            var taskDefn = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(roTaskId);

            if (taskDefn == null)
            {
                // Thrown before NbTaskGuid and the later fields are set, so no instance exists for
                // a scheme whose RO task is gone.
                throw new NoRoTaskException(roTaskId, title);
            }
            RolTaskFlag = taskDefn.TaskSign;
            RolTaskTitle = taskDefn.Title;

            NbTaskGuid = nbTaskGuid;

            TransTaskGuid = transTaskGuid;
            NbTransScript = nbTransScript;
            SchemeLastTime = schemeLastTime;
        }

        /// <summary>
        /// Chains to the new-scheme constructor, then replaces the generated Guid with the given
        /// one; ServerCode is still the local server's.
        /// </summary>
        public TaltalixSchemeBaseInfo(Guid guid, string title, int roTaskId, Guid nbTaskGuid, Guid transTaskGuid, string nbTransScript, DateTime schemeLastTime)
            : this(title, roTaskId, nbTaskGuid, transTaskGuid, nbTransScript, schemeLastTime)
        {
            SchemeGuid = guid;
        }

        public string GetDisplayTitle()
        {
            return _displayTitle; //为呈现给用户的标题，根据不同的节点，显示的Title键不同。
        }
        private string _guidStr;
        public string GetGuidStr() // 用于Guid不方便使用的地方
        {
            if (string.IsNullOrEmpty(_guidStr))
            {
                _guidStr = SchemeGuid.ToString("N");
            }
            return _guidStr;
        }

        private string _roTaskTitle;
        public string GetRoTaskDisplayTitle()
        {
            if (string.IsNullOrEmpty(_roTaskTitle))
            {
                _roTaskTitle = GetRoTaskDisplayTitle(RolTaskFlag, RolTaskTitle);
            }
            return _roTaskTitle;
        }

        /// <summary>
        /// Joins flag and title with a bar, e.g. flag T01 and title Sales give T01|Sales.
        /// </summary>
        public static string GetRoTaskDisplayTitle(string taskFlag, string taskTitle)
        {
            return string.Format("{0}|{1}", taskFlag, taskTitle);
        }
    }

    public class NoRoTaskException : ApplicationException
    {
        /// <summary>
        /// Placeholder {1} is the scheme title and {0} the task id, so the message names the scheme
        /// before the task.
        /// </summary>
        internal NoRoTaskException(int taskId, string schemeTitle)
            : base(string.Format("方案【{1}】对应的任务【{0}】不存在。", taskId, schemeTitle))
        {

        }
    }
}
