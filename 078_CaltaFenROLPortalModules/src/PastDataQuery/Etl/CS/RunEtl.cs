/*
 * An empty class with only a parameterless constructor and no state.
 */
using System.Web;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.CS {
    public class RunEtl {
        public RunEtl() {
        }
    }
}
