// The Csweb namespaces that the wizard interfaces of CaltaFen.ROL.UI.Common (part 089) import.
// Those files name the namespaces in using directives but use none of their types, so the
// namespaces are declared here without members.

namespace CaltaFen.Csweb.Base
{
}

namespace CaltaFen.Csweb.Model
{
}

namespace CaltaFen.Csweb.Model.Datas
{
}

namespace CaltaFen.Csweb.Model.Views
{
}

namespace CaltaFen.Csweb.Model.Events
{
}
