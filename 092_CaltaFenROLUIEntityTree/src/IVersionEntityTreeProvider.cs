/*
 * Declares the contract of a version tree model, whose only operation is Refresh, and of its
 * provider, which holds the view ids, version period or date string, current entity and authority
 * value that the model reads and writes.
 */
using System.Web;

using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.EntityTree
{
	/// <summary>
	/// 时点树Model接口
	/// </summary>
	[CaltaFen.ROL.UI.Model.Common.ModelAttribute()]
	public interface IVersionEntityTree
	{
		void Refresh();
	}

	/// <summary>
	/// 时点树Provider接口
	/// </summary>
	[CaltaFen.ROL.UI.Model.Common.ModelProviderAttribute(typeof(VersionEntityTreeProvider))]
	public interface IVersionEntityTreeProvider
	{
		string VersionPeriod { get; set; }
		bool SupportDatedVersion { get; set; }
		string QueryVersionDate { get; }
		int VersionViewId { get; set; }
		HtmlTreeItem CurrentEntity { get; }
		int EntityViewId { get; set; }
		string ModelNameBase { get; }
		int AuthorityOperations { get; set; }
	}
}
