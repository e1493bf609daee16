/*
 * Holds survey table and field name strings with field length limits, plus two lazily computed
 * static values guarded by one shared lock. ServerCode reads the local server code from the
 * multi-stage deploy manager once, and only when multi-stage deployment is allowed.
 * EnumFieldGroupId looks up a field group by title in task 0 and caches its ID.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.Survey.Paras
{
    public class SurveyParasConst
    {
        public static string TableWD = "WD";
        public static string FdStrZdm = "DWZDM";
        public static string FdStrSq = "SQ";
        public static string FdStrWd = "WD";
        public static string FdStrTopic = "TOPIC";
        // 应答人数
        public static string FdStrSurveyCount = "SURVEYCOUNT";
        // 投票人数和投票弃权人数
        public static string FdStrTopicCount = "OPTCOUNT";
        public static string FdStrInt = "FDINT";
        public static string FdStrBool = "FDBOOL";
        public static string FdStrStr = "FDSTR";
        public static string FdStrDate = "FDDATE";
        public static string FdStrDouble = "FDDOUBLE";
        public static string FdStrDicPre = "FDDIC";
        public static string FdStrIp = "FDIP";
        public static string FdStrArea = "FDAREA";
        public static string FdStrHost = "FDHOST";

        public static string FdStrFDate = "FDFDATE";
        public static string FdStrLDate = "FDLDATE";
        public static string FdStrCount = "FDCOUNT";
        public static string FdStrState = "FDSTATE";

        public static int LenStrZdm = 40;
        public static int LenStrSq = 9;
        public static int LenStrWd = 10;
        public static int LenStrTopic = 10;
        public static int LenFdInt = 18;
        public static int LenFdDouble = 18;
        public static int LenFdStr = 4000;
    }

    internal class SurveyParasUtil
    {
        /// <summary>
        /// A separate flag lets a null server code count as computed, so the manager is asked only
        /// once even when deployment is off.
        /// </summary>
        static bool _serverCodeInited;
        static string _serverCode;

        /// <summary>
        /// Zero means not yet looked up, so a group whose ID is 0 would be queried again on every
        /// read.
        /// </summary>
        static int _enumFieldGroup;

        public static string ServerCode
        {
            get
            {
                
                // _obj is declared below, but static initializers run before any static member is
                // used, so the lock exists by the first read.
                lock (_obj)
                {
                    if (!_serverCodeInited)
                    {
                        if (MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy)
                        {
                            _serverCode = MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString();
                        }
                        _serverCodeInited = true;
                    }
                    return _serverCode;
                }
            }

        }

        public static int EnumFieldGroupId
        {
            get
            {
                lock (_obj)
                {
                    if (_enumFieldGroup == 0)
                    {
                        // When several groups share this title, the first one returned is used.
                        List<FieldGroup> group = DesignCtrl.DataCtrl.QueryFieldGroupByTitleInTask(0, "字典分组");
                        if (group.Count > 0)
                        {
                            _enumFieldGroup = group[0].ID;
                        }
                        else
                        {
                            // The field stays 0 after this throw, so the next read retries the
                            // lookup.
                            throw new Exception("获取默认字典分组出错");
                        }
                    }
                    return _enumFieldGroup;
                }
            }

        }

        /// <summary>
        /// Both getters use this one lock, so reads of either property wait on each other.
        /// </summary>
        static object _obj = new object();
    }
}
