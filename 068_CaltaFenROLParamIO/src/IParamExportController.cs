/*
 * Declares the parameter export contract. IParamExportController offers overloads that take a
 * design-time switch and write parameters to a named file, returning a Guid. Other overloads
 * return the result as a byte array or an ExportReturnType, with content chosen by a list of task
 * definitions or a ParamCheckInfo object. IParamExportManager only hands out a controller, so
 * callers get one from the manager and then pick an overload.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.ParamIO
{
    public interface IParamExportController
    {
        /// <summary>
        ///  将参数导出到默认的设计数据库，包括设计时参数和运行时参数
        ///  初步用于任务管理器界面的导出功能，后续若根据调用情况，再决定是否独立命名
        /// </summary>
        /// <returns>全局唯一识别码Guid</returns>
        System.Guid ExportToFile(string fileName,
            bool exportDesinTimeParam);

        /// <summary>
        /// Like the overload above it returns a Guid, but it also takes an xmlFile path before the
        /// output name.
        /// </summary>
        System.Guid ExportToFile(string xmlFile, string xileName,
    bool exportDesinTimeParam);

        /// <summary>
        /// These two are the byte[]-returning counterparts of the two ExportToFile overloads, with
        /// the same parameters.
        /// </summary>
        byte[] ExportToFileWithBytes(string xmlFile, string fileName,
            bool exportDesinTimeParam);

        byte[] ExportToFileWithBytes(string fileName,
    bool exportDesinTimeParam);

        /// <summary>
        ///  将参数导出到byte数组，返回给用户
        /// </summary>
        Common.ExportReturnType ExportToFileWithBytesByAll(string fileName,
            bool exportDesinTimeParam);

        /// <summary>
        ///  将参数导出到byte数组，返回给用户，
        ///  用于web服务，支持按taskDefine导出指定的任务
        /// </summary>
        Common.ExportReturnType ExportToFileWithBytes(List<CaltaFen.ROL.Definitions.TaskDefine> taskDefineList,
            string fileName,
            bool exportEntityData,
            List<string> serverCode);

        /// <summary>
        /// Selects content by a ParamCheckInfo object instead of a task list, and adds an
        /// exportRelationData switch.
        /// </summary>
        Common.ExportReturnType ExportToFileWithBytes(ParamCheck.ParamCheck.ParamCheckInfo objectContent,
            string fileName,
            bool exportEntityData,
            bool exportRelationData,
            List<string> serverCode);
        /// <summary>
        ///  将参数导出到byte数组，返回给用户
        /// 导出实体记录检查表，和相应任务的数据库配置
        /// </summary>
        /// <param name="objectContent">任务名字</param>
        CaltaFen.ROL.ParamIO.Common.ExportReturnType ExportCheckRecordTableParam(ParamCheck.ParamCheck.ParamCheckInfo objectContent,
             string fileName,
           List<string> serverCode);

    }

    /// <summary>
    /// Its one member hands out an IParamExportController.
    /// </summary>
    public interface IParamExportManager
    {
        IParamExportController GetExportController();
    }
}
