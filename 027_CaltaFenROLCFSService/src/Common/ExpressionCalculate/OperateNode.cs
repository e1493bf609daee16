/*
 * Represents one node of a decoded formula: a number, a param, an operator, a function or a "("
 * marker. Children are kept in ChildrenNodes. Calculate looks up this node's calculator in the
 * factory and lets it evaluate, and the calculator in turn calls Calculate on the children. The
 * same factory lookup gives MaxNodeCount, which the decoder uses through CanAddNode to decide how
 * many operands to attach.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class OperateNode
    {
        private ICalculatorFactory _calculatorFactory;

        public ICalculatorFactory CalculatorFactory
        {
            get { return _calculatorFactory; }
        }

        /// <summary>
        /// The calculator is looked up again on every read instead of being cached.
        /// </summary>
        public ICalculator Calculator
        {
            get
            {
                 return CalculatorFactory.CreateCalculator(this);
            }
        }

        public string Operation { get; set; }

        public NodeType NodeType { get; set; }

        /// <summary>
        /// LeftNode and RightNode are just ChildrenNodes[0] and [1]. For nodes built by
        /// ExpressionDecoder, [0] holds the operand written later in the source text.
        /// </summary>
        public OperateNode LeftNode
        {
            get
            {
                if (ChildrenNodes.Count > 0)
                {
                    return ChildrenNodes[0];
                }

                return null;
            }
        }

        public OperateNode RightNode
        {
            get
            {
                if (ChildrenNodes.Count > 1)
                {
                    return ChildrenNodes[1];
                }

                return null;
            }
        }

        public List<OperateNode> ChildrenNodes { get; set; }

        /// <summary>
        /// NodeType starts as None, which is the type used for "(" markers, and the other
        /// constructors override it.
        /// </summary>
        public OperateNode(ICalculatorFactory calculatorFactory, string ope)
        {
            _calculatorFactory = calculatorFactory;
            Operation = ope;
            NodeType = NodeType.None;
            ChildrenNodes = new List<OperateNode>();
        }

        public OperateNode(ICalculatorFactory calculatorFactory, string ope, NodeType nodeType) : this(calculatorFactory, ope)
        {
            NodeType = nodeType;
        }

        public OperateNode(ICalculatorFactory calculatorFactory, string ope, OperateNode leftNode)
            : this(calculatorFactory, ope, NodeType.Operation)
        {
            ChildrenNodes.Add(leftNode);
        }

        public OperateNode(ICalculatorFactory calculatorFactory, string ope, OperateNode leftNode, OperateNode rightNode)
            : this(calculatorFactory, ope, NodeType.Operation)
        {
            ChildrenNodes.Add(leftNode);
            ChildrenNodes.Add(rightNode);
        }

        /// <summary>
        /// Depends on a calculator matching this node; with none, the Calculator property returns
        /// null and this read throws.
        /// </summary>
        public int MaxNodeCount
        {
            get { return Calculator.NumCount; }
        }

        /// <summary>
        /// Counts only the first two children; extra children still sit in ChildrenNodes but are
        /// not counted.
        /// </summary>
        public int NodeCount
        {
            get
            {
                if (LeftNode != null && RightNode != null)
                {
                    return 2;
                }
                else if (LeftNode != null && RightNode == null)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// For example, a "+" node (NumCount 2) accepts children until it has two, and a number
        /// (NumCount 0) accepts none.
        /// </summary>
        public bool CanAddNode()
        {
            return NodeCount < MaxNodeCount;
        }
        public void AddNode(OperateNode node)
        {
            ChildrenNodes.Add(node);
        }

        /// <summary>
        /// Non-operation nodes print their text. Operation nodes join the children around the
        /// operator in ChildrenNodes order.
        /// </summary>
        public override string ToString()
        {
            if (NodeType != NodeType.Operation)
            {
                return Operation;
            }
            else if (LeftNode != null && RightNode != null)
            {
                return LeftNode.ToString() + Operation + RightNode.ToString();
            }
            else if (LeftNode != null)
            {
                return Operation + LeftNode.ToString();
            }
            else
            {
                return Operation;
            }
        }

        public double Calculate()
        {
            ICalculator cal = CalculatorFactory.CreateCalculator(this);
            // Thrown when the factory has no calculator for this node's text and type.
            if (cal == null)
            {
                throw new Exception("没有找到操作符的处理程序[" + Operation + "]");
            }
            return cal.Calculate(this);
        }
    }
}
