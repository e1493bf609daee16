/*
 * Describes one kind of query block as an extension attribute, carrying its caption, URL, block
 * class, registry name and default relation, and prepares a block item before it runs.
 * QueryBlockManagerService stores these objects under their Name, so Name must be set before
 * registration. InitExecuteBlockItem takes one of two paths. With a row drag, it builds a
 * GridFieldWrapper from cloned row select items, records hidden rows and columns from the grid's
 * first column and first row, and swaps the row and column title drags for clones whose items come
 * from the grid. Without one, it strips every non-Show item from each drag in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.QueryPanel.Block;
using CaltaFen.ROL.UI.QueryPanel.ExporWord;
using CaltaFen.Nep;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.UI.QueryPanel.Plugin;

namespace CaltaFen.ROL.UI.QueryPanel
{
    /// <summary>
    /// 块类型
    /// </summary>
    public class BlockEditorType : ExtensionAttribute
    {
        public string Caption { get; set; }
        public string Url { get; set; }
        public System.Type BlockType { get; set; }
        //块类型名字
        public string Name { get; set; }
        public BlockRelationType DefaultRelationType { get; set; }

        /// <summary>
        /// Starts true and is set by neither constructor, so it stays true unless a caller assigns
        /// it.
        /// </summary>
        private bool _CanPage = true;
        public bool CanPage
        {
            get { return _CanPage; }
            set { _CanPage = value; }
        }

        /// <summary>
        /// Also starts true and is set by neither constructor.
        /// </summary>
        private bool _FullScreenWhenOnlySelf = true;
        public bool FullScreenWhenOnlySelf
        {
            get { return _FullScreenWhenOnlySelf; }
            set { _FullScreenWhenOnlySelf = value; }
        }

        public BlockEditorType() { }
        /// <summary>
        /// Name becomes the registry key in QueryBlockManagerService. CanPage and
        /// FullScreenWhenOnlySelf keep their true defaults.
        /// </summary>
        public BlockEditorType(string name, string cap, string url, BlockRelationType defaultRelationType, System.Type blocktype)
        {
            this.Caption = cap;
            this.Url = url;
            this.BlockType = blocktype;
            this.DefaultRelationType = defaultRelationType;
            this.Name = name;
        }

        public virtual void InitSetting(QueryBlockItem blockItem)
        {
            // An existing Tag is kept, so a Tag a caller has already set must be a JsonObject, or
            // the cast below throws InvalidCastException.
            if (blockItem.Tag == null)
            {
                blockItem.Tag = new JsonObject();
            }
            var setting = (JsonObject)blockItem.Tag;
        }

        public virtual void InitExecuteBlockItem(IQueryBlock blockItem, QueryBlockModelManager blockModelManager)
        {
            // Whether a row drag exists decides the path: if it is found, GridField is rebuilt
            // from it; if not, the drags' own items are only filtered.
            var drag = blockItem.FindGridFieldRowDrag();
            if (drag != null)
            {
                // The column drag adds only its DimItemCount; every item in the grid comes from
                // the row drag.
                var drag2 = blockItem.FindGridFieldColDrag();
                // Each item is replaced by its Clone() result in a new array, rather than passing
                // the drag's own array to the wrapper.
                var items = new QuerySelectItem[drag.SelectItems.Length];
                for (var i = 0; i < drag.SelectItems.Length; i++)
                {
                    items[i] = drag.SelectItems[i].Clone();
                }

                blockItem.GridField = new global::CaltaFen.ROL.Query.Common.GridFieldWrapper(drag.DimItemCount, drag2.DimItemCount, items);
                //隐藏项
                var hideRows = new List<int>();
                var hideCols = new List<int>();

                // A row is hidden when the item at column 0 of that row has HideType HideRow or
                // Hide; HideCol there is ignored. For example, with RowCount 3 and the column-0
                // item of row 2 set to HideRow, hideRows ends as [2]. A row with no column-0 item
                // is never hidden.
                for (var i = 0; i < blockItem.GridField.RowCount; i++)
                {
                    var rows = blockItem.GridField._allItems.Where(s => s.ColNum == 0 && s.RowNum == i);
                    if (rows.Any())
                    {
                        var temp = rows.First();
                        switch ((HideType)temp.HideType)
                        {
                            case HideType.HideRow:
                            case HideType.Hide:
                                hideRows.Add(i);
                                break;
                        }
                    }
                }
                // Columns follow the same rule, read from row 0, with HideCol or Hide. The item at
                // row 0, column 0 is checked by both loops, so Hide there hides row 0 and column 0
                // together.
                for (var i = 0; i < blockItem.GridField.ColCount; i++)
                {
                    var cols = blockItem.GridField._allItems.Where(s => s.ColNum == i && s.RowNum == 0);
                    if (cols.Count() > 0)
                    {
                        var temp = cols.First();
                        switch ((HideType)temp.HideType)
                        {
                            case HideType.HideCol:
                            case HideType.Hide:
                                hideCols.Add(i);
                                break;
                        }
                    }
                }
                blockItem.GridField.HideRows = hideRows;
                blockItem.GridField.HideCols = hideCols;

                var queryDrags = new List<QueryDragDefine>();
                // Drags keep their order. Only row and column title drags are replaced, by clones,
                // so the originals are left unchanged, and every other drag stays the same object.
                foreach (var d in blockItem.QueryDrags)
                {
                    if (d.DragType == QueryDragType.RowTitle)
                    {
                        var clone = d.Clone();
                        // Title items now come from the grid, and DimItemCount is reset to their
                        // count so the two stay equal.
                        clone.SelectItems = blockItem.GridField.GetAllRowTitleSelectItems();
                        clone.DimItemCount = clone.SelectItems.Length;
                        queryDrags.Add(clone);
                    }
                    else if (d.DragType == QueryDragType.ColTitle)
                    {
                        var clone = d.Clone();
                        clone.SelectItems = blockItem.GridField.GetAllColTitleSelectItems();
                        clone.DimItemCount = clone.SelectItems.Length;
                        queryDrags.Add(clone);
                    }
                    else
                    {
                        queryDrags.Add(d);
                    }
                }
                blockItem.QueryDrags = queryDrags;
            }
            else { 
                // No GridField is built on this path. Each drag's SelectItems is narrowed to items
                // whose HideType is Show, changing the existing drag objects rather than copies. A
                // drag whose items are all hidden ends with an empty array.
                foreach (var d in blockItem.QueryDrags)
                {
                    var drags = new List<QuerySelectItem>();
                    foreach (var item in d.SelectItems)
                    {
                        if (item.HideType == (int)HideType.Show)
                        {
                            drags.Add(item);
                        }
                    }
                    d.SelectItems = drags.ToArray();
                }
            }
        }

        ///生成单个块word
        public virtual void BuildToWord(IQueryBlockModel model, HtmlStructure html)
        {

        }

        //生成块工作区word
        public virtual void BuildToWord(IContext context, int[] taskIds, string dataArea, IQueryBlock iblock, HtmlStructure html)
        {

        }
    }
}
