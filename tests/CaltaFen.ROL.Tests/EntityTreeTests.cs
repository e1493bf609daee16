using System.Collections;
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
}
