using System.Xml;

/// <summary>
/// Receives parse problems as XmlException, split into warnings, errors and fatal errors.
/// </summary>
public interface XmlSaxErrorHandler
{
	void error(XmlException exception);

	void fatalError(XmlException exception);

	void warning(XmlException exception);
}
