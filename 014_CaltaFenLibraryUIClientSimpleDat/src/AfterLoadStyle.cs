/*
 * Declares a delegate type for handlers that take a sender and an EventArgs.
 */
using System;

namespace CaltaFen.Library.UIClient.SimpleDataGridControl
{
    public delegate void AfterLoadStyle(object sender, EventArgs e);
}
