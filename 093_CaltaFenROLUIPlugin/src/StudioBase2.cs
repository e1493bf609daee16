/*
 * A studio model built on the core Model type. Load calls PluginIn directly after the base load.
 * PluginIn calls PlugIn on every plugin and then Initialize on every plugin, and sets the
 * "PluginInited" provider entry. Dispose and UnLoad both run PlugOut on the loaded plugins.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Framework;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.UI.Plugin
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class StudioBase2 : Model, IStudio
    {
        private List<IPlugin> _plugins;
        private readonly Type _studioType;

        protected StudioBase2(Type studioType)
        {
            this._studioType = studioType;
        }

        #region Life Cycle

        public override void Load()
        {
            base.Load();
            PluginIn();
        }
        public override void Dispose()
        {
            // The plugins unplug before the base disposal runs.
            PluginOut();
            base.Dispose();
        }
        /// <summary>
        /// Unplugs the plugins before the studio goes; Dispose then has none left to unplug.
        /// </summary>
        public virtual void UnLoad()
        {
            PluginOut();
            _plugins = null;
        }
        /// <summary>
        /// Each call replaces _plugins with new instances from PluginService, and all PlugIn calls
        /// come before any Initialize.
        /// </summary>
        public void PluginIn()
        {
            _plugins = PluginService.GetPlugins(_studioType);
            if (_plugins != null)
            {
                foreach (IPlugin plugin in _plugins)
                {
                    plugin.PlugIn(Context, this);
                }
                foreach (IPlugin plugin in _plugins)
                {
                    plugin.Initialize(Context, this);
                }
            }
            // The provider is indexed by name here, not through the typed IStudioProvider
            // property.
            Provider["PluginInited"] = true;
        }
        protected void PluginOut()
        {
            if (_plugins != null) foreach (IPlugin plugin in _plugins)
                {
                    plugin.PlugOut(this.Context, this);
                }
        }

        #endregion
        /// <summary>
        /// The domain lookup returns an IModel, and Origin converts it to the requested plugin
        /// model type. When no model is found, the result is default, which is null for reference
        /// types.
        /// </summary>
        public TPluginModel FindPluginModel<TPluginModel>() where TPluginModel : IPluginModel
        {
            IModel model = this.Domain.FindModel<TPluginModel>();
            if (model != null)
                return model.Origin<TPluginModel>();
            return default(TPluginModel);
        }

    }
}
