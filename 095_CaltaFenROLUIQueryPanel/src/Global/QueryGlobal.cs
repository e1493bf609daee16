using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Query;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.CM;

namespace CaltaFen.ROL.UI.QueryPanel.Global
{
}
