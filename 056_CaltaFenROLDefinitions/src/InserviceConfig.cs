/*
 * Defines toolbar button data: ToolBarButton, an authority resource whose key is its Name and
 * which copies itself through Clone, plus two small records, ButtonListItem for a key, value and
 * show-only flag and ButtonDbConfig for a button's stored config string per module.
 */
using System;
using CaltaFen.Framework.Objects;

namespace CaltaFen.ROL.Definitions
{
    [Serializable]
    public class ToolBarButton: com.miletra.authority.resources.IResource, com.miletra.authority.resources.IResItem
    {
        public int TaskId
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Resource lookups key on the button name, so two buttons with the same Name share one
        /// resource key.
        /// </summary>
        public object ResKey
        {
            get { return this.Name; }
        }
        public string Title
        {
            get;
            set;
        }
        public bool IsShowOnly
        {
            get;
            set;
        }
        public int Order
        {
            get;
            set;
        }
        public ButtonStatus Status
        {
            get;
            set;
        }
        public string Group
        {
            get;
            set;
        }

        /// <summary>
        /// Member-by-member copy of all seven settable properties; a property added to the class
        /// must also be copied here or clones lose it.
        /// </summary>
        public ToolBarButton Clone()
        {
            ToolBarButton btn = new ToolBarButton();
            btn.Group = this.Group;
            btn.IsShowOnly = this.IsShowOnly;
            btn.Name = this.Name;
            btn.Order = this.Order;
            btn.Status = this.Status;
            btn.TaskId = this.TaskId;
            btn.Title = this.Title;
            return btn;   
        }
    }

    [Serializable]
    public class ButtonListItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public bool IsShowOnly { get; set; }

        public ButtonListItem(string key, string value, bool isShowOnly)
        {
            this.Key = key;
            this.Value = value;
            this.IsShowOnly = isShowOnly;
        }
    }
    public class ButtonDbConfig
    {
        public string ButtonName { get; set; }
        public string Configs { get; set; }
        public string Module { get; set; }
    }

    
}
