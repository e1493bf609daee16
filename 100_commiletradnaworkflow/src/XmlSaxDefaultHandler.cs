/*
 * One base class implements the content, error, entity and lexical handler interfaces with virtual
 * methods, so a single subclass can serve in all four roles. It needs to override only the events
 * it uses. Every method but error and fatalError does nothing.
 */
using System.Xml;

/// <summary>
/// SAX handler that ignores every event; handlers override the events they need. Errors other
/// than warnings end the parse.
/// </summary>
public class XmlSaxDefaultHandler : XmlSaxContentHandler, XmlSaxErrorHandler, XmlSaxEntityResolver, XmlSaxLexicalHandler
{
	/// <summary>
	/// Only ch[start] to ch[start + length - 1] belong to this event, so an override should copy
	/// that range rather than read the whole array.
	/// </summary>
	public virtual void characters(char[] ch, int start, int length)
	{
	}

	public virtual void endDocument()
	{
	}

	public virtual void endElement(string uri, string localName, string qName)
	{
	}

	public virtual void endPrefixMapping(string prefix)
	{
	}

	public virtual void ignorableWhitespace(char[] ch, int start, int length)
	{
	}

	public virtual void processingInstruction(string target, string data)
	{
	}

	public virtual void setDocumentLocator(XmlSaxLocator locator)
	{
	}

	public virtual void skippedEntity(string name)
	{
	}

	public virtual void startDocument()
	{
	}

	/// <summary>
	/// An override reads attributes by qualified name through SaxAttributesSupport.GetValue, which
	/// gives null for an attribute the element lacks.
	/// </summary>
	public virtual void startElement(string uri, string localName, string qName, SaxAttributesSupport attributes)
	{
	}

	public virtual void startPrefixMapping(string prefix, string uri)
	{
	}

	public virtual void error(XmlException exception)
	{
		throw exception;
	}

	public virtual void fatalError(XmlException exception)
	{
		throw exception;
	}

	/// <summary>
	/// A warning is dropped here, so the parse goes on.
	/// </summary>
	public virtual void warning(XmlException exception)
	{
	}

	/// <summary>Resolves no entity itself (null: the parser reads the entity as named).</summary>
	public virtual XmlSourceSupport resolveEntity(string publicId, string systemId)
	{
		return null;
	}

	public virtual void comment(char[] ch, int start, int length)
	{
	}

	public virtual void endCDATA()
	{
	}

	public virtual void endDTD()
	{
	}

	public virtual void endEntity(string name)
	{
	}

	public virtual void startCDATA()
	{
	}

	public virtual void startDTD(string name, string publicId, string systemId)
	{
	}

	public virtual void startEntity(string name)
	{
	}
}
