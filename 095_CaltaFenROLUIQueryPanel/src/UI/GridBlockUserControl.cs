/*
 * Registers the grid block editor through an assembly attribute. The control binds its grid to the
 * block's model by a name built from the BlockId in the query string.
 */
using System;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.QueryPanel;
using CaltaFen.ROL.UI.QueryPanel.Block;

[assembly: BlockEditorType(QueryCommonParam.BlockEditor_Grid, "表格", QueryCommonParam.BlockBaseUrl + "GridBlock.ascx", BlockRelationType.None, typeof(CaltaFen.ROL.UI.QueryPanel.UI.GridBlockUserControl))]

namespace CaltaFen.ROL.UI.QueryPanel.UI
{
    /// <summary>
    /// 表格块编辑器（~/Modules/Query/QueryPanel/Blocks/GridBlock.ascx）：查询面板中块类型为 grid 的块，
    /// 以表格显示块的模型 GridBlockModel，模型在域中名为 "Block_" + 地址中的块号。
    /// </summary>
    [UsingModels(typeof(GridBlockModel))]
    public partial class GridBlockUserControl : BlockUserControl
    {
        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit runs, so the name is in place during base initialisation.
            Grid.ModelName = "Block_" + Request.QueryString["BlockId"];
            base.OnInit(e);
        }
    }
}
