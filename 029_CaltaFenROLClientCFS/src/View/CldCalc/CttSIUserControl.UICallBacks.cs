/*
 * Declares two private delegate types for the partial CttSIUserControl class, each taking a list
 * plus a boolean enable flag.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CSSupport;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.GridView;
using CaltaFen.ROL.UI.GridView.CheckListBox;
using CaltaFen.ROL.UI.GridView.Components;
using CaltaFen.ROL.UI.GridView.Options;
using CaltaFen.ROL.UI.GridView.Parameters;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class CttSIUserControl : CfsUserControlBaseNew
    {
        /// <summary>
        /// Matches methods that take CttSubItems rows and an enable flag, and return nothing.
        /// </summary>
        private delegate void UpdateCttUICallBack(List<CttSubItems> list, bool isEnable);
        /// <summary>
        /// Same shape as the delegate above, but for CommonCldModel lists.
        /// </summary>
        private delegate void UpdateNonCttUICallBack(List<CommonCldModel> list, bool isEnable);
    }
}
