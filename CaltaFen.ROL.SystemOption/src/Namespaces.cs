// Namespaces of CaltaFen.ROL.SystemOption that first-commit files import but of which they name
// no type.
namespace CaltaFen.ROL.SystemOption.CheckCal { }
namespace CaltaFen.ROL.SystemOption.Common { }
namespace CaltaFen.ROL.SystemOption.Entity { }
namespace CaltaFen.ROL.SystemOption.Interface { }
namespace CaltaFen.ROL.SystemOption.Providers { }
namespace CaltaFen.ROL.SystemOption.Runtime { }
namespace CaltaFen.ROL.SystemOption.SystemConfigure { }
