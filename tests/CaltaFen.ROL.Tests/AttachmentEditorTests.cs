/*
 * Loads a form's file list into the attachment editor, then checks that each file becomes one list
 * row with its name, type text and icon index, and that the editor collects the form's distinct
 * file names.
 */
using System.Collections.Generic;
using System.Lib;
using CaltaFen.ROL.CS.DataInput;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Types;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The client's attachment editor (part 041): the files of a form show one row each, with
    /// the icon by type (the file name's extension when no type is given).
    /// </summary>
    public class AttachmentEditorTests
    {
        /// <summary>
        /// Builds one file entry as the editor reads it from a form's "Files" array: the given
        /// name, a fixed modify time, no description and the given type, which may be null.
        /// </summary>
        private static Dictionary<string, object> File(string name, string type)
        {
            return new Dictionary<string, object>
            {
                { "FileName", name }, { "ModifyTime", "2026-12-01 10:00" }, { "Description", null }, { "DataType", type }
            };
        }

        [Fact]
        public void AttachmentEditorListsTheFormsFilesWithTheirIcons()
        {
            var editor = new FormAttachEditorCtrl();
            // The first and third entries share a name but have different types, so the list shows
            // three rows while AttachData, being a set, holds "plan.xls" only once.
            var files = new JsonArray { File("plan.xls", null), File("notes", ""), File("plan.xls", ".rar") };
            editor.DoLoadData(new FormData(new Dictionary<string, object> { { "Files", files } }));

            var view = (AttachViewCtrl)editor.Controls[0];
            Assert.Equal(3, view.ListViewItems.Count);
            Assert.Equal("plan.xls", view.ListViewItems[0].SubItems[0].Text);
            // Column 3 shows the type; the first entry's type is null, so ".xls" here comes from
            // the file name's extension.
            Assert.Equal(".xls", view.ListViewItems[0].SubItems[3].Text);
            Assert.Equal(2, view.ListViewItems[0].ImageIndex);
            Assert.Equal(5, view.ListViewItems[1].ImageIndex);
            Assert.Equal(6, view.ListViewItems[2].ImageIndex);
            Assert.Equal(new HashSet<string> { "plan.xls", "notes" }, editor.AttachData);
        }
    }
}
