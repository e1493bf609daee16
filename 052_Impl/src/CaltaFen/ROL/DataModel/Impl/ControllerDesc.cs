using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataModel.Impl
{
    /// <summary>
    /// 控制器描述
    /// </summary>
    [Serializable]
    public class ControllerDesc
    {
        private FactoryDesc _factory = null;

        /// <summary>
        /// 控制器名
        /// </summary>
        public string ControllerName { get; set; }

        /// <summary>
        /// 初始化控制器的
        /// </summary>
        public InstanceTime ControllerTime { get; set; }

        /// <summary>
        /// 控制器类型
        /// </summary>
        public Type ControllerType { get; set; }

        /// <summary>
        /// 控制器的工厂
        /// </summary>
        public FactoryDesc Factory
        {
            get
            {
                return _factory;
            }
            set
            {
                // The assigned factory is stored first; when none is given a fresh one is made.
                _factory = value;
                if (_factory == null)
                    _factory = new FactoryDesc ();

                _factory.HasController = true;

                if(_factory.Controllers ==null)
                {
                    _factory.Controllers = new List<ControllerDesc>();
                }
                // Only adds this controller when no controller with the same name is registered.
                if (_factory.FindController(ControllerName) == null)
                    _factory.Controllers.Add (this);


            }
        
        }
    }
}
