/*
 * Declares how layout schemes are stored, looked up by id or title, and exchanged pairwise by id.
 */
using System.Collections.Generic;

using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    /// <summary>
    /// 布局方案存取对象的接口
    /// </summary>
    public interface ILayoutSchemeDAO
    {
        /// <summary>
        /// The type is written LayoutScheme.LayoutScheme because inside this namespace the bare
        /// name LayoutScheme resolves to the sibling namespace rather than the class.
        /// </summary>
        int InsertLayoutScheme(LayoutScheme.LayoutScheme layoutScheme);
		
        void UpdateLayoutScheme(LayoutScheme.LayoutScheme layoutScheme);
		
        void DeleteLayoutScheme(int layoutSchemeId);
		
        List<LayoutScheme.LayoutScheme> GetAllLayoutScheme();
		
        void ExchangeLayoutScheme(int frontLayoutSchemeId, int backLayoutSchemeId);
		
        CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme GetOneLayoutScheme(int layoutSchemeId);

        CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme GetOneLayoutSchemeByTitle(string title);
    }
}
