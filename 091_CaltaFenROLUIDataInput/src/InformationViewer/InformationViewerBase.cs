/*
 * Collects information messages and mirrors UI state onto its provider: each message, registered
 * after load or passed to SendInformation, is appended to one list and a fresh InformationView is
 * built from all of them. It also records closed and opened view names and keeps InfoView entries
 * on the provider, keyed by the provider's current operation type. Command turns the provider's
 * command name into outgoing messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;

namespace CaltaFen.ROL.UI.DataInput.InformationViewer
{
    public class InformationViewerBase : Model<IInformationViewerProvider>, IInformationViewer, Plugin.IInformationViewer
    {
		/// <summary>
		/// Every information received so far; it only grows, and each new view is built from the
		/// whole list.
		/// </summary>
		private readonly List<DataInput.MSG.Information> _informations = new List<DataInput.MSG.Information>();
        private readonly CheckKindName _checkKindName = new CheckKindName();
        /// <summary>
        /// Closed view names without duplicates; the provider is given this list again whenever a
        /// name is added.
        /// </summary>
        private readonly List<string> _closeViews = new List<string>();

        public override void OnLoad(System.Web.HttpContext context)
        {
            base.OnLoad(context);
			this.Register<DataInput.MSG.Information>(
                this.OnInformation);
        }

		private void OnInformation(object sender, DataInput.MSG.Information information)
        {
			_informations.Add(information);
			// Replaces the provider's view on every call, built from the shared kind checker and
			// the full list.
			this.Provider.InformationView = new InformationView(_checkKindName, _informations);
        }

		public void SendInformation(DataInput.MSG.Information information)
        {
            this.OnInformation(this, information);
        }

        /// <summary>
        /// 关闭某个视图
        /// </summary>
        /// <param name="viewType">视图类型名称</param>
        public void CloseView(string viewType)
        {
            // A name already closed is ignored, so the provider is updated only on the first close
            // of each name.
            if (!this._closeViews.Contains(viewType))
            {
                this._closeViews.Add(viewType);
                this.Provider.CloseViews = _closeViews;
            }
        }

        public void OpenView(string viewType)
        {
            this.Provider.OpenView = viewType;
        }

        public void SetHasMoreInfo(bool hasMoreInfo)
        {
            // Without an operation type there is no entry to key on, so the call does nothing.
            if (string.IsNullOrEmpty(this.Provider.OperationType)) return;
            string operationType = this.Provider.OperationType;
            MSG.InfoView infoView = null;
            if (this.TryGetInfoView(operationType, out infoView))
            {
                infoView.HasMoreInfo = hasMoreInfo;
            }
            else
            {
                // No entry yet for this operation: a new one starts with zero request times, and
                // the provider list is created on first use.
                infoView = new MSG.InfoView(operationType, hasMoreInfo, 0);
                if (this.Provider.InfoViews == null)
                    this.Provider.InfoViews = new List<MSG.InfoView>();
                this.Provider.InfoViews.Add(infoView);
            }
        }

        public int GetRequestTimes()
        {
            if (string.IsNullOrEmpty(this.Provider.OperationType)) return 0;
            string operationType = this.Provider.OperationType;
            MSG.InfoView infoView = null;
            if (this.TryGetInfoView(operationType, out infoView))
            {
                return infoView.RequestTimes;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Linear search for the first entry whose InfoType equals the given type; false when the
        /// provider list is null or empty.
        /// </summary>
        private bool TryGetInfoView(string infoType, out MSG.InfoView infoView)
        {
            infoView = null;
            if (this.Provider.InfoViews == null || this.Provider.InfoViews.Count == 0) return false;
            foreach (MSG.InfoView view in this.Provider.InfoViews)
            {
                if (view.InfoType.Equals(infoType))
                {
                    infoView = view;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// GetMoreCheckInfo sends a GetMoreCheckInfoMsg for the two formula check operation types
        /// and a CheckBeforeUpload otherwise; ExportCheckResult passes the command arguments as the
        /// export type; other names send nothing.
        /// </summary>
        public void Command()
        {
            if (this.Provider.CommandName.Equals("GetMoreCheckInfo"))
            {
                if (this.Provider.OperationType.Equals("DataInput_Fml_CheckForm") || this.Provider.OperationType.Equals("DataInput_Fml_CheckAll"))
                {
                    this.SendMessage(new MSG.GetMoreCheckInfoMsg(this.Provider.OperationType));
                }
                else
                {
                    this.SendMessage(new CaltaFen.ROL.UI.DataInput.MSG.CheckBeforeUpload());
                }
            }
            if (this.Provider.CommandName.Equals("ExportCheckResult"))
            {
                this.SendMessage(new MSG.ExportCheckResultMsg(this.Provider.OperationType, this.Provider.CommandArgs));
            }
        }
    }
}
