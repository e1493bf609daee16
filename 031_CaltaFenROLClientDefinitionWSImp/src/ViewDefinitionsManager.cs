/*
 * Hands out definition controllers, building a new one on each request.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.DefinitionWSImpl
{
    public class ViewDefinitionsManager:IViewDefinitionsManager
    {
        #region IViewDefinitionsManager 成员

        public IDesignTimeViewController GetDesignTimeViewController()
        {
            return new DesignTimeViewCtrlWSImpl();
        }

        /// <summary>
        /// Each call gives a new RunTimeViewController, and so three new service proxies.
        /// </summary>
        public IRunTimeViewController GetRuntimeViewController()
        {
            return new RunTimeViewController();
        
        }

        public void ReleaseDesignController()
        {
            throw new NotImplementedException();
        }

        public void ReleaseRunController()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
