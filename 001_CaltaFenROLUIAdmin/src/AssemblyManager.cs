/*
 * Action dispatches on the action name. "GetAssemblys" walks every versioned assembly known to
 * SettingsEngine.Current and publishes the list as Provider["Assemblys"], marking which version is
 * currently applied. "UploadAssemblys" writes uploaded bytes into the engine's lib folder and
 * imports them, and "ApplyAssemblys" switches each named assembly to the requested version. Both
 * of these then call GetAssemblys again, so Provider["Assemblys"] always reflects the state after
 * the change. Any other name goes to the base Model.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Core;
using System.Reflection;
using CaltaFen.ROL.UI.Core.Entitys;
using CaltaFen.ROL.UI.Core.Services;
using System.IO;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.UI.Admin {
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class AssemblyManager : Model, IAssemblyManager {
        public override void Action(string name) {
            IAssemblyManager currentModel = (IAssemblyManager)this.Domain.FindModel<IAssemblyManager>();
            if (name == "GetAssemblys") {
                List<AssemblyDefine> assemblies = new List<AssemblyDefine>();
                // Without a current engine the list stays empty, but Provider["Assemblys"] is
                // still set, to that empty list.
                if (CaltaFen.Framework.Asm.SettingsEngine.Current != null) {
                    foreach (VersionAssembly versionAssembly in SettingsEngine.Current.GetVersionAssemblys()) {
                        foreach (Assembly assembly in versionAssembly.GetAssemblys()) {
                            // A missing title or description attribute gives an empty string
                            // rather than null.
                            AssemblyTitleAttribute[] tiles = (AssemblyTitleAttribute[])assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true);
                            AssemblyDescriptionAttribute[] descriptions = (AssemblyDescriptionAttribute[])assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), true);
                            AssemblyName assemblyName = assembly.GetName();
                            // Apply is true only for the assembly instance that the version group
                            // reports as its CurrentVersionAssembly.
                            assemblies.Add(new AssemblyDefine {
                                Name = assemblyName.Name,
                                Title = tiles.Length > 0 ? tiles[0].Title : "",
                                Description = descriptions.Length > 0 ? descriptions[0].Description : "",
                                Version = assemblyName.Version,
                                Apply = (assembly == versionAssembly.CurrentVersionAssembly),
                            });
                        }
                    }
                }
                this.Provider["Assemblys"] = assemblies;
            } else if (name == "UploadAssemblys") {
                if (SettingsEngine.Current != null) {
                    List<AssemblyDefine> assemblies = (List<AssemblyDefine>)this.Provider["UploadAssemblys"];
                    List<string> files = new List<string>();
                    foreach (AssemblyDefine assembly in assemblies) {
                        try {
                            string fileName = assembly.Name + "." + assembly.Version + ".dll";
                            // Names containing invalid file name characters are skipped silently
                            // and never imported.
                            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) {
                                continue;
                            }
                            string file = SettingsEngine.Current.LibPath + "\\" + fileName;
                            // A failed write is swallowed, so that file is simply left out of the
                            // import list.
                            File.WriteAllBytes(file, assembly.Data);
                            files.Add(file);
                        } catch (Exception) {
                        }
                    }
                    // Importing starts only after every file has been written.
                    foreach (string file in files) {
                        SettingsEngine.Current.Import(file);
                    }
                    this.Action("GetAssemblys");
                }
            } else if (name == "ApplyAssemblys") {
                SettingsEngine sengine = SettingsEngine.Current;
                if (sengine != null) {
                    // A null list does nothing, not even the refresh.
                    List<AssemblyDefine> assemblies = (List<AssemblyDefine>)this.Provider["ApplyAssemblys"];
                    if (assemblies != null) {
                        foreach (AssemblyDefine assembly in assemblies) {
                            // The lookup goes by name, then by version, and a miss at either step
                            // skips that entry.
                            VersionAssembly vassembly = CaltaFen.Framework.Asm.SettingsEngine.Current[assembly.Name];
                            if (vassembly != null) {
                                Assembly asm = vassembly[assembly.Version];
                                if (asm != null) {
                                    sengine.ApplyVersion(asm);
                                }
                            }
                        }
                        this.Action("GetAssemblys");
                    }
                }
            } else {
                base.Action(name);
            }
        }
    }
}
