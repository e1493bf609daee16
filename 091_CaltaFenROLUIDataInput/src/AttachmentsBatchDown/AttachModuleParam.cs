/*
 * Declares the authority parameter type for the batch attachment download module, with one
 * TaskGroup parameter of Guid type.
 */
using System;
using CaltaFen.ROL.Authority;
using Portal.API.Para;

namespace CaltaFen.ROL.UI.DataInput.AttachmentsBatchDown
{
    public class AttachModuleParam : ModelParamType
    {
        public AttachModuleParam()
            : base("DataAttachBatchDownload", new[] {new TaskGroupParaDefine("TaskGroup",ParaDataType.Guid  ),}
) 
          
        {
          
        }

    }
}
