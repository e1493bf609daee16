/*
 * Extension attribute that pairs a wizard title with a type implementing IWizardDelegate.
 * WizardService registers it under the title and calls GetWizardDelegate, which builds a new
 * delegate object on each call.
 */
using System;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.UI.Common.Wizard.Service
{
    public class WizardExDefine : ExtensionAttribute
    {
        private readonly String _wizardTitle;
        private readonly Type _wizardDelegateType;
        public WizardExDefine(String wizardTitle, Type wizardDelegateImplType)
        {
            // Checked at construction, so a wrong type fails as soon as the attribute is created
            // rather than at the first wizard lookup.
            if (!typeof(IWizardDelegate).IsAssignableFrom(wizardDelegateImplType))
            {
                throw new ArgumentException(wizardDelegateImplType.Name + " not implement IWizardDelegate");
            }
            _wizardTitle = wizardTitle;
            _wizardDelegateType = wizardDelegateImplType;
        }
        /// <summary>
        /// 向导的名称
        /// </summary>
        public String WizardTitle
        {
            get
            {
                return _wizardTitle;
            }
        }
        /// <summary>
        /// 向导的委托实现类型
        /// </summary>
        public Type WizardDelegateType
        {
            get { return _wizardDelegateType; }
        }
        public IWizardDelegate GetWizardDelegate()
        {
            // The type needs a public parameterless constructor, and a new instance is created on
            // every call.
            return _wizardDelegateType.GetConstructor(new Type[] { }).Invoke(new Object[] { }) as IWizardDelegate;
        }
    }
}
