/*
 * Holds the string constants for the tab chooser's model name, client type and base URL.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.Tab 
{
	public class TabChooseConst 
	{
		public const string ModelName = "TabModel";
		public const string ClientType = "ClientTabChoose";
		public const string BaseUrl = "~/Modules/Common/Mapping/Tab/";
	}
}
