/*
 * Keeps a two-way string map, from ro keys to nb values and back, filled either from one INI
 * section of a file or from a list of KeyValue pairs. Both constructors store each pair in both
 * dictionaries. Both lookups answer an empty string, not null, when the input is empty or not
 * found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.Tool;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.Common.Mapping.EntityMapping
{
    public  class EntityMappingData
    {
        private readonly Dictionary<string, string> _roToNb =new Dictionary<string, string>();
        private readonly Dictionary<string, string> _nbToRo = new Dictionary<string, string>();

        /// <summary>
        /// Starts false and becomes true once the first pair is stored, so an empty section or an
        /// empty list leaves it false.
        /// </summary>
        public readonly bool HasEntityMap = false;
        
        public EntityMappingData(string filePath)
        {
            //先加载映射信息文件
            if (!File.Exists(filePath))
            {
                // A missing file stops construction here, before any INI parsing.
                throw new FileNotFoundException("无法获取映射文件",filePath);
            }

            IniReader iniReader = new IniReader(filePath);
           var values = iniReader.GetSectionValues(BaseMappingConst.EntityMappingConst.IniSection);
           foreach (var keyValue in values)
           {
               // Later duplicates overwrite earlier ones. For example, with pairs (a,x) then
               // (b,x), GetNbValue("a") gives "x" but GetRoKey("x") gives "b", so the two maps
               // need not mirror each other.
               _roToNb[keyValue.Key] = keyValue.Value;
               _nbToRo[keyValue.Value] = keyValue.Key;
               HasEntityMap = true;
           }
        }

        public EntityMappingData(List<KeyValue> mappingData)
        {
            if(mappingData==null)
            {
                // A null list throws, while an empty list builds an object with no mappings.
                throw new ArgumentNullException("mappingData");
            }

            foreach (var keyValue in mappingData)
            {
                _roToNb[keyValue.Key] = keyValue.Value;
                _nbToRo[keyValue.Value] = keyValue.Key;
                HasEntityMap = true;
            }
        }

        public string GetNbValue(string roKey)
        {
            // This guard also keeps a null key away from Dictionary.TryGetValue, which would throw
            // ArgumentNullException.
            if(string.IsNullOrEmpty(roKey))
            {
                return string.Empty;
            }

            var result = string.Empty;
            if (!_roToNb.TryGetValue(roKey, out result))
            {
                return string.Empty;
            }
            else
                return result;
        }

        public string GetRoKey(string nbValue)
        {
            // Same empty-string contract as GetNbValue, for the reverse direction.
            if(string.IsNullOrEmpty(nbValue))
            {
                return string.Empty;
            }

            var result = string.Empty;
            if (!_nbToRo.TryGetValue(nbValue,out result))
            {
                return string.Empty;
            }
            else
                return result;
        }

    }
}
