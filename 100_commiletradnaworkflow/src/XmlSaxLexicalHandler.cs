/// <summary>
/// Receives lexical parse events: comments, the edges of CDATA sections and entities, and the start
/// and end of the DTD.
/// </summary>
public interface XmlSaxLexicalHandler
{
	void comment(char[] ch, int start, int length);

	void endCDATA();

	void endDTD();

	void endEntity(string name);

	void startCDATA();

	void startDTD(string name, string publicId, string systemId);

	void startEntity(string name);
}
