/*
 * Gives the local server its multi-stage view from appSettings, read afresh on every property
 * access, and caches only the local Server object, built lazily under a lock. LocalServerManager
 * reads LocalServer through this object each time, so ResetLocalServer and ClearLocalServer take
 * effect for it at once. Every synchronization manager and every synchronization query throws the
 * exception made by NoMultiStage. The stage count decides AllowMultiStageDeploy and IsRootServer
 * but does not change what the managers return.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.MultiStageDeploy.SynExtensions;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
    /// <summary>
    /// The local server's multi-stage data manager. Its settings are the module's appSettings
    /// (ConstData.MultiConfig_*): MSDStageNum, MSDIsRootServer, MSDLocalIP, MSDlocalUrl, AllowCFS.
    /// Without a stage count the server is a single server: it is the root of its own network (the
    /// server with the empty code), has no upper or lower servers and nothing to synchronize.
    /// </summary>
    public class MSDDataManager : IMSDDataManager
    {
        /// <summary>
        /// Guards _localServer, so concurrent first reads build it only once and a reset never
        /// interleaves with a read.
        /// </summary>
        private readonly object _lock = new object();
        private Server _localServer;
        private readonly LocalServerManager _serverManager;

        public MSDDataManager()
        {
            _serverManager = new LocalServerManager(this);
        }

        public IContext Context { get; set; }

        public IServerManager ServerManager
        {
            get { return _serverManager; }
        }

        public Server LocalServer
        {
            get
            {
                lock (_lock)
                {
                    // Built on first use; callers share one instance until ResetLocalServer or
                    // ClearLocalServer replaces it.
                    if (_localServer == null)
                    {
                        _localServer = LoadLocalServer();
                    }
                    return _localServer;
                }
            }
        }

        /// <summary>
        /// Rebuilds at once from the current settings, while ClearLocalServer only drops the cache
        /// so that the next read rebuilds it.
        /// </summary>
        public void ResetLocalServer()
        {
            lock (_lock)
            {
                _localServer = LoadLocalServer();
            }
        }

        public void ClearLocalServer()
        {
            lock (_lock)
            {
                _localServer = null;
            }
        }

        private Server LoadLocalServer()
        {
            // Id 1 and the empty code; the address and URL are copied from the settings at the
            // time of the call, as empty strings when unset.
            Server server = new Server(1, string.Empty);
            server.Title = "本服务器";
            server.Ip = MultiLocalIP;
            server.ServerUrl = MultiLocalUrl;
            server.IsUsed = true;
            server.IsOpen = true;
            server.IsLocal = true;
            return server;
        }

        /// <summary>
        /// A single server is the head of its own network; in a multi-stage network the setting says.
        /// </summary>
        public bool IsRootServer
        {
            // True when no positive stage count is set. Otherwise MSDIsRootServer must read "true"
            // in any case: stage count 3 with "True" gives true, with "yes" gives false.
            get { return !AllowMultiStageDeploy || string.Equals(Setting(ConstData.MultiConfig_IsRootServer), "true", StringComparison.OrdinalIgnoreCase); }
        }

        public int MultiStageCount
        {
            get
            {
                int count;
                // A missing or unparsable setting gives 0; a negative value is returned as is and,
                // like 0, leaves AllowMultiStageDeploy false.
                return int.TryParse(Setting(ConstData.MultiConfig_StageCount), out count) ? count : 0;
            }
        }

        public string MultiLocalIP
        {
            get { return Setting(ConstData.MultiConfit_LocalIP) ?? string.Empty; }
        }

        public string MultiLocalUrl
        {
            get { return Setting(ConstData.MultiConfig_LocalUrl) ?? string.Empty; }
        }

        public bool AllowMultiStageDeploy
        {
            get { return MultiStageCount > 0; }
        }

        public bool AllowCFS
        {
            // Independent of the stage count; only "true", in any case, enables it.
            get { return string.Equals(Setting(ConstData.MultiConfig_AllowCFS), "true", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// A single server keeps no server table.
        /// </summary>
        public bool ServerTableInited
        {
            get { return false; }
        }

        public DateTime GetSysDateTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Every server with its entity keys: a single server owns no entities of another server.
        /// </summary>
        public Dictionary<int, List<string>> AllServerEntityKeys
        {
            get { return new Dictionary<int, List<string>>(); }
        }

        public void ResetAllServerEntitys()
        {
        }

        /// <summary>
        /// Throws on every call whatever the arguments, as do the two methods after it.
        /// </summary>
        public string GetAllCanSynInTask(string tasksqs, string entityids, string areacode, bool filterDataUpload)
        {
            throw NoMultiStage();
        }

        public string GetAllCanSynInTask(int taskid, int[] formids, string[] periods, string[] entityids, string areacode, bool filterDataUpload)
        {
            throw NoMultiStage();
        }

        public List<string> GetAllSqsInTask(int taskid)
        {
            throw NoMultiStage();
        }

        // The synchronization's managers work between servers: a single server has none of them.
        public ISynchSchemeManager SchemeManager { get { throw NoMultiStage(); } }
        public ISynchSchemeGroupManager GroupManager { get { throw NoMultiStage(); } }
        public ISynchSchemeLinkManager LinkManager { get { throw NoMultiStage(); } }
        public ISynchHistoryManager HistoryManager { get { throw NoMultiStage(); } }
        public IMSDParaDelHistoryManager MsdParaDelHistoryManager { get { throw NoMultiStage(); } }
        public ISynchLogManager LogManager { get { throw NoMultiStage(); } }
        public IServerMutexManager ServerMutexManager { get { throw NoMultiStage(); } }
        public IPublishHistoryManager PublishHistoryManager { get { throw NoMultiStage(); } }
        public IServerTaskConfigManager ServerTaskConfigManager { get { throw NoMultiStage(); } }
        public ISynIncRecordManager SynIncRecordManager { get { throw NoMultiStage(); } }
        public IAuthorityDelHistory AuthorityDelHistory { get { throw NoMultiStage(); } }
        public ISynchServiceManager SynchServiceManager { get { throw NoMultiStage(); } }
        public ISynchServiceResponse SynchServiceResponse { get { throw NoMultiStage(); } }
        public IMSDDataUploadManager MSDDataUploadManager { get { throw NoMultiStage(); } }
        public IEnumOperationHistoryManager EnumOperationHistoryManager { get { throw NoMultiStage(); } }
        public ICFSDelLogManager CFSDelLogManager { get { throw NoMultiStage(); } }
        public ISynExtensionsManager SynExtensionsManager { get { throw NoMultiStage(); } }

        /// <summary>
        /// Returns the exception rather than throwing it, so each caller writes throw and the stack
        /// trace starts at that caller; internal so LocalServerManager can use it.
        /// </summary>
        internal static MultiStageException NoMultiStage()
        {
            return new MultiStageException("本服务器没有配置上下级服务器，不能进行多级部署的操作");
        }

        private static string Setting(string key)
        {
            // AppSettings gives null for a missing key; the properties above turn that into an
            // empty string, 0 or false.
            return ConfigurationManager.AppSettings[key];
        }
    }
}
