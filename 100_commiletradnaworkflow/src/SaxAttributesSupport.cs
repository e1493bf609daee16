using System.Collections.Generic;

/// <summary>
/// The attributes of one element as a SAX parse hands them over, in document order.
/// </summary>
public class SaxAttributesSupport
{
	private readonly List<string[]> attributes = new List<string[]>();

	/// <summary>Adds an attribute: namespace URI, local name, qualified name, type, value.</summary>
	public void Add(string uri, string localName, string qName, string type, string value)
	{
		attributes.Add(new[] { uri, localName, qName, type, value });
	}

	public int GetLength()
	{
		return attributes.Count;
	}

	/// <summary>The value of the attribute with this qualified name, or null if it has none.</summary>
	public string GetValue(string qName)
	{
		foreach (string[] attribute in attributes)
		{
			if (attribute[2] == qName)
			{
				return attribute[4];
			}
		}
		return null;
	}
}
