// Stands in for the product's licence check (ROLRestriction), which did not come with the first
// commit and is not to be had here: it finds no licence, always. The check stays in force: the
// data access instance (DataAccessProvider.InitInstance) refuses to start, as it does wherever
// no licence is installed.
namespace CaltaFen.Framework
{
    public static class ROLRestriction
    {
        /// <summary>
        /// Loads the licence of the given portal: a positive value for a valid licence, 0 when none is
        /// found, -1 when it has expired and another negative value when it is invalid. None is found here.
        /// </summary>
        public static int LoadLicense(string portalTitle)
        {
            return 0;
        }
    }
}
