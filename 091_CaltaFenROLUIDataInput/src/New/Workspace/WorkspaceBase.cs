/*
 * Base workspace model driven by workspace-load messages. It looks up the requested type in
 * WorkspaceTypeService, copies the message's user data into the domain only when a definition
 * exists, and stores the type code in the provider.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.MSG;

namespace CaltaFen.ROL.UI.DataInput.New.Workspace
{
    public class WorkspaceBase : CaltaFen.ROL.UI.Core.Model, IWorkspace
    {
        public override void Load()
        {
            
            RegMessageListener(WorkspaceLoad.MsgTypeStr, new MessageListener(OnWorkspaceLoad));
        }

        protected virtual void OnWorkspaceLoad(string modelName, object msgObject)
        {
            WorkspaceLoad args = msgObject as WorkspaceLoad;
            // Any other message type, or null, ends in an exception rather than being ignored.
            if (args == null)
            {
                throw new NullReferenceException();
            }

            // Nothing changes while the provider's TypeCode is null; otherwise the new code is
            // stored below even when no definition is registered.
            if (Provider["TypeCode"] != null && Provider["Url"].ToString()!=args.TypeCode)
            {
                var define = WorkspaceTypeService.Get(args.TypeCode);
                if (define != null)
                {
                    if (args.UserData != null)
                    {
                        foreach (var key in args.UserData.Keys)
                        {
                            Domain.SetUserData(key, args.UserData[key]);
                        }
                    }
                    
                }
                Provider["TypeCode"] = args.TypeCode;
            }
        }
    }

    public  class WorkspaceBaseModelConst
    {

    }
}
