/*
 * Holds message and length constants for notice checks, along with a manager and its factories.
 * The manager lazily builds and caches a notice runtime controller and passes sequence and table
 * creation to NoticeTableProvider. The manager factory keeps one late-bound manager in a static
 * field and can also create an arbitrary type by reflection from an assembly path and a class
 * name. CharacterNoticeManagerFactory adds no members, so it exposes exactly these inherited
 * static methods.
 */
namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// 常量类
    /// </summary>
    public class NoticeResConst
    {
        public  const int commonNoticeCodeLen = 20;
        public const string ER_NoticeCheck = "文章检查错误";
        public const string NoticeTitle = "文章标题";
        public const int NoticeTitleLen = 255;

        public const string QueryModalDescription = "表单分组描述信息";

        /// <summary>
        /// Unlike the const members above, these are ordinary static fields, so code can reassign
        /// them at runtime and later readers see the new text.
        /// </summary>
        public static string definitionsCheckCodeNotNull = "不能为空";

        public static string definitionsCheckLenOverFlow = "长度不能大于";

        public static string definitionsCheckLenUnderFlow = "长度不能小于";

        public static string definitionsCheckLenIsFixed = "长度固定为";

        public static string definitionsCheckIntOverFlow = "值不能大于";

        public static string definitionsCheckIntUnderFlow = "值不能小于";

        public static string definitionsCheckIntIsFixed = "值大小固定为";

        public static string definitionsCheckNotAllowLetter = "不允许出现字母";

        public static string definitionsCheckNotAllowNum = "不允许出现数字";

        public static string definitionsCheckNotAllowUnderline = "不允许出现下划线";

        public static string definitionsCheckNotStartWithLetter = "必须以字母开头";

        public static string definitionsCheckMustUpper = "必须大写";
    }

}
namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// 字典管理类.
    /// </summary>
    public class CharacterNoticeDefinitionsManager : ICharacterNoticeDefinitionsManager
    {
        private IRunTimeCharacterNoticeController _mRunController;

        #region ICharacterNoticeDefinitionsManager 成员

        public IRunTimeCharacterNoticeController GetRuntimeCharacterNoticeController()
        {
            // Built on first request and reused until ReleaseRunController clears it, after which
            // the next call creates a fresh controller.
            if (_mRunController == null)
            {
                _mRunController = new RunTimeCharacterNoticeController();
            }

            return _mRunController;
        }

        public void ReleaseRunController()
        {
            _mRunController = null;
        }

        public void CreateAllCharacterNoticeSequence()
        {
            NoticeTableProvider.CreateAllSequence();
        }

        public void CreateAllCharacterNoticeTable()
        {
            NoticeTableProvider.CreateAllCharacterNoticeTable();
        }

        #endregion
    }
}
namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// 字典管理类的工厂.
    /// </summary>
    public class CharacterNoticeDefinitionsManagerFactory
    {
        private static ICharacterNoticeDefinitionsManager _defaultInstance;

        public static ICharacterNoticeDefinitionsManager NewInstance()
        {
            // Whatever the first binding returns is stored for the rest of the process, and
            // callers through CharacterNoticeManagerFactory get the same object.
            if (_defaultInstance == null)
            {
                _defaultInstance = CaltaFen.Framework.Asm.LateBindingManager.NewBindingInstance<ICharacterNoticeDefinitionsManager>();
            }

            return _defaultInstance;
        }

        public static object CreateObjectByConfig(string dllName, string className)
        {
            // Loads the assembly from a file path, looks up the type by its full name and builds
            // it with its public parameterless constructor. If the name is not found, GetType
            // returns null and CreateInstance throws ArgumentNullException.
            System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFrom(dllName);

            System.Type type = asm.GetType(className);

            object obj = System.Activator.CreateInstance(type);

            return obj;
        }
    }
}
namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// 文章管理工厂.
    /// </summary>
    public class CharacterNoticeManagerFactory : CharacterNoticeDefinitionsManagerFactory
    {
    }
}
