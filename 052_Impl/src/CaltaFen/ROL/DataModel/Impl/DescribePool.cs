/*
 * DescribePool implements ITransanction with a transaction id that is created on first read and
 * reset by the transaction calls. FactoryDesc keeps a list of ControllerDesc entries that is
 * visible only while HasController is true. FunctionReflector runs a method described by a
 * MethodDescription through reflection. OperationDesc records one property set or method call
 * together with its arguments.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataModel.Impl
{
    public partial class DescribePool:ITransanction
    {
        /// <summary>
        /// Guid.Empty here means that no transaction id has been assigned yet.
        /// </summary>
        private Guid transactionId = Guid.Empty;
        public Guid TransactionID
        {
            get
            {
                // Reading TransactionID outside BeginTransaction/EndTransaction still yields a
                // non-empty id, and that id stays the same on later reads until EndTransaction
                // clears it.
                if (transactionId == Guid.Empty)
                {
                    transactionId = Guid.NewGuid();
                }
                return transactionId;
            }
        }

        /// <summary>
        /// 开始事务:分配新的事务标识
        /// </summary>
        public void BeginTransaction()
        {
            // A new Guid is assigned every time, even when a transaction id already exists, so
            // nested Begin calls do not reuse the outer id.
            transactionId = Guid.NewGuid();
        }

        /// <summary>
        /// 结束事务:清除事务标识
        /// </summary>
        public void EndTransaction()
        {
            // After this reset, the next read of TransactionID generates a fresh Guid rather than
            // returning Guid.Empty.
            transactionId = Guid.Empty;
        }
    }
    
    /// <summary>
    /// 工厂描述
    /// </summary>
    [Serializable]
    public class FactoryDesc
    {
        /// <summary>
        /// 工厂名称
        /// </summary>
        public string FactoryName { get; set; }
        /// <summary>
        /// 工厂（实体）的类型
        /// </summary>
        public Type FactoryType { get; set; }

        /// <summary>
        /// The setter stores a list here even while HasController is false, but the getter hides it
        /// until the flag is set.
        /// </summary>
        private List<ControllerDesc> _controllers;
        /// <summary>
        /// 工厂所登记的所有创建（对象）控制器
        /// </summary>
        public List<ControllerDesc> Controllers
        {
            get 
            {
                // The stored list is ignored while HasController is false, so callers get null and
                // not an empty list.
                if (!HasController)
                    return null;
                // The list is created lazily, so once HasController is true callers always receive
                // a non-null list.
                if(_controllers==null)
                {
                    _controllers= new List<ControllerDesc>();
                }
                return _controllers; 
            
            }
            set { _controllers = value; }
        }

        /// <summary>
        /// 判断工厂内是否存在控制器对象
        /// 若存在,则 HasController=true
        /// </summary>
        public bool HasController
        {
            get;
            set;
        }

        /// <summary>
        /// The search is linear and compares names with ordinal string equality, returning the
        /// first match. The ControllerDesc.Factory setter sets HasController and creates the list
        /// before it calls this method.
        /// </summary>
        public ControllerDesc FindController(string controllerName)
        {
            foreach (ControllerDesc c in  Controllers)
            {
                if (c.ControllerName == controllerName)
                    return c;
            }
            return null;
        }

    }

    /// <summary>
    /// 工厂查找实例
    /// </summary>
    public class FindFactoryInstance
    {
        public object GetInstanceByName(string name)
        {
            throw new Exception("");
        }

    }
    public class FindReflectInstance
    {
        public  T GetInstance<T>()
        {
            if (typeof(T)==typeof(DateTime))
	        {
                return (T)Activator.CreateInstance(typeof(T));
            }
            throw new Exception("");
        }
    }

    /// <summary>
    /// 通用函数调用器
    /// </summary>
    internal class FunctionReflector
    {
        public  static System.Reflection.MethodInfo GetMethod(Type type, string methodName)
        {
            // Type.GetMethod(string) finds public methods only. It returns null when no method has
            // that name and throws AmbiguousMatchException when the name is overloaded.
            return type.GetMethod(methodName);
        }

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor, so each call on an
        /// instance method uses a new object and keeps no state between calls.
        /// </summary>
        public static T InvokeMethod<T>(MethodDescription methodDescriptione, object[] param)
        {
            // Instance methods are invoked on a new instance of InstanceType.
            object obj = methodDescriptione.IsStaticMethod ? null : Activator.CreateInstance(methodDescriptione.InstanceType);
            // The method is looked up again by name on every call, and the boxed result is cast to
            // T.
            return (T)methodDescriptione.InstanceType.GetMethod(methodDescriptione.MethodName).Invoke(obj, param);
        }

    }
    /// <summary>
    /// 数据操作描述
    /// </summary>
    public class  OperationDesc
    {
        private Guid transactionId = Guid.Empty;
        public Guid TransactionId
        {
            get { return transactionId; }
            private set { transactionId = value; }
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        public OperationType OperType { get; set; }
        /// <summary>
        /// 属性名（包含Event）
        /// </summary>
        public string MethodOrPropertyName { get; set; }
        /// <summary>
        /// 操作参数
        /// 包括方法参数和Set属性参数
        /// </summary>
        public List<object> Param { get; set; }
        /// <summary>
        /// 是否需要返回值
        /// </summary>
        public bool NeedReturnValue { get; set; }



    }

    /// <summary>
    /// 查找实体的接口的实现
    /// </summary>
    public class InterfaceImpler
    {
    }

}
