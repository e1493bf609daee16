using System;
using System.Collections;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Controls.New
{
    /// <summary>
    /// Toolbar of the engine's models (UI.Core), with its values under the names its client binds
    /// (CsPFSToolBarBase): Items, VisibleStates, EnabledStates, ItemDataSet, ItemTitles, ItemIcons,
    /// AlertMessage; the client sends back the clicked item as CommandName and the values of its
    /// select/tree items as ItemDataGet. Buttons and their handlers are added on each request
    /// (AddItem); Command runs the handler of the item named by CommandName.
    /// </summary>
    public class WebToolbar : CaltaFen.ROL.UI.Core.Model
    {
        private readonly List<ToolItem> _items = new List<ToolItem>();
        private readonly Dictionary<string, ToolBarItemClick> _handlers = new Dictionary<string, ToolBarItemClick>();

        /// <summary>
        /// The first load of the toolbar starts it from its defaults (InitPrivate).
        /// </summary>
        public override void Load()
        {
            base.Load();
            if (!IsPostBack)
            {
                InitPrivate();
            }
        }

        /// <summary>
        /// Starts the toolbar anew: the states, data, titles and icons set so far are dropped and
        /// the items added are handed out again, so the client rebuilds them from their defaults
        /// (the client applies stored settings again whenever Items is set).
        /// </summary>
        protected virtual void InitPrivate()
        {
            Provider["VisibleStates"] = new Dictionary<string, bool>();
            Provider["EnabledStates"] = new Dictionary<string, bool>();
            Provider["ItemDataSet"] = new Dictionary<string, object>();
            Provider["ItemTitles"] = new Dictionary<string, object>();
            Provider["ItemIcons"] = new Dictionary<string, object>();
            Provider["Items"] = _items.ToArray();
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
        /// Hands the buttons added so far to the client.
        /// </summary>
        public virtual void Update()
        {
            Provider["Items"] = _items.ToArray();
        }

        /// <summary>
        /// Runs the handler of the item the client clicked (CommandName); an item without a
        /// handler does nothing.
        /// </summary>
        public virtual void Command()
        {
            string name = Convert.ToString(Provider["CommandName"]);
            ToolBarItemClick onClick;
            if (name != null && _handlers.TryGetValue(name, out onClick) && onClick != null)
            {
                onClick(name);
            }
        }

        public void SetItemState(string name, bool visible, bool enable)
        {
            States("VisibleStates")[name] = visible;
            States("EnabledStates")[name] = enable;
        }

        /// <summary>
        /// Whether each known item is visible, by name.
        /// </summary>
        public Dictionary<string, bool> VisibleStates
        {
            get { return States("VisibleStates"); }
        }

        public void SetItemEnable(string name, bool enable)
        {
            States("EnabledStates")[name] = enable;
        }

        public void SetItemData(string name, object data)
        {
            Values("ItemDataSet")[name] = data;
        }

        public void SetItemTitle(string name, string title)
        {
            Values("ItemTitles")[name] = title;
        }

        public void SetItemIcon(string name, string icon)
        {
            Values("ItemIcons")[name] = icon;
        }

        /// <summary>
        /// The value of the item as the client sent it (ItemDataGet), else as set here, else null.
        /// </summary>
        public object GetItemData(string name)
        {
            IDictionary sent = Provider["ItemDataGet"] as IDictionary;
            if (sent != null && sent.Contains(name))
            {
                return sent[name];
            }
            object data;
            return Values("ItemDataSet").TryGetValue(name, out data) ? data : null;
        }

        private Dictionary<string, bool> States(string key)
        {
            return Entries(key, Convert.ToBoolean);
        }

        private Dictionary<string, object> Values(string key)
        {
            return Entries(key, value => value);
        }

        /// <summary>
        /// The map kept under key: as set here, else built from what the client sent (each value
        /// converted), else empty; it is kept under key for the rest of the request.
        /// </summary>
        private Dictionary<string, T> Entries<T>(string key, Func<object, T> convert)
        {
            Dictionary<string, T> entries = Provider[key] as Dictionary<string, T>;
            if (entries == null)
            {
                entries = new Dictionary<string, T>();
                IDictionary sent = Provider[key] as IDictionary;
                if (sent != null)
                {
                    foreach (DictionaryEntry e in sent) entries[Convert.ToString(e.Key)] = convert(e.Value);
                }
                Provider[key] = entries;
            }
            return entries;
        }
    }
}
