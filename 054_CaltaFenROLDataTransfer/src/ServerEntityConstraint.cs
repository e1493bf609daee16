/*
 * Server form of the unit-code constraint; it reuses the base length-rule splitting and adds a
 * fixed flag, IsEnforceReport, plus a string form of the two rules.
 */
using System.Linq;
using CaltaFen.ROL.DataTransfer.Interface;


namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 服务端定义 客户端单位代码约束 
    /// </summary>
    public class ServerEntityConstraint : ClientEntityConstraint
    {
        private bool _IsEnforceReport;
        /// <summary>
        /// 是否强制同步操作
        /// </summary>
        public bool IsEnforceReport
        {
            get { return _IsEnforceReport; }
        }

        public ServerEntityConstraint(string dwzdmgc, string dwzdmcdgc, bool isEnforceReport)
            : base(dwzdmgc, dwzdmcdgc)
        {
            _IsEnforceReport = isEnforceReport;
        }

        /// <summary>
        /// 根据客户端的DWzDM 获取服务端的
        /// </summary>
        /// <param name="dwzdm"></param>
        /// <returns></returns>
        public string GetDwzdmByClientDwzdm( string dwzdm)
        {
            // Gives the same result as the base GetEntityKeyByDWZDM: with rule "2;3", "AB123XY"
            // gives AB123.
            string[] valueList = GetFieldsByDWZDM(dwzdm);
            return string.Join("", valueList);
        }

        /// <summary>
        /// 根据分隔符生成ToString
        /// </summary>
        /// <param name="split"></param>
        /// <returns></returns>
        public string ToString(string split)
        {
            // The length rule comes first, then the code rule. With split "," and length rule
            // "2;3", the result starts with "2;3,".
            return string.Join(split, new string[] { DWZDMCDGC, DWZDMGC });
        }
    }
}
