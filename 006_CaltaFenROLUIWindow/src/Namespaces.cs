// Namespaces that first-commit files import (using) but from which they name no type that
// is written yet: declared here so that those using directives resolve.
namespace CaltaFen.ROL.UI.Window.Event { }
namespace CaltaFen.ROL.UI.Window.ListView { }
namespace CaltaFen.ROL.UI.Window.Model.Events { }
namespace CaltaFen.ROL.UI.Window.TreeView { }
namespace CaltaFen.ROL.UI.Window.Util { }
namespace CaltaFen.ROL.UI.Window.Utility { }
