namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// 应急操作包
    /// </summary>
    public interface IEmergencyOper
    {
        /// <summary>
        /// 储存静态文件
        /// </summary>
        /// <param name="staticObj"></param>
        void SaveStaticObject(object staticObj);

        /// <summary>
        /// 读取静态文件
        /// </summary>
        /// <returns></returns>
        object LoadStaticObject();
    }
}
