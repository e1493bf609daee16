/*
 * Declares how exported data is written to XML files. Table data is written either with or without
 * system events, and a separate file describing the export is built from a ConfigInfo.
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Data;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.ParamCheck;
using CaltaFen.ROL.ImportAndExport.Common;

namespace CaltaFen.ROL.ImportAndExport.Interface
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to this assembly.
    /// </summary>
    interface ICreateFile
    {
        /// <summary>
        /// 创建不需要导出系统事件的的xml文件
        /// </summary>
        int CreateXmlFile(List<string> tableNames, string filePath);

        /// <summary>
        /// 创建需要导出系统事件的的xml文件
        /// </summary>
        int CreateSysXmlFile(List<string> tableNames, string filePath);

        /// <summary>
        /// 创建描述导出信息的xml文件
        /// </summary>
        int CreateConfigInfoXML(ConfigInfo paramConfig, string filePath);

    }
}
