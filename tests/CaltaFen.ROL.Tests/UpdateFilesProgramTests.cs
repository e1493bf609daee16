/*
 * Runs the update program's entry point in-process on two temporary folders. It passes the update
 * folder, the installed folder and an empty third argument. It then checks that changed and new
 * files land in the installed folder, that the replaced file is kept in a folder ending in _backup
 * inside it, and that the update folder is left empty. The temporary root is deleted whatever the
 * outcome.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class UpdateFilesProgramTests
    {
        [Fact]
        public void CopiesTheUpdateOverTheInstalledFolderAndKeepsABackup()
        {
            string root = Path.Combine(Path.GetTempPath(), "upd-" + Guid.NewGuid().ToString("N"));
            string installed = Path.Combine(root, "installed");
            string update = Path.Combine(root, "update");
            Directory.CreateDirectory(Path.Combine(installed, "lib"));
            Directory.CreateDirectory(Path.Combine(update, "lib"));
            File.WriteAllText(Path.Combine(installed, "lib", "a.dll"), "old");
            File.WriteAllText(Path.Combine(update, "lib", "a.dll"), "new");
            File.WriteAllText(Path.Combine(update, "b.txt"), "added");
            try
            {
                // The program is loaded by assembly name, and its entry point is invoked with the
                // string array wrapped as the one parameter it takes.
                Assembly updater = Assembly.Load("CaltaFen.ROL.Client.UpdateFilesProgram");
                updater.EntryPoint.Invoke(null, new object[] { new[] { update, installed, "" } });

                Assert.Equal("new", File.ReadAllText(Path.Combine(installed, "lib", "a.dll")));
                Assert.Equal("added", File.ReadAllText(Path.Combine(installed, "b.txt")));
                string backup = Directory.GetDirectories(installed).Single(d => d.EndsWith("_backup"));
                Assert.Equal("old", File.ReadAllText(Path.Combine(backup, "lib", "a.dll")));
                Assert.Empty(Directory.GetFileSystemEntries(update));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
