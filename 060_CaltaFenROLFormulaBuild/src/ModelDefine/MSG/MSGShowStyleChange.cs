/*
 * Immutable message carrying a show-style string; the constructor stores the value unchanged, and
 * the property only returns it.
 */
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    public class MSGShowStyleChange
    {
        private readonly string showStyle;
        public string ShowStyle
        {
            get { return showStyle; }
        }

        public MSGShowStyleChange(string showStyleValue)
        {
            showStyle = showStyleValue; 
        }
    }
}
