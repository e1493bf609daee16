/*
 * Maps an XML element's ref attribute and text onto a serializable Word, and declares an empty
 * Layout control.
 */
using System;





using System.Xml;

using System.Xml.Serialization;

namespace Portal.API
{
	[System.Serializable()]
    public class Word
    {
        [XmlAttribute("ref")]
        public string reference = "";

        [XmlText()]
        public string val = "";
    }
    public class Layout : CaltaFen.ROL.UI.Model.ModelUserControl
    {
    }
}
