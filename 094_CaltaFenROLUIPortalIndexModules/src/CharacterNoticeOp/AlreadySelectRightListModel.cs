/*
 * Fills the list on the first, non-postback load of a request. It reads the semicolon-separated
 * window ids from the "NoticeSelectWindow" provider and gives each id one item. The item's value
 * is the id, and its text is the window title followed by its layout scheme's title in
 * parentheses. The list's Items are replaced as a whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    [ModelAttribute]
    public class AlreadySelectRightListModel : WebList
    {
        public override void OnLoad(System.Web.HttpContext context)
        {
            // On postback nothing here runs, so Items are not rebuilt.
            if (!IsPostBack)
            {
                INoticeSelectWindowProvider winQueryProvider = Domain.GetProvider<INoticeSelectWindowProvider>("NoticeSelectWindow");
                // A null or empty StrWinId leaves Items untouched.
                if (!String.IsNullOrEmpty(winQueryProvider.StrWinId))
                {
                    IRunTimeCharacterNoticeController sn = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                    List<WebListItem> items = new List<WebListItem>();
                    // Example: "3;7" yields two items with values "3" and "7". An empty or
                    // non-numeric piece, such as the one left by a trailing ";", makes
                    // Convert.ToInt32 throw FormatException.
                    string[] winIDs = winQueryProvider.StrWinId.Split(';');
                    for (int i = 0; i < winIDs.Length; i++)
                    {
                        CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutSchemeWindowProperty winProperty = sn.GetLayoutSchemeWindowProperty(Convert.ToInt32(winIDs[i]));
                        // Each id costs two controller lookups: one for the window and one for the
                        // scheme named by its LayoutSchemeId.
                        items.Add(new WebListItem(winIDs[i],winProperty.Title +"("+ sn.GetOneLayoutScheme(winProperty.LayoutSchemeId).Title+")"));
                    }
                    Provider.Items = items.ToArray();
                }
            }
        }
        public AlreadySelectRightListModel(string name, ScopeCode scope) : base(name, scope) { }         
    }
}
