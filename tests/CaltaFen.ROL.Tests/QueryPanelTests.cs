/*
 * Fakes the runtime query controller with a RealProxy whose transparent proxy answers the tree
 * reads from lists, so SharePolicy can walk a template tree without a server. The tree test builds
 * groups and templates with chosen share types, hands the proxy to SharePolicy, and compares the
 * set of shared ResKeys. The cache test installs an HttpContext with an in-process session as
 * HttpContext.Current. It then stores three select items, moves one and reads the order back, and
 * afterwards restores the earlier context.
 */
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Base;
using CaltaFen.ROL.UI.QueryPanel.Workspace;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The template import tree of the query panel (part 095, ImportModalDataSet) marks a group or
    /// template as shared when SharePolicy lists its ResKey: Share shares it, Inherit shares it only
    /// under a shared parent, NotShare stops the sharing but not the look at its children.
    /// </summary>
    public class QueryPanelTests
    {
        /// <summary>Answers the four tree reads of IRunTimeQueryController from fixed lists.</summary>
        private class TreeController : RealProxy
        {
            /// <summary>
            /// The lists answer the root reads; the dictionaries answer the child reads, keyed by
            /// the group id passed as the first argument.
            /// </summary>
            public List<QueryModalGroup> RootGroups = new List<QueryModalGroup>();
            public List<QueryModalDefine> RootModals = new List<QueryModalDefine>();
            public Dictionary<int, List<QueryModalGroup>> ChildGroups = new Dictionary<int, List<QueryModalGroup>>();
            public Dictionary<int, List<QueryModalDefine>> GroupModals = new Dictionary<int, List<QueryModalDefine>>();

            public TreeController() : base(typeof(IRunTimeQueryController)) { }

            /// <summary>
            /// Every call on the transparent proxy arrives here as a message. The method name picks
            /// the answer, and any other method gets null.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result;
                switch (call.MethodName)
                {
                    case "GetRootQueryModalGroups": result = RootGroups; break;
                    case "GetRootQueryModals": result = RootModals; break;
                    case "GetChildQueryModalGroups": result = Get(ChildGroups, (int)call.Args[0]); break;
                    case "GetQueryModalByGroupID": result = Get(GroupModals, (int)call.Args[0]); break;
                    default: result = null; break;
                }
                // With no out arguments, ReturnMessage hands result back to the caller as the
                // method's return value.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }

            private static List<T> Get<T>(Dictionary<int, List<T>> map, int id)
            {
                List<T> list;
                // An id with no entry gets an empty list, so the walk finds no children there
                // instead of null.
                return map.TryGetValue(id, out list) ? list : new List<T>();
            }
        }

        private static QueryModalGroup Group(QueryModalShareType share) { return new QueryModalGroup { ShareType = share }; }
        private static QueryModalDefine Modal(QueryModalShareType share) { return new QueryModalDefine { ShareType = share }; }

        [Fact]
        public void ImportTreeSharesInheritingItemsOnlyUnderASharedParent()
        {
            var c = new TreeController();
            var shared = Group(QueryModalShareType.Share);
            var closed = Group(QueryModalShareType.NotShare);
            var inheritUnderShared = Modal(QueryModalShareType.Inherit);
            var subUnderShared = Group(QueryModalShareType.Inherit);
            var deepInherit = Modal(QueryModalShareType.Inherit);
            var inheritUnderClosed = Modal(QueryModalShareType.Inherit);
            var sharedUnderClosed = Modal(QueryModalShareType.Share);
            var rootInherit = Modal(QueryModalShareType.Inherit);
            c.RootGroups.AddRange(new[] { shared, closed });
            c.RootModals.Add(rootInherit);
            c.GroupModals[shared.ID] = new List<QueryModalDefine> { inheritUnderShared };
            c.ChildGroups[shared.ID] = new List<QueryModalGroup> { subUnderShared };
            c.GroupModals[subUnderShared.ID] = new List<QueryModalDefine> { deepInherit };
            c.GroupModals[closed.ID] = new List<QueryModalDefine> { inheritUnderClosed, sharedUnderClosed };

            var policy = new SharePolicy((IRunTimeQueryController)c.GetTransparentProxy(), 1);

            // Shared: the Share group, the Inherit template and Inherit subgroup under it, the
            // template under that subgroup, and the Share template under the NotShare group. Left
            // out: the NotShare group itself, the Inherit template under it, and the Inherit
            // template at the root.
            Assert.True(policy.Hash.SetEquals(new[] { shared.ResKey, inheritUnderShared.ResKey, subUnderShared.ResKey, deepInherit.ResKey, sharedUnderClosed.ResKey }));
            Assert.DoesNotContain(closed.ResKey, policy.Hash);
            Assert.DoesNotContain(inheritUnderClosed.ResKey, policy.Hash);
            Assert.DoesNotContain(rootInherit.ResKey, policy.Hash);
        }

        /// <summary>Moving a drag's selectable item up keeps the new order in the session's cache.</summary>
        [Fact]
        public void MovedSelectItemKeepsItsNewPlace()
        {
            // The current context is saved and put back in finally, so other tests never see the
            // fake one.
            var current = System.Web.HttpContext.Current;
            try
            {
                var http = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/", ""), new System.Web.HttpResponse(new System.IO.StringWriter()));
                // The cache keeps its items in the session, so a session container is attached to
                // the fake context before use.
                System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(http, new System.Web.SessionState.HttpSessionStateContainer("s",
                    new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 20, true,
                    System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
                System.Web.HttpContext.Current = http;
                // Three items stored under the pair 1, 2, in the order a, b, c.
                QueryWorkspace.QuerySelectItemCache.SaveToItems(1, 2,
                    new[] { new QuerySelectItem { Code = "a" }, new QuerySelectItem { Code = "b" }, new QuerySelectItem { Code = "c" } });

                // Moving index 1 up swaps b with a and returns true, so a, b, c become b, a, c.
                Assert.True(QueryWorkspace.QuerySelectItemCache.MoveUpOrDown(1, 2, 1, true));

                Assert.Equal(new[] { "b", "a", "c" }, System.Array.ConvertAll(
                    QueryWorkspace.QuerySelectItemCache.QuerySelectItems(1, 2), i => i.Code));
            }
            finally
            {
                System.Web.HttpContext.Current = current;
            }
        }
    }
}
