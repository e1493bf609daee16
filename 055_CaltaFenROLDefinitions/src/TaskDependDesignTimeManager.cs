/*
 * Builds a task-dependency DAO over design-time storage when constructed and keeps it in a field;
 * no other members are declared here, so nothing in this class reads or writes through it.
 */
using CaltaFen.ROL.Definitions;



using CaltaFen.Library.DAO;
using CaltaFen.Library.Entity;


using CaltaFen.ROL.StaticNames;
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    ///  任务间关联的设计区存储对象管理器
    /// </summary>
    public class TaskDependDesignTimeManager : ITaskDependDesignTimeController
    {
        /// <summary>
        /// 数据区定义存取对象
        /// </summary>
        ITaskDependDAO m_dataAreadDAO;

        /// <summary>
        /// 数据区定义管理器
        /// </summary>
        public TaskDependDesignTimeManager()
        {
            m_dataAreadDAO = new TaskDependDAO(ParamType.DesignTimeStorage);
        }


    }
}
