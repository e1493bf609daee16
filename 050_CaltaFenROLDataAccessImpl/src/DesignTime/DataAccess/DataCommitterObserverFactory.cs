/*
 * Singleton factory, built in the static constructor, that returns a new
 * DataCommitterDefaultObserver per call when param is null and throws NotSupportedException for
 * any other argument.
 */
using System;


namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess
{
    public class DataCommitterObserverFactory
    {
        private static readonly DataCommitterObserverFactory InstanceObserver;

        static DataCommitterObserverFactory()
        {
            InstanceObserver = new DataCommitterObserverFactory();
        }

        public static DataCommitterObserverFactory Instance()
        {
            return InstanceObserver;
        }

        public IDataCommitterObserver GetDataCommitterObserver(object param)
        {
            if (param == null)
            {
                return new DataCommitterDefaultObserver();
            }
            throw new NotSupportedException();
        }
    }
}
