/*
 * Drives a SAX-style handler from System.Xml's pull reader. The public parse overloads only open
 * an XmlReader with shared settings and pass it to the private parse, which walks the nodes and
 * turns each kind it handles into handler calls. Every run brackets its events with startDocument
 * and endDocument, and a malformed document ends in fatalError rather than an exception.
 */
using System.IO;
using System.Xml;

/// <summary>
/// A SAX-style parser over XmlReader: reads the document and hands its events, in order, to the
/// handler (start and end of the document and of each element, text, comments and CDATA).
/// </summary>
public class XmlSAXDocumentManager
{
	public static XmlSAXDocumentManager NewInstance()
	{
		return new XmlSAXDocumentManager();
	}

	/// <summary>A parser with the same settings as the given one.</summary>
	public static XmlSAXDocumentManager CloneInstance(XmlSAXDocumentManager instance)
	{
		return new XmlSAXDocumentManager();
	}

	public void parse(XmlSourceSupport source, XmlSaxDefaultHandler handler)
	{
		// A set Bytes takes precedence; Uri is used only when Bytes is null.
		if (source.Bytes != null)
		{
			parse(source.Bytes, handler);
		}
		else
		{
			using (XmlReader reader = XmlReader.Create(source.Uri, Settings()))
			{
				parse(reader, handler);
			}
		}
	}

	public void parse(Stream stream, XmlSaxDefaultHandler handler)
	{
		// The reader is disposed at the end, but with the default CloseInput the stream stays open
		// and remains the caller's.
		using (XmlReader reader = XmlReader.Create(stream, Settings()))
		{
			parse(reader, handler);
		}
	}

	private static XmlReaderSettings Settings()
	{
		XmlReaderSettings settings = new XmlReaderSettings();
		// The DOCTYPE is skipped instead of processed, so its declarations have no effect, and no
		// XmlResolver is set.
		settings.DtdProcessing = DtdProcessing.Ignore;
		settings.XmlResolver = null;
		return settings;
	}

	private static void parse(XmlReader reader, XmlSaxDefaultHandler handler)
	{
		handler.startDocument();
		try
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						string uri = reader.NamespaceURI;
						string localName = reader.LocalName;
						string qName = reader.Name;
						bool empty = reader.IsEmptyElement;
						SaxAttributesSupport attributes = new SaxAttributesSupport();
						if (reader.MoveToFirstAttribute())
						{
							do
							{
								// Namespace declarations, default or prefixed, are not passed on
								// as attributes; every other attribute is reported with type
								// "CDATA".
								if (reader.Prefix != "xmlns" && reader.Name != "xmlns")
								{
									attributes.Add(reader.NamespaceURI, reader.LocalName, reader.Name, "CDATA", reader.Value);
								}
							}
							while (reader.MoveToNextAttribute());
							// Moves the reader back to the element so that the next Read continues
							// after it.
							reader.MoveToElement();
						}
						handler.startElement(uri, localName, qName, attributes);
						// An empty element yields no EndElement node, so its end is reported here
						// to keep start and end events paired.
						if (empty)
						{
							handler.endElement(uri, localName, qName);
						}
						break;
					case XmlNodeType.EndElement:
						handler.endElement(reader.NamespaceURI, reader.LocalName, reader.Name);
						break;
					case XmlNodeType.Text:
					case XmlNodeType.SignificantWhitespace:
						char[] text = reader.Value.ToCharArray();
						handler.characters(text, 0, text.Length);
						break;
					case XmlNodeType.CDATA:
						char[] data = reader.Value.ToCharArray();
						handler.startCDATA();
						handler.characters(data, 0, data.Length);
						handler.endCDATA();
						break;
					case XmlNodeType.Whitespace:
						char[] space = reader.Value.ToCharArray();
						handler.ignorableWhitespace(space, 0, space.Length);
						break;
					case XmlNodeType.Comment:
						char[] comment = reader.Value.ToCharArray();
						handler.comment(comment, 0, comment.Length);
						break;
					case XmlNodeType.ProcessingInstruction:
						handler.processingInstruction(reader.Name, reader.Value);
						break;
				}
			}
		}
		catch (XmlException e)
		{
			// Only XmlException becomes fatalError; parsing stops at that point and endDocument
			// still follows. Any other exception leaves without endDocument.
			handler.fatalError(e);
		}
		handler.endDocument();
	}
}
