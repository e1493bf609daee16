/*
 * Holds one operation log entry: a level, a bracketed level label, a short result text, a
 * description and an explanation. Static helpers collect entries in a list and filter them by
 * level. The shorter constructors derive the label and result text from the level. Every
 * constructor stores the description with the label in front, so descriptions read back already
 * carry their level. The helpers work on the caller's list as given, and filtered results keep
 * list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;

namespace CaltaFen.ROL.BLL
{
    public class OpLog
    {
        private LogType _logType;
        private string _typeName;
        private string _rlo;
        private string _description;
        private string _explain;

        public LogType LogType
        {
            get
            {
                return _logType;
            }
            set
            {
                _logType = value;
            }
        }

        public string TypeName
        {
            get
            {
                return _typeName;
            }
            set
            {
                _typeName = value;
            }
        }
        public string RLO
        {
            get
            {
                return _rlo;
            }
            set
            {
                _rlo = value;
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        public string Explain
        {
            get
            {
                return _explain;
            }
            set
            {
                _explain = value;
            }
        }

        public OpLog(LogType logType, string typeName, string rlo, string description, string explain)
        {
            this._logType = logType;
            this._typeName = typeName;
            this._rlo = rlo;
            // The caller's label goes in front of the description with one space; for example,
            // label "X" and description "saved" give "X saved".
            this._description = this._typeName + " " + description;
            this._explain = explain;
        }

        public OpLog(LogType logType, string description, string explain)
        {
            this._logType = logType;
            // Error, Warming and Info each get their own label and result text, and any other
            // level falls back to the error texts, so it is shown as an error.
            switch (logType)
            {
                case LogType.Error:
                    this._typeName = "【错误】";
                    this._rlo = "执行失败";
                    break;
                case LogType.Warming:
                    this._typeName = "【警告】";
                    this._rlo = "数据初始化失败";
                    break;
                case LogType.Info:
                    this._typeName = "【提示】";
                    this._rlo = "执行成功";
                    break;
                default:
                    this._typeName = "【错误】";
                    this._rlo = "执行失败";
                    break;
            }
            this._description = this._typeName + " " + description;
            this._explain = explain;
        }

        /// <summary>
        /// Same mapping as the three-argument constructor, with an empty, non-null explanation.
        /// </summary>
        public OpLog(LogType logType, string description)
        {
            this._logType = logType;
            switch (logType)
            {
                case LogType.Error:
                    this._typeName = "【错误】";
                    this._rlo = "执行失败";
                    break;
                case LogType.Warming:
                    this._typeName = "【警告】";
                    this._rlo = "数据初始化失败";
                    break;
                case LogType.Info:
                    this._typeName = "【提示】";
                    this._rlo = "执行成功";
                    break;
                default:
                    this._typeName = "【错误】";
                    this._rlo = "执行失败";
                    break;
            }
            this._description = this._typeName + " " + description;
            this._explain = "";
        }

        public static void AppendOpLog(List<OpLog> opLogs, OpLog opLog)
        {
            // Entries are appended in call order, and that order is what the filter helpers later
            // return.
            opLogs.Add(opLog);
        }

        public static int GetCountByLogType(List<OpLog> opLogs, LogType logType)
        {
            // FindAll builds the filtered list and Count() gives its length, which is zero when no
            // entry has the level.
            return opLogs.FindAll(delegate(OpLog oneLog)
            {
                return oneLog.LogType == logType;
            }).Count();
        }

        public static List<OpLog> GetListByLogType(List<OpLog> opLogs, LogType logType)
        {
            return opLogs.FindAll(delegate(OpLog oneLog)
            {
                return oneLog.LogType == logType;
            });
        }

        /// <summary>
        /// Returns the matching descriptions in list order as an array; when nothing matches, the
        /// array is empty with length 0, not null.
        /// </summary>
        public static string[] GetDescriptionByLogType(List<OpLog> opLogs, LogType logType)
        {
            List<OpLog> list = opLogs.FindAll(delegate(OpLog oneLog)
            {
                return oneLog.LogType == logType;
            });
            int count = list.Count;
            string[] descriptions = new string[count];
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    descriptions[i] = list[i].Description;
                }
            }
            return descriptions;
        }
        /// <summary>
        /// Copies every description, whatever its level, in list order.
        /// </summary>
        public static string[] GetAllDescription(List<OpLog> opLogs)
        {
            int count = opLogs.Count;
            string[] descriptions = new string[count];
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    descriptions[i] = opLogs[i].Description;
                }
            }
            return descriptions;
        }
    }
}
