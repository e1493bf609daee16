using System.IO;

/// <summary>
/// The input of a SAX parse: a byte stream, or a document's address.
/// </summary>
public class XmlSourceSupport
{
	public XmlSourceSupport(Stream byteStream)
	{
		Bytes = byteStream;
	}

	public XmlSourceSupport(string uri)
	{
		Uri = uri;
	}

	public Stream Bytes { get; set; }

	public string Uri { get; set; }
}
