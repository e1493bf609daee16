/*
 * Exception type for HTML-to-PDF failures that carries only a message.
 */
using System;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class HtmlToPdfException:ApplicationException
    {
        public HtmlToPdfException(string msg):base(msg){ }
    }
}
