// Namespaces of PM that the parts import (using) but from which no part uses a class: declared
// here so that those using directives resolve.
namespace PM.Definitions.Provider { }
