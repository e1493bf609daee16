/*
 * Base holder for a wizard: it stores the IWizardManager passed to the constructor and exposes it
 * through the read-only WizardManager property, while the protected field lets derived factories
 * replace it.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;

using com.miletra;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.TaskSelect;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;

using com.miletra.dna.core.def;
using com.miletra.np.core.context;
 
using System.Web.Script.Serialization;
using CaltaFen.ROL.UI;
using com.miletra.il.framework.definitions;
using CaltaFen.ROL.ModelDefine.CheckCal.Check.Model;


namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 向导的工厂类，初始化数据检查和运算的向导
    /// </summary>
    public class WizardFactory
    {

        // 向导管理对象
        protected IWizardManager wizardManager;

        /// <summary>
        /// Returns whatever the field holds, including null if the constructor was given null.
        /// </summary>
        public IWizardManager WizardManager
        {
            get
            {
                return this.wizardManager;
            }
        }

        /// <summary>
        /// 初始化向导工厂的构造函数
        /// </summary>
        /// <param name="manager">向导管理对象</param>
        public WizardFactory(IWizardManager manager)
        {
            this.wizardManager = manager;
        }
    }
}
