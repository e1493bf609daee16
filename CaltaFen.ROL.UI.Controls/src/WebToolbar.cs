using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Model of a web toolbar (the client model started by WebToolbarControl). The buttons and
    /// their click handlers are added on each request (AddItem); Update hands the buttons to the
    /// client, which keeps them, with their states and data, across later requests. A click of
    /// the client runs the handler of the button clicked, with the button's name.
    /// </summary>
    public class WebToolbar : Model<IWebToolbarProvider>, IWebToolbarOld
    {
        private readonly List<ToolItem> _items = new List<ToolItem>();
        private readonly Dictionary<string, ToolBarItemClick> _handlers = new Dictionary<string, ToolBarItemClick>();

        public WebToolbar()
        {
        }

        public WebToolbar(String name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// Adds a button; onClick runs when the client clicks it. An item added again under the
        /// same name replaces the first.
        /// </summary>
        public void AddItem(ToolItem item, ToolBarItemClick onClick)
        {
            _items.RemoveAll(i => i.Name == item.Name);
            _items.Add(item);
            _handlers[item.Name] = onClick;
        }

        /// <summary>
        /// Hands the buttons added so far to the client, each visible and enabled as its CanClick
        /// says unless a state was set before.
        /// </summary>
        public virtual void Update()
        {
            Provider.Items = _items.ToArray();
            foreach (ToolItem item in _items)
            {
                if (!ItemStates.ContainsKey(item.Name))
                {
                    ItemStates[item.Name] = new[] { true, item.CanClick };
                }
            }
        }

        /// <summary>
        /// Runs the handler of the button the client clicked; a button with no handler does
        /// nothing.
        /// </summary>
        public virtual void Click()
        {
            string name = Provider.ClickedItem;
            ToolBarItemClick onClick;
            if (name != null && _handlers.TryGetValue(name, out onClick) && onClick != null)
            {
                onClick(name);
            }
        }

        /// <summary>The command of a button clicked in the client (ClickedItem) runs its handler.</summary>
        public override void Command()
        {
            Click();
        }

        public void SetItemState(string name, bool enable, bool visible)
        {
            ItemStates[name] = new[] { visible, enable };
        }

        public void SetEnabled(string name, bool enable)
        {
            SetItemState(name, enable, GetState(name)[0]);
        }

        public void SetVisable(string name, bool visible)
        {
            SetItemState(name, GetState(name)[1], visible);
        }

        public void SetItemData(string name, object data)
        {
            ItemDatas[name] = data;
        }

        /// <summary>
        /// The value kept with the button, or null when none was set.
        /// </summary>
        public object GetItemData(string name)
        {
            object data;
            return ItemDatas.TryGetValue(name, out data) ? data : null;
        }

        public void SetItemTitle(string name, string title)
        {
            ToolItem item = FindItem(name);
            if (item != null)
            {
                item.Title = title;
            }
        }

        public void SetItemIcon(string name, string icon)
        {
            ToolItem item = FindItem(name);
            if (item != null)
            {
                item.ImageCssClass = icon;
            }
        }

        private Dictionary<string, bool[]> ItemStates
        {
            get { return Provider.ItemStates ?? (Provider.ItemStates = new Dictionary<string, bool[]>()); }
        }

        private Dictionary<string, object> ItemDatas
        {
            get { return Provider.ItemDatas ?? (Provider.ItemDatas = new Dictionary<string, object>()); }
        }

        /// <summary>
        /// The state of a button: as set before, else visible and enabled as its CanClick says.
        /// </summary>
        private bool[] GetState(string name)
        {
            bool[] state;
            if (ItemStates.TryGetValue(name, out state) && state != null && state.Length == 2)
            {
                return state;
            }
            ToolItem item = FindItem(name);
            return new[] { true, item == null || item.CanClick };
        }

        /// <summary>
        /// The button of that name among those the client has, else among those added on this
        /// request.
        /// </summary>
        private ToolItem FindItem(string name)
        {
            if (Provider.Items != null)
            {
                foreach (ToolItem item in Provider.Items)
                {
                    if (item != null && item.Name == name) return item;
                }
            }
            return _items.Find(i => i.Name == name);
        }
    }
}
