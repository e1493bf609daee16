/*
 * Carries a work paper's data: company and offset-class key/value lists, subject rows, investment
 * offset entries, and an int-keyed map of subject-code decimals. It is built so that both binary
 * and XML serialization can carry it. Rows and InvestData serialize directly. The pair lists and
 * the nested dictionary are hidden from XmlSerializer and exposed instead through KeyValue array
 * properties that convert on every get and set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using CaltaFen.ROL.Communicate;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Company;


namespace CaltaFen.ROL.CFS.Service.Entities
{
    [System.Serializable]
    public class WorkPaperData
    {
        /// <summary>
        /// XmlIgnore only affects XmlSerializer. KeyValuePair's Key and Value are read-only, so
        /// XmlSerializer does not write them, and it cannot serialize a Dictionary at all. These
        /// members therefore travel in XML through the *Items properties, while [Serializable]
        /// binary serialization still stores them directly.
        /// </summary>
        [XmlIgnore]
        public List<KeyValuePair<string, string>> Companys;
        [XmlIgnore]
        public List<KeyValuePair<int, string>> CldClass;
        public List<WorkPaperRow> Rows { get; set; }
        public List<InvestCompanyCldData> InvestData;

        [XmlIgnore]
        public Dictionary<int, Dictionary<string, decimal>> CalcSubjectQMZB;

        /// <summary>
        /// Companys、CldClass 与 CalcSubjectQMZB 在 SOAP 传输中的形式（键值数组，见 KeyValue）
        /// </summary>
        [XmlArray("Companys")]
        public KeyValue<string, string>[] CompanysItems
        {
            // Builds a new array on each read, so changing an element of the returned array does
            // not change Companys. Assign the whole array back to apply a change.
            get { return Companys == null ? null : Companys.Select(p => new KeyValue<string, string>(p.Key, p.Value)).ToArray(); }
            // Replaces Companys with a new list rather than merging into it. A null array sets
            // Companys to null.
            set { Companys = value == null ? null : value.Select(p => new KeyValuePair<string, string>(p.Key, p.Value)).ToList(); }
        }

        [XmlArray("CldClass")]
        public KeyValue<int, string>[] CldClassItems
        {
            get { return CldClass == null ? null : CldClass.Select(p => new KeyValue<int, string>(p.Key, p.Value)).ToArray(); }
            set { CldClass = value == null ? null : value.Select(p => new KeyValuePair<int, string>(p.Key, p.Value)).ToList(); }
        }

        [XmlArray("CalcSubjectQMZB")]
        public KeyValue<int, KeyValue<string, decimal>[]>[] CalcSubjectQMZBItems
        {
            get
            {
                // Converts both levels. An int key mapped to a null inner dictionary becomes a
                // null array, so {3: {"1001": 10.5}, 4: null} becomes [(3, [("1001", 10.5)]), (4,
                // null)].
                return CalcSubjectQMZB == null ? null : CalcSubjectQMZB.Select(p => new KeyValue<int, KeyValue<string, decimal>[]>(p.Key,
                    p.Value == null ? null : p.Value.Select(v => new KeyValue<string, decimal>(v.Key, v.Value)).ToArray())).ToArray();
            }
            set
            {
                // ToDictionary throws ArgumentException on a repeated key at either level.
                // Incoming arrays must therefore have unique int keys, and unique subject codes
                // within each inner array.
                CalcSubjectQMZB = value == null ? null : value.ToDictionary(p => p.Key,
                    p => p.Value == null ? null : p.Value.ToDictionary(v => v.Key, v => v.Value));
            }
        }
    }

    /// <summary>
    /// 抵消录数据
    /// </summary>
    [Serializable]
    public class InvestCompanyCldData
    {
        public string Dwzdm { get; set; }
        public int RuleId { get; set; }

        public int Direct { get; set; }
        public string SubjectCode { get; set; }
        public decimal Money { get; set; }
    }

    [System.Serializable]
    public class CldClassData
    {
        public decimal Df { get; set; }        
        public decimal Jf { get; set; }        
        public decimal Zj { get; set; }        
        public decimal Js { get; set; }   
        
        /// <summary>
        /// 对冲类型数据值
        /// </summary>
        public decimal CldData { get; set; }
    }

    [System.Serializable]
    public class WorkPaperRow
    {
        public string SubjectID { get; set; }
        public string SubjectName { get; set; }
        public int Level { get; set; }

        public List<decimal> CompanyData { get; set; }
        public List<decimal> CompanyQMZB { get; set; }
        public List<decimal> CompanyQCZB { get; set; }

        public List<CldClassData> CldClassData { get; set; }

        /// <summary>
        /// 抒消
        /// </summary>
        public decimal HJS { get; set; }
        /// <summary>
        /// 抒消前
        /// </summary>
        public decimal HBS { get; set; }
        /// <summary>
        /// 借方
        /// </summary>
        public decimal JF { get; set; }
        /// <summary>
        /// 贷方
        /// </summary>
        public decimal DF { get; set; }
        public decimal ZJ { get; set; }
        public decimal JS { get; set; }
        /// <summary>
        /// 抵消数
        /// </summary>
        public decimal DXS { get; set; }
    }


    [System.Serializable]
    public class WorkPaperSourceData
    {
        /// <summary>
        /// The inner dictionaries are keyed by Subject objects, so lookups depend on Subject's own
        /// Equals and GetHashCode. CttRecordData is an untyped DataTable.
        /// </summary>
        public Dictionary<string, Dictionary<Subject, decimal>> SubjectFinalData { get; set; }

        public DataTable CttRecordData { get; set; }
    }
}
