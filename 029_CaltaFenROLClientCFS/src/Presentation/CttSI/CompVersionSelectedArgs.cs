/*
 * Event data carrying the id of a selected company version.
 */
using System;

namespace CaltaFen.ROL.Client.CFS.Presentation.CttSI
{
    public class CompVersionSelectedArgs : EventArgs
    {
        public int CompVersionId { get; set; }
    }
}
