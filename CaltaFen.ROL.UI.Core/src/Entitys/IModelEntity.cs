namespace CaltaFen.ROL.UI.Core.Entitys
{
    /// <summary>
    /// 模型实体：域中模型实例本身（模型的 Origin），按它实现的功能接口再判断其种类。
    /// </summary>
    public interface IModelEntity
    {
    }
}
