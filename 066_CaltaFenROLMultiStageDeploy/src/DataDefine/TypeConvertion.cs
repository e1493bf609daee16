/*
 * Maps between the service-side shapes (types ending in InService, which use arrays and plain
 * ints) and the in-process shapes (which use lists and enums) for synchronization schemes, modes,
 * types, servers, server codes, logs and manual synchronization parameters. Each pair of overloads
 * runs in opposite directions and copies field by field into a newly created object, and
 * collection members are rebuilt rather than shared with the source. Scheme conversion calls the
 * mode, type and server-code converters for its nested members. The enum converters fall back to a
 * fixed default for any value their switch does not list. Null handling differs per method: some
 * return null for a null argument, others read the argument directly.
 */
using CaltaFen.ROL.MultiStageDeploy.CFSDataManager;
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 类型转换类
    /// </summary>
    public class TypeConvertion
    {
        /// <summary>
        /// 将  SynchSchemeInService 转换为 SynchScheme类型
        /// </summary>
        /// <param name="schemeInService"></param>
        /// <returns></returns>
        public static SynchScheme TranslateSynchScheme(SynchSchemeInService schemeInService)
        {
            // Scalar fields are copied as they are. SynchMode and SynchType go through the enum
            // converters below; C# picks the overload from the argument's static type, here the
            // InService enums.
            SynchScheme scheme = new SynchScheme();
            scheme.Id = schemeInService.Id;
            scheme.Code = schemeInService.Code;
            scheme.IsIncrement = schemeInService.IsIncrement;
            scheme.IsSchedulTask = schemeInService.IsSchedulTask;
            scheme.Order = schemeInService.Order;
            scheme.SynchMode = TranslateSynchMode(schemeInService.SynchMode);
            scheme.SynchType = TranslateSynType(schemeInService.SynchType);
            scheme.SourceDataareaCode = schemeInService.SourceDataareaCode;
            scheme.TargetDataareaCode = schemeInService.TargetDataareaCode;
            scheme.Title = schemeInService.Title;
            scheme.Userid = schemeInService.Userid;
            // A null TargetServer array leaves scheme.TargetServer unassigned. A non-null array
            // always gets a new list, even when the array is empty.
            if (schemeInService.TargetServer!= null)
            {
                scheme.TargetServer = new List<ServerCode>();
                // For an empty array the loop is skipped and the new list stays empty.
                if (schemeInService.TargetServer!=null && schemeInService.TargetServer.Length > 0)
                {
                    foreach (ServerCodeInService item in schemeInService.TargetServer)
                    {
                        // Each element goes through TranslateServerCode, so a null element becomes
                        // a null entry rather than being dropped. For example, three entries with
                        // the second one null give a three-item list whose middle item is null.
                        scheme.TargetServer.Add(TranslateServerCode(item));
                    }
                }
            }
            return scheme;
        }

        /// <summary>
        /// 将 SynchScheme类型 转换为  SynchSchemeInService
        /// </summary>
        /// <param name="scheme"></param>
        /// <returns></returns>
        public static SynchSchemeInService TranslateSynchScheme(SynchScheme scheme)
        {
            // Reverse of the overload above: it turns the list-based scheme into the array-based
            // service shape, using the same field order and the same enum converters.
            SynchSchemeInService schemeInService = new SynchSchemeInService();
            schemeInService.Id = scheme.Id;
            schemeInService.Code = scheme.Code;
            schemeInService.IsIncrement = scheme.IsIncrement;
            schemeInService.IsSchedulTask = scheme.IsSchedulTask;
            schemeInService.Order = scheme.Order;
            schemeInService.SynchMode = TranslateSynchMode(scheme.SynchMode);
            schemeInService.SynchType = TranslateSynType(scheme.SynchType);
            schemeInService.SourceDataareaCode = scheme.SourceDataareaCode;
            schemeInService.TargetDataareaCode = scheme.TargetDataareaCode;
            schemeInService.Title = scheme.Title;
            schemeInService.Userid = scheme.Userid;

            if (scheme.TargetServer != null)
            {
                // The array is sized up front to the list count. With two servers it has length 2,
                // and each slot i is filled from position i of the list through ElementAt, so
                // order is kept.
                schemeInService.TargetServer = new ServerCodeInService[scheme.TargetServer.Count];

                if (scheme.TargetServer != null && scheme.TargetServer.Count > 0)
                {
                    for (int i = 0; i < scheme.TargetServer.Count; i++)
                    {
                        schemeInService.TargetServer[i] = TranslateServerCode(scheme.TargetServer.ElementAt(i));
                    }
                }
            }
            return schemeInService;
        }

        /// <summary>
        /// 将  SynchModeInService期定到SynchMode
        /// </summary>
        /// <param name="synchModeInService"></param>
        /// <returns></returns>
        public static SynchMode TranslateSynchMode(SynchModeInService synchModeInService)
        {
            // Push is the starting value, so any SynchModeInService value other than Pull or Push
            // also comes back as Push; an undefined integer cast to the enum is one example.
            SynchMode mode = SynchMode.Push;
            switch (synchModeInService)
            {
                case SynchModeInService.Pull:
                    mode = SynchMode.Pull;
                    break;
                case SynchModeInService.Push:
                    mode = SynchMode.Push;
                    break;
            }
            return mode;
        }

        /// <summary>
        /// 将  SynchMode期定到SynchModeInService
        /// </summary>
        /// <param name="synchModeInService"></param>
        /// <returns></returns>
        public static SynchModeInService TranslateSynchMode(SynchMode synchModeInService)
        {
            // Same mapping in the other direction: a SynchMode value that is neither Pull nor Push
            // comes back as SynchModeInService.Push.
            SynchModeInService mode = SynchModeInService.Push;
            switch (synchModeInService)
            {
                case SynchMode.Pull:
                    mode = SynchModeInService.Pull;
                    break;
                case SynchMode.Push:
                    mode = SynchModeInService.Push;
                    break;
            }
            return mode;
        }

        /// <summary>
        /// 将InService数据类型转Server数据类型
        /// </summary>
        /// <param name="serverInService">InService数据类型</param>
        /// <returns></returns>
        public static Server TranslateServerType(ServerInService serverInService)
        {
            // Requires a non-null ServerInService whose CodeInService is also non-null, because
            // its Code string is read directly to build the ServerCode.
            Server server = new Server();
            server.Code = new ServerCode(serverInService.CodeInService.Code);
            server.Description = serverInService.Description;
            server.EntityCodePrefix = serverInService.EntityCodePrefix;
            server.ID = serverInService.ID;
            server.Ip = serverInService.Ip;
            server.IsLocal = serverInService.IsLocal;
            server.IsOpen = serverInService.IsOpen;
            server.IsUsed = serverInService.IsUsed;
            server.KeyEnd = serverInService.KeyEnd;
            server.KeyStart = serverInService.KeyStart;
            server.Order = serverInService.Order;

            //附属服务器备机
            server.BackupServerUrl = serverInService.Backup_ServerUrl;
            // RootEntityKeys is copied into a new list sized to the array length, so later changes
            // to one collection do not affect the other. A null array leaves server.RootEntityKeys
            // unassigned.
            if (serverInService.RootEntityKeys != null)
            {
                server.RootEntityKeys = new List<string>(serverInService.RootEntityKeys.Length);
                foreach (string item in serverInService.RootEntityKeys)
                {
                    server.RootEntityKeys.Add(item);
                }
            }
            server.ServerUrl = serverInService.ServerUrl;
            server.Title = serverInService.Title;
            server.UserCode = serverInService.UserCode;
            server.UserPwd = serverInService.UserPwd;
            return server;
        }

        /// <summary>
        /// 将Server数据类型转InService数据类型
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        public static ServerInService TranslateServerType(Server server)
        {
            // A new ServerCodeInService is created every time and filled from
            // server.Code.ToString(), the reverse of building a ServerCode from a string in the
            // other overload. server.Code must be non-null.
            ServerInService serverInService = new ServerInService();
            serverInService.CodeInService = new ServerCodeInService();
            serverInService.CodeInService.Code = server.Code.ToString();
            serverInService.Description = server.Description;
            serverInService.EntityCodePrefix = server.EntityCodePrefix;
            serverInService.ID = server.ID;
            serverInService.Ip = server.Ip;
            serverInService.IsLocal = server.IsLocal;
            serverInService.IsOpen = server.IsOpen;
            serverInService.IsUsed = server.IsUsed;
            serverInService.KeyEnd = server.KeyEnd;
            serverInService.KeyStart = server.KeyStart;
            serverInService.Order = server.Order;

            if (server.RootEntityKeys != null)
            {
                // ToArray makes a separate copy, so the service object does not share its key
                // collection with server.
                serverInService.RootEntityKeys = server.RootEntityKeys.ToArray();

            }

            serverInService.ServerUrl = server.ServerUrl;
            serverInService.Title = server.Title;
            serverInService.UserCode = server.UserCode;
            serverInService.UserPwd = server.UserPwd;

            //附属服务器备机
            serverInService.Backup_ServerUrl = server.BackupServerUrl;

            return serverInService;
        }
        /// <summary>
        /// 将  SynchTypeInService期定到SynchType
        /// </summary>
        /// <param name="synchTypeInService"></param>
        /// <returns></returns>
        public static SynchType TranslateSynType(SynchTypeInService synchTypeInService)
        {
            // UnKnow is both the starting value and an explicit case. Any SynchTypeInService value
            // outside the eleven listed cases therefore also comes back as SynchType.UnKnow.
            SynchType type = SynchType.UnKnow;
            switch (synchTypeInService)
            {
                case SynchTypeInService.Actor:
                    type = SynchType.Actor;
                    break;
                case SynchTypeInService.Data:
                    type = SynchType.Data;
                    break;
                case SynchTypeInService.Entity:
                    type = SynchType.Entity;
                    break;
                case SynchTypeInService.Enum:
                    type = SynchType.Enum;
                    break;
                case SynchTypeInService.Parameter:
                    type = SynchType.Parameter;
                    break;
                case SynchTypeInService.Portal:
                    type = SynchType.Portal;
                    break;
                case SynchTypeInService.Program:
                    type = SynchType.Program;
                    break;
                case SynchTypeInService.Server:
                    type = SynchType.Server;
                    break;
                case SynchTypeInService.UnKnow:
                    type = SynchType.UnKnow;
                    break;
                case SynchTypeInService.Formula:
                    type = SynchType.Formula;
                    break;
                case SynchTypeInService.PrintTemplate:
                    type = SynchType.PrintTemplate;
                    break;
            }
            return type;

        }

        /// <summary>
        /// 将  SynchType期定到SynchTypeInService
        /// </summary>
        /// <param name="synchTypeInService"></param>
        /// <returns></returns>
        public static SynchTypeInService TranslateSynType(SynchType synchTypeInService)
        {
            // Mirror of the mapping above with the same eleven cases. A SynchType value not named
            // here returns SynchTypeInService.UnKnow.
            SynchTypeInService type = SynchTypeInService.UnKnow;

            switch (synchTypeInService)
            {
                case SynchType.Actor:
                    type = SynchTypeInService.Actor;
                    break;
                case SynchType.Data:
                    type = SynchTypeInService.Data;
                    break;
                case SynchType.Entity:
                    type = SynchTypeInService.Entity;
                    break;
                case SynchType.Enum:
                    type = SynchTypeInService.Enum;
                    break;
                case SynchType.Parameter:
                    type = SynchTypeInService.Parameter;
                    break;
                case SynchType.Portal:
                    type = SynchTypeInService.Portal;
                    break;
                case SynchType.Program:
                    type = SynchTypeInService.Program;
                    break;
                case SynchType.Server:
                    type = SynchTypeInService.Server;
                    break;
                case SynchType.Formula:
                    type = SynchTypeInService.Formula;
                    break;
                case SynchType.PrintTemplate:
                    type = SynchTypeInService.PrintTemplate;
                    break;
                case SynchType.UnKnow:
                    type = SynchTypeInService.UnKnow;
                    break;

            }
            return type;
        }

        /// <summary>
        /// 将  ServerCodeInService转换为 ServerCode类型
        /// </summary>
        /// <param name="serverCode"></param>
        /// <returns></returns>
        public static ServerCode TranslateServerCode(ServerCodeInService serverCode)
        {
            // Null passes through as null, which lets the scheme conversion keep null list
            // entries. Otherwise a new ServerCode is built from the Code string.
            if (serverCode == null)
            {
                return null;
            }
            return new ServerCode(serverCode.Code);
        }

        /// <summary>
        /// 将  ServerCode类型转换为ServerCodeInService
        /// </summary>
        /// <param name="serverCode"></param>
        /// <returns></returns>
        public static ServerCodeInService TranslateServerCode(ServerCode serverCode)
        {
            // Casting to object forces a reference comparison. This bypasses any == operator that
            // ServerCode may overload, so only a true null reference takes this branch.
            if ((object)serverCode == null)
            {
                return null;
            }
            ServerCodeInService codeInService = new ServerCodeInService();
            // The code string comes from ToString. For a round trip through both overloads to
            // return the same code, ServerCode.ToString and the ServerCode(string) constructor
            // must agree.
            codeInService.Code = serverCode.ToString();
            return codeInService;
        }

        /// <summary>
        /// 将同步日志数据类型（SynchLog）转换为InService数据类型（SynchLogInService）
        /// </summary>
        /// <param name="synchLog">同步日志</param>
        /// <returns></returns>
        public static SynchLogInService TranslateSynchLogType(SynchLog synchLog)
        {
            // Requires a non-null synchLog. The six fields are copied one to one, with no
            // conversion.
            SynchLogInService synchLogInService = new SynchLogInService();
            synchLogInService.Date = synchLog.Date;
            synchLogInService.Info = synchLog.Info;
            synchLogInService.IsImportLog = synchLog.IsImportLog;
            synchLogInService.OperateServerCode = synchLog.OperateServerCode;
            synchLogInService.SynchId = synchLog.SynchId;
            synchLogInService.IsError = synchLog.IsError;
            return synchLogInService;
        }

        /// <summary>
        /// 将InService数据类型（SynchManualParaInService）转换为手工同步条件数据类型（SynchManualPara）
        /// </summary>
        /// <param name="synchManualParaInService">手工同步条件业务数据类型</param>
        /// <returns></returns>
        public static SynchManualPara TranslateSynchManualParaType(SynchManualParaInService synchManualParaInService)
        {
            // A null argument gives null instead of an empty parameter object.
            if (synchManualParaInService == null)
            {
                return null;
            }
            SynchManualPara synchManualParaInServicePara = new SynchManualPara();
            synchManualParaInServicePara.AreaCode = synchManualParaInService.AreaCode;
            // EntityIds, FormIds and RootEntityKeys are each copied element by element into a new
            // list, but only when the source array is non-null. A null array leaves the list
            // property unassigned, and an empty array gives an empty list.
            if (synchManualParaInService.EntityIds != null)
            {
                synchManualParaInServicePara.EntityIds = new List<string>();
                foreach (string item in synchManualParaInService.EntityIds)
                {
                    synchManualParaInServicePara.EntityIds.Add(item);
                }
            }
            if (synchManualParaInService.FormIds != null)
            {
                synchManualParaInServicePara.FormIds = new List<int>();
                foreach (int item in synchManualParaInService.FormIds)
                {
                    synchManualParaInServicePara.FormIds.Add(item);
                }
            }
            if (synchManualParaInService.RootEntityKeys != null)
            {
                synchManualParaInServicePara.RootEntityKeys = new List<string>();
                foreach (string item in synchManualParaInService.RootEntityKeys)
                {
                    synchManualParaInServicePara.RootEntityKeys.Add(item);
                }
            }
            synchManualParaInServicePara.Period = synchManualParaInService.Period;
            synchManualParaInServicePara.TaskId = synchManualParaInService.TaskId;
            synchManualParaInServicePara.Increment = synchManualParaInService.Increment;
            // The service side holds SynMode, SynType and SynSource as plain integers, which are
            // passed through TransType.GetSynMode, GetSynType and GetSynSource. The opposite
            // overload turns the same three properties back into integers with an (int) cast, so a
            // round trip keeps the value only if those TransType methods map by the same numbers.
            synchManualParaInServicePara.SynMode=TransType.GetSynMode(synchManualParaInService.SynMode);
            synchManualParaInServicePara.SynType=TransType.GetSynType(synchManualParaInService.SynType);
            synchManualParaInServicePara.SynSource = TransType.GetSynSource(synchManualParaInService.SynSource);
            synchManualParaInServicePara.SynTime = synchManualParaInService.SynTime;
            synchManualParaInServicePara.UserID = synchManualParaInService.UserID;
            synchManualParaInServicePara.ErrorInfo = synchManualParaInService.ErrorInfo;
            synchManualParaInServicePara.LastSynTime = synchManualParaInService.LastSynTime;
            synchManualParaInServicePara.RequestServer = synchManualParaInService.RequestServer;
            synchManualParaInServicePara.ObjectServer = synchManualParaInService.ObjectServer;
            synchManualParaInServicePara.SynFileName = synchManualParaInService.SynFileName;
            synchManualParaInServicePara.GroupServerCodeStr = synchManualParaInService.GroupServerCodeStr;
            return synchManualParaInServicePara;
        }

        /// <summary>
        /// 将手搞同步条件数据类型（SynchManualParaType）转换为InService数据类型（SynchManualParaInService）
        /// </summary>
        /// <param name="synchManualPara">手工同步条件数据类型</param>
        /// <returns></returns>
        public static SynchManualParaInService TranslateSynchManualParaType(SynchManualPara synchManualPara)
        {
            // Null in gives null out, matching the opposite overload.
            if (synchManualPara == null)
            {
                return null;
            }
            SynchManualParaInService synchManualParaInService = new SynchManualParaInService();
            synchManualParaInService.AreaCode = synchManualPara.AreaCode;
            if (synchManualPara.EntityIds != null)
            {
                // Each array is sized to the list Count and filled by index through ElementAt. A
                // list of three entity ids becomes an array of length 3 in the same order; the
                // FormIds and RootEntityKeys blocks below work the same way.
                synchManualParaInService.EntityIds = new string[synchManualPara.EntityIds.Count];
                for (int i = 0; i < synchManualPara.EntityIds.Count; i++)
                {
                    synchManualParaInService.EntityIds[i] = synchManualPara.EntityIds.ElementAt(i);
                }
            }
            if (synchManualPara.FormIds != null)
            {
                synchManualParaInService.FormIds = new int[synchManualPara.FormIds.Count];
                for (int i = 0; i < synchManualPara.FormIds.Count; i++)
                {
                    synchManualParaInService.FormIds[i] = synchManualPara.FormIds.ElementAt(i);
                }
            }
            if (synchManualPara.RootEntityKeys != null)
            {
                synchManualParaInService.RootEntityKeys = new string[synchManualPara.RootEntityKeys.Count];
                for (int i = 0; i < synchManualPara.RootEntityKeys.Count; i++)
                {
                    synchManualParaInService.RootEntityKeys[i] = synchManualPara.RootEntityKeys.ElementAt(i);
                }
            }
            synchManualParaInService.Period = synchManualPara.Period;
            synchManualParaInService.TaskId = synchManualPara.TaskId;
            synchManualParaInService.Increment = synchManualPara.Increment;
            // These enums cross as their underlying integers: a member whose value is 1 is sent as
            // 1.
            synchManualParaInService.SynMode = (int)synchManualPara.SynMode;
            synchManualParaInService.SynType = (int)synchManualPara.SynType;
            synchManualParaInService.SynSource = (int)synchManualPara.SynSource;
            synchManualParaInService.SynTime = synchManualPara.SynTime;
            synchManualParaInService.UserID = synchManualPara.UserID;
            synchManualParaInService.ErrorInfo = synchManualPara.ErrorInfo;
            synchManualParaInService.LastSynTime = synchManualPara.LastSynTime;
            synchManualParaInService.RequestServer = synchManualPara.RequestServer;
            synchManualParaInService.ObjectServer = synchManualPara.ObjectServer;
            synchManualParaInService.SynFileName = synchManualPara.SynFileName;
            synchManualParaInService.GroupServerCodeStr = synchManualPara.GroupServerCodeStr;
            return synchManualParaInService;
        }

        /// <summary>
        /// 将  SynchLogInService转换为 SynchLog类型
        /// </summary>
        /// <param name="synchLogInService"></param>
        /// <returns></returns>
        public static SynchLog TranslateSynchLogType(SynchLogInService synchLogInService)
        {
            // Builds the log through SynchLog's constructor, passing id, info, date, operating
            // server code, import flag and error flag in that positional order. That order must
            // match the constructor's parameter list. Requires a non-null argument.
            return new SynchLog(synchLogInService.SynchId, synchLogInService.Info, synchLogInService.Date, synchLogInService.OperateServerCode, synchLogInService.IsImportLog, synchLogInService.IsError);
        }
    }
}
