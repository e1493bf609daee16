/*
 * Caches layout schemes, their window properties and the layout property tied to each window, in
 * three dictionaries keyed by each object's own ID. The constructor gets a runtime controller from
 * the factory and loads everything from it at once. After that, the insert, update and delete
 * methods change only the dictionaries and never call the controller. Window and layout property
 * lookups read the dictionaries, but FindLayoutScheme asks the controller each time. The
 * controller is also exposed through Contoller, so the resource category can query it directly.
 */
using System.Collections.Generic;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.PortalIndexModules.Common
{
    public class LayoutSchemeDefinitionCache
    {
        /// <summary>
        /// Maps scheme ID to scheme. buildCache fills it, and InsertLayoutScheme,
        /// UpdateLayoutScheme and DeleteLayoutScheme edit it.
        /// </summary>
        private Dictionary<int, LayoutScheme.LayoutScheme> _layoutSchemes;
        /// <summary>
        /// Keyed by window property ID, not by scheme ID, so a scheme with three windows adds three
        /// entries.
        /// </summary>
        private Dictionary<int, LayoutSchemeWindowProperty> _layoutSchemeWindowProperties;
        /// <summary>
        /// Keyed by the layout property's own ID, although buildCache finds each one by scheme ID
        /// and window ID.
        /// </summary>
        private Dictionary<int, LayoutSchemeProperty> _layoutSchemeProperties;

        private IRunTimeCharacterNoticeController _contoller;

        /// <summary>
        /// Loading happens inside the constructor, so any exception from the factory or the
        /// controller surfaces here and no instance is created.
        /// </summary>
        public LayoutSchemeDefinitionCache()
        {
            ICharacterNoticeDefinitionsManager characterNoticeDm = CharacterNoticeDefinitionsManagerFactory.NewInstance();
            _contoller = characterNoticeDm.GetRuntimeCharacterNoticeController();

            _layoutSchemes = new Dictionary<int, LayoutScheme.LayoutScheme>();
            _layoutSchemeWindowProperties = new Dictionary<int, LayoutSchemeWindowProperty>();
            _layoutSchemeProperties = new Dictionary<int, LayoutSchemeProperty>();

            buildCache();
        }

        /// <summary>
        /// The constructor calls this method once. A second call on a filled cache throws, because
        /// Dictionary.Add rejects a key that is already present.
        /// </summary>
        private void buildCache()
        {
            List<LayoutScheme.LayoutScheme> layoutSchemes = _contoller.GetAllLayoutScheme();

            foreach (LayoutScheme.LayoutScheme layoutScheme in layoutSchemes)
            {
                _layoutSchemes.Add(layoutScheme.ID, layoutScheme);

                // A null or empty list leaves the scheme with no cached windows.
                List<LayoutSchemeWindowProperty> layoutSchemeWindowPropertys = _contoller.GetLayoutSchemeWindowPropertyByLayoutSchemeId(layoutScheme.ID);

                if (layoutSchemeWindowPropertys != null && layoutSchemeWindowPropertys.Count > 0)
                {
                    foreach (LayoutSchemeWindowProperty layoutSchemeWindowProperty in layoutSchemeWindowPropertys)
                    {
                        _layoutSchemeWindowProperties.Add(layoutSchemeWindowProperty.ID, layoutSchemeWindowProperty);
                        LayoutSchemeProperty layoutSchemeProperty = _contoller.GetLayoutSchemeProperty(layoutSchemeWindowProperty.LayoutSchemeId, layoutSchemeWindowProperty.ID);

                        // A window without a layout property is still cached; only the property
                        // entry is skipped.
                        if (layoutSchemeProperty != null)
                        {
                            _layoutSchemeProperties.Add(layoutSchemeProperty.ID, layoutSchemeProperty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads through the controller instead of _layoutSchemes, so schemes added or removed
        /// through this cache's own methods do not show up here.
        /// </summary>
        public LayoutScheme.LayoutScheme FindLayoutScheme(int Id)
        {
            return _contoller.GetOneLayoutScheme(Id);
        }

        /// <summary>
        /// Replacing the controller does not reload the dictionaries; they keep whatever the
        /// constructor loaded.
        /// </summary>
        public IRunTimeCharacterNoticeController Contoller
        {
            get { return _contoller; }
            set { _contoller = value; }
        }

        /// <summary>
        /// Returns null for an unknown ID instead of throwing.
        /// </summary>
        public LayoutSchemeWindowProperty GetLayoutSchemeWindowPropertyInfo(int id)
        {
            LayoutSchemeWindowProperty layoutSchemeWindowProperty;

            if (_layoutSchemeWindowProperties.TryGetValue(id, out layoutSchemeWindowProperty))
            {
                return layoutSchemeWindowProperty;
            }

            return null;
        }

        public LayoutSchemeProperty GetLayoutSchemePropertyInfo(int id)
        {
            LayoutSchemeProperty layoutSchemeProperty;
            if (_layoutSchemeProperties.TryGetValue(id, out layoutSchemeProperty))
            {
                return layoutSchemeProperty;
            }

            return null;
        }

        /// <summary>
        /// 插入布局属性
        /// </summary>
        /// <param name="layoutSchemeProperty">布局属性</param>
        /// <param name="layoutSchemeWindowProperty">窗口属性</param>
        /// <returns></returns>
        public bool InserLayoutSchemeProperty(LayoutSchemeProperty layoutSchemeProperty, LayoutSchemeWindowProperty layoutSchemeWindowProperty)
        {
            // Both IDs are checked before anything is added. A clash in either dictionary leaves
            // both unchanged and returns false.
            if (_layoutSchemeWindowProperties.ContainsKey(layoutSchemeWindowProperty.ID))
            {
                return false;
            }
            if (_layoutSchemeProperties.ContainsKey(layoutSchemeProperty.ID))
            {
                return false;
            }

            _layoutSchemeWindowProperties.Add(layoutSchemeWindowProperty.ID, layoutSchemeWindowProperty);
            _layoutSchemeProperties.Add(layoutSchemeProperty.ID, layoutSchemeProperty);
            return true;
        }

        /// <summary>
        /// 删除窗口
        /// </summary>
        /// <param name="id">窗口ID</param>
        /// <returns>布尔值</returns>
        public bool DeleteLayoutSchemeProperty(int id)
        {
            // A negative ID returns false. Any other ID returns true, even when neither dictionary
            // held it. The same ID is removed from both dictionaries, although they are keyed by
            // the IDs of different objects.
            if (id < 0)
            {
                return false;
            }

            if (_layoutSchemeWindowProperties.ContainsKey(id))
            {
                _layoutSchemeWindowProperties.Remove(id);
            }
            if (_layoutSchemeProperties.ContainsKey(id))
            {
                _layoutSchemeProperties.Remove(id);
            }
            return true;
        }

        /// <summary>
        /// 更新布局属性
        /// </summary>
        /// <param name="layoutSchemeProperty">布局属性</param>
        /// <param name="layoutSchemeWindowProperty">窗口属性</param>
        /// <returns>布尔值</returns>
        public bool UpdateLayoutSchemeProperty(LayoutSchemeProperty layoutSchemeProperty, LayoutSchemeWindowProperty layoutSchemeWindowProperty)
        {
            // Only entries already present are replaced. An unknown ID is not added, and the
            // method returns true in every case.
            if (_layoutSchemeWindowProperties.ContainsKey(layoutSchemeWindowProperty.ID))
            {
                _layoutSchemeWindowProperties[layoutSchemeWindowProperty.ID] = layoutSchemeWindowProperty;
            }

            if (_layoutSchemeProperties.ContainsKey(layoutSchemeProperty.ID))
            {
                _layoutSchemeProperties[layoutSchemeProperty.ID] = layoutSchemeProperty;
            }
            return true;
        }

        /// <summary>
        /// 新建布局方案
        /// </summary>
        /// <param name="layoutScheme">实体布局方案</param>
        /// <returns>布尔值</returns>
        public bool InsertLayoutScheme(LayoutScheme.LayoutScheme layoutScheme)
        {
            // An existing ID returns false and leaves the stored scheme in place.
            if (_layoutSchemes.ContainsKey(layoutScheme.ID))
            {
                return false;
            }
            _layoutSchemes.Add(layoutScheme.ID, layoutScheme);
            return true;
        }

        /// <summary>
        /// 更新布局方案
        /// </summary>
        /// <param name="layoutScheme">实体布局方案</param>
        /// <returns>布尔值</returns>
        public bool UpdateLayoutScheme(LayoutScheme.LayoutScheme layoutScheme)
        {
            // An unknown ID returns false; a known ID has its stored scheme replaced by the
            // argument.
            if (!_layoutSchemes.ContainsKey(layoutScheme.ID))
            {
                return false;
            }
            LayoutScheme.LayoutScheme layoutSchemeTemp = new LayoutScheme.LayoutScheme();
            if (_layoutSchemes.TryGetValue(layoutScheme.ID,out layoutSchemeTemp))
            {
               _layoutSchemes[layoutScheme.ID] = layoutScheme;
            }
            return true;
        }

        /// <summary>
        /// 删除布局方案
        /// </summary>
        /// <param name="layoutSchemeid">布局方案ID</param>
        /// <returns>布尔值</returns>
        public bool DeleteLayoutScheme(int layoutSchemeid)
        {
            // Only the scheme entry is removed; its window and layout property entries stay in
            // their dictionaries.
            if (!_layoutSchemes.ContainsKey(layoutSchemeid))
            {
                return false;
            }
            _layoutSchemes.Remove(layoutSchemeid);
           
            return true;
        }


    }
}
