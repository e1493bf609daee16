using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CaltaFen.ROL.DataTransfer.DataImportExport.Until
{
    /// <summary>
    /// Shared code and description, written as XML attributes by every node type.
    /// </summary>
    [Serializable]
    public class BaseClass
    {
        /// <summary>
        /// 唯一编码，编码体系内部唯一
        /// </summary>
        [XmlAttribute("code")]
        public string Code { get; set; }

        /// <summary>
        /// 设置项名称
        /// </summary>
        [XmlAttribute("description")]
        public string Description { get; set; }

    }

    /// <summary>
    /// 项目节点
    /// </summary>
    [Serializable]
    public class Project : BaseClass
    {
        /// <summary>
        /// 报表周期
        /// </summary>
        [XmlAttribute("period")]
        public string Period { get; set; }
        /// <summary>
        /// 报表年份
        /// </summary>
        [XmlAttribute("TaskYear")]
        public int TaskYear { get; set; }
        /// <summary>
        /// 周期类型
        /// </summary>
        [XmlAttribute("TaskType")]
        public string TaskType { get; set; }
        /// <summary>
        /// 顶层统计单位代码
        /// </summary>
        [XmlAttribute("statunit")]
        public string StatUnit { get; set; }
        /// <summary>
        /// 顶层统计单位名称
        /// </summary>
        [XmlAttribute("statunitname")]
        public string StatUnitName { get; set; }
        /// <summary>
        /// 总上报单位个数
        /// </summary>
        [XmlAttribute("unittotal")]
        public int UnitTotal { get; set; }
        /// <summary>
        /// 是否包含外部统计单位信息，0为不包含，1为包含
        /// </summary>
        [XmlAttribute("external")]
        public int External { get; set; }
        /// <summary>
        /// 字段分隔符
        /// </summary>
        [XmlElement("splitsym")]
        public string SplitSym { get; set; }
        /// <summary>
        /// 字段括号符
        /// </summary>
        [XmlElement("enclosesym")]
        public string EncloseSym { get; set; }
        /// <summary>
        /// 换行符
        /// </summary>
        [XmlElement("linesym")]
        public string LineSym { get; set; }
        /// <summary>
        /// 日期格式
        /// </summary>
        [XmlElement("dateformat")]
        public string DateFormat { get; set; }
        /// <summary>
        /// 单位表格
        /// </summary>
        public unitcat unitcat { get; set; }
        /// <summary>
        /// 数据报表
        /// </summary>
        [XmlElement(ElementName = "", IsNullable = false)]
        public List<Report> report { get; set; }
        /// <summary>
        /// 指标节点
        /// </summary>
        public category Categorys { get; set; }

    }

    /// <summary>
    /// 单位代码
    /// </summary>
    [Serializable]
    public class unitcat : BaseClass
    {
        /// <summary>
        /// 数据文件名
        /// </summary>
        [XmlAttribute("datafile")]
        public string DataFile { get; set; }
        /// <summary>
        /// 文件记录数
        /// </summary>
        [XmlAttribute("recordcount")]
        public int RecordCount { get; set; }
        /// <summary>
        /// 字段定义
        /// </summary>
        [XmlElement(ElementName = "Column", IsNullable = false)]
        public List<column> Column { get; set; }
    }

    /// <summary>
    /// 字段定义
    /// </summary>
    [Serializable]
    public class column : BaseClass
    {
        /// <summary>
        /// 序号
        /// </summary>
        [XmlAttribute("index")]
        public int Index { get; set; }
        /// <summary>
        /// 字段名
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }
        /// <summary>
        /// 字段类型
        /// </summary>
        [XmlAttribute("type")]
        public DjbDataType Type { get; set; }
        /// <summary>
        /// 字段长度
        /// </summary>
        [XmlAttribute("Length")]
        public int Length { get; set; }
        /// <summary>
        /// 度量单位
        /// </summary>
        [XmlAttribute("Unit")]
        public string Unit { get; set; }
        /// <summary>
        /// 枚举项
        /// </summary>
        [XmlAttribute("EnumItem")]
        public string EnumItem { get; set; }
        /// <summary>
        /// 使用公式
        /// </summary>
        [XmlAttribute("Exp")]
        public string Exp { get; set; }
    }

    /// <summary>
    /// 数据报表
    /// </summary>
    [Serializable]
    public class Report : BaseClass
    {

        /// <summary>
        /// 上报单位个数
        /// </summary>
        [XmlAttribute("unitcount")]
        public int UnitCount { get; set; }
        /// <summary>
        /// 报表名称
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }
        /// <summary>
        /// 基础表
        /// </summary>
        public basetable basetable { get; set; }
        /// <summary>
        /// 副表
        /// </summary>
        [XmlElement(ElementName = "", IsNullable = false)]
        public List<subtable> subtable { get; set; }
    }

    /// <summary>
    /// 表定义
    /// </summary>
    [Serializable]
    public class basetable : BaseClass
    {
        /// <summary>
        /// 文件名
        /// </summary>
        [XmlAttribute("datafile")]
        public string DataFile { get; set; }
        /// <summary>
        /// 记录数
        /// </summary>
        [XmlAttribute("recordcount")]
        public string RecordCount { get; set; }
        /// <summary>
        /// 列定义
        /// </summary>
        [XmlElement(ElementName = "", IsNullable = false)]
        public List<column> Column { get; set; }
    }

    /// <summary>
    /// 副表定义
    /// </summary>
    [Serializable]
    public class subtable : BaseClass
    {
        /// <summary>
        /// 文件名
        /// </summary>
        [XmlAttribute("datafile")]
        public string DataFile { get; set; }
        /// <summary>
        /// 记录数
        /// </summary>
        [XmlAttribute("recordcount")]
        public int RecordCount { get; set; }
        /// <summary>
        /// 列定义
        /// </summary>
        [XmlElement(ElementName = "")]
        public List<column> Column { get; set; }
    }

    /// <summary>
    /// 汇总表定义
    /// </summary>
    [Serializable]
    public class sumtable
    {

    }

    /// <summary>
    /// 指标节点
    /// </summary>
    [Serializable]
    public class category : BaseClass
    {
        /// <summary>
        /// 条目集合
        /// </summary>
        [XmlElement(ElementName = "", IsNullable = false)]
        public List<item> Items { get; set; }
    }

    /// <summary>
    /// 指标条目
    /// </summary>
    [Serializable]
    public class item : BaseClass
    {
        /// <summary>
        /// 指标名称
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }
        /// <summary>
        /// 指标类型
        /// </summary>
        [XmlAttribute("type")]
        public string Type { get; set; }
        /// <summary>
        /// 度量单位
        /// </summary>
        [XmlAttribute("unit")]
        public string Unit { get; set; }
    }

    /// <summary>
    /// 枚举值节点
    /// </summary>
    [Serializable]
    public class EnumItem : BaseClass
    {
        /// <summary>
        /// 条目集合
        /// </summary>
        [XmlElement(ElementName = "", IsNullable = false)]
        public List<item> subtable { get; set; }

    }

}
