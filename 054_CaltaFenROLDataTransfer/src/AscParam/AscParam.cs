/*
 * Builds the root of an in-memory model of an Asc parameter file. CreateAscParam turns one INI
 * section into a node by trying the task-config, codes and tables factories in that order. It
 * rejects a section that none of them accepts. AddAllParams then takes the nodes, grouped by the
 * full name of their type, and wires them under the root: first the single task-config, codes and
 * tables nodes, then the code, enum and table nodes beneath the codes and tables containers. Each
 * top-level node gets a back reference to this root, so the order matters: children can only be
 * attached after their container exists.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataTransfer.AscParam
{
    /// <summary>
    /// Common base of every node in the Asc parameter tree. Each node reports the section pattern
    /// it matches and decides for itself which children it accepts.
    /// </summary>
    public abstract class AscParamBase
    {
        /// <summary>
        /// Anchored pattern for a bracketed header: word characters, optional hyphens, then word
        /// characters, needing at least two word characters in all. For example "[Code-1]" and
        /// "[AB]" match, while "[A]" and "Code" do not.
        /// </summary>
        internal const string WildSectionStr = @"^\[\w+(-)*\w+\]$";

        internal abstract string WildSectionString { get; }

        /// <summary>
        /// True when the node takes the child; false when the child's type is not one it holds.
        /// </summary>
        internal abstract bool AddChild(AscParamBase param);
    }

    /// <summary>
    /// 用于接收asc配置信息。
    /// </summary>
    internal class AscParam : AscParamBase
    {
        internal AsiTaskConfig AsiTaskConfig { get; private set; }

        internal AsiCodes AsiCodes { get; private set; }

        internal AsiTables AsiTables { get; private set; }

        internal override string WildSectionString
        {
            // The root is never produced by CreateAscParam from a section, so it has no header
            // pattern of its own.
            get { return string.Empty; }
        }

        /// <summary>
        /// A second child of the same type replaces the earlier reference and is re-parented to
        /// this root; a child of any other type is ignored and reported with false.
        /// </summary>
        internal override bool AddChild(AscParamBase param)
        {
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            if (param is AsiTaskConfig)
            {
                AsiTaskConfig = param as AsiTaskConfig;
                AsiTaskConfig.SetParentParam(this);
                return true;
            }
            else if (param is AsiCodes)
            {
                AsiCodes = param as AsiCodes;
                AsiCodes.SetParentParam(this);
                return true;
            }
            else if (param is AsiTables)
            {
                AsiTables = param as AsiTables;
                AsiTables.SetParentParam(this);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each candidate factory yields null when the section is not its own, so the first
        /// non-null result wins and the later factories are not consulted.
        /// </summary>
        internal static AscParamBase CreateAscParam(string section, IIniUtilReader iniReader)
        {
            if (string.IsNullOrEmpty(section))
            {
                throw new ArgumentException("传入的section为空串", "section");
            }

            if (iniReader == null)
            {
                throw new ArgumentNullException("iniReader");
            }


            AscParamBase param = AsiTaskConfig.CreateAscParam(section, iniReader);
            if (param == null)
            {
                param = AsiCodes.CreateAscParam(section, iniReader);
            }

            if (param == null)
            {
                param = AsiTables.CreateAscParam(section, iniReader);
            }

            if (param == null)
            {
                // Reached only when all three factories declined the section.
                throw new NotSupportedException("Asc文件格式不正确。");
            }

            return param;
        }

        /// <summary>
        /// Keys are Type.FullName of each node class; each list holds every node of that type found
        /// in the file, in the order the caller collected them.
        /// </summary>
        internal void AddAllParams(Dictionary<string, List<AscParamBase>> allAscParamBase)
        {
            if (allAscParamBase == null)
            {
                throw new ArgumentNullException("allAscParamBase");
            }

            List<AscParamBase> @params;

            // 从这里我们看到顺序至关重要。Code列表后配置的
            if (allAscParamBase.TryGetValue(typeof(AsiTaskConfig).FullName, out @params) && @params.Count == 1)
            {
                AddChild(@params[0]);
            }
            else
            {
                // Thrown both when the section is absent and when it appears more than once, since
                // exactly one is required; the same rule holds for Codes and Tables below.
                throw new ArgumentException(string.Format("Asc文件不含TaskConfig配置"));
            }

            if (allAscParamBase.TryGetValue(typeof(AsiCodes).FullName, out @params) && @params.Count == 1)
            {
                AddChild(@params[0]);
            }
            else
            {
                throw new ArgumentException(string.Format("Asc文件不含Codes配置"));
            }

            if (allAscParamBase.TryGetValue(typeof(AsiTables).FullName, out @params) && @params.Count == 1)
            {
                AddChild(@params[0]);
            }
            else
            {
                throw new ArgumentException(string.Format("Asc文件不含Tables配置"));
            }

            // 添加Codes
            if (allAscParamBase.TryGetValue(typeof(AsiCode).FullName, out @params)
                && AsiCodes.Count == @params.Count)
            {
                // The number of code nodes must equal the count the codes container declares. For
                // example, a container reporting 3 with only 2 code sections throws rather than
                // attaching a partial list.
                foreach (AscParamBase param in @params)
                {
                    AsiCodes.AddChild(param);
                }
            }
            else
            {
                throw new ArgumentException(string.Format("Asc文件的Code配置不合法"));
            }

            if (allAscParamBase.TryGetValue(typeof(AsiEnum).FullName, out @params))
            {
                // Enums carry no count check, but the key must exist, so a file without any enum
                // section is rejected.
                foreach (AscParamBase param in @params)
                {
                    AsiCodes.AddChild(param);
                }
            }
            else
            {
                throw new ArgumentException(string.Format("Asc文件的Enum配置不合法"));
            }

            // 添加Tables
            if (allAscParamBase.TryGetValue(typeof(AsiTable).FullName, out @params)
                && @params.Count == AsiTables.TableCount)
            {
                // Table nodes are checked against TableCount just as code nodes are checked
                // against Count.
                foreach (AscParamBase param in @params)
                {
                    AsiTables.AddChild(param);
                }
            }
            else
            {
                throw new ArgumentException(string.Format("Asc文件的Table配置不合法"));
            }
        }
    }
}
