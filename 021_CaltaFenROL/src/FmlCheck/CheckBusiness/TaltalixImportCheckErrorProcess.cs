/*
 * Processor used when importing data for upload. On top of the per-entity statistics and database
 * saving it inherits, it records for each entity the first error that makes upload fail, together
 * with its message. IsCanReport reads that record after the check. IsInWorkFlow answers from a
 * workflow map that the caller supplies.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.BLL.FmlCheck;
using CaltaFen.Nep;
using com.miletra.expression.common;
using com.miletra.expression.nodes;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// Jio上传使用的公式审核记录过程。可检查单位是否可以进入工作流，并记录不能上报的错误及原因。
    /// </summary>
    public class TaltalixImportCheckErrorProcess : CheckErrorProcessWithStatic
    {
        /// <summary>
        /// Supplied by the caller and keyed by entity key; this class never changes it.
        /// </summary>
        protected Dictionary<string, bool> EntityIsInWorkFlow;
        /// <summary>
        /// Maps an entity key to the message of its first upload-blocking error; an entity absent
        /// here can be reported.
        /// </summary>
        protected Dictionary<string, string> EntityCanNotReport;

        public TaltalixImportCheckErrorProcess(CheckProcess checkProcess, Dictionary<string, bool> entityIsInWorkFlow) : base(checkProcess)
        {
            if (entityIsInWorkFlow == null)
            {
                throw new ArgumentNullException("entityIsInWorkFlow", string.Format("Jio上传中审核时传入的单位为空!"));
            }

            EntityIsInWorkFlow = entityIsInWorkFlow;
            EntityCanNotReport = new Dictionary<string, string>();
        }

        protected override void LogCheckErrorEx(IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData)
        {
            // The base chain runs first, so statistics and error records are kept even for errors
            // that block reporting.
            base.LogCheckErrorEx(context, currentDimValues, expression, errorData);

            string msg;
            // The ContainsKey test keeps only the first message per entity; later blocking errors
            // for it are ignored.
            if (FmlCheckUtils.CanFmlCheckErrorMakeUploadFailed(new CanFmlCheckErrorMakeUploadFailedParameters(expression, context, TaskId, currentDimValues, _entityErrorInfo.EntityKey), out msg) && !EntityCanNotReport.ContainsKey(_entityErrorInfo.EntityKey))
            {
                EntityCanNotReport.Add(_entityErrorInfo.EntityKey, msg);
            }
        }

        public bool IsInWorkFlow(string entityKey)
        {
            bool isInWorkFlow;
            // Unknown entity keys give false.
            if (EntityIsInWorkFlow.TryGetValue(entityKey, out isInWorkFlow))
            {
                return isInWorkFlow;
            }

            //说明，此时应采用CheckPermissionBLL.IsEntityInCompileWorkFlow的方法，但由于非jio上传用法外无法登陆处理，极少出现，故综合考虑暂时返回false
            return false;
        }

        /// <summary>
        /// 单位是否可以上报
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="hasError"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool IsCanReport(string entityKey, out bool hasError, out string msg)
        {
            // Here hasError means a blocking error, unlike CanUpload's hasError, which is true for
            // any logged error.
            if (EntityCanNotReport.ContainsKey(entityKey))
            {
                hasError = true;
                EntityCanNotReport.TryGetValue(entityKey, out msg);
                return false;
            }

            hasError = false;
            msg = "";
            return true;
        }
    }
}
