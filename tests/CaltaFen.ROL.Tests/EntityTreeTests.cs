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
        var model = (EntitySelectForDeleteModel)domain.CreateModel(typeof(EntitySelectForDeleteModel));
        var provider = Assert.IsType<EntitySelectForDeleteProvider>(model.Provider);
        provider.CommandName = "Delete";
        provider.CheckedEntity = new ArrayList { "0101", "0102" };
        provider.IsDeleteUser = true;
        BatchDeleteEntityMsg received = null;
        domain.Register<BatchDeleteEntityMsg>((sender, msg) => received = msg);

        model.Command();

        Assert.NotNull(received);
        Assert.Equal(new ArrayList { "0101", "0102" }, received.SelectedEntityKeys);
        Assert.True(received.DeleteUserFlag);
        Assert.Equal("close", provider.CloseWindow);
    }

    /// <summary>
    /// The client's entity manage tree: expanding group 1, which holds sub-group 2 (with entity
    /// table 11) and the entity tables 21 and 22, lists the sub-group and then both of its tables.
    /// </summary>
    [Fact]
    public void ExpandingGroupListsSubGroupAndAllItsTables()
    {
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
        var views = FakeInterface.Of<IEntityViewRuntimeController>((name, args) =>
            name == "GetDefaultEntityViewByTable" || name == "QueryEntityView" ? new EntityViewDefine() : null);
        var defs = AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance",
            FakeInterface.Of<IDataDefinitionsManager>((name, args) =>
                name == "GetRuntimeController" ? runtime : name == "GetEntityViewRuntimeController" ? (object)views : null));
        var access = AttachmentUploadDownloadTests.Swap(typeof(DefaultDataAccessProvider), "DefaultProvider",
            FakeInterface.Of<IDataAccessProvider>((name, args) =>
                name == "NewSimpleAccess" ? FakeInterface.Of<ISimpleAccess>((n, a) => null) : null));
        try
        {
            var items = new CaltaFen.ROL.UI.EntityTree.CS.EntityManage.EntityManage { ParentId = "g_1" }.InitFieldGroupTree();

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
            ctx.Dao.ExecuteNonQuery("create\ntable sys_users (ucode TEXT, ucode_small TEXT, upassword TEXT)");
            ctx.Dao.ExecuteNonQuery("create\ntable sys_userentitylink (uelekey TEXT)");
            ctx.Dao.ExecuteNonQuery("insert into sys_users (ucode, ucode_small, upassword) values ('1001', '1001', 'x')");
            typeof(ModifyEntityBizKey).GetMethod("UpdateDwzdmOfUser", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new ModifyEntityBizKey(), new object[] { ctx, "1001A", "AB01", "A" });
            stored = ctx.Dao.ExecuteScalar("select ucode || ':' || ucode_small from sys_users");
        });
        Assert.Equal("AB01:ab01", stored);
    }
}
