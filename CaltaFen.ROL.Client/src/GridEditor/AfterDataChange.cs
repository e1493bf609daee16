using System;

namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// Raised by the grid editor after an edit changed the form data.
    /// </summary>
    public delegate void AfterDataChange(object sender, EventArgs e);
}
