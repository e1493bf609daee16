/*
 * Loads a fixed two-way mapping between stored unit keys and Asc unit keys from the MapCompSec
 * section of an INI file. Each entry name is a stored key and its value is the Asc key. The
 * constructor enforces a strict one-to-one pairing, throwing on an empty value or on a key
 * repeated on either side. A missing section yields empty maps, in which case HasMap is false and
 * every lookup returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.miletra.expression.eval;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataTransfer.AscParam;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataTransfer.AscParamMap
{
    internal class AsiEntityMapParser : IAsiEntityMap
    {
        private const string Section = "MapCompSec";


        private readonly Dictionary<string, string> _jqrnEntityKeyToAscEntityKey;
        private readonly Dictionary<string, string> _ascEntityKeyToJqrnEntityKey;

        internal AsiEntityMapParser(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException("传入的路径为空串", "filePath");
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("单位映射文件不存在", filePath);
            }

            var extensionName = Path.GetExtension(filePath);
            // The extension check ignores case; a path with no extension gives an empty string and
            // is rejected as well.
            if (extensionName == null || extensionName.ToUpper() != ".INI")
            {
                throw new ArgumentException("传入的路径不是正确的ini配置文件", "filePath");
            }

            IIniUtilReader reader = new IniUtil(filePath);
            IList<string> keys;
            if (reader.TryGetAllIdentNameBySection(Section, out keys))
            {
                _jqrnEntityKeyToAscEntityKey = new Dictionary<string, string>(keys.Count);
                _ascEntityKeyToJqrnEntityKey = new Dictionary<string, string>(keys.Count);
                foreach (var jqrnEntityKey in keys)
                {
                    // Guards against the reader listing the same entry name twice.
                    if (_jqrnEntityKeyToAscEntityKey.ContainsKey(jqrnEntityKey))
                    {
                        throw new ArgumentException(string.Format("单位【{0}】的映射值已经被配置过", jqrnEntityKey));
                    }

                    string ascEntityKey = reader.GetIdentStrValue(Section, jqrnEntityKey);
                    if (string.IsNullOrEmpty(ascEntityKey))
                    {
                        throw new ArgumentException(string.Format("单位【{0}】的映射值为空串", jqrnEntityKey));
                    }

                    // Two stored units may not share one Asc key: 001=A followed by 002=A throws
                    // at the second entry.
                    if (_ascEntityKeyToJqrnEntityKey.ContainsKey(ascEntityKey))
                    {
                        throw new ArgumentException(string.Format("单位【{0}】的映射值已经被配置过", ascEntityKey));
                    }


                    _jqrnEntityKeyToAscEntityKey.Add(jqrnEntityKey, ascEntityKey);
                    _ascEntityKeyToJqrnEntityKey.Add(ascEntityKey, jqrnEntityKey);
                }

            }
            else
            {
                // Empty maps rather than null keep the lookups and HasMap usable when the section
                // is absent.
                _jqrnEntityKeyToAscEntityKey = new Dictionary<string, string>(0);
                _ascEntityKeyToJqrnEntityKey = new Dictionary<string, string>(0);
            }
        }

        public bool TryGetAscEntityKeyByJqrnEntityKey(string jqrnEntityKey, out string ascEntityKey)
        {
            return _jqrnEntityKeyToAscEntityKey.TryGetValue(jqrnEntityKey, out ascEntityKey);
        }

        public bool TryGetJqrnEntityKeyByAscEntityKey(string ascEntityKey, out string jqrnEntityKey)
        {
            return _ascEntityKeyToJqrnEntityKey.TryGetValue(ascEntityKey, out jqrnEntityKey);
        }


        public bool HasMap
        {
            get { return _jqrnEntityKeyToAscEntityKey.Count != 0; }
        }
    }
}
