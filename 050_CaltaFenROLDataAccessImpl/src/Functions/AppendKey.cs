/*
 * Registers the APPENDKEY function, which adds a record with given key values to the table behind
 * a data field and ignores it if such a record already exists. The function object itself cannot
 * be evaluated or converted to SQL, since both evaluation methods throw. It serves instead as a
 * node creator that allocates the first parameter's query fields and returns an AppendKeyNode,
 * which does the actual work.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions {
    
    
    public class AppendKey : com.miletra.expression.functions.Function, com.miletra.expression.nodes.FunctionNodeCreator {
        
        private readonly com.miletra.expression.query.QueryAllocator _queryAllocator;
        
        internal AppendKey(com.miletra.expression.query.QueryAllocator queryAllocator) : 
                base("APPENDKEY", "追加指定主键记录", "其它函数") {
            this._queryAllocator = queryAllocator;
            this.Description = "往指定数据表中添加指定主键的记录，如果已经存在则忽略";
            // Parameters are the data field, a condition, and key values; the key value parameter
            // repeats because the parameter list is infinite.
            this.appendParameter("DataField", "指标或报表单元", 0, false, false, null);
            this.appendParameter("Condition", "条件", 4, false, false, null);
            this.appendParameter("KeyValue", "主键值", 0, true, true, null);
            this.IsInfiniteParameter = true;
        }
        
        public override int judgeResultType(com.miletra.expression.nodes.NodeList parameters) {
            throw new System.InvalidOperationException("函数不被支持，或者使用方式不正确" );
        }
        
        public override com.miletra.expression.data.AbstractData callFunction(com.miletra.expression.executors.ExprExecContext context, com.miletra.expression.nodes.NodeList parameters) {
            throw new System.InvalidOperationException("函数不被支持，或者使用方式不正确");
        }
        
        public override bool canConvertToSQL(int databaseType, com.miletra.expression.nodes.NodeList parameters) {
            return false;
        }
        
        /// <summary>
        /// Marks the call as an assignment, matching the writing that AppendKeyNode performs.
        /// </summary>
        public override bool IsAssign() {
            return true;
        }
        
       
        /// <summary>
        /// The first parameter's query fields are allocated with the shared allocator before the
        /// node is built.
        /// </summary>
        public com.miletra.expression.nodes.FunctionNode createFunctionNode(com.miletra.expression.token.Token token, com.miletra.expression.functions.Function function, com.miletra.expression.nodes.NodeList parameters) {
            ((com.miletra.expression.nodes.NodeContainer)(parameters[0])).AllocAllQueryFields(this._queryAllocator);
            return new AppendKeyNode(token, function) { 
                    Parameters = parameters};
        }
    }
}
