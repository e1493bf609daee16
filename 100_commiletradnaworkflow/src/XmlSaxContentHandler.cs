/// <summary>
/// Receives parse callbacks for document content: document start and end, elements, prefix
/// mappings, character data, ignorable whitespace, processing instructions and skipped entities.
/// </summary>
public interface XmlSaxContentHandler
{
	/// <summary>
	/// Text arrives as a slice of ch: length characters beginning at index start.
	/// </summary>
	void characters(char[] ch, int start, int length);

	void endDocument();

	void endElement(string namespaceURI, string localName, string qName);

	void endPrefixMapping(string prefix);

	void ignorableWhitespace(char[] Ch, int Start, int Length);

	void processingInstruction(string target, string data);

	void setDocumentLocator(XmlSaxLocator locator);

	void skippedEntity(string name);

	void startDocument();

	void startElement(string namespaceURI, string localName, string qName, SaxAttributesSupport atts);

	void startPrefixMapping(string prefix, string uri);
}
