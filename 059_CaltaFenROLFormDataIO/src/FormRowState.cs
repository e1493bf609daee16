/*
 * Marks a form data row as inserted, updated, deleted or unchanged. Normal is another name for
 * None.
 */
namespace CaltaFen.ROL.FormDataIO
{
    public enum FormRowState
    {
        None = 0,
        Insert = 1,
        Update = 2,
        Delete = 3,
        /// <summary>
        /// Normal shares value 0 with None, so an unchanged row and an unset state compare equal.
        /// </summary>
        Normal = None
    }
}
