/*
 * Supplies the form-entity settings for the mapping UI: page and model names, the session key, the
 * INI section, the grid headers and the lookups that turn a form code into its title.
 * InitKeyTitleMapping loads every form of a task into a code-to-title Dictionary<string,string>.
 * That dictionary is handed around as object, and GetTitle and IsKeyInTitleMap cast it back, so
 * callers must pass in what InitKeyTitleMapping returned. GetCheckInfo builds a HashSet of form
 * codes, which IsExist then queries. The first two grid headers carry the portal title as a
 * prefix.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Authority;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.Common.Mapping.EntityMapping
{
    /// <summary>
    /// 表单实体映射的常量
    /// </summary>
    internal class FormMappingConst : BaseMappingConst
    {
        /// <summary>
        /// 实体映射常量类
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 表头-系统表单代码
            /// </summary>
            public const string FormGridTitle3 = "平台表单代码";

            /// <summary>
            /// 表单实体类型
            /// </summary>
            public const string FormMapType = "FormMapType";

            /// <summary>
            /// Session资源名称
            /// </summary>
            public const string SessionSource = "FormSessionSource";

            public const string IniSection = "FormMap";

            /// <summary>
            /// 实体映射模型类型
            /// </summary>
            public const string ModelName = "FormMappingModel";

            /// <summary>
            /// 主页面所处的目录
            /// </summary>
            public const string BaseUrl = "~/Modules/Common/Mapping/FormMapping/";

            /// <summary>
            /// 客户端的模型类型
            /// </summary>
            public const string ClientModelType = "Client_FormMappingModel";

            /// <summary>
            /// 表头-表单标题
            /// </summary>
            public static readonly string FormGridTitle1;

            /// <summary>
            /// 表头-表单代码
            /// </summary>
            public static readonly string FormGridTitle2;

            /// <summary>
            /// Runs once, on first access to Const, so the headers keep the
            /// LoginOptions.PortalTitle value of that moment; later changes to the portal title are
            /// not picked up.
            /// </summary>
            static Const()
            {
                string pt = LoginOptions.PortalTitle;
                FormGridTitle1 = $"{pt}表单标题";
                FormGridTitle2 = $"{pt}表单代码";
            }
        }

        public override string ModelName => Const.ModelName;

        public override string BaseUrl => Const.BaseUrl;

        public override string ClientModelName => Const.ClientModelType;

        public override string Type => Const.FormMapType;

        public override string WarningStr => "表单";

        public override string[] GridTitle
        {
            get
            {
                // The header order is portal title, portal code, platform code. A new array is
                // built on every get, so a caller that edits its copy does not affect other
                // callers.
                return new string[] { Const.FormGridTitle1, Const.FormGridTitle2, Const.FormGridTitle3 };
            }
        }

        public override string SessionSource => Const.SessionSource;

        public override string IniSection => Const.IniSection;

        public override string CtrlPageName => "FormMapping.ascx";

        protected override BaseMappingConst BaseMapConst => BaseMappingConst.FormMappingConst;

        /// <summary>
        /// 获取 表单Key-表单Title映射 表的标题
        /// </summary>
        /// <param name="key">要查找的key值</param>
        /// <param name="titleMap">存储了表单映射值的字典</param>
        public override string GetTitle(object titleMap, object key)
        {
            if (titleMap == null)
                throw new ArgumentNullException("titleMap", "titleMap为空，无法获取表单标题");
            if (key == null)
                throw new ArgumentNullException();
            // The as-cast yields null for anything that is not a Dictionary<string,string>, such
            // as a Hashtable. That case is reported as InvalidCastException, not as a null
            // argument.
            var map = titleMap as Dictionary<string, string>;
            if (map == null)
                throw new InvalidCastException("集合不是字典类型，无法检查表单是否存在");
            if (key is string)
            {
                string strKey = key as string;
                // Checking first lets a missing key raise KeyNotFoundException with the key in the
                // message, instead of the plain error from the dictionary indexer.
                if (!IsKeyInTitleMap(titleMap, strKey))
                    throw new KeyNotFoundException("没有查找到 " + key + " 对应的项，无法获取表单标题");
                return map[strKey];
            }
            // A non-string key ends up here even if its text is in the map. For example, the int
            // 101 throws here while the string "101" would resolve.
            throw new ArgumentException("key不是string类型", "key");
        }

        public override bool IsKeyInTitleMap(object titleMap, object key)
        {
            if (titleMap == null)
                throw new ArgumentNullException("titleMap", "集合为空，无法检测表单是否存在");
            if (key == null)
                throw new ArgumentNullException("key", "查找的key值为空，无法检测表单是否存在");
            // The type is checked before the cast, so a non-string key fails with
            // ArgumentException and never reaches the dictionary lookup.
            if (!(key is string))
                throw new ArgumentException("key不是string类型", "key");
            string strKey = key as string;
            var map = titleMap as Dictionary<string, string>;
            if (map == null)
                throw new InvalidCastException("集合不是字典类型，无法检查表单是否存在");
            return map.ContainsKey(strKey);
        }

        public override object InitKeyTitleMapping(object initParam, IContext rolContext)
        {
            FormInitParam param = initParam as FormInitParam;
            if (param == null)
                throw new ArgumentException("传入的参数类型不正确，不是FormInitParam类型");
            var rController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // Every form defined under the task is fetched, and each one becomes one map entry.
            var list = rController.QueryAllFormDefinesByTask(param.TaskId);

            // A task with no forms counts as a bad parameter. It is reported as
            // NullReferenceException, with the task ID in the message.
            if (list == null || list.Count == 0)
                throw new NullReferenceException("任务" + param.TaskId + " 的参数有误，无法查找其下的表单");
            var map = new Dictionary<string, string>(list.Count);
            // Dictionary.Add throws ArgumentException on a repeated code, so two forms with the
            // same code stop the whole map from being built.
            foreach (var item in list)
                map.Add(item.Code, item.Title);
            return map;
        }

        /// <summary>
        /// 获取实体的页数
        /// </summary>
        /// <returns>
        /// <para>int.MaxValue--表单映射返回int的最大值，即表示超级大的数</para>
        /// </returns>
        public override int GetPageCount()
        {
            // The page count is effectively unbounded, so all forms count as one unpaged list.
            return int.MaxValue;
        }

        protected override string GetErrorInfo()
        {
            return "表单代码";
        }

        protected override bool IsExist(object infos, string key)
        {
            var codes = infos as HashSet<string>;
            // The infos argument is expected to be the HashSet<string> that GetCheckInfo returns
            // for the same task.
            return codes.Contains(key);
        }

        protected override object GetCheckInfo(int taskId, IContext rolContext)
        {
            // If the task returns an empty list, the set is empty and every later IsExist call
            // returns false.
            var list = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryAllFormDefinesByTask(taskId);
            HashSet<string> set = new HashSet<string>();
            foreach (var item in list)
            {
                // HashSet.Add ignores repeated codes, so duplicate form codes collapse here
                // without error.
                set.Add(item.Code);
            }
            return set;
        }


    }
}
