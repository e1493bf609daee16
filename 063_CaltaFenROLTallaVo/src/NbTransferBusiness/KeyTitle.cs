/*
 * Immutable pair holding a key and its title, both fixed at construction.
 */
namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    public class KeyTitle
    {
        public readonly string Key;
        public readonly string Title;

        public KeyTitle(string key, string title)
        {
            Key = key;
            Title = title;
        }
    }
}
