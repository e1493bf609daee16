using com.miletra.ufo.define;

namespace CaltaFen.ROL.Definitions
{
}
