/// <summary>
/// Reports where in the source the parser currently is, so messages can point to a position.
/// </summary>
public interface XmlSaxLocator
{
	/// <summary>
	/// 获取解析代码行所在的文字列
	/// </summary>
	/// <returns>解析代码行所在的文字列</returns>
	int getColumnNumber();

	/// <summary>
	/// 获取解析的代码行
	/// </summary>
	/// <returns>解析的代码行</returns>
	int getLineNumber();

	/// <summary>
	/// 获取所要解析文档的文档ID
	/// </summary>
	/// <returns>所要解析文档的文档ID</returns>
	string getPublicId();

	/// <summary>
	/// 获取所要解析文档的系统ID
	/// </summary>
	/// <returns>所要解析文档的系统ID</returns>
	string getSystemId();
}
