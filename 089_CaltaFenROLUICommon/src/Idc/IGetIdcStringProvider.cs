/*
 * Provider contract implemented by GetIdcStringProvider, with one write-only member that sends an
 * alert message to the client.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;



namespace CaltaFen.ROL.UI.Common.Idc
{
    [ModelProvider(typeof(GetIdcStringProvider))]
    public interface IGetIdcStringProvider
    {
        #region 属性

        /// <summary>
        /// 消息框
        /// </summary>
        string AlertMessage { set; }

        #endregion
    }
}
