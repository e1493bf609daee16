namespace CaltaFen.ROL.UI.Common.FormSelect.FormTree
{
    /// <summary>
    /// Names of the models of one form tree (FormTree.ascx): the tree and its data set are named
    /// after the form model's name, so two trees on one page stay apart and each model of a tree
    /// finds the others.
    /// </summary>
    public static class FormTreeConst
    {
        private const string TreeSuffix = "_FormTree";

        private const string TreeDataSetSuffix = "_FormTreeDataSet";

        public static string GetFormTreeModelName(string modelName)
        {
            return modelName + TreeSuffix;
        }

        public static string GetFormTreeDataSetModelName(string modelName)
        {
            return modelName + TreeDataSetSuffix;
        }

        /// <summary>
        /// The form model's name from the name of its tree or its data set.
        /// </summary>
        public static string GetFormModelName(string treeOrDataSetName)
        {
            foreach (string suffix in new[] { TreeDataSetSuffix, TreeSuffix })
            {
                if (treeOrDataSetName != null && treeOrDataSetName.EndsWith(suffix))
                {
                    return treeOrDataSetName.Substring(0, treeOrDataSetName.Length - suffix.Length);
                }
            }
            return treeOrDataSetName;
        }
    }
}
