/*
 * Connects named values to properties of UI components through reflection. The first time a
 * PropertyBinding is used, it resolves Member on its Control's type and keeps the result, so
 * Control and Member should be set before any read or write. PropertyBindingCollection indexes
 * bindings by Name as they are added, splitting them into readable and writable lists. Reading a
 * name returns the last readable binding added under it, and writing a name reaches every writable
 * binding with that name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace CaltaFen.ROL.UI.Window.DataBind
{
    /// <summary>
    /// 表示属性数据绑定项。
    /// </summary>
    public class PropertyBinding
    {
        /// <summary>
        /// The property is cached once a lookup succeeds. A failed lookup leaves it null, so the
        /// search is repeated on every later call.
        /// </summary>
        private PropertyInfo _propertyInfo;

        /// <summary>获得或设置绑定的控件。</summary>
        public IComponent Control { get; set; }

        /// <summary>绑定到控件的成员名称。</summary>
        public string Member { get; set; }

        /// <summary>绑定到Dom元素的标识名称。</summary>
        public string Name { get; set; }

        /// <summary>获取关联属性的值。</summary>
        /// <returns>关联属性的值。</returns>
        public object GetValue()
        {
            if (_propertyInfo == null)
            {
                // Control must be set before this point; otherwise the call throws a
                // NullReferenceException.
                var type = Control.GetType();
                _propertyInfo = type.GetProperty(Member);
            }
            // A missing or write-only member reads as null, the same as a property whose value is
            // null.
            // A getter that is not public (CsFormSelector's TitlePrefix) counts as none.
            var getter = _propertyInfo == null || !_propertyInfo.CanRead ? null : _propertyInfo.GetGetMethod();
            if (getter == null) return null;
            return getter.Invoke(Control, new object[] { });
        }

        /// <summary>更新关联属性的值。</summary>
        /// <param name="value">关联属性的值。</param>
        public void SetValue(object value)
        {
            if (_propertyInfo == null)
            {
                var type = Control.GetType();
                _propertyInfo = type.GetProperty(Member);
            }
            // A missing or read-only member ignores the value without raising an error; a setter
            // that is not public (CsFormSelector's OldCode) counts as none.
            var setter = _propertyInfo == null || !_propertyInfo.CanWrite ? null : _propertyInfo.GetSetMethod();
            if (setter != null)
            {
                setter.Invoke(Control, new object[] { value });
            }
        }

        /// <summary>判断关联返回时候有读取权限</summary>
        [Browsable(false)]
        public bool CanRead
        {
            get
            {
                if (_propertyInfo == null)
                {
                    var type = Control.GetType();
                    _propertyInfo = type.GetProperty(Member);
                }
                // PropertyInfo.CanRead is true even for a getter that is not public. Such a member
                // therefore counts as readable here and is indexed by the collection, yet GetValue
                // still returns null for it.
                return _propertyInfo != null && _propertyInfo.CanRead;
            }
        }

        /// <summary>判断关联返回时候有写入权限</summary>
        [Browsable(false)]
        public bool CanWrite
        {
            get
            {
                if (_propertyInfo == null)
                {
                    var type = Control.GetType();
                    _propertyInfo = type.GetProperty(Member);
                }
                // In the same way, a setter that is not public counts as writable here, while
                // SetValue ignores it.
                return _propertyInfo != null && _propertyInfo.CanWrite;
            }
        }
    }


    /// <summary>
    /// 属性绑定集合。
    /// </summary>
    public class PropertyBindingCollection : System.Collections.Generic.List<PropertyBinding>
    {
        /// <summary>
        /// Maps each Name to the bindings whose property can be read. This index stays in step with
        /// the base list only through the Add and Remove below.
        /// </summary>
        private readonly Dictionary<string, List<PropertyBinding>> _getterBindings;
        private readonly Dictionary<string, List<PropertyBinding>> _setterBindings;
        /// <summary>构造 PropertyBindingCollection</summary>
        public PropertyBindingCollection()
        {
            _getterBindings = new Dictionary<string, List<PropertyBinding>>(4);
            _setterBindings = new Dictionary<string, List<PropertyBinding>>(4);
        }

        /// <summary>将项目添加到集合中。</summary>
        /// <param name="binding">要添加到 PropertyBindingCollection 的对象。。</param>
        public new void Add(PropertyBinding binding)
        {
            // Add hides List.Add rather than overriding it, so Insert, AddRange, or a call made
            // through a List<PropertyBinding> reference skips these indexes. A readable or
            // writable binding with a null Name makes the dictionary throw.
            if (binding.CanRead)
            {
                _getterBindings.TryGetValue(binding.Name, out var list);
                if (list == null)
                {
                    _getterBindings[binding.Name] = list = new List<PropertyBinding>();
                }
                list.Add(binding);
            }

            if (binding.CanWrite)
            {
                _setterBindings.TryGetValue(binding.Name, out var list);
                if (list == null)
                {
                    _setterBindings[binding.Name] = list = new List<PropertyBinding>();
                }
                list.Add(binding);
            }

            // The base list keeps every binding, including one that can be neither read nor
            // written and so sits in no index.
            base.Add(binding);
        }

        /// <summary>从集合中移除绑定项。</summary>
        /// <param name="binding">要移除的对象。</param>
        /// <returns>如果成功地移除了绑定项，则为 true；否则为 false。  如果在原始集合中没有找到绑定项，该方法也会返回 false。</returns>
        public new bool Remove(PropertyBinding binding)
        {
            // The keys come from Name and from the read and write checks as they stand now. Name
            // and Member must therefore not change between Add and Remove, or the index entries
            // are left behind.
            if (binding.CanRead)
            {
                _getterBindings.TryGetValue(binding.Name, out var list);
                if (list != null)
                {
                    list.Remove(binding);
                }
            }

            if (binding.CanWrite)
            {
                _setterBindings.TryGetValue(binding.Name, out var list);
                if (list != null)
                {
                    list.Remove(binding);
                }
            }
            return base.Remove(binding);
        }
        /// <summary>获得一个属性值</summary>
        /// <param name="name">绑定名称</param>
        public object GetValue(string name)
        {
            _getterBindings.TryGetValue(name, out var list);
            // A list emptied by Remove stays in the dictionary, so it is the count check that
            // yields null. For example, if bindings A and then B are both readable under "Code",
            // GetValue("Code") returns B's value.
            if (list != null && list.Count > 0)
            {
                return list[list.Count - 1].GetValue();
            }
            return null;
        }

        /// <summary>设置一个属性值</summary>
        /// <param name="name">绑定名称</param>
        /// <param name="value">属性值</param>
        public void SetValue(string name, object value)
        {
            _setterBindings.TryGetValue(name, out var list);
            if (list != null)
            {
                // Every writable binding for the name receives the same value, in the order the
                // bindings were added. An unknown name does nothing.
                foreach (var b in list)
                {
                    b.SetValue(value);
                }
            }
        }
    }
}
