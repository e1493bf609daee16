/*
 * Fixed-size array of operations whose slots subclasses fill through setOperation. The size also
 * fixes the length of the owner control string.
 */
using System;
using com.miletra.authority.control;


namespace com.miletra.authority.resources
{
    /// <summary>
    /// 一类资源的操作集。
    /// </summary>
    [Serializable]
    public class OperationSet
    {
        private readonly Operation[] _operations;

        public OperationSet(int size)
        {
            // Slots start as null. getOperation returns null for an unfilled slot and throws
            // IndexOutOfRangeException outside 0..Size-1.
            _operations = new Operation[size];
        }

        public int Size
        {
            get { return _operations.Length; }
        }

        /// <summary>设置第 index 个操作</summary>
        protected void setOperation(int index, Operation operation)
        {
            _operations[index] = operation;
        }

        public Operation getOperation(int index)
        {
            return _operations[index];
        }

        /// <summary>资源所有者的控制串：每个操作都可执行、可授权</summary>
        public string GetOwnerControlString()
        {
            // Example: with Size 6 this gives "555555", since FullAccess packs to '5'.
            return new string(ControlDataPacking.getPackedData(ControlData.FullAccess), _operations.Length);
        }
    }
}
