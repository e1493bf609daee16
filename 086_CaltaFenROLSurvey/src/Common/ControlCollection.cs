/*
 * Holds survey control descriptors and their XML form. CtrlBase carries a control's key, title,
 * location, link ID, dimension and operation type, and writes or reads them as one element.
 * ControlCollection stores controls keyed by their Dimension, not by their Key. ToXml and FromXml
 * use the same attribute names, with the title as element text. Key falls back to Location when
 * unset, so a control can be serialized before a key is assigned.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace CaltaFen.ROL.Survey.Common
{
    /// <summary>
    /// Description of ControlBase.
    /// </summary>
    public class CtrlBase : ICtrlBase
    {
        private string _key;
        /// <summary>
        /// Key
        /// </summary>
        public string Key
        {
            get
            {
                // Falls back to Location and keeps the copy: if Location is "A" at the first read,
                // Key stays "A" even after Location changes. While Location is still null nothing
                // is cached, and later reads try again.
                if (_key == null)
                {
                    _key = Location;
                }
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// LinkId
        /// </summary>
        public int LinkId { get; set; }

        /// <summary>
        /// 维度
        /// </summary>
        public string Dimension { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public CtrlType OptType { get; set; }



        /// <summary>
        /// Writes an element named "controll" with five attributes and the title as inner text.
        /// CreateElement only creates the node owned by xmlDoc, so the caller must append the
        /// returned element. Reading Key here applies the Location fallback.
        /// </summary>
        public XmlElement ToXml(XmlDocument xmlDoc)
        {
            XmlElement xmlElement = xmlDoc.CreateElement("controll");
            xmlElement.SetAttribute("key", this.Key);
            xmlElement.SetAttribute("dimension", this.Dimension);
            xmlElement.SetAttribute("linkid", this.LinkId.ToString());
            xmlElement.SetAttribute("location", this.Location);
            xmlElement.SetAttribute("opttype", this.OptType.ToString());
            xmlElement.InnerText = this.Title;

            return xmlElement;
        }

        /// <summary>
        /// Reads back what ToXml wrote. GetAttribute returns an empty string for a missing
        /// attribute, so Key becomes "" rather than null and no longer falls back to Location.
        /// </summary>
        public void FromXml(System.Xml.XmlElement xmlElement)
        {
            if (xmlElement == null)
                return;

            this.Key = xmlElement.GetAttribute("key");
            this.Title = xmlElement.InnerText;
            this.Dimension = xmlElement.GetAttribute("dimension");
            this.Location = xmlElement.GetAttribute("location");
            int linkId = 0;
            // A missing or non-numeric linkid leaves LinkId at 0 instead of throwing.
            Int32.TryParse(xmlElement.GetAttribute("linkid"), out linkId);
            this.LinkId = linkId;
            // Enum.Parse here is case-sensitive. It throws when opttype is empty or is not a
            // CtrlType name or number, so the element must carry a value like the one ToXml
            // writes.
            this.OptType = (CtrlType)Enum.Parse(typeof(CtrlType), xmlElement.GetAttribute("opttype"));
        }
    }

    public class ControlCollection : IControlCollection
    {
        /// <summary>
        /// Keyed by Dimension. A null Dimension makes AddCtrl throw, because Dictionary rejects
        /// null keys.
        /// </summary>
        Dictionary<string, ICtrlBase> _ctrlDict = new Dictionary<string, ICtrlBase>();
        public void AddCtrl(ICtrlBase ctrlBase)
        {
            // The first control for a dimension wins. Adding another control with the same
            // Dimension is silently ignored rather than replacing the first.
            if (!_ctrlDict.ContainsKey(ctrlBase.Dimension))
            {
                _ctrlDict.Add(ctrlBase.Dimension, ctrlBase);
            }
        }

        public void ClearAll()
        {
            _ctrlDict.Clear();
        }

        public void Remove(string dimension)
        {
            if (_ctrlDict.ContainsKey(dimension))
            {
                _ctrlDict.Remove(dimension);
            }
        }

        public bool ContainsKey(string dimension)
        {
            return _ctrlDict != null && _ctrlDict.ContainsKey(dimension);
        }

        /// <summary>
        /// Returns null for an unknown dimension instead of throwing KeyNotFoundException.
        /// </summary>
        public ICtrlBase this[string dimension]
        {
            get
            {
                if (_ctrlDict != null && _ctrlDict.ContainsKey(dimension))
                {
                    return _ctrlDict[dimension];
                }
                else
                {
                    return null;
                }
            }
        }

        public IEnumerator<ICtrlBase> GetEnumerator()
        {
            return _ctrlDict.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns the dictionary's live value collection, so controls added or removed later show
        /// up in it. Dictionary does not guarantee the enumeration order.
        /// </summary>
        public IEnumerable<ICtrlBase> GetAllOptions()
        {
            return _ctrlDict.Values;                        
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }        
    }
}
