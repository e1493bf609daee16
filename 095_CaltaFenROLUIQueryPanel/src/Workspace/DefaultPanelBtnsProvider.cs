/*
 * Supplies title bar settings for query panels: the close and setting buttons are reported visible
 * for every block, and GetTitleDefines returns no buttons. The class also holds fixed button lists
 * for the grid, chart and text block types. GetTitleButtonDefines picks among them by matching a
 * block type string against the QueryCommonParam constants. Each button pairs a command name and
 * tooltip with normal, hover and gray CSS classes.
 */
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Block;

namespace CaltaFen.ROL.UI.QueryPanel.Workspace
{
    public class DefaultPanelBtnsProvider : IPanelBtnsProvider
    {
        /// <summary>
        /// Matches blockType exactly and case-sensitively. Grid, chart and text return their static
        /// arrays; any other value, including null and the capitalized Print, returns an empty
        /// array.
        /// </summary>
        private static TitleButtonDefine[] GetTitleButtonDefines(string blockType)
        {
            switch (blockType)
            {
                // The static arrays are returned as the same instances on every call, so a change
                // a caller makes to an array, or to a TitleButtonDefine in it, is seen by every
                // later caller.
                case QueryCommonParam.BlockEditor_Grid:
                    return TitleuttonDefines_Grid;
                case QueryCommonParam.BlockEditor_Chart:
                    return TitleuttonDefines_Chart;
                case QueryCommonParam.BlockEditor_Text:
                    return TitleuttonDefines_Text;
                default:
                    // A fresh empty array per call, unlike the shared arrays, so a caller can
                    // change it without affecting others.
                    return new TitleButtonDefine[] { };
            }
        }

        /// <summary>
        /// Twelve grid buttons, held in this order. FieldsSet and Transpose use the same three
        /// transposebtn classes, so only CommandName and ToolTip tell them apart. For every button
        /// in this array the gray class equals the normal class.
        /// </summary>
        private static TitleButtonDefine[] TitleuttonDefines_Grid = new TitleButtonDefine[]{
            new TitleButtonDefine{
                NormalCssClass="query_panelcontainer_transposebtn",
                HoverCssClass="query_panelcontainer_transposebtn_over",
                GrayCssClass="query_panelcontainer_transposebtn",
                CommandName="FieldsSet",
                ToolTip="指标设置"
            },
            new TitleButtonDefine{
                NormalCssClass="query_panelcontainer_transposebtn",
                HoverCssClass="query_panelcontainer_transposebtn_over",
                GrayCssClass="query_panelcontainer_transposebtn",
                CommandName="Transpose",
                ToolTip="转置"
            },
            new TitleButtonDefine{
                NormalCssClass="query_panelcontainer_titlesettingbtn",
                HoverCssClass="query_panelcontainer_titlesettingbtn_over",
                GrayCssClass="query_panelcontainer_titlesettingbtn",
                CommandName="TitleSetting",
                ToolTip="表头文字设置"
            },
            new TitleButtonDefine{
                NormalCssClass="query_panelcontainer_basicpropty",
                HoverCssClass="query_panelcontainer_basicpropty_over",
                GrayCssClass="query_panelcontainer_basicpropty",
                CommandName="BasicPropty",
                ToolTip="属性设置"
            },
             new TitleButtonDefine{
                    NormalCssClass="query_panelcontainer_extendpropty",
                    HoverCssClass="query_panelcontainer_extendpropty_over",
                    GrayCssClass="query_panelcontainer_extendpropty",
                    CommandName="ExtendPropty",
                    ToolTip="高级设置"
                },
            new TitleButtonDefine{
                NormalCssClass="query_panelcontainer_tablecellsetting",
                HoverCssClass="query_panelcontainer_tablecellsetting_over",
                GrayCssClass="query_panelcontainer_tablecellsetting",
                CommandName="TableCellSetting",
                ToolTip="单元格设置"
            },
             new TitleButtonDefine{
                    NormalCssClass="query_panelcontainer_sortsetting",
                    HoverCssClass="query_panelcontainer_sortsetting_over",
                    GrayCssClass="query_panelcontainer_sortsetting",
                    CommandName="SortType",
                    ToolTip="排序方式"
                },
             new TitleButtonDefine{
                    NormalCssClass="query_panelcontainer_addrow",
                    HoverCssClass="query_panelcontainer_addrow_over",
                    GrayCssClass="query_panelcontainer_addrow",
                    CommandName="Grid_InsertRow",
                    ToolTip="插行"
                },
             new TitleButtonDefine{
                    NormalCssClass="query_panelcontainer_delrow",
                    HoverCssClass="query_panelcontainer_delrow_over",
                    GrayCssClass="query_panelcontainer_delrow",
                    CommandName="Grid_DelRow",
                    ToolTip="删除行"
				},
			 
             new TitleButtonDefine{
                    NormalCssClass="query_panelcontainer_addcol",
                    HoverCssClass="query_panelcontainer_addcol_over",
                    GrayCssClass="query_panelcontainer_addcol",
                    CommandName="Grid_InsertColumn",
                    ToolTip="插列"
                },
             new TitleButtonDefine{
                    NormalCssClass="query_panelcontainer_delcol",
                    HoverCssClass="query_panelcontainer_delcol_over",
                    GrayCssClass="query_panelcontainer_delcol",
                    CommandName="Grid_DelCol",
                    ToolTip="删除列"
                },
                 new TitleButtonDefine{
                    NormalCssClass="query_panelcontainer_unite",
                    HoverCssClass="query_panelcontainer_unite_over",
                    GrayCssClass="query_panelcontainer_unite",
                    CommandName="Grid_Unit",
                    ToolTip="合并"
                }
				

		 
                 };

