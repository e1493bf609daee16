/*
 * Builds two button lists for a toolbar configuration control: Source holds buttons marked hidden
 * in the user's shown set, and Target holds the remaining buttons, placed by their Order. The
 * dictionaries and lists are bound by name to the provider set up in the designer, so the named
 * actions run through that provider. Call InitialButtonState after the module, tab and user values
 * are set.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CS.DataInput.ButtonConfig
{
    public partial class ModelButtonConfig : UIControl
    {
        /// <summary>
        /// Created on the first read of CreateInstance and reused after that, so every caller
        /// shares one set of bound values.
        /// </summary>
        private static ModelButtonConfig _modelButtonConfig;
        private ModelButtonConfig()
        {
            InitializeComponent();
        }

        public static ModelButtonConfig CreateInstance
        {
            get
            {
                if (_modelButtonConfig == null)
                    _modelButtonConfig = new ModelButtonConfig();
                return _modelButtonConfig;
            }
        }

        public Dictionary<string, ToolBarButton> AllButtons { get; set; }
        public Dictionary<string, ToolBarButton> ModuleButtons { get; set; }
        public Dictionary<string, ToolBarButton> ShowButtons { get; set; }
        public string TabRef { get; set; }
        public string ModuleRef { get; set; }
        public int TaskId { get; set; }
        public string ModuleName { get; set; }
        public List<ButtonListItem> Source { get; set; }
        public List<ButtonListItem> Target { get; set; }
        public int UserID { get; set; }

        /// <summary>
        /// Set only through the provider binding; while false, buttons the module marks hidden are
        /// left out of both lists.
        /// </summary>
        private bool IsInit { get; set; }

        public ICsPluggableFormStudio Studio { get; set; }


        public void InitialButtonState()
        {
            // Runs the GetButtons action first so that AllButtons, ModuleButtons and ShowButtons
            // hold current data before they are read.
            GetAllButtons();

            Source = new List<ButtonListItem>();
            Target = new List<ButtonListItem>();
            List<ToolBarButton> orderBtns = new List<ToolBarButton>();
            List<ButtonListItem> orderNoBtns = new List<ButtonListItem>();
            // With no module buttons, Source and Target stay empty.
            if (ModuleButtons == null || ModuleButtons.Count == 0)
            {
                return;
            }

            foreach (var button in ModuleButtons)
            {
                if (ShowButtons != null && ShowButtons.ContainsKey(button.Key) && ModuleButtons[button.Key].Status == ButtonStatus.隐藏)
                    continue;
                if (ModuleButtons[button.Key].Status == ButtonStatus.隐藏 && !IsInit)
                    continue;
                // Settings from ShowButtons are written onto the shared AllButtons entry, so they
                // persist between calls.
                var curr = AllButtons[button.Key];
                var common = ShowButtons != null && ShowButtons.ContainsKey(curr.Name);
                if (common)
                {
                    curr.Status = ShowButtons[curr.Name].Status;
                    curr.Order = ShowButtons[curr.Name].Order;
                    curr.TaskId = ShowButtons[curr.Name].TaskId;
                }
                if (ShowButtons == null || ShowButtons.Count == 0)
                    curr.Order = ModuleButtons[button.Key].Order;

                // Buttons with Order 0 skip placement and go after all ordered buttons, in
                // dictionary order.
                if (common && curr.Status == ButtonStatus.隐藏)
                    Source.Add(new ButtonListItem(curr.Name, curr.Title, curr.IsShowOnly));
                else if (curr.Order == 0)
                    orderNoBtns.Add(new ButtonListItem(curr.Name, curr.Title, curr.IsShowOnly));
                else
                {
                    var yalaki = curr;
                    int tmp = yalaki.Order;
                    // Places the button at index Order-1. If that slot holds the same Order, the
                    // new button goes right after it. Otherwise it takes the slot and the
                    // displaced button is placed again by its own Order. For example, orders 3
                    // then 1 give [3], then [1], then [1, 3].
                    do
                    {
                        // An Order past the list's end is appended, so gaps close up.
                        if (tmp > orderBtns.Count || tmp == 0)
                        {
                            orderBtns.Add(yalaki);
                            break;
                        }
                        var alayokua = orderBtns[tmp - 1];
                        if (alayokua.Order == tmp)
                        {
                            orderBtns.Insert(tmp, yalaki);
                            break;
                        }
                        orderBtns[tmp - 1] = yalaki;
                        if (alayokua.Order == 0)
                        {
                            orderBtns.Add(alayokua);
                            break;
                        }
                        tmp = Convert.ToInt32(alayokua.Order);
                        yalaki = alayokua;

                    } while (true);

                }
            }

            foreach (var orderBtn in orderBtns)
                Target.Add(new ButtonListItem(orderBtn.Name, orderBtn.Title, orderBtn.IsShowOnly));
            for (int i = 0, cnt = orderNoBtns.Count; i < cnt; i++)
                Target.Add(orderNoBtns[i]);


        }


        public void GetAllButtons()
        {
            this.Action("ModelNButtonConfig.GetButtons");
        }

        /// <summary>
        /// Reset and Save run their actions through the same model as GetButtons.
        /// </summary>
        public void ResetButtonConfig()
        {
            this.Action("ModelNButtonConfig.Reset");
        }

        public void SaveButtonConfig()
        {
            this.Action("ModelNButtonConfig.Save");
        }
    }
}
