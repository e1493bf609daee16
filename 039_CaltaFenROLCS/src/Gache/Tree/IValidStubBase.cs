namespace CaltaFen.ROL.CS.Gache.Tree
{
    //缓存树中节点的有效性判断接口基
    public interface IValidStubBase
    {
        //返回类型
        string StubType { get;}
        //参数 -》 条件，最好放hash表
        bool CheckValid(params object[] args);
        //添加其他的能力
        void AppendStub(IValidStubBase validStub);
    }
}
