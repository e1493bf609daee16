/*
 * Registers the two button permissions, OnlyView and Config, each at the index equal to its id.
 * Config also passes OnlyView to its Operation.
 */
using com.miletra.authority.resources;
using com.miletra.authority.service;

namespace CaltaFen.ROL.DataAccess.Authority
{
    /// <summary>
    /// 按钮权限操作集
    /// </summary>
    public class ButtonOperations : OperationSet
    {
        public const int OnlyView = 0, Config = 1;
        public ButtonOperations()
            : base(2)
        {
            setOperation(OnlyView, new Operation(OnlyView, "查看"));
            setOperation(Config, new Operation(Config, "配置", OnlyView));
        }
    }
}
