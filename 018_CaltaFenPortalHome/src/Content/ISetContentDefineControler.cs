namespace CaltaFen.Portal.Home.Content
{
    /// <summary>
    /// 获取ContentDefine数据对象接口
    /// </summary>
    interface ISetContentDefineControler
    {
        /// <summary>
        /// SetContentDefineControler
        /// </summary>
        /// <param name="controler">ContentDefineControler</param>
        void SetContentDefineControler(ContentDefineControler controler);
    }
}
