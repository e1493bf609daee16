using System;
using CaltaFen.ROL.SystemOption.Control;

namespace CaltaFen.ROL.SystemOption
{
    /// <summary>
    /// Declares a system option on the property that reads it: its code and group (the key of its
    /// SYS_OPTION row), its title, its default value (used while the table holds no value) and its
    /// place in the list. Also carries the option's value once read (InternalSetValue).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class SystemOptionAttribute : Attribute
    {
        private object _value;
        private bool _valueSet;

        /// <param name="code">The option's code (S_CODE).</param>
        /// <param name="title">The option's title (S_TITLE).</param>
        /// <param name="group">The option's group (S_GROUP).</param>
        /// <param name="defaultValue">The value while SYS_OPTION holds none.</param>
        /// <param name="order">The option's place in its group (S_ORDER).</param>
        /// <param name="flag1">The first true/false argument. No caller reads it back, so it
        /// is kept as given.</param>
        /// <param name="flag2">The second true/false argument, kept as given.</param>
        /// <param name="flag3">The third true/false argument, kept as given.</param>
        public SystemOptionAttribute(string code, string title, string group, object defaultValue,
            int order = 0, bool flag1 = false, bool flag2 = false, bool flag3 = false)
            : this(code, title, group, defaultValue, SystemOptionEditMode.Normal, order, flag1, flag2, flag3)
        {
        }

        public SystemOptionAttribute(string code, string title, string group, object defaultValue,
            SystemOptionEditMode editMode, int order, bool flag1 = false, bool flag2 = false, bool flag3 = false)
        {
            Code = code;
            Title = title;
            Group = group;
            DefaultValue = defaultValue;
            EditMode = editMode;
            Order = order;
            Flag1 = flag1;
            Flag2 = flag2;
            Flag3 = flag3;
        }

        public SystemOptionAttribute(string code, string title, string group, object defaultValue,
            RadioListStyle style)
            : this(code, title, group, defaultValue, 0)
        {
            Style = style;
        }

        public string Code { get; private set; }

        public string Title { get; private set; }

        public string Group { get; private set; }

        public object DefaultValue { get; private set; }

        public SystemOptionEditMode EditMode { get; private set; }

        public int Order { get; private set; }

        public bool Flag1 { get; private set; }

        public bool Flag2 { get; private set; }

        public bool Flag3 { get; private set; }

        public RadioListStyle Style { get; private set; }

        /// <summary>The choices of a list option, each "value|text".</summary>
        public string[] ListItems { get; set; }

        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        /// <summary>Whether a user may change the option (S_CONTROLLABLE).</summary>
        public bool UserControllable { get; set; }

        /// <summary>The option's value: the one set by InternalSetValue, else the default.</summary>
        public object Value
        {
            get { return _valueSet ? _value : DefaultValue; }
        }

        /// <summary>Sets the value read for the option.</summary>
        public void InternalSetValue(object value)
        {
            _value = value;
            _valueSet = true;
        }
    }
}
