using System.Collections.Generic;
using CaltaFen.ROL.Portal.Modules.Common.FormSelect;
using CaltaFen.ROL.UI.Model;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 069's form search tree (FormTreeQuery) as the multi-choice tree asks it before a task is
    /// chosen: the first level is one empty leaf, which the client shows as "no forms"; the
    /// static tree (all nodes) and "select all children" find no form in it.
    /// </summary>
    public class FormTreeQueryTests
    {
        [Fact]
        public void FormTreeWithoutTaskOffersNoForm()
        {
            var domain = new ModelDomain("FormTreeWithSearch");
            var query = new FormTreeQuery(null, domain, null);

            var level = new List<CaltaFen.ROL.UI.MultiChoiceTree.MTreeItem>(query.GetDirChilds(""));
            Assert.Single(level);
            Assert.Null(level[0].Key);
            Assert.False(level[0].HasChildren);

            Assert.Empty(query.GetAllNodes());
            Assert.Empty(query.GetDirChildsKey(""));
            Assert.Empty(query.SelectedNodes);
        }
    }
}
