/*
 * Collects Information messages for a viewer model. Load registers OnInformation for the
 * Information message type. Both that listener and SendInformation append to one list and
 * republish it, with a new CheckKindName, under Provider keys. CloseView and OpenView publish
 * which view types to close or open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.InformationViewer;

namespace CaltaFen.ROL.UI.DataInput.New.InformationViewer
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class InformationViewerBase : Model, CaltaFen.ROL.UI.DataInput.Plugin.IInformationViewer
    {
        public override void Load()
        {
            base.Load();
            //监听提示信息
            RegMessageListener(Information.MsgTypeStr, 
                new MessageListener(new OnMessageHandler(OnInformation)));
            
        }
        
        /// <summary>
        /// Grows with every message and is not cleared anywhere in this class; the field is
        /// assigned to Provider again on each message.
        /// </summary>
        private readonly List<Information> _informations = new List<Information>();
        private readonly List<string> _closeViews = new List<string>();

        private void OnInformation(string modelName, object msgInfomation)
        {
            // A null or non-Information payload throws NullReferenceException, so it is never
            // added to the list.
            Information information = msgInfomation as Information;
            if (information == null)
            {
                throw new NullReferenceException();
            }
            _informations.Add(information);

            
            CheckKindName checkKindName = new CheckKindName();
            Provider["Informations"] = _informations;
            Provider["CheckKindName"] = checkKindName;
        }


        /// <summary>
        /// 提供给非模型脚本发送信息到提示信息控件
        /// </summary>
        public void SendInformation(Information information)
        {
            // Uses this model's own Name as the sender, so callers outside the model go through
            // the same path as received messages.
            OnInformation(Name, information);
        }

        public void CloseView(string viewType)
        {
            // A repeated type is ignored and leaves Provider untouched; only a new type
            // republishes the list.
            if (!_closeViews.Contains(viewType))
            {
                _closeViews.Add(viewType);
                Provider["CloseViews"] = _closeViews;
            }
        }

        public void OpenView(string viewType)
        {
            // Only one value is held, so a later call overwrites the earlier one.
            Provider["OpenView"] = viewType;
        }

        public void SetHasMoreInfo(bool hasMoreInfo)
        {
            throw new NotImplementedException();
        }

        public int GetRequestTimes()
        {
            throw new NotImplementedException();
        }
    }
}
