/*
 * Hands out formula-definition controllers from one manager instance. A single lazily built
 * factory descriptor goes to each design controller it creates, and that controller is cached
 * until ReleaseDesignController clears it. The runtime side throws, because no runtime controller
 * is ever assigned in this class.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataModel.Impl;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Formula
{
    public class FormulaDefinitionsManager : IFormulaDefinitionsManager
    {
        private IFormulaDefinitionsController _runtimeControl;
        private IFormulaDefinitionsDesignController _designControl;

        private CaltaFen.ROL.DataModel.Impl.FactoryDesc _factoryDesc;
        /// <summary>
        /// Built once per manager, so every design controller it creates, including ones made after
        /// a release, gets the same descriptor object.
        /// </summary>
        private CaltaFen.ROL.DataModel.Impl.FactoryDesc FactoryDesc
        {
            get
            {
                if (_factoryDesc == null)
                {
                    _factoryDesc = new CaltaFen.ROL.DataModel.Impl.FactoryDesc();
                    _factoryDesc.Controllers = new List<CaltaFen.ROL.DataModel.Impl.ControllerDesc>();
                    _factoryDesc.HasController = true;
                    _factoryDesc.FactoryName = "FormulaDefinitionsManager";
                    _factoryDesc.FactoryType = typeof(CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory);
                }
                return _factoryDesc;
            }
        }

        /// <summary>
        /// Reuses the cached controller until it is released. After a release, the next call builds
        /// a fresh one, which creates its own ParamModelCaller on first use.
        /// </summary>
        public IFormulaDefinitionsDesignController getDesignTimeController()
        {
            if (_designControl == null)
            {
                _designControl = new FormulaDefinitionsDesignController() {FactoryDesc = FactoryDesc};
            }
            return _designControl;
        }
    

        public IFormulaDefinitionsController getRuntimeController()
        {
            // 客户端尚无公式定义运行时控制器(服务端的 IFormulaDefinitionsController)。
            if (_runtimeControl == null)
            {
                throw new System.NotSupportedException("getRuntimeController: no client-side formula runtime controller");
            }
            return _runtimeControl;
        }

        public void ReleaseDesignController()
        {
            _designControl = null;
        }

        /// <summary>
        /// Only clears the field. getRuntimeController keeps throwing afterwards, since nothing in
        /// this class sets a controller.
        /// </summary>
        public void ReleaseRunController()
        {
            _runtimeControl = null;
        }
}
}
