/*
 * Drives four entity features: a model created by a ModelDomain, a group tree expanded through
 * interfaces faked with FakeInterface.Of, a user rename, and bookmark saves in SQLite sessions.
 * Static defaults are replaced by AttachmentUploadDownloadTests.Swap, which returns the previous
 * value. The profile store field is set by reflection. Each test that changes static state keeps
 * the old value and puts it back in finally, because other tests read the same statics.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Tests;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using Xunit;

public class EntityTreeTests
{
    /// <summary>
    /// The batch-delete confirm window: the model is created by the domain (its provider from the
    /// [ModelProvider] of IEntitySelectForDeleteProvider), and the "Delete" command hands the checked
    /// entities and the delete-user choice on as a BatchDeleteEntityMsg, then tells the client to close.
    /// </summary>
    [Fact]
    public void DeleteCommandForwardsCheckedEntitiesAndClosesWindow()
    {
        var domain = new ModelDomain("EntityManage");
        // CreateModel is asked only for the model type; the domain supplies the provider, and
        // IsType checks which one it chose.
        var model = (EntitySelectForDeleteModel)domain.CreateModel(typeof(EntitySelectForDeleteModel));
        var provider = Assert.IsType<EntitySelectForDeleteProvider>(model.Provider);
        provider.CommandName = "Delete";
        provider.CheckedEntity = new ArrayList { "0101", "0102" };
        provider.IsDeleteUser = true;
        BatchDeleteEntityMsg received = null;
        // The handler on the same domain captures what Command sends; received stays null if
        // nothing is sent, which NotNull catches.
        domain.Register<BatchDeleteEntityMsg>((sender, msg) => received = msg);

        model.Command();

        Assert.NotNull(received);
        Assert.Equal(new ArrayList { "0101", "0102" }, received.SelectedEntityKeys);
        Assert.True(received.DeleteUserFlag);
        // After Delete, the provider's CloseWindow holds "close".
        Assert.Equal("close", provider.CloseWindow);
    }

    /// <summary>
    /// The client's entity manage tree: expanding group 1, which holds sub-group 2 (with entity
    /// table 11) and the entity tables 21 and 22, lists the sub-group and then both of its tables.
    /// </summary>
    [Fact]
    public void ExpandingGroupListsSubGroupAndAllItsTables()
    {
        // The fake answers by method name and first argument. Group 1 has child group 2 and tables
        // 21 and 22. Any other group, here 2, has no child groups and holds table 11.
        var runtime = FakeInterface.Of<IDataDefinitionsRuntimeController>((name, args) =>
        {
            int id = (int)args[0];
            if (name == "GetChildFieldGroups")
                return id == 1 ? new List<FieldGroup> { new FieldGroup { ID = 2, Title = "sub" } } : new List<FieldGroup>();
            if (name == "QueryTableDefineByGroupId")
                return (id == 1 ? new[] { 21, 22 } : new[] { 11 })
                    .Select(t => new TableDefine { ID = t, Title = "t" + t, Kind = TableKind.Entity }).ToList();
            return null;
        });
        // Both view look-ups return an empty view, and any other call returns null.
        var views = FakeInterface.Of<IEntityViewRuntimeController>((name, args) =>
            name == "GetDefaultEntityViewByTable" || name == "QueryEntityView" ? new EntityViewDefine() : null);
        // Swap returns the previous DefaultInstance, which finally hands back to restore it.
        var defs = AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance",
            FakeInterface.Of<IDataDefinitionsManager>((name, args) =>
                name == "GetRuntimeController" ? runtime : name == "GetEntityViewRuntimeController" ? (object)views : null));
        // The provider hands out a simple access whose every call returns null.
        var access = AttachmentUploadDownloadTests.Swap(typeof(DefaultDataAccessProvider), "DefaultProvider",
            FakeInterface.Of<IDataAccessProvider>((name, args) =>
                name == "NewSimpleAccess" ? FakeInterface.Of<ISimpleAccess>((n, a) => null) : null));
        try
        {
            // ParentId "g_1" makes the tree query the controller with id 1, the only id the fake
            // gives children.
            var items = new CaltaFen.ROL.UI.EntityTree.CS.EntityManage.EntityManage { ParentId = "g_1" }.InitFieldGroupTree();

            // The sub-group comes first, then the tables in the order the fake returned them.
            // Table 11 of group 2 is absent, so only group 1's direct children are listed.
            Assert.Equal(new[] { 2, 21, 22 }, items.Select(i => i.ID));
        }
        finally
        {
            AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
            AttachmentUploadDownloadTests.Swap(typeof(DefaultDataAccessProvider), "DefaultProvider", access);
        }
    }

    /// <summary>
    /// A unit's main code change renames the unit's user account: the lowercase login column, by
    /// which UserDao finds the user, takes the new code in lowercase.
    /// </summary>
    [Fact]
    public void UnitCodeChangeStoresTheUsersLowercaseLoginInLowercase()
    {
        RolContextTests.EnsureStarted();
        object stored = null;
        SendersProfilesPluginsAndParticipantTests.InSqliteSession(ctx =>
        {
            // Only the columns the rename touches are created; sys_userentitylink stays empty.
            ctx.Dao.ExecuteNonQuery("create\ntable sys_users (ucode TEXT, ucode_small TEXT, upassword TEXT)");
            ctx.Dao.ExecuteNonQuery("create\ntable sys_userentitylink (uelekey TEXT)");
            ctx.Dao.ExecuteNonQuery("insert into sys_users (ucode, ucode_small, upassword) values ('1001', '1001', 'x')");
            // The method is non-public, so it is called by reflection with the session, "1001A",
            // "AB01" and "A". The row '1001' ends as 'AB01:ab01': ucode takes the code as given,
            // and ucode_small takes its lowercase.
            typeof(ModifyEntityBizKey).GetMethod("UpdateDwzdmOfUser", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new ModifyEntityBizKey(), new object[] { ctx, "1001A", "AB01", "A" });
            stored = ctx.Dao.ExecuteScalar("select ucode || ':' || ucode_small from sys_users");
        });
        Assert.Equal("AB01:ab01", stored);
    }

    /// <summary>
    /// The client's entity select bookmarks (New.EntitySelect_FlagModel): bookmark 3 saved in view 12
    /// and then in view 13 keeps each view's keys, so loading bookmark 3 of view 12 gives view 12's keys.
    /// </summary>
    [Fact]
    public void BookmarkSavedAtOneIndexInTwoViewsKeepsEachViewsKeys()
    {
        RolContextTests.EnsureStarted();
        // ProfileManager keeps its profile store in a private static field. It is saved here,
        // replaced by a database-backed provider owned by "main", and restored in finally.
        FieldInfo profiles = typeof(CaltaFen.ROL.Profile.ProfileServices).Assembly.GetType("CaltaFen.ROL.Profile.ProfileManager")
            .GetField("_profileDao", BindingFlags.NonPublic | BindingFlags.Static);
        object before = profiles.GetValue(null);
        profiles.SetValue(null, new CaltaFen.ROL.Profile.ProfileInfoProviderDB { Owner = "main" });
        try
        {
            string[] back = null;
            SendersProfilesPluginsAndParticipantTests.InSqliteSession(ctx =>
            {
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_PROFILE (USERID REAL, SECTION TEXT, ISSERIALIZE INTEGER, SERIALIZEMODE NUMERIC, CONTENT TEXT)");
                // After login, the context's private _user is set to user 5 by reflection, so the
                // saves run with a known user.
                CaltaFen.Nep.Session.Login(ctx.Session, "admin");
                typeof(CaltaFen.Framework.ROLContext).GetField("_user", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(CaltaFen.Nep.Context.GetRolContext(ctx), new com.miletra.authority.actors.User(5, "admin", "admin"));
                // Both saves use bookmark index 3 with different views and keys. If the second
                // save overwrote the first, loading view 12 would give "0201".
                foreach (var save in new[] { new { View = 12, Keys = new[] { "0101", "0102" } }, new { View = 13, Keys = new[] { "0201" } } })
                {
                    var model = new CaltaFen.ROL.UI.EntityTree.New.EntitySelect_FlagModel();
                    typeof(CaltaFen.ROL.UI.Core.Model).GetProperty("Context").SetValue(model, ctx);
                    // Each save sets mode 1, the index, the view, the keys and the view's current
                    // flag list from QueryFlagList before submitting.
                    model.Provider["Mode"] = 1;
                    model.Provider["Index"] = 3;
                    model.Provider["EntityViewId"] = save.View;
                    model.Provider["EntityKeys"] = save.Keys;
                    model.Provider["GetFlags"] = CaltaFen.ROL.UI.EntityTree.New.EntitySelect_FlagModel.QueryFlagList(ctx, save.View);
                    model.Action(CaltaFen.ROL.UI.EntityTree.New.EntitySelectConst.EntitySelect_FlagModelConst.ActionSubmit);
                }
                // Loading names only the bookmark index and the view id.
                var load = new CaltaFen.ROL.UI.Core.ProviderValues { { "Index", 3 }, { "EntityViewId", 12 } };
                back = new CaltaFen.ROL.UI.EntityTree.New.MSGSelectEntitys_Flag(ctx, load).GetEntityKeys();
            });
            Assert.Equal(new[] { "0101", "0102" }, back);
        }
        finally
        {
            profiles.SetValue(null, before);
        }
    }
}
