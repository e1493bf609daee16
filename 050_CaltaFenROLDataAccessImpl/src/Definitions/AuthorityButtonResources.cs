/*
 * Keeps an in-memory catalogue of toolbar buttons keyed by name, plus the button groups, built on
 * the first request and served from memory after that. Each lookup method triggers that build when
 * needed, so no setup call is required.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    /// <summary>
    /// 按钮权限信息
    /// </summary>
    public class AuthorityButtonResources
    {
        Dictionary<string, ToolBarButton> _buttons;

        Dictionary<string, string> _group;

        public AuthorityButtonResources()
        { 
        }

        /// <summary>
        /// 获取所有按钮资源
        /// </summary>
        /// <returns></returns>
        public List<ToolBarButton> GetAllButtonResources()
        {
            // The first call builds the catalogue. Later calls return a new list over the existing
            // buttons without rebuilding.
            if (_buttons == null)
            { _buttons = new Dictionary<string, ToolBarButton>(); }
            else
            {
                return _buttons.Values.ToList<ToolBarButton>();
            }

            _group = new Dictionary<string, string>();

            ToolBarButton button = null;

            //按钮配置
            button = new ToolBarButton();
            button.Name = "ButtonConfig";
            button.Title = "按钮配置";
            button.Group = "公共按钮|Public";
            // Group keys take the form name|code. A button with no group is filed under a default
            // key.
            string key = string.IsNullOrEmpty(button.Group) ? "无题|None" : button.Group;
            if (!_group.ContainsKey(key))
            {
                _group.Add(key, key);
            }
            if (!_buttons.ContainsKey(button.Name))
            {
                _buttons.Add(button.Name, button);
            }
            
            return _buttons.Values.ToList<ToolBarButton>();
        }



        public ToolBarButton GetButtonResource(string code) 
        {
         
            if (_buttons == null)
            { 
                GetAllButtonResources();
            }

            if (_buttons != null && _buttons.ContainsKey(code))
            {
                return _buttons[code];
            }

            return null;
        }

        public List<string> GetAllGroups()
        {
             
            if (_group == null)
            {
                GetAllButtonResources();
            }

            if (_group != null)
            {
                return _group.Values.ToList();
            }

            return null;
        }

        public string GetGroup(string key)  
        {
            string name = "";

            if (_group == null)
            {
                GetAllButtonResources();
            }

            if (_group != null) 
            {
                foreach (string k in _group.Keys)
                {

                    // Matches only when key occurs after the first character of a stored group
                    // key. For example, key "Public" is found at index 5 of "公共按钮|Public", so the
                    // part before '|' is returned. With no match the result is the empty string.
                    if (k.IndexOf(key) > 0)
                    {
                        name = k.Split('|')[0];
                        break;
                    }
                }
            }

            return name;
        }

    }
}
