/*
 * Builds a context-menu tree from items that may arrive in any order. Each added item is indexed
 * by Id in _contextItems and linked under its parent right away if that parent is known. Otherwise
 * it hangs under a placeholder in _noRelationParentItems, and the placeholder's children move to
 * the real item when an item with that Id is added later. Children are grouped by GroupId and then
 * ordered by Order, both as sorted string keys. IsTree reports whether any placeholder is still
 * pending, and DebugWrite walks the tree only when none is.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.DataInput.New.ContextMenuBase;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.CS.DataInput.MenuScriptBase
{
   public class ContextItemTree : IMenuOperStatus
   {
      /// <summary>
      /// Root node with Id "0"; added items whose ParentId is "0" become its children.
      /// </summary>
      public ContextItemTreeItem TreeRoot;

      /// <summary>
      /// Every real node keyed by Id, root included; adding a second item with an existing Id makes
      /// Dictionary.Add throw.
      /// </summary>
      private Dictionary<string, ContextItemTreeItem> _contextItems;

      /// <summary>
      /// Placeholders for parent Ids that children have named before the parent itself was added,
      /// each holding only the children gathered so far.
      /// </summary>
      private Dictionary<string, ContextItemTreeItem> _noRelationParentItems;

      public ContextItemTree()
      {
         TreeRoot = new ContextItemTreeItem {Id = "0", ParentId = string.Empty};
         _contextItems = new Dictionary<string, ContextItemTreeItem>();
         _noRelationParentItems = new Dictionary<string, ContextItemTreeItem>();
         _contextItems.Add(TreeRoot.Id, TreeRoot);
      }

      public void AddContextTreeItem(ContextItemTreeItem treeItem)
      {
         if (treeItem == null)
         {
            throw new NullReferenceException("传入节点为空！");
         }
         // Must run before linking: it moves any children already waiting for this Id onto the
         // item and drops the placeholder.
         CheckNoRelationParentItem(treeItem, _noRelationParentItems);
         _contextItems.Add(treeItem.Id, treeItem);
         // Example: adding B with ParentId "A" before A puts B under a placeholder "A"; adding A
         // later moves B under A.
         if (_contextItems.ContainsKey(treeItem.ParentId))
         {
            AddChildToParent(_contextItems[treeItem.ParentId], treeItem);
         }
         else
         {
            ContextItemTreeItem tempItem;
            // Several orphans naming the same missing parent share one placeholder.
            if (!_noRelationParentItems.ContainsKey(treeItem.ParentId))
            {
               tempItem = new ContextItemTreeItem {Id = treeItem.ParentId};
               _noRelationParentItems.Add(tempItem.Id, tempItem);
            }
            else
            {
               tempItem = _noRelationParentItems[treeItem.ParentId];
            }
            AddChildToParent(tempItem, treeItem);
         }
      }

      public void SetMenuItemVisible(string id, bool isVisible)
      {
         // Real nodes take precedence over placeholders; an unknown id is ignored without error.
         if (_contextItems.ContainsKey(id))
         {
            _contextItems[id].Visible = isVisible;
         }
         else if (_noRelationParentItems.ContainsKey(id))
         {
            _noRelationParentItems[id].Visible = isVisible;
         }
      }

      public void SetMenuItemEnable(string id, bool enable)
      {
         if (_contextItems.ContainsKey(id))
         {
            _contextItems[id].Enable = enable;
         }
         else if (_noRelationParentItems.ContainsKey(id))
         {
            _noRelationParentItems[id].Enable = enable;
         }
      }

      public void SetMenuItemHandler(string id, EventHandler handler)
      {
         if (_contextItems.ContainsKey(id))
         {
            _contextItems[id].MenuItem.MenuClickHandler = handler;
         }
         else if (_noRelationParentItems.ContainsKey(id))
         {
            _noRelationParentItems[id].MenuItem.MenuClickHandler = handler;
         }
      }


      public bool IsTree()
      {
         // True only once every referenced parent has been added, so no placeholder is pending.
         return _noRelationParentItems.Count == 0 && _contextItems.Count != 0;
      }

      public void DebugWrite()
      {
         if (!IsTree())
         {
            return;
         }
         WriteNode(TreeRoot, 0);
      }

      /// <summary>
      /// Recursive depth-first walk: cs is the depth, raised by one per level, and recursion stops
      /// at leaves; groups are visited in GroupId order and children in Order order.
      /// </summary>
      public void WriteNode(ContextItemTreeItem item, int cs)
      {
         cs += 1;
         if (item.ChildrenNodes == null || item.ChildrenNodes.Count == 0)
         {
            return;
         }
         foreach (var sortList in item.ChildrenNodes)
         {
            foreach (var tempItem in sortList.Value)
            {
               WriteNode(tempItem.Value, cs);
            }
         }
      }

      private void CheckNoRelationParentItem(ContextItemTreeItem item, Dictionary<string, ContextItemTreeItem> noRelationItems)
      {
         if (noRelationItems.ContainsKey(item.Id))
         {
            // Only the children carry over; Visible, Enable or a handler set on the placeholder
            // stay on the placeholder object.
            item.ChildrenNodes = noRelationItems[item.Id].ChildrenNodes;
            foreach (var sortList in item.ChildrenNodes)
            {
               foreach (var tempItem in sortList.Value)
               {
                  // Re-points each moved child from the placeholder to the real item.
                  tempItem.Value.Parent = item;
               }
            }
            noRelationItems.Remove(item.Id);
         }
      }

      private void AddChildToParent(ContextItemTreeItem parentItem, ContextItemTreeItem childItem)
      {
         if (parentItem == null || childItem == null)
         {
            throw new NullReferenceException();
         }

         childItem.Parent = parentItem;
         if (parentItem.ChildrenNodes == null)
         {
            // Created lazily, so leaf nodes keep a null ChildrenNodes.
            parentItem.ChildrenNodes = new SortedList<string, SortedList<string, ContextItemTreeItem>>();
         }
         SortedList<string, ContextItemTreeItem> tempList = null;
         // Keys are strings and sort as strings, so Order "10" comes before "2".
         if (!parentItem.ChildrenNodes.ContainsKey(childItem.GroupId))
         {
            parentItem.ChildrenNodes[childItem.GroupId] = new SortedList<string, ContextItemTreeItem>();
         }
         tempList = parentItem.ChildrenNodes[childItem.GroupId];
         // An Order may repeat across different groups of one parent, but not within the same
         // group.
         if (tempList.ContainsKey(childItem.Order))
         {
            throw new ApplicationException(string.Format("父节点{0}中已经包含顺序号为{2},ID为{1}的子节点，不允许添加，请检查！", parentItem.Id, childItem.Id, childItem.Order));
         }
         else
         {
            tempList.Add(childItem.Order, childItem);
         }
      }
   }

   /// <summary>
   /// Wraps a ContextMenuItem; each property reads and writes straight through to it, so changes
   /// made via the tree change the menu item itself.
   /// </summary>
   public class ContextItemTreeItem
   {
      public ContextItemTreeItem Parent;

      /// <summary>
      /// Outer key is GroupId, inner key is Order.
      /// </summary>
      public SortedList<string, SortedList<string, ContextItemTreeItem>> ChildrenNodes;

      public ContextMenuItem MenuItem;

      public ContextItemTreeItem()
      {
         MenuItem = new ContextMenuItem();
      }

      public ContextItemTreeItem(ContextMenuItem item)
      {
         MenuItem = item;
      }
      public string Id { get { return MenuItem.Id; } set { MenuItem.Id = value; } }
      public string Name { get { return MenuItem.Name; } set { MenuItem.Name = value; } }
      public string Title { get { return MenuItem.Title; } set { MenuItem.Title = value; } }
      public string ParentId { get { return MenuItem.ParentId; } set { MenuItem.ParentId = value; } }
      public string GroupId { get { return MenuItem.GroupId; } set { MenuItem.GroupId = value; } }
      public string Order { get { return MenuItem.Order; } set { MenuItem.Order = value; } }
      public bool Enable { get { return MenuItem.Enable; } set { MenuItem.Enable = value; } }
      public bool Visible { get { return MenuItem.Visible; } set { MenuItem.Visible = value; } }
      public string ImageCssClass { get { return MenuItem.ImageCssClass; } set { MenuItem.ImageCssClass = value; } }
   }
}
