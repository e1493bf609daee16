// Namespaces that first-commit files of Portal.Modules.DataInput (FmlPlugin) import (using) but
// from which they name no type that is written yet: declared here so that those using directives
// resolve.
namespace Intelligent.UploadPlugin.DataState { }
namespace CaltaFen.ROL.UI.Common.Export.Excel { }
namespace CaltaFen.ROL.UI.Common.ButtonControl.LeftMenu.Model { }
namespace CaltaFen.ROL.UI.FormSelector { }
