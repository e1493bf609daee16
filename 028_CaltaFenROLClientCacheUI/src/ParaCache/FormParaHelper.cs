/*
 * Loads form parameters, form definitions and read/write authority items by running named actions
 * on the ModelNFormEditorHelper model and reading back the properties bound in the designer.
 * Inputs such as FormId are set on bound properties before an action runs. Each authority list is
 * turned into a lookup dictionary once and then kept.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.Cache.UI.ParaCache
{
    public partial class FormParaHelper : CaltaFen.ROL.UI.Window.UIControl
    {
        public FormParaHelper()
        {
            InitializeComponent();
        }

        public int FormId { get; set; }

        public Dictionary<int, IList<FormDefine>> ResultForms { get; set; }

        public FormParaPackage FormPara { get; set; }

        //取单个表
        public FormParaPackage LoadPara(int formId)
        {
            // FormId is bound to the provider source, so it is set before the action to carry the
            // requested form to GetFormParas.
            FormId = formId;
            // The binding drops a null answer, so an unknown form would return the last form loaded.
            FormPara = null;
            Action("ModelNFormEditorHelper.GetFormParas");
            return FormPara;
        }
        //取所有表描述
        public Dictionary<int, IList<FormDefine>> LoadAllForms()
        {
            Action("ModelNFormEditorHelper.GetAllForms");
            return ResultForms;
        }

        //成员访问权限
        public string[] OnlyWriteAuthItems { get; set; }
        public string[] OnlyReadAuthItems { get; set; }

        /// <summary>
        /// Built once from OnlyReadAuthItems and reused afterwards, so later changes to that array
        /// are not picked up.
        /// </summary>
        private Dictionary<string, string> _readAuthItems;
        public Dictionary<string, string> LoadReadAuthItems()
        {
            if (_readAuthItems == null)
            {
                // The action runs only while the bound array is still null. If it is still null
                // after the action, nothing came back and the method throws.
                if(OnlyReadAuthItems == null)
                    Action("ModelNFormEditorHelper.GetAllAuthorityItem");
                if (OnlyReadAuthItems == null)
                    throw new ApplicationException("服务端取数失败，没有获取任何可读的项");

                _readAuthItems = new Dictionary<string, string>(OnlyReadAuthItems.Length);

                foreach (string str in OnlyReadAuthItems)
                {
                    // Only the keys are used for lookup, so the values stay empty. A repeated item
                    // name makes Add throw ArgumentException.
                    _readAuthItems.Add(str, String.Empty);
                }
            }
            return _readAuthItems;
        }

        private Dictionary<string, string> _writeAuthItems;
        public Dictionary<string, string> LoadWriteAuthItems()
        {
            if (_writeAuthItems == null)
            {
                // Runs the same action as the read side but checks only its own array, so each
                // list is fetched, or rejected, on its own.
                if (OnlyWriteAuthItems == null)
                    Action("ModelNFormEditorHelper.GetAllAuthorityItem");
                if (OnlyWriteAuthItems == null)
                    throw new ApplicationException("服务端取数失败，没有获取任何可写的项！");

                _writeAuthItems = new Dictionary<string, string>(OnlyWriteAuthItems.Length);

                foreach (string str in OnlyWriteAuthItems)
                {
                    _writeAuthItems.Add(str, String.Empty);
                }
            }
            return _writeAuthItems;
        }

    }
}
