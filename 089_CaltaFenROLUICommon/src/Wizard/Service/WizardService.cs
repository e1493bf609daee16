/*
 * Keeps a process-wide table of wizard definitions keyed by title. The extension framework fills
 * and empties it by calling Register and UnRegister with each WizardExDefine attribute. Other code
 * turns a title into a new IWizardDelegate through the static GetWizardDelegate. Every access to
 * the shared static dictionary happens under a lock on that dictionary.
 */
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.UI.Common.Wizard.Service
{
    public class WizardService : ExtensionPoint
    {
        /// <summary>
        /// Static, so all instances share it; titles are compared with the default case-sensitive
        /// string comparer.
        /// </summary>
        static readonly Dictionary<string, WizardExDefine> Wizards = new Dictionary<string, WizardExDefine>();

        public const string AnalysisWizardModule = "分析任务";
        public const string AttachDownloadWizard = "附件批量下载";
        public const string EfdcPostWizard = "Efdc批量提取";
        public const string WizardRootUrl = "~/Modules/Common/Wizard/";

        /// <summary>
        /// 台账API分析提取
        /// </summary>
        public const string ATSBWizard = "台账数据提取";

        /// <summary>
        /// Attributes of other types are ignored.
        /// </summary>
        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            WizardExDefine wedf = attribute as WizardExDefine;
            if (wedf != null)
            {
                Register(wedf);
            }
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            WizardExDefine wedf = attribute as WizardExDefine;
            if (wedf != null)
            {
                UnRegister(wedf);
            }
        }

        public static IWizardDelegate GetWizardDelegate(string wizardTitle)
        {
            lock (Wizards)
            {
                WizardExDefine wizardEx;
                // Returns null for an unknown title, and WizardDelegateFactory passes that null on
                // to its callers.
                if (!Wizards.TryGetValue(wizardTitle, out wizardEx))
                {
                    return null;
                }
                else
                {
                    return wizardEx.GetWizardDelegate();
                }
            }
        }

        private void Register(WizardExDefine wizardExDefine)
        {
            lock (Wizards)
            {
                // A duplicate title is ignored, so the first definition registered under a title
                // wins.
                if (wizardExDefine != null && !Wizards.ContainsKey(wizardExDefine.WizardTitle))
                {
                    Wizards.Add(wizardExDefine.WizardTitle, wizardExDefine);
                }
            }
        }

        private void UnRegister(WizardExDefine wizardExDefine)
        {
            lock (Wizards)
            {
                // Removes by title only, so this can also remove a different definition that holds
                // the same title.
                if (wizardExDefine != null && Wizards.ContainsKey(wizardExDefine.WizardTitle))
                {
                    Wizards.Remove(wizardExDefine.WizardTitle);
                }
            }
        }
    }
}
