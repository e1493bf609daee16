using System.Xml;

namespace CaltaFen.ROL.Survey.Common
{

    public interface ICtrlBase : ICtrl
    {
        /// <summary>
        /// 位置
        /// </summary>
        string Location { get; set; }
        /// <summary>
        /// 数据源
        /// </summary>
        int LinkId { get; set; }
        /// <summary>
        /// 维度
        /// </summary>
        string Dimension { get; set; }
        /// <summary>
        /// 控件类型
        /// </summary>
        CtrlType OptType { get; set; }
        /// <summary>
        /// Writes this control as an XML element.
        /// </summary>
        XmlElement ToXml(XmlDocument xmlDoc);

        /// <summary>
        /// 从XML初始化
        /// </summary>
        void FromXml(XmlElement xmlElement);
    }
}
