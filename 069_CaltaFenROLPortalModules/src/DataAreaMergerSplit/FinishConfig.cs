/*
 * Message carrying a form type and a list of DuplicateDataDefine entries held in an untyped
 * ArrayList.
 */
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// 完成配置消息
    /// </summary>
    public class FinishConfig
    {
        /// <summary>
        /// 表单类型 1表单 2文档
        /// </summary>
        public int FormType { get; set; }

        /// <summary>
        /// ArrayList类型 数组
        /// </summary>
        private ArrayList ArrayConfig { get; set; }
        public  List<DuplicateDataDefine> Configs
        {
            get 
            {
                List<DuplicateDataDefine> configs = new List<DuplicateDataDefine>();
                // Copies into a new typed list on each read. An element that is not a
                // DuplicateDataDefine makes the cast throw, and a null ArrayConfig throws on
                // Count.
                for (int i = 0; i < ArrayConfig.Count; i++)
                {
                    configs.Add((DuplicateDataDefine)ArrayConfig[i]);
                }
                return configs;
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="formType"></param>
        /// <param name="formConfig"></param>
        public FinishConfig(int formType, ArrayList formConfig)
        {
            FormType = formType;
            ArrayConfig = formConfig;
        }
    }
}
