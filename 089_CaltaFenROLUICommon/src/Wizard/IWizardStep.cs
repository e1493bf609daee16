/*
 * Contract that every wizard step implements, and the type IWizard.RegisterStep accepts together
 * with a step number. StepInit receives the wizard itself, which lets a step call back into it,
 * for example to set button status. Validation returns a bool, while initialisation, submission
 * and defaults return untyped objects.
 */
using CaltaFen.Framework;
using CaltaFen.Csweb.Base;
using CaltaFen.Csweb.Model;
using CaltaFen.Csweb.Model.Datas;
using CaltaFen.Csweb.Model.Views;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public interface IWizardStep
    {
        int CurrentStep{ get; }

        object StepInit(IWizard wizard);

        /// <summary>
        /// 步骤验证方法，用户当前步骤中，判断当前步骤中的用户的输入是否满足当前步骤的要求
        /// </summary>
        /// <returns>验证成功返回true, 否则返回false</returns>
        bool StepResultValidation();

        /// <summary>
        /// 步骤提交方法，将用户当前步骤中输入和配置的东西进行存储
        /// </summary>
        /// <returns>向下一个步骤传递的参数，如果以后要在建模方法中处理值，
        /// 那本方法返回的就是kv值对</returns>
        object StepSubmit();

        /// <summary>
        /// 获取当前步骤的用户输入缺省值
        /// </summary>
        /// <returns></returns>
        object StepDefaultValue();

    }
}
