/*
 * Describes a PrintTempletManager factory for the client, but every IPrintTempletManager member
 * here throws NotSupportedException. No runtime or design controller is handed out or reset
 * through this class.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataModel.Impl;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.PrintTmp
{
    public class PrintTempletManager
        : IPrintTempletManager
    {
        IPrintTempletDesignController _designControl = null;
        IPrintTempletRunTimeController _runtimeControl = null;
        private FactoryDesc _factoryDesc;



        /// <summary>
        /// Built on first read with an empty controller list, HasController set and
        /// PrintTempletManagerFactory as its type, then reused for the life of the instance.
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
                    _factoryDesc.FactoryName = "PrintTempletManager";
                    _factoryDesc.FactoryType = typeof(PrintTempletManagerFactory);
                }
                return _factoryDesc;
            }
        }
        #region IPrintTempletManager 成员

        /// <summary>
        /// Throws on every call, as do the four members below, whatever state the instance holds.
        /// </summary>
        public IPrintTempletRunTimeController GetRuntimeController()
        {
            throw new NotSupportedException();
        }

        public IPrintTempletDesignController GetDesiController()
        {
            throw new NotSupportedException();
        }

        public void ResetRunTimeController()
        {
            throw new NotSupportedException();
        }

        public IPrintTempletRunTimeController GetDesignTimeController()
        {
            throw new NotSupportedException();
        }

        public void ResetDesignTimeController()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
