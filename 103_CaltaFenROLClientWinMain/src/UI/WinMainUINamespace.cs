// Program.cs imports CaltaFen.ROL.Client.WinMain.UI but uses none of its types; the namespace is
// declared here without members.

namespace CaltaFen.ROL.Client.WinMain.UI
{
}
