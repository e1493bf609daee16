/*
 * Wraps label XML shaped as /labels/label elements, each with a name attribute and a text value,
 * so labels can be read and written by zero-based position and converted to and from the XML
 * string.
 */
using System.Xml;

namespace CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.New
{
			public class BatchPrintLabels
			{
				private readonly XmlDocument _doc;

				public BatchPrintLabels()
				{
					_doc = new XmlDocument();
				}
				public BatchPrintLabels(string labels)
				{
					_doc = new XmlDocument();
					_doc.XmlResolver = null;
					// A null string leaves an empty document, so Count is 0.
					if(labels != null)
						_doc.LoadXml(labels);
				}

				public int Count
				{
					get
					{
						XmlNodeList list = _doc.SelectNodes("/labels/label");
						if(list != null)
						{
							return list.Count;
						}
						else
						{
							return 0;	
						}
					}
				}

				public string GetLabel(int index)
				{
					// XPath positions start at 1, so index 0 selects /labels/label[1].
					// Out-of-range indexes return null.
					XmlNode node = _doc.SelectSingleNode(string.Format("/labels/label[{0}]",index+1));
					if(node != null)
					{
						XmlAttribute attr = node.Attributes["name"];
						if(attr != null)
						{
							return attr.Value;
						}
						else
						{
							return null;
						}
					}
					else
					{
						return null;
					}

				}


				public string this[int index]
				{
					get
					{
						XmlNode node = _doc.SelectSingleNode(string.Format("/labels/label[{0}]",index+1));
						if(node != null)
						{
							return node.InnerText;
						}
						else
						{
							return null;
						}

					}
					set
					{
						// Setting an index with no matching label does nothing.
						XmlNode node = _doc.SelectSingleNode(string.Format("/labels/label[{0}]",index+1));
						if(node != null)
						{
							node.InnerText = value;
						}
					}
				}

				public static implicit operator BatchPrintLabels(string labels)
				{
					if(labels == null)return null;
					BatchPrintLabels result = new BatchPrintLabels(labels);
					return result;
				}

				/// <summary>
				/// Gives the document's OuterXml. ToString does not give the markup, so use this
				/// conversion to get the XML text.
				/// </summary>
				public static implicit operator string(BatchPrintLabels printLabels)
				{
					if(printLabels == null)return null;
					return printLabels._doc.OuterXml;
				}

				public override string ToString()
				{
					return this._doc.ToString();
				}

				public override int GetHashCode()
				{
					return this._doc.GetHashCode();
				}

			}
}
