/*
 * Hands out one cached design-time view controller and one cached runtime view controller,
 * creating each on first request and giving both the same lazily built FactoryDesc. The release
 * methods only drop the cached reference, so the next request builds a fresh controller, while
 * holders of the old one keep it.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataModel.Impl;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.View
{
    public class DataViewManager : IViewDefinitionsManager
    {
        IRunTimeViewController _runTimeViewController;
        IDesignTimeViewController _designViewController;
        #region IViewDefinitionsManager 成员

        /// <summary>
        /// Returns the same instance on every call until ReleaseDesignController clears it;
        /// GetRuntimeViewController works the same way with ReleaseRunController.
        /// </summary>
        public IDesignTimeViewController GetDesignTimeViewController()
        {
            if (_designViewController == null)
            {
                ViewDefinitionDesignController controller = new ViewDefinitionDesignController();
                controller.FactoryDesc = this.FactoryDesc;
                _designViewController = controller;
            }
            return _designViewController;
        }

        public IRunTimeViewController GetRuntimeViewController()
        {
            if (_runTimeViewController == null)
            {
                ViewDefinitionRunController controller = new ViewDefinitionRunController();
                controller.FactoryDesc = this.FactoryDesc;
                _runTimeViewController = controller;
            }
            return _runTimeViewController;
        }

        /// <summary>
        /// Clearing neither disposes nor resets the controller. A controller built afterwards still
        /// receives the same FactoryDesc, since that is never cleared.
        /// </summary>
        public void ReleaseDesignController()
        {
            if (_designViewController != null)
            {
                _designViewController = null;
            }
        }

        public void ReleaseRunController()
        {
            if (_runTimeViewController != null)
            {
                _runTimeViewController = null;
            }
        }
        #endregion
        private FactoryDesc _factoryDesc;
        /// <summary>
        /// Created once per manager with an empty controller list and ViewDefinitionsManagerFactory
        /// as its type, and shared by every controller this manager builds.
        /// </summary>
        private FactoryDesc FactoryDesc
        {
            get
            {
                if (_factoryDesc == null)
                {
                    _factoryDesc = new FactoryDesc();
                    _factoryDesc.Controllers = new List<ControllerDesc>();
                    _factoryDesc.HasController = true;
                    _factoryDesc.FactoryName = "ViewDefinitionsManager";
                    _factoryDesc.FactoryType = typeof(ViewDefinitionsManagerFactory);
                }
                return _factoryDesc;
            }
        }

    }
}
