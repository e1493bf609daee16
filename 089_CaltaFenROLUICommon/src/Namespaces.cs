// Namespaces that first-commit files of UI.Common import (using) but from which they name no type
// that is written yet: declared here so that those using directives resolve.
namespace CaltaFen.ROL.UI.Common.Mapping.FormTree { }
namespace CaltaFen.ROL.UI.Common.Resource { }
namespace CaltaFen.ROL.UI.Common.Common { }
namespace CaltaFen.ROL.UI.Common.Component { }
namespace CaltaFen.ROL.UI.Common.Navigate.Model { }
