/*
 * Implementers are called with the context and event arguments after a master key value has
 * changed.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 维度（主键）数据变化的监听器：维度值改变后收到通知
    /// </summary>
    public interface IMasterKeyChangedListener
    {
        void OnMasterKeyChanged(IContext context, MasterKeyChangedEventArgs eventArgs);
    }
}
