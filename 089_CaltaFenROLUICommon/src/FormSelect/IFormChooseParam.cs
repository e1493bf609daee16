/*
 * Inputs a form chooser needs: the model domain it runs in, the context and the task ID.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Common.FormSelect
{
    /// <summary>
    /// 表格选择参数
    /// </summary>
    public interface IFormChooseParam
    {
        ModelDomain FormChooseDomain { get; }

        IContext RolContext { get; }

        int TaskId { get; }
    }
}
