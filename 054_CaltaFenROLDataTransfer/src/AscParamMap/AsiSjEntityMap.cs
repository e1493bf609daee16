/*
 * Reads the MapCompSec section of an INI file into a one-way table from a unit code to the key of
 * its superior unit. The path must be non-empty, must exist and must end in .ini. Every entry
 * needs a non-empty name and value, and no name may repeat. A missing section leaves the table
 * empty, so every lookup returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CaltaFen.ROL.DataTransfer.AscParamMap
{
    internal class AsiSjEntityMap
    {
        private readonly Dictionary<string, string> _roDwzdmToRoSjEntity = new Dictionary<string,string>();

        /// <summary>
        /// Looks up by the entry name as written in the file and returns that entry's value; false
        /// when no entry matches.
        /// </summary>
        internal bool TryGetRoSjdwEntityKeyByAscEntityKey(string roDwzdm, out string roSjEntityKey)
        {
            return _roDwzdmToRoSjEntity.TryGetValue(roDwzdm, out roSjEntityKey);
        }

        private const string Section = "MapCompSec";

        internal AsiSjEntityMap(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException("传入的路径为空串", "filePath");
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("上级单位配置文件不存在", filePath);
            }

            var extensionName = Path.GetExtension(filePath);
            if (extensionName == null || extensionName.ToUpper() != ".INI")
            {
                throw new ArgumentException("传入的路径不是正确的ini配置文件", "filePath");
            }

            IIniUtilReader reader = new IniUtil(filePath);
            IList<string> keys;
            if (reader.TryGetAllIdentNameBySection(Section, out keys))
            {
                _roDwzdmToRoSjEntity = new Dictionary<string, string>(keys.Count);
                // Starts at -1 so the first entry is reported as index 0 in the error message.
                int index = -1;
                foreach (var roDwzdm in keys)
                {
                    index++;
                    if (string.IsNullOrEmpty(roDwzdm))
                    {
                        throw new ArgumentException(string.Format("第【{0}】条配置项中，代码为空。", index));
                    }

                    string roSjEntityKey = reader.GetIdentStrValue(Section, roDwzdm);
                    if (string.IsNullOrEmpty(roSjEntityKey))
                    {
                        throw new ArgumentException(string.Format("单位【{0}】的映射值为空串", roDwzdm));
                    }
                    if (_roDwzdmToRoSjEntity.ContainsKey(roDwzdm))
                    {
                        throw new ArgumentException(string.Format("单位【{0}】的映射值已经被配置过", roDwzdm));
                    }
                    _roDwzdmToRoSjEntity.Add(roDwzdm, roSjEntityKey);
                }
            }
            else
            {
                _roDwzdmToRoSjEntity = new Dictionary<string, string>(0);
            }
        }
    }
}
