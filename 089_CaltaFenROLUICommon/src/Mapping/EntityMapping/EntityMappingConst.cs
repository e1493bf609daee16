/*
 * Supplies the unit (entity) mapping window's settings and check logic as a BaseMappingConst
 * subclass, reached through the shared BaseMappingConst.EntityMappingConst instance. Fixed names,
 * URLs, the session key and the INI section come from the nested Const class, whose static
 * constructor builds the grid titles from LoginOptions.PortalTitle. Key checks and title lookups
 * run against an IEntityTable holding all entity rows of a task. That table is loaded through
 * EntityQueryManager.GetAllEntityRow in both InitKeyTitleMapping and GetCheckInfo, and keys are
 * matched in it with FindByEntityKey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaltaFen.Library;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.Tool;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Common.Mapping.EntityMapping
{
    /// <summary>
    /// 单位映射模块所需用到的常量集合
    /// </summary>
    internal class EntityMappingConst:BaseMappingConst
    {
        #region 常量

        /// <summary>
        /// 实体映射的常量的集合
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 总的模型名，这个模型名会在MappingWindowView配置实体下使用
            /// </summary>
            public const string ModelName = "EntityMapping";

            /// <summary>
            /// 单位映射ASCX控件页所在ROL.UI.Common/Common/Mapping/EntityMapping
            /// </summary>
            public const string EntityMappingUrl = "~/Modules/Common/Mapping/EntityMapping/";

            /// <summary>
            /// 映射ASCX的客户端模型名称
            /// </summary>
            public const string ClientModelName = "Client_EntityMappingModel";

            /// <summary>
            /// 单位映射组件的类型
            /// </summary>
            public const string EntityType = "EntityGrid";

            /// <summary>
            /// 选择窗口的所有单位
            /// </summary>
            public const string CmdGoPage = "GoPage";

            /// <summary>
            /// 单位映射窗口的数据在session中的变量标识
            /// </summary>
            public const string SessionSource = "SessionSourceData";

            /// <summary>
            /// 单位映射信息在INI文件中的小节名
            /// </summary>
            public const string IniSection = "MapCompSec";

            /// <summary>
            /// 实体映射的系统标题
            /// </summary>
            public static readonly string SysTitle;

            /// <summary>
            /// 平台实体标题1
            /// </summary>
            public static readonly string EntityTitle1;

            /// <summary>
            /// 平台实体标题2
            /// </summary>
            public static readonly string EntityTitle2;

            /// <summary>
            /// 平台实体标题3
            /// </summary>
            public static readonly string EntityTitle3 = "平台单位主代码";

            #region static method

            #region 服务器端常量方法
            /// <summary>
            /// 采用静态构造函数初始化SysTitle
            /// </summary>
            static Const()
            {
                // Runs once, on first use of Const, so the titles keep the PortalTitle value read
                // at that moment; the first two titles are that portal title followed by a fixed
                // suffix each.
                SysTitle = LoginOptions.PortalTitle;
                EntityTitle1 = string.Format("{0}单位名称", SysTitle);
                EntityTitle2 = string.Format("{0}单位主代码", SysTitle);
            }

            /// <summary>
            /// 获取单位映射数据网格的名称
            /// </summary>
            /// <returns>数据网格名称</returns>
            public static string GetEntityTableGridName()
            {
                // Same name that BaseMappingConst.GetTableGridName builds from ModelName: "Grid" +
                // "EntityMapping".
                return "GridEntityMapping";
            }

            /// <summary>
            /// 获取单位映射的地址
            /// </summary>
            /// <returns>返回单位映射的相对于Web根目录的地址：~/Modules/Common/Mapping/EntityMapping/EntityMapping.ascx</returns>
            public static string GetEntityMappingUrl()
            {
                // Same address that GetEntityMappingUrl in the base class builds from BaseUrl and
                // CtrlPageName.
                return "~/Modules/Common/Mapping/EntityMapping/EntityMapping.ascx";
            }

            /// <summary>
            /// 获取临时文件的路径
            /// </summary>
            /// <returns>临时文件路径</returns>
            private static string GetTempFolderPath()
            {
                // 获取程序主要的路径
                String baseDir = AppDomain.CurrentDomain.BaseDirectory;
                String dataPath = Path.Combine(baseDir, "Data");
                String fileFolder = Path.Combine(dataPath, "TmpFile");
                fileFolder = Path.Combine(fileFolder, "MappingTemp");
                // Same location as BaseMappingConst.GetTempFolder,
                // <BaseDirectory>/Data/TmpFile/MappingTemp, created with its parents if missing.
                if (!Directory.Exists(fileFolder))
                    Directory.CreateDirectory(fileFolder);
                return fileFolder;
            }

            /// <summary>
            /// 获取通过GUID获取临时文件的路径
            /// </summary>
            /// <returns>临时文件路径</returns>
            public static string GetTempFilePath()
            {
                String fileFolder = GetTempFolderPath();
                // A new GUID in "N" format per call gives a unique .ini name; the file is not
                // created.
                String path = Path.Combine(fileFolder, Guid.NewGuid().ToString("N") + ".ini");
                return path;
            }

            #endregion

            #endregion
        }
        #endregion

        #region 重写方法
        /// <summary>
        /// 总的模型名，这个模型名会在MappingWindowView配置实体模块下使用
        /// </summary>
        public override string ModelName
        {
            // Also the key under which GetFieldMappingModel finds the mapping model in a
            // ModelDomain.
            get { return Const.ModelName; }
        }

        /// <summary>
        /// 获取单位映射窗口的URL
        /// </summary>
        public override string BaseUrl
        {
            get { return Const.EntityMappingUrl; }
        }

        /// <summary>
        /// 获取单位映射窗口ASCX脚本文件所在的客户端模型名称
        /// </summary>
        public override string ClientModelName
        {
            get { return Const.ClientModelName; }
        }

        /// <summary>
        /// 获取单位映射组件的类型（以配置单位时为准）
        /// </summary>
        public override string Type
        {
            get { return Const.EntityType; }
        }

        /// <summary>
        /// 获取实体映射文件错误的警告提示
        /// </summary>
        public override string WarningStr
        {
            get { return "实体"; }
        }

        /// <summary>
        /// 获取单位映射窗口数据网格的表头信息
        /// </summary>
        public override string[] GridTitle
        {
            get {
              // A new array is built on each read, in the grid's header column order, so a caller
              // changing it does not affect later reads.
              return new[] { Const.EntityTitle1, Const.EntityTitle2, Const.EntityTitle3 };
            }
        }

        /// <summary>
        /// 获取或设置单位映射窗口的数据在session中的变量标识
        /// </summary>
        public override string SessionSource
        {
            // Key of the session slot read by GetMappingData and IsMappingDataNull and cleared by
            // ReleaseSession.
            get { return Const.SessionSource; }
        }

        /// <summary>
        /// 获取INI文件中关于单位映射信息的键
        /// </summary>
        public override string IniSection
        {
            // Section name under which SaveMappingDataToFile and SaveMappingDataToStream write the
            // pairs.
            get { return Const.IniSection; }
        }

        /// <summary>
        /// 获取单位映射ASCX的名称
        /// </summary>
        public override string CtrlPageName
        {
            get { return "EntityMapping.ascx"; }
        }

        #endregion

        #region 其他方法

        /// <summary>
        /// 获取平台标题对应的环境标题
        /// </summary>
        /// <param name="titleMap">平台单位名称和单位名称的集合对象(必须是IEntityTable实例)</param>
        /// <param name="key">平台单位名称</param>
        /// <returns>title</returns>
        public override string GetTitle(Object titleMap, Object key)
        {
            IDataRow dr = null;
            IEntityTable entityTable = titleMap as IEntityTable;
            // titleMap must be the IEntityTable from InitKeyTitleMapping; the key is looked up
            // with FindByEntityKey and the row's RowCaption returned, or KeyNotFoundException is
            // thrown when no row matches.
            if (entityTable == null)
                throw new ArgumentException("集合不是IEntityTable类型！无法获取标题", "titleMap");
            if (!(key is string)) 
                throw new ArgumentException("key不是字符串类型，无法获取标题", "key");
            
            if (key is string)
            {
                if ((dr = entityTable.FindByEntityKey((string)key)) != null)
                    return dr.RowCaption;
                throw new System.Collections.Generic.KeyNotFoundException("没有查找到 " + key + " 对应的项，无法获取标题");
            }
            throw new ArgumentException("key不是字符串类型", "key");
        }

        /// <summary>
        /// 发现指定的单位代码在平台的集合内
        /// </summary>
        /// <param name="titleMap">它该是集合数据表，在函数内部会被强制转换为IEntityTable类型</param>
        /// <param name="key">需要检查的单位代码（字符串类型）</param>
        /// <returns>存在，返回true，不存在返回false</returns>
        public override bool IsKeyInTitleMap(Object titleMap, Object key)
        {
            // Null arguments throw ArgumentNullException, a non-string key ArgumentException and a
            // map that is not IEntityTable InvalidCastException, checked in that order.
            if (titleMap == null)
                throw new ArgumentNullException("titleMap", "集合为空，无法根据集合查找实体是否存在");
            if (key == null)
                throw new ArgumentNullException("key", "需要查询的单位代码为空");
            if (!(key is string))
                throw new ArgumentException("key类型不是字符串", "key");

            IEntityTable entityTable = titleMap as IEntityTable;
            if (entityTable == null)
                throw new InvalidCastException("集合不是IEntityTable类型！无法检查实体是否存在");
            
            return entityTable.FindByEntityKey((string)key) != null;
        }

        /// <summary>
        /// 通过监测初始化参数获取值和标题的映射的集合类型。
        /// </summary>
        /// <param name="initParam">初始化参数，必须是EntityInitParam类型</param>
        /// <param name="rolContext">ROL上下文</param>
        /// <returns>任务下所有单位的集合</returns>
        public override object InitKeyTitleMapping(Object initParam, IContext rolContext)
        {
            // Only TaskId is taken from the parameter; any other type throws ArgumentException.
            EntityInitParam ep = initParam as EntityInitParam;
            if (ep == null)
                throw new ArgumentException("传入的参数类型不正确，不是EntityInitParam类型");
            int taskId = ep.TaskId;
            // The third argument is false here as in GetCheckInfo, so title lookups and the file
            // check see the same set of rows.
            return EntityQueryManager.GetAllEntityRow(taskId, rolContext, false);
        }

        /// <summary>
        /// 实体映射的常量实例
        /// </summary>
        protected override BaseMappingConst BaseMapConst
        {
            // Resolves to the inherited static property, so base-class methods that go through
            // BaseMapConst use the shared instance rather than this one.
            get { return EntityMappingConst; }
        }

        /// <summary>
        /// 获取错误信息的提示
        /// </summary>
        /// <returns>返回不同等式错误信息的提示</returns>
        protected override string GetErrorInfo()
        {
            // Inserted into CheckMappingFile's error lines to name the field being checked as the
            // unit code.
            return "单位主代码";
        }

        /// <summary>
        /// 判断在检查信息内存在指定的关键字
        /// </summary>
        /// <param name="infos">用于检查的集合数据</param>
        /// <param name="key">用于查询在检查信息集中查询的关键字</param>
        /// <returns>存在返回true，否则返回false</returns>
        protected override bool IsExist(object infos, string key)
        {
            // infos is the table from GetCheckInfo; a key exists when FindByEntityKey finds a row
            // for it.
            IEntityTable entityTable = infos as IEntityTable;
            return entityTable.FindByEntityKey(key) != null;
        }

        /// <summary>
        /// 获取需要检查的数据集
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">ROL的上下文</param>
        /// <returns>返回检查是否存在的数据集对象</returns>
        protected override object GetCheckInfo(int taskId, IContext rolContext)
        {
            // Loads every entity row of the task once per CheckMappingFile call; each key in the
            // mapping file is then looked up in this table through IsExist.
            return EntityQueryManager.GetAllEntityRow(taskId, rolContext, false);
        }
        #endregion
    }
}
