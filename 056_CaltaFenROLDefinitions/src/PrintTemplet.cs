/*
 * Stores a print template for a form: its group id, form id, print data, label text, server code,
 * update time and a flag for changed large data. CheckAndComplete performs no checks. CopyFrom
 * copies ID and every property this class declares, and IsCustomTemplet parses PrintData again on
 * every read.
 */
using System;
using System.Xml;

/**
 * 名称：打印模板定义
 * 内容：打印数据
 */
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 打印模板定义
    /// </summary>
    [Serializable]
    public class PrintTemplet : BaseDefine
    {
        /// <summary>
        /// 打印模板组编码
        /// </summary>
        public int TempletGroupId { get; set; }

        /// <summary>
        /// 报表标识
        /// </summary>
        public int FormId { get; set; }

        /// <summary>
        /// 模板数据
        /// </summary>
        public string PrintData { get; set; }
                             
        /// <summary>
        /// 模板标签
        /// </summary>
        public string PrintLabels { get; set; }

        /// <summary>
        /// 验证和完善
        /// </summary>
        public override void CheckAndComplete()
        {

        }

        /// <summary>
        /// 上次修改日期
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 服务器代码
        /// </summary>
        public string ServerCode { get; set; }

        /// <summary>
        /// 大数据字段变更标识
        /// </summary>
        public bool BigDataChanged { get; set; }

        #region 属性
        /// <summary>
        /// 拷贝数据
        /// </summary>
        /// <param name="obj"></param>
        public void CopyFrom(PrintTemplet obj)
        {
            // obj must not be null, since its members are read directly.
            ID = obj.ID;
            TempletGroupId = obj.TempletGroupId;
            FormId = obj.FormId;
            PrintData = obj.PrintData;
            PrintLabels = obj.PrintLabels;
            this.ServerCode = obj.ServerCode;
            UpdateTime = obj.UpdateTime;
            BigDataChanged = obj.BigDataChanged;
        }

        /// <summary>
        /// 判断当前打印模板是否是自定义
        /// </summary>
        public bool IsCustomTemplet
        {
            get
            {
                // Null or empty print data is never custom.
                if (string.IsNullOrEmpty(PrintData))
                {
                    return false;
                }

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver set, external entities and DTDs are not fetched while parsing.
                xmlDoc.XmlResolver = null;
                try
                {
                    // Any parse error is swallowed and reported as not custom, so only well-formed
                    // XML counts as a custom template.
                    xmlDoc.LoadXml(PrintData);
                }
                catch 
                {
                    return false;
                }
                
                return true;
            }
        }
        #endregion
    }
}
