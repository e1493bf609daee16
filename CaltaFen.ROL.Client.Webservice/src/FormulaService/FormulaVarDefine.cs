/*
 * Carries one formula variable definition between client and formula service as XML; XmlSerializer
 * fills it through the implicit parameterless constructor and the public setters, so both must
 * stay.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormulaService
{
    /// <summary>
    /// 公式变量定义在服务上的传输形式
    /// </summary>
    [Serializable]
    [XmlType(Namespace = FormulaService.ServiceNamespace)]
    public class FormulaVarDefine
    {
        public int ID { get; set; }

        public string Title { get; set; }

        public string Order { get; set; }

        public string VarCode { get; set; }

        /// <summary>
        /// VarType and InitType travel as enum member names, so both enums must keep the server's
        /// names.
        /// </summary>
        public VariableType VarType { get; set; }

        public int FractionDigits { get; set; }

        public int VarLen { get; set; }

        public VarInitType InitType { get; set; }

        public string InitVal { get; set; }

        public int EnumIdNumber { get; set; }

        public int TaskId { get; set; }

        public DateTime UpdateTime { get; set; }

        public string ServerCode { get; set; }
    }
}
