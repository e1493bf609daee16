/*
 * Fixed set of five built-in menu operations, each with an int value, a display title and an image
 * name. EnumValues repeats the values as constants usable in switch statements, and the static
 * constructor indexes the instances by value and by title for lookup.
 */
namespace com.miletra.dna.workflow.define
{
    using System.Collections.Generic;
	
	/// <summary> 操作类型的枚举
	/// </summary>
    public sealed class DefaultAction
    {
        // Methods
        public sealed class EnumValues
        {
            // Methods
            internal EnumValues()
            {
            }

            // Fields
            /// <summary> 同意</summary>
            public const int ACCEPT = 1;

            /// <summary> 拒绝</summary>
            public const int DECLINE = 2;

            /// <summary> 提交</summary>
            public const int SUBMIT = 3;

            /// <summary> 取消</summary>
            public const int CANCLE = 4;

            /// <summary> 驳回</summary>
            public const int REJECT = 99;
        }

        // Methods
        private DefaultAction(int value, string title, string imgsrc)
        {
            this.value_Field = value;
            this.title_Field = title;
            this.imgsrc = imgsrc;
        }

        /// <summary>
        /// 获取 int型操作值
        /// </summary>
        public int value_Renamed()
        {
            return this.value_Field;
        }

        /// <summary>
        /// 获取操作标题
        /// </summary>
        public string title()
        {
            return this.title_Field;
        }

        public static DefaultAction findByValue(int value)
        {
            DefaultAction action;
            // Any value other than 1, 2, 3, 4 or 99 gives null: findByValue(99) returns REJECT,
            // findByValue(5) returns null.
            if (!valueFinder.TryGetValue(value, out action))
            {
                action = null;
            }
            return action;
        }

        public static DefaultAction findByTitle(string title)
        {
            DefaultAction action;
            // Matching is exact and case-sensitive on the stored title; a null title makes
            // TryGetValue throw ArgumentNullException.
            if (!titleFinder.TryGetValue(title, out action))
            {
                action = null;
            }
            return action;
        }
        public static string getImgSrc(int value)
        {
            // Resolves through findByValue, so getImgSrc(1) returns "ico_accept.png" and an
            // unknown value returns null.
            DefaultAction defaultAction = findByValue(value);
            if (defaultAction != null)
                return defaultAction.imgsrc;
            return null;

        }
        // Fields
        public const int CUSTOM_ACTION_BEGIN = 100;
        /// <summary>
        /// These static field initializers run before the static constructor body, so the array
        /// built there holds the five instances and not nulls.
        /// </summary>
        public static readonly DefaultAction ACCEPT = new DefaultAction(1, "同意", "ico_accept.png");
        public static readonly DefaultAction DECLINE = new DefaultAction(2, "拒绝", "decline");
        public static readonly DefaultAction SUBMIT = new DefaultAction(3, "提交", "ico_submit.png");
        public static readonly DefaultAction CANCLE = new DefaultAction(4, "取消", "cancle");
        public static readonly DefaultAction REJECT = new DefaultAction(99, "驳回", "ico_deny.png");
        private int value_Field;
        private string title_Field;
        private string imgsrc;

        /// <summary>
        /// Both tables are filled once in the static constructor and are not changed anywhere else
        /// in this class.
        /// </summary>
        private static Dictionary<int, DefaultAction> valueFinder;
        private static Dictionary<string, DefaultAction> titleFinder;

        static DefaultAction()
        {
            DefaultAction[] defaultActionArr = new DefaultAction[] { ACCEPT, DECLINE, SUBMIT, CANCLE, REJECT };
            valueFinder = new Dictionary<int, DefaultAction>();
            for (int i = 0; i < defaultActionArr.Length; i++)
            {
                DefaultAction action = defaultActionArr[i];
                // The indexer overwrites instead of throwing, so two instances sharing a value
                // would leave only the later one findable.
                valueFinder[action.value_Field] = action;
            }
            titleFinder = new Dictionary<string, DefaultAction>();
            for (int j = 0; j < defaultActionArr.Length; j++)
            {
                DefaultAction action2 = defaultActionArr[j];
                titleFinder[action2.title_Field] = action2;
            }
        }
    }
}
