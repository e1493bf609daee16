/*
 * Turns the Detail element of a SoapException into plain error fields by reading the Error
 * element's ErrorNumber, ErrorMessage, ErrorSource, ErrorTrace and ExceptionType children. Any
 * child that is missing leaves its field at the default: an empty string, or System.Exception for
 * the type. The parameterless constructor leaves all defaults in place.
 */
using System;
using System.Xml;
using System.Web.Services.Protocols;


namespace CaltaFen.ROL.BM.Common
{
    public class SoapExceptionTrans
    {
        public string ErrorNumber = string.Empty;
        public string ErrorMessage = string.Empty;
        public string ErrorSource = string.Empty;
        public string ErrorTrace = string.Empty;
        public Type ExceptionTyppe = Type.GetType("System.Exception");

        public SoapExceptionTrans()
        {

        }

        public SoapExceptionTrans(SoapException soapEx)
        {
            //解析soap异常的消息部分detail元素的内容
            XmlDocument xmlDoc = new XmlDocument();
            // Setting XmlResolver to null stops external DTDs and entities from being fetched
            // while the detail is parsed.
            xmlDoc.XmlResolver = null;
            // The soapEx.Detail node must be present, since its OuterXml is read directly.
            xmlDoc.LoadXml(soapEx.Detail.OuterXml);
            if (xmlDoc.DocumentElement != null)
            {
                // The path is relative to the detail's document element, so Error must be its
                // direct child.
                XmlNode errNode = xmlDoc.DocumentElement.SelectSingleNode("Error");
                if (errNode != null)
                {
                    XmlNode soapErrorNumberNode = errNode.SelectSingleNode("ErrorNumber");
                    if (soapErrorNumberNode != null)
                    {
                        this.ErrorNumber = soapErrorNumberNode.InnerText;
                    }

                    XmlNode soapErrorMessageNode = errNode.SelectSingleNode("ErrorMessage");
                    if (soapErrorMessageNode != null)
                    {
                        this.ErrorMessage = soapErrorMessageNode.InnerText;
                    }

                    XmlNode soapErrorSourceNode = errNode.SelectSingleNode("ErrorSource");
                    if (soapErrorSourceNode != null)
                    {
                        this.ErrorSource = soapErrorSourceNode.InnerText;
                    }

                    XmlNode soapErrorTraceNode = errNode.SelectSingleNode("ErrorTrace");
                    if (soapErrorTraceNode != null)
                    {
                        this.ErrorTrace = soapErrorTraceNode.InnerText;
                    }

                    XmlNode soapExceptionTypeNode = errNode.SelectSingleNode("ExceptionType");
                    if (soapExceptionTypeNode != null)
                    {
                        this.ExceptionTyppe = ExceptionStringToExceptionType(soapExceptionTypeNode.InnerText);
                    }
                }
            }
        }

        /// <summary>
        /// 将异常字符串转换为异常类型
        /// </summary>
        /// <param name="exceptionString"></param>
        /// <returns></returns>
        private static Type ExceptionStringToExceptionType(string exceptionString)
        {
            // Type.GetType returns null when the name cannot be resolved, for example a type that
            // is not assembly-qualified and lives outside mscorlib and the calling assembly. In
            // that case ExceptionTyppe ends up null rather than keeping its default.
            Type exceptionTyppe = Type.GetType(exceptionString);
            return exceptionTyppe;
        }

    }
}
