/// <summary>
/// Maps an entity's public and system identifiers to an XmlSourceSupport to read from.
/// </summary>
public interface XmlSaxEntityResolver
{
	XmlSourceSupport resolveEntity(string publicId, string systemId);
}
