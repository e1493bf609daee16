// Namespaces that first-commit files of Portal.Modules.DataInput (Plugin) import (using) but from
// which they name no type that is written yet: declared here so that those using directives
// resolve.
namespace CaltaFen.ROL.DataInput.Data { }
namespace CaltaFen.ROL.FormulaBuild.Utils { }
