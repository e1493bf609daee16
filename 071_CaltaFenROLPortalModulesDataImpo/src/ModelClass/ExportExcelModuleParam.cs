/*
 * Parameter type for the batch export module, declaring one task-group parameter whose data type
 * is a task group id.
 */
using CaltaFen.ROL.Authority;
using Portal.API.Para;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    public class ExportExcelModuleParam : ModelParamType
    {
        public ExportExcelModuleParam()
            : base(
            ModuleStaticDef.BatchExport, //模块id
            new ParaDefine[]
            {

                new TaskGroupParaDefine(ModuleStaticDef.ParaTaskGroup,ParaDataType.TaskGroupId),//报表归类
            })
        { }
    }
}
