/*
 * Immutable message carrying a form group id string, set once by the constructor and exposed
 * read-only.
 */
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    public class MSGRefreshFormTab
    {
        private readonly string formGroupID;
        public string FormGroupID
        {
            get { return formGroupID; }
        }

        public MSGRefreshFormTab(string id)
        {
            formGroupID = id;
        }
    }
}
