/*
 * Base studio models that load and unload their plugins through the model life cycle. OnLoad
 * registers a handler for MSGPluginInit and sends that message, and the handler runs PluginIn.
 * PluginIn gets new plugin instances from PluginService for _studioType, calls PlugIn on every
 * plugin and then Initialize on every plugin, and sets Provider.PluginInited. OnDestroy calls
 * PlugOut on the same instances before the base teardown.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Framework;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Utility;

namespace CaltaFen.ROL.UI.Plugin
{
    public class StudioBase<T> : Model<T>, IStudio where T : class, IStudioProvider
    {
        protected readonly Type _studioType;
        private List<IPlugin> _plugins;

        #region Life Cycle

        public override void OnLoad(System.Web.HttpContext context)
        {
            base.OnLoad(context);
            // The handler must be registered before the message is sent, or PluginIn never runs.
            this.Register<MSGPluginInit>(OnPluginInit);
            SendMessage(new MSGPluginInit());
        }
        protected class MSGPluginInit { }
        protected void OnPluginInit(object sender, MSGPluginInit msg)
        {
            PluginIn();
        }
        /// <summary>
        /// Every PlugIn call finishes before any Initialize call, so Initialize runs after all
        /// plugins are plugged in. Each call replaces _plugins with new instances.
        /// </summary>
        public void PluginIn()
        {
            _plugins = PluginService.GetPlugins(_studioType);
            if (_plugins != null)
            {
                foreach (IPlugin plugin in _plugins)
                {
                    plugin.PlugIn(this.Context, this);
                }
                foreach (IPlugin plugin in _plugins)
                {
                    plugin.Initialize(this.Context, this);
                }
            }
            Provider.PluginInited = true;
        }
        protected void PluginOut()
        {
            if (_plugins != null) foreach (IPlugin plugin in _plugins)
                {
                    plugin.PlugOut(this.Context, this);
                }
        }
        /// <summary>
        /// Plugins unplug while the studio is still intact, and only then does the base teardown
        /// run.
        /// </summary>
        public override void OnDestroy()
        {
            this.PluginOut();
            base.OnDestroy();
        }

        #endregion

        public StudioBase(Type studioType)
        {
            this._studioType = studioType;
        }

        public virtual TPluginModel FindPluginModel<TPluginModel>() where TPluginModel : IPluginModel
        {
            return this.Domain.FindModel<TPluginModel>();
        }

    }

    /// <summary>
    /// The non-generic form uses IStudioProvider as the provider type.
    /// </summary>
    public class StudioBase : StudioBase<IStudioProvider>
    {
        public StudioBase(Type studioType)
            : base(studioType)
        {
        }
    }
}
