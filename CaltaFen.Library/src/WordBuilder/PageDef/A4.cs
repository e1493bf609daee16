namespace CaltaFen.Library.WordBuilder.PageDef
{
    /// <summary>A4 paper, 21 x 29.7 cm, with Word's usual margins.</summary>
    public class A4 : PageDefine
    {
        public A4()
            : base(21.0, 29.7, 2.54, 3.17, 2.54, 3.17)
        {
        }
    }
}
