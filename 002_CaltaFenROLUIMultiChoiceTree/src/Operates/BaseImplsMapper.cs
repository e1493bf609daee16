/*
 * Maps each command's handler slot to a BaseCmdImpl, and all handlers share one ITreeDBQuery. The
 * base TreeOptsMapper assigns none of the handlers, so a subclass must set every slot the
 * dispatcher may reach. DefaultTreeOptsMapper fills all eleven slots with the standard command
 * classes.
 */
namespace CaltaFen.ROL.UI.MultiChoiceTree.Operates
{
    public class TreeOptsMapper
    { 
        public ITreeDBQuery Queryer { get; protected set; }

        public TreeOptsMapper(ITreeDBQuery query)
        {
            Queryer = query;
        }

        //**************************************** 
        //* 公共基础操作
        //**************************************** 

        public BaseCmdImpl SinglSelectImpl { get; protected set; }
        public BaseCmdImpl SingleClearImpl { get; protected set; }
        public BaseCmdImpl SelectImpl { get; protected set; }
        public BaseCmdImpl ClearImpl { get; protected set; }
        public BaseCmdImpl SelectDirChildsImpl { get; protected set; }
        public BaseCmdImpl ClearDirChildsImpl { get; protected set; }
        public BaseCmdImpl SelectAllChildsImpl { get; protected set; }
        public BaseCmdImpl ClearAllChildsImpl { get; protected set; }
        public BaseCmdImpl InvertSelectImpl { get; protected set; }
        public BaseCmdImpl SelectAllImpl { get; protected set; }
        public BaseCmdImpl ClearAllImpl { get; protected set; }
    }

    public class DefaultTreeOptsMapper : TreeOptsMapper
    {
        public DefaultTreeOptsMapper(ITreeDBQuery query)
            : base(query)
        {
            SingleClearImpl = new SingleClear(query);
            SinglSelectImpl = new SingleSelect(query);
            // The plain "select" and "clear" commands are the cascading ones: they act on the node
            // and on every key GetAllChildsKey returns, while the single variants touch only the
            // node.
            SelectImpl = new CascadingSelect(query);
            ClearImpl = new CascadingClear(query);
            SelectDirChildsImpl = new SelectDirChilds(query);
            ClearDirChildsImpl = new ClearDirChilds(query);
            SelectAllChildsImpl = new SelectAllChilds(query);
            ClearAllChildsImpl = new ClearAllChilds(query);
            InvertSelectImpl = new InvertSelect(query);
            SelectAllImpl = new SelectAll(query);
            ClearAllImpl = new ClearAll(query); 
        }
    }
}
