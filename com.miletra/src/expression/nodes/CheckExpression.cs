namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 审核公式中的一条审核表达式，由 Parser.parseCheckExpression 得到：条件不成立即审核出错。
    /// WildcardValue 是通配位置（“行,列”），没有通配时为 null。
    /// </summary>
    public class CheckExpression : Expression
    {
        public CheckExpression(Node mainNode, string text)
            : base(mainNode, text)
        {
        }

        public CheckExpression(Node mainNode, string text, string wildcardValue)
            : base(mainNode, text)
        {
            WildcardValue = wildcardValue;
        }

        /// <summary>审核表达式原文</summary>
        public string Expression
        {
            get { return Text; }
        }

        /// <summary>通配位置（“行,列”），没有通配时为 null</summary>
        public string WildcardValue { get; set; }
    }
}