        /// <summary>
        /// Five chart buttons. Transpose, TitleSetting, BasicPropty and ExtendPropty reuse the
        /// grid's classes and command names. ChartSetting alone uses the
        /// panelcontainer_chartsettingbtn classes, with distinct suffixes 1, 2 and 3 for normal,
        /// hover and gray.
        /// </summary>
        private static TitleButtonDefine[] TitleuttonDefines_Chart = new TitleButtonDefine[]{
            new TitleButtonDefine{
                // Same classes and command name as the grid's Transpose entry, so both block types
                // get an identical button here.
                NormalCssClass="query_panelcontainer_transposebtn",
                HoverCssClass="query_panelcontainer_transposebtn_over",
                GrayCssClass="query_panelcontainer_transposebtn",
                CommandName="Transpose",
                ToolTip="转置"
            },
            new TitleButtonDefine{
                NormalCssClass="panelcontainer_chartsettingbtn1",
                HoverCssClass="panelcontainer_chartsettingbtn2",
                GrayCssClass="panelcontainer_chartsettingbtn3",
                CommandName="ChartSetting",
                ToolTip="图片设置"
            },
            new TitleButtonDefine{
                NormalCssClass="query_panelcontainer_titlesettingbtn",
                HoverCssClass="query_panelcontainer_titlesettingbtn_over",
                GrayCssClass="query_panelcontainer_titlesettingbtn",
                CommandName="TitleSetting",
                ToolTip="表头文字设置"
            },
            new TitleButtonDefine{
                NormalCssClass="query_panelcontainer_basicpropty",
                HoverCssClass="query_panelcontainer_basicpropty_over",
                GrayCssClass="query_panelcontainer_basicpropty",
                CommandName="BasicPropty",
                ToolTip="属性设置"
            },
             new TitleButtonDefine{
                    NormalCssClass="query_panelcontainer_extendpropty",
                    HoverCssClass="query_panelcontainer_extendpropty_over",
                    GrayCssClass="query_panelcontainer_extendpropty",
                    CommandName="ExtendPropty",
                    ToolTip="高级设置"
                }};

        /// <summary>
        /// A single text button whose EditText command reuses the extendpropty classes of the
        /// ExtendPropty button, so it looks the same but carries a different command name.
        /// </summary>
        private static TitleButtonDefine[] TitleuttonDefines_Text = new TitleButtonDefine[]{
            new TitleButtonDefine{
                    NormalCssClass="query_panelcontainer_extendpropty",
                    HoverCssClass="query_panelcontainer_extendpropty_over",
                    GrayCssClass="query_panelcontainer_extendpropty",
                    CommandName="EditText",
                    ToolTip="编辑"
                }};

        ///<inheritDoc/>

        public bool IsViewCloseButton(QueryBlockItem blockItem)
        {
            // Ignores blockItem, so the close button is reported visible for every block, a null
            // one included.
            return true;
        }

        ///<inheritDoc/>

        public bool IsViewSettingButton(QueryBlockItem blockItem)
        {
            // Likewise true for every block item.
            return true;
        }

        ///<inheritDoc/>

        public TitleButtonDefine[] GetTitleDefines(QueryBlockItem blockItem)
        {
            // Returns a new empty array on each call, whatever blockItem holds.
            return new TitleButtonDefine[] { };
        }
    }
}
