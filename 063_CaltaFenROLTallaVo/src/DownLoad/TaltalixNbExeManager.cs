/*
 * Builds the ';'-separated message string sent to the NB program and writes timestamped trace
 * lines about that exchange.
 */
using System;
using System.Diagnostics;
using CaltaFen.ROL.TallaVo.Common;

namespace CaltaFen.ROL.TallaVo.DownLoad
{
    /// <summary>
    /// 组织发给NB程序的消息串并记录跟NB程序通讯的日志
    /// </summary>
    public static class TaltalixNbExeManager
    {
        /// <summary>
        /// 生成发送给NB程序的消息串：各参数按顺序以';'分隔，是否使用xml写作"1"/"0"，任务类型写作其数值
        /// </summary>
        public static string GetSendMessageString(string credential, string nbTransScript, string nbTaskPath, string transTaskPath,
            string period, bool isUseXml, string userName, TaltalixDownConst.TaltalixTaskType taskType)
        {
            // Eight fields in a fixed order. With isUseXml true and a task type of value 2, the
            // last three are "1;<user>;2". Values are joined without escaping, so a ';' inside a
            // value adds a field.
            string[] parameters =
                {
                    credential, nbTransScript, nbTaskPath, transTaskPath, period, isUseXml ? "1" : "0", userName,
                    ((byte)taskType).ToString()
                };
            return string.Join(";", parameters);
        }

        /// <summary>
        /// 写跟NB程序通讯的跟踪日志
        /// </summary>
        public static void TraceMsg(string msg)
        {
            // The timestamp uses local time.
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss} TaltalixNbExe: {1}", DateTime.Now, msg));
        }
    }
}
