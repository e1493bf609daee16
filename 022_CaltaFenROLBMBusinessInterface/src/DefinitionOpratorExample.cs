/*
 * Shows the round trip for batched definition changes. A task, a form group and a form are each
 * serialized with DefinitionTranstor and wrapped in an insert operation tagged with its definition
 * table. The operations are collected in one list, and DefinitionOpratorManager.GetData turns that
 * list into bytes. GetOprators reads the bytes back, as the receiving side would, and the result
 * is passed to DoOprators.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 定义数据的统一定义操作实例
    /// </summary>
    public class DefinitionOpratorExample
    {
        /// <summary>
        /// 处理操作的范例
        /// </summary>
        public void DoManager()
        {
            DefinitionOpratorList dofList = new DefinitionOpratorList();
            //创建一个任务定义
            TaskDefine tskDefine = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().CreateTaskDefine();
            tskDefine.TaskSign = "TestTask";
            tskDefine.Title = "测试任务2010bydev";

            DefinitionOprator dofInsert = new DefinitionOprator();
            //序列化写入
            dofInsert.ObjectData = DefinitionTranstor<TaskDefine>.GetData(tskDefine);
            // Table records which definition table this serialized task belongs to, and OptType
            // asks for an insert.
            dofInsert.Table = DefinitionTableType.dtt_Task;
            dofInsert.OptType = DefinitionOpratorType.OptInsert;

            dofList.AddOprator(dofInsert);

            FormGroup formGroup = new FormGroup();
            // Links the group to the task created above through the task's ID.
            formGroup.TaskId = tskDefine.ID;
            formGroup.Title = "测试表单分组";

            dofInsert = new DefinitionOprator();
            dofInsert.ObjectData = DefinitionTranstor<FormGroup>.GetData(formGroup);
            dofInsert.Table = DefinitionTableType.dtt_FormGroup;
            dofInsert.OptType = DefinitionOpratorType.OptInsert;

            dofList.AddOprator(dofInsert);

            FormDefine formDefine = new FormDefine();
            formDefine.TaskId = 0;
            formDefine.Code = "Test01";
            formDefine.Title = "测试表单";

            dofInsert = new DefinitionOprator();
            dofInsert.ObjectData = DefinitionTranstor<FormDefine>.GetData(formDefine);
            dofInsert.Table = DefinitionTableType.dtt_Form;
            dofInsert.OptType = DefinitionOpratorType.OptInsert;

            dofList.AddOprator(dofInsert);

            //序列化传输
            byte[] datasTran = DefinitionOpratorManager.GetData(dofList);
            //客户端或服务端获取序列阿化对象
            DefinitionOpratorList dofGet = DefinitionOpratorManager.GetOprators(datasTran);

            //处理数据
            DefinitionOpratorManager manager = new DefinitionOpratorManager();

            // Runs the operations restored from the bytes, not the original dofList, so the
            // example goes through the whole serialize-and-restore path.
            manager.DoOprators(dofGet.GetOprators());
        }
    }
}
