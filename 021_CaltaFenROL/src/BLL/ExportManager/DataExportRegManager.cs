/*
 * Registers export data builder types for form types and creates builder instances through the
 * settings engine when they are looked up. BuilderTypes holds the registered (form type, builder
 * type) pairs. _builderInstances holds (form type, instance) pairs, and a lookup finds a position
 * in BuilderTypes and reads the instance at that same position. Register and UnRegister change
 * both lists once the instance list exists. Lookups call InitInstance first, which builds the
 * instance list from BuilderTypes in order. Instances come from the current version assembly that
 * the settings engine holds under the builder assembly's short name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL.ExportManager
{
    public class DataExportRegManager : ExtensionPoint
    {
        /// <summary>
        /// Static and shared by every manager. Position matters because it links each entry to
        /// _builderInstances. Pairs compare by value, so a form type can bind several builder
        /// types, but the same pair only once.
        /// </summary>
        private static readonly List<KeyValuePair<FormType, Type>> BuilderTypes = new List<KeyValuePair<FormType, Type>>();
        /// <summary>
        /// Stays null until a lookup runs InitInstance while the settings engine is available;
        /// Register and UnRegister leave it untouched until then.
        /// </summary>
        private static List<KeyValuePair<FormType, ExportDataBuilder>> _builderInstances = null;

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            try
            {
                // The cast throws for any other attribute type, and the catch below rethrows that
                // failure as a plain Exception.
                DataExportRegister exporter = (DataExportRegister)attribute;
                KeyValuePair<FormType, Type> t = new KeyValuePair<FormType, Type>(exporter.BindedFormType, exporter.BuilderType);
                lock (BuilderTypes)
                {
                    if (!BuilderTypes.Contains(t))
                    {
                        BuilderTypes.Add(t);
                    }
                    else
                    {
                        // Rejects a (form type, builder type) pair that is already registered, so
                        // nothing is added to either list.
                        throw new Exception("此类型的导出文档数据构造器已经注册，不能重复注册");
                    }
                }
                // The type is added to BuilderTypes before its instance exists; the instance list
                // gets an entry even when no instance can be made.
                ExportDataBuilder builder = GetInstance(exporter.BuilderType);
                KeyValuePair<FormType, ExportDataBuilder> obj = new KeyValuePair<FormType, ExportDataBuilder>(exporter.BindedFormType, builder);
                // No settings entry for the assembly means no instance; a null entry keeps the
                // type's place. Before the first lookup InitInstance builds the list later.
                if (_builderInstances == null)
                {
                    return;
                }
                lock (_builderInstances)
                {
                    // When the builder is non-null, an equal pair already in the list skips the
                    // add. A null builder is always appended.
                    if (builder != null && _builderInstances.Contains(obj))
                    {
                        return;
                    }
                    _builderInstances.Add(obj);
                }
            }
            catch (Exception ex)
            {
                // Both the duplicate rejection and any failure above arrive here as a new
                // Exception whose message starts with a registration-error prefix followed by the
                // original message.
                throw new Exception("导出文档数据构造器注册错误 " + ex.Message);
            }
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            DataExportRegister exporter = (DataExportRegister)attribute;
            int index;
            lock (BuilderTypes)
            {
                // IndexOf finds the first equal pair. The same index is then used to remove the
                // instance entry, which relies on the two lists sharing positions.
                index = BuilderTypes.IndexOf(new KeyValuePair<FormType, Type>(exporter.BindedFormType, exporter.BuilderType));
                if (index >= 0)
                {
                    BuilderTypes.RemoveAt(index);
                }
            }
            // If the instance list has not been built yet, only the type is removed, and
            // InitInstance later builds the list without it.
            if (_builderInstances != null)
            {
                lock (_builderInstances)
                {
                    if (index >= 0)
                    {
                        _builderInstances.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Returns only non-null instances, in list order. The list is empty while the settings
        /// engine is absent.
        /// </summary>
        public static IList<ExportDataBuilder> GetAllExportDataBuilders()
        {
            if (_builderInstances == null)
            {
                InitInstance();
            }
            List<ExportDataBuilder> list = new List<ExportDataBuilder>();
            if (_builderInstances == null)
                return list;
            foreach (KeyValuePair<FormType, ExportDataBuilder> keyvalueItem in _builderInstances)
            {
                if (keyvalueItem.Value != null)
                    list.Add(keyvalueItem.Value);
            }
            return list;
        }

        /// <summary>
        /// Reads only BuilderTypes, so it works before any instance exists. It returns distinct
        /// form types in first-seen order; for example, pairs (A,X), (B,Y), (A,Z) give [A, B].
        /// </summary>
        public static List<FormType> GetAllBindFormTypes()
        {
            List<FormType> formTypes = new List<FormType>();
            foreach (KeyValuePair<FormType, Type> keyvalueItem in BuilderTypes)
            {
                var formType = keyvalueItem.Key;
                if (!formTypes.Contains(formType))
                    formTypes.Add(formType);
            }
            return formTypes;
        }

        /// <summary>
        /// Uses the first pair whose form type matches. The result is null when nothing matches,
        /// when there is no settings engine, or when that builder's assembly had no settings entry.
        /// </summary>
        public static ExportDataBuilder GetExportDataBuilderInstance(FormType bFormType)
        {
            if (_builderInstances == null)
            {
                InitInstance();
            }
            if (_builderInstances == null)
                return null;
            int index = -1;
            for (int i = 0; i < BuilderTypes.Count; i++)
            {
                if (BuilderTypes[i].Key.Equals(bFormType))
                {
                    index = i;
                    break;
                }
            }
            if (index < 0)
                return null;
            return _builderInstances[index].Value;
        }
        /// <summary>
        /// For pairs (A,X), (B,Y), (A,Z) and form type A, this returns the instances of X and Z,
        /// skipping any that are null.
        /// </summary>
        public static List<ExportDataBuilder> GetExportDataBuilderInstances(FormType bFormType)
        {
            var builders = new List<ExportDataBuilder>();
            if (_builderInstances == null)
                InitInstance();
            if (_builderInstances == null)
                return builders;
            for (int i = 0; i < BuilderTypes.Count; i++)
            {
                if (BuilderTypes[i].Key.Equals(bFormType) && _builderInstances[i].Value != null)
                {
                    builders.Add(_builderInstances[i].Value);
                }
            }
            return builders;
        }

        private static ExportDataBuilder GetInstance(Type type)
        {

            // The short name is the text before the first comma of FullName, e.g. "Foo,
            // Version=..., Culture=..." gives "Foo".
            string asmName = type.Assembly.FullName.Split(',')[0];
            string typeName = type.FullName;

            if (SettingsEngine.Current != null && SettingsEngine.Current[asmName] != null)
            {
                // Assembly.CreateInstance returns null when the type name is not found. The cast
                // throws if the created object is not an ExportDataBuilder.
                return (ExportDataBuilder)SettingsEngine.Current[asmName].CurrentVersionAssembly.CreateInstance(typeName);
            }
            else
                return null;
        }
        private static void InitInstance()
        {
            // Assigned only once the settings engine exists, so later calls retry until then.
            if (SettingsEngine.Current == null)
                return;
            // The list is assigned before the loop fills it. Once it is set, every lookup uses it
            // as it is and InitInstance is not called again.
            _builderInstances = new List<KeyValuePair<FormType, ExportDataBuilder>>();
            foreach (var item in BuilderTypes)
            {
                var type = item.Value;
                var asmName = type.Assembly.FullName.Split(',')[0];
                var typeName = type.FullName;

                // Types whose assembly has no settings entry get a null entry, which keeps later
                // instances aligned with BuilderTypes.
                if (SettingsEngine.Current[asmName] != null)
                {
                    lock (_builderInstances)
                    {
                        var instance = (ExportDataBuilder)SettingsEngine.Current[asmName].CurrentVersionAssembly.CreateInstance(typeName);
                        var keyvalueItem = new KeyValuePair<FormType, ExportDataBuilder>(item.Key, instance);
                        // A null instance is always appended, while a non-null instance is skipped
                        // when an equal pair is already present.
                        if (instance == null || !_builderInstances.Contains(keyvalueItem))
                        {
                            _builderInstances.Add(keyvalueItem);
                        }
                    }
                }
                else
                {
                    lock (_builderInstances)
                    {
                        _builderInstances.Add(new KeyValuePair<FormType, ExportDataBuilder>(item.Key, null));
                    }
                }
            }
        }
    }
}
