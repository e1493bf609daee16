/*
 * Holds one key-to-title lookup object, which a BaseMappingConst builds and which is then queried
 * through a BaseMappingConst. Init must run before GetTitle or IsKeyExist, because both throw
 * NullReferenceException until it has. Dispose hands the object to the static
 * BaseMappingConst.DisposeKeyTitleMapping and clears it.
 */
namespace CaltaFen.ROL.UI.Common.Mapping
{
    using System;
    using CaltaFen.Nep;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

    public class MappingKeyDataSet : IDisposable
    {
        /// <summary>
        /// Opaque to this class; only the BaseMappingConst methods read or release it.
        /// </summary>
        private object _codeTitleCheckObj;

        private string _type;

        public MappingKeyDataSet(string type)
        {
            _type = type;
        }
        
        public string GetTitle(BaseMappingConst baseMappingConst, string key)
        {
            if (_codeTitleCheckObj == null)
            {
                throw new NullReferenceException("集合为空，无法根据集合查询标题");
            }

            return baseMappingConst.GetTitle(_codeTitleCheckObj, key);
        }

        // 根据集合检查key值是否存在
        public bool IsKeyExist(BaseMappingConst baseMappingConst, string key)
        {
            if (_codeTitleCheckObj == null)
            {
                    throw new NullReferenceException("集合为空，无法检查是否存在");
            }

            // A null or empty key is checked only after the initialization check, so an
            // uninitialized set reports that problem first.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("传入的参数非法，需要查找的代码：" + key + "为空");
            }

            return baseMappingConst.IsKeyInTitleMap(_codeTitleCheckObj, key);
        }

        public void Init(BaseMappingConst baseMappingConst, object initParam, IContext rolContext)
        {
            _codeTitleCheckObj = baseMappingConst.InitKeyTitleMapping(initParam, rolContext);
        }

        public void Dispose()
        {
            if (_codeTitleCheckObj != null)
            {
                BaseMappingConst.DisposeKeyTitleMapping(_codeTitleCheckObj);
            }

            // Clearing the field makes a second Dispose call do nothing and returns the set to the
            // uninitialized state.
            _codeTitleCheckObj = null;
        }
    }
}
