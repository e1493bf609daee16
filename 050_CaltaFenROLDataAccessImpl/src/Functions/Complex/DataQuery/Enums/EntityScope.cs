/*
 * Implements entity scopes as a class-based enum. Six private nested subclasses each supply an
 * English Name and a Chinese Title, and each is exposed through one static instance. The static
 * constructor indexes those instances by upper-cased name and by title, so ValueOf(string) and
 * TryValueOf turn user text into an item. ValueOf(EEntityScope) and the Instance extension map the
 * plain enum to the same shared instances. Value maps an item back to the plain enum.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums
{
    internal abstract class EntityScope : IEnumItem
    {
        #region items

        /// <summary>
        /// Each item class has a private constructor and builds its one instance in a static field,
        /// so no other instance of that item can be created.
        /// </summary>
        private class EI_All : EntityScope
        {
            private EI_All()
                : base(EEntityScope.All)
            {
            }

            public override string Name
            {
                get { return "All"; }
            }

            public override string Title
            {
                get { return "全部"; }
            }

            internal static readonly EI_All Instance = new EI_All();
        }

        private class EI_Children : EntityScope
        {
            private EI_Children()
                : base(EEntityScope.Children)
            {
            }

            public override string Name
            {
                get { return "Children"; }
            }

            public override string Title
            {
                get { return "直接下级"; }
            }

            internal static readonly EI_Children Instance = new EI_Children();
        }

        private class EI_Descendants : EntityScope
        {
            private EI_Descendants()
                : base(EEntityScope.Descendants)
            {
            }

            public override string Name
            {
                get { return "Descendants"; }
            }

            public override string Title
            {
                get { return "所有下级"; }
            }

            internal static readonly EI_Descendants Instance = new EI_Descendants();
        }

        private class EI_Parent : EntityScope
        {
            private EI_Parent()
                : base(EEntityScope.Parent)
            {
            }

            public override string Name
            {
                get { return "Parent"; }
            }

            public override string Title
            {
                get { return "上级"; }
            }

            internal static readonly EI_Parent Instance = new EI_Parent();
        }

        private class EI_Siblings : EntityScope
        {
            private EI_Siblings()
                : base(EEntityScope.Siblings)
            {
            }

            public override string Name
            {
                get { return "Siblings"; }
            }

            public override string Title
            {
                get { return "同级"; }
            }

            internal static readonly EI_Siblings Instance = new EI_Siblings();
        }

        private class EI_This : EntityScope
        {
            private EI_This()
                : base(EEntityScope.This)
            {
            }

            public override string Name
            {
                get { return "This"; }
            }

            public override string Title
            {
                get { return "自身"; }
            }

            internal static readonly EI_This Instance = new EI_This();
        }

        #endregion

        /// <summary>
        /// Static field initializers run in textual order before the static constructor body, so
        /// these fields are already set when the constructor below reads their Name and Title.
        /// </summary>
        internal static readonly EntityScope All = EI_All.Instance;
        internal static readonly EntityScope Children = EI_Children.Instance;
        internal static readonly EntityScope Descendants = EI_Descendants.Instance;
        internal static readonly EntityScope Parent = EI_Parent.Instance;
        internal static readonly EntityScope Siblings = EI_Siblings.Instance;
        internal static readonly EntityScope This = EI_This.Instance;

        /// <summary>
        /// Holds twelve keys for six items: each upper-cased name and each title. A duplicate key
        /// would make Add throw, and the type would then fail to initialize.
        /// </summary>
        private static readonly Dictionary<string, EntityScope> _forParsing;

        protected readonly EEntityScope _value;

        static EntityScope()
        {
            _forParsing = new Dictionary<string, EntityScope>();
            _forParsing.Add(All.Name.ToUpper(), All);
            _forParsing.Add(Children.Name.ToUpper(), Children);
            _forParsing.Add(Descendants.Name.ToUpper(), Descendants);
            _forParsing.Add(Parent.Name.ToUpper(), Parent);
            _forParsing.Add(Siblings.Name.ToUpper(), Siblings);
            _forParsing.Add(This.Name.ToUpper(), This);
            // Titles are added without ToUpper. Lookups still find them because upper-casing
            // leaves these Chinese characters unchanged.
            _forParsing.Add(All.Title, All);
            _forParsing.Add(Children.Title, Children);
            _forParsing.Add(Descendants.Title, Descendants);
            _forParsing.Add(Parent.Title, Parent);
            _forParsing.Add(Siblings.Title, Siblings);
            _forParsing.Add(This.Title, This);
        }

        internal static EntityScope ValueOf(string value)
        {
            EntityScope item;
            // The input is upper-cased before lookup, so "children", "CHILDREN" and "直接下级" all
            // return Children. Null input throws before the lookup, and unmatched text reaches the
            // ArgumentException.
            if (_forParsing.TryGetValue(value.ToUpper(), out item))
            {
                return item;
            }
            throw new ArgumentException("无法识别的实体范围：" + value);
        }

        internal static bool TryValueOf(string value, out EntityScope entityScope)
        {
            // Performs the same lookup as ValueOf but reports failure through the return value. On
            // no match, entityScope is left null.
            return _forParsing.TryGetValue(value.ToUpper(), out entityScope);
        }

        internal static EntityScope ValueOf(EEntityScope value)
        {
            // Returns the shared instance for each named member. Any other value, such as a cast
            // integer, reaches the ArgumentException.
            switch (value)
            {
                case EEntityScope.All:
                    return All;
                case EEntityScope.Children:
                    return Children;
                case EEntityScope.Descendants:
                    return Descendants;
                case EEntityScope.Parent:
                    return Parent;
                case EEntityScope.Siblings:
                    return Siblings;
                case EEntityScope.This:
                    return This;
            }
            throw new ArgumentException("无法识别的实体范围枚举值：" + value);
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="value"></param>
        protected EntityScope(EEntityScope value)
        {
            _value = value;
        }

        public abstract string Name { get; }

        public abstract string Title { get; }

        /// <summary>
        /// Gives the EEntityScope member this item was built with. For every item, passing it to
        /// ValueOf(EEntityScope) returns that same item.
        /// </summary>
        internal EEntityScope Value
        {
            get
            {
                return _value;
            }
        }
    }

    internal static class EntityScopeExtensions
    {
        /// <summary>
        /// Lets an EEntityScope be converted as value.Instance(). It delegates to ValueOf and so
        /// throws on the same unnamed values.
        /// </summary>
        internal static EntityScope Instance(this EEntityScope entityScope)
        {
            return EntityScope.ValueOf(entityScope);
        }
    }
}
