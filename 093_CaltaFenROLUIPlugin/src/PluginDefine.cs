/*
 * An extension attribute that ties a plugin type to the studio type it serves. The constructor
 * checks both types and copies metadata from the plugin's PluginInfoAttribute. PluginService
 * stores these objects, orders them by LoadOrder and later calls NewPlugin to build the plugins.
 */
using System;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.UI.Plugin
{
    public class PluginDefine : ExtensionAttribute
    {
        private readonly Type _studioType;
        private readonly Type _pluginType;
        public PluginDefine(Type studioType, Type pluginType)
        {
            // The plugin type is checked before the studio type, so when both are wrong the
            // message names the plugin type.
            if (!typeof(IPlugin).IsAssignableFrom(pluginType))
            {
                throw new ArgumentException(pluginType.Name + " not implement IPlugin");
            }
            if (!typeof(IStudio).IsAssignableFrom(studioType))
            {
                throw new ArgumentException(studioType.Name + " not implement IStudio");
            }
            _studioType = studioType;
            _pluginType = pluginType;

            // The search includes inherited attributes and takes the first match. If the plugin
            // type has no PluginInfoAttribute, all five properties stay null, and a null LoadOrder
            // sorts first in PluginService.
            PluginInfoAttribute[] attributes = this._pluginType.GetCustomAttributes(typeof(PluginInfoAttribute), true) as PluginInfoAttribute[];
            if (attributes != null && attributes.Length > 0)
            {
                this.UniqueCode = attributes[0].UniqueCode;
                this.Caption = attributes[0].Caption;
                this.Description = attributes[0].Description;
                this.LoadOrder = attributes[0].LoadOrder;
                this.RequiredPlugins = attributes[0].RequiredPlugins;
            }
        }

        public Type StudioType
        {
            get
            {
                return this._studioType;
            }
        }

        public Type PluginType
        {

            get
            {
                return _pluginType;
            }
        }

        /// <summary>
        /// The plugin type must have a public parameterless constructor. Each call builds a new
        /// instance.
        /// </summary>
        public IPlugin NewPlugin()
        {
            return this._pluginType.GetConstructor(new Type[] { }).Invoke(new object[] { }) as IPlugin;
        }

        public string UniqueCode { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public string LoadOrder { get; set; }
        public string[] RequiredPlugins { get; set; }

        /// <summary>
        /// Identity rests only on the plugin type, so two defines for one plugin type are equal.
        /// This is what lets PluginService.UnRegister remove an entry through List.Remove.
        /// </summary>
        public override int GetHashCode()
        {
            return this._pluginType.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            // A define also equals the bare plugin Type object.
            if (obj is Type) return _pluginType == (Type)obj;
            if (obj is PluginDefine) return _pluginType == ((PluginDefine)obj)._pluginType;
            return base.Equals(obj);
        }
    }
}
