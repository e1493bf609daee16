// Namespaces that first-commit files import (using) but from which they name no type that
// is written yet: declared here so that those using directives resolve.
namespace CaltaFen.CommonDialog { }
