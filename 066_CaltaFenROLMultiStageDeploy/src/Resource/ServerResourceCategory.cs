/*
 * Exposes the multi-stage server tree to the authority framework as one resource category. The
 * Server objects from the data manager serve as resource, resource group and tree item alike, and
 * each server's ResKey is the key returned from group and parent lookups. The constructor wires
 * ServerOperations, two priority policies and the injected control-string DAO. isResGroupKey sets
 * servers at stage MultiStageCount apart from all other servers. Tree walks start at the server
 * with the empty code and go down through GetChildrenServer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.ROL.MultiStageDeploy.DataManage;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.MultiStageDeploy.Resource
{
    /// <summary>
    /// 服务器资源类别
    /// </summary>
    public class ServerResourceCategory : ResourceCategory
    {
        /// <summary>
        /// new hides the inherited Code only for references typed as this class.
        /// </summary>
        public new static readonly string Code = "ServerResc";

        public static readonly string ResCode = "AllServerResc";

        /// <summary>
        /// 管理员拥有权限的编码
        /// </summary>
        public string OwnerControlString
        {
            // One FullAccess character for each operation; for example, a set of
            // size 3 gives 3 characters.
            get
            {
                string result = string.Empty;
                char ch = ControlDataPacking.getPackedData(ControlData.FullAccess);
                int j = this.operationSet.Size;
                for (int i = 0; i < j; i++)
                {
                    result += ch;
                }
                return result;
            }
        }

        /// <summary>
        /// 服务器资源类别构造函数
        /// </summary>
        public ServerResourceCategory(string key, ResourceKeyType keyType, ControlStringDAO controlStringDAO, int cacheLevel)
            : base(key, keyType)
        {
            this.title = "多级网络";
            this.businessGroup = null;
            this.ListOrder = "998";
            // OwnerControlString counts this set, so its size fixes the length of the admin
            // control string.
            this.operationSet = new ServerOperations();
            this.enableChildrenOperations = false;
            this.EnableLinksCache = false;
            this.EnableConditionGroup = false;
            _controlStringDAO = controlStringDAO;
            // The admin policy is added first with actor key 1, then the code-based user policy.
            this.addPriorityPolicy(new AdminServerResourcePolicy(1, this));
            this.addPriorityPolicy(new UserServerResourcePolicy(this));
            
            // The control-string cache is on only for cacheLevel 4 or higher; a level of 3 leaves
            // it off.
            this.setEnableControlStringCache(cacheLevel >= 4);
        }

        private readonly ControlStringDAO _controlStringDAO;

        /// <summary>
        /// Returns the DAO given to the constructor, so every call shares one instance.
        /// </summary>
        public override ControlStringDAO createControlStringDAO()
        {
            return this._controlStringDAO;
        }

        public override bool isResGroupKey(object resItemKey)
        {
            IMSDDataManager manager = MSDManagerFactory.GetDataManageInstance();
            // The lookup uses operator key 1, not a caller's key. An unknown key is not a group.
            // With MultiStageCount 3, a stage-3 server is a plain item and servers at every other
            // stage are groups.
            Server server = manager.ServerManager.QueryServer(Convert.ToInt32(resItemKey), 1);
            if (server == null)
            {
                return false;
            }
            else
            {
                return server.Code.Stage != manager.MultiStageCount;
            }
        }

        public override IResource getResource(int operatorKey, object resourceKey)
        {
            // Resource and group lookups both resolve to the same Server, queried with the
            // operator key that was passed in.
            return MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(Convert.ToInt32(resourceKey), operatorKey);
        }

        public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey)
        {
            return MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(Convert.ToInt32(resGroupKey), operatorKey);
        }

        public override IResItem[] getRootItems(int operatorKey)
        {
            // The root is the server with an empty code. When FindServer returns null, the tree
            // has no items.
            Server server = MSDManagerFactory.GetDataManageInstance().ServerManager.FindServer(new ServerCode(""), operatorKey);
            if (server == null)
            {
                return new IResItem[0];
            }

            IResItem[] res = new IResItem[1];
            res[0] = server;

            return res;
        }

        public override IResItem[] getChildItems(int operatorKey, object resItemKey)
        {
            List<Server> list = new List<Server>();

            // The manager fills the list, and the loop copies it into the array in the same order.
            MSDManagerFactory.GetDataManageInstance().ServerManager.GetChildrenServer(Convert.ToInt32(resItemKey), operatorKey, list);
            if (list.Count == 0)
            {
                return new IResItem[0];
            }
            IResItem[] res = new IResItem[list.Count];
            int i = 0;
            foreach (Server server in list)
            {
                res[i++] = server;
            }
            return res;
        }

        public override void getResourceLinkGroupsKey(object resourceKey, IList resourceGroupsKey)
        {
            IMSDDataManager dm = MSDManagerFactory.GetDataManageInstance();
            Server server = dm.ServerManager.QueryServer(Convert.ToInt32(resourceKey));
            if (server == null)
            {
                return;
            }
            // Only the direct parent's ResKey is added; higher ancestors come from
            // getGroupsParentKey. An unknown server or a server without a parent adds nothing.
            Server parentServer = dm.ServerManager.GetParentServer(server.ID);
            if (parentServer == null)
            {
                return;
            }
            resourceGroupsKey.Add(parentServer.ResKey);
        }

        public override void getGroupsParentKey(IList resourceGroupsKey, IList parentGroupsKey)
        {
            IMSDDataManager dm = MSDManagerFactory.GetDataManageInstance();
            // Each key adds its direct parent's ResKey, so sibling keys add the same parent once
            // each. Unknown or parentless keys add nothing.
            foreach (object groupKey in resourceGroupsKey)
            {
                Server server = dm.ServerManager.QueryServer(Convert.ToInt32(groupKey));
                if (server != null)
                {
                    Server parent = dm.ServerManager.GetParentServer(server.ID);
                    if (parent != null)
                    {
                        parentGroupsKey.Add(parent.ResKey);
                    }
                }
            }
        }

        public override void getIncludingResourceKeys(IList resItemKeys, IList resourcesKey)
        {
            // Item keys are mapped to each server's ResKey; keys with no matching server are
            // dropped.
            foreach (object resItemKey in resItemKeys)
            {
                Server server = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(Convert.ToInt32(resItemKey));
                if (server != null)
                {
                    resourcesKey.Add(server.ResKey);
                }
            }
        }
    }
}
