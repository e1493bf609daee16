/*
 * Registers four data-area permissions at indices 0 to 3, each matching its id. Write is built
 * with Read as an extra argument and Delete with Config, while Read and Config take none.
 */
using com.miletra.authority.resources;
using com.miletra.authority.service;

namespace CaltaFen.ROL.DataAccess.Authority
{
    public class DataAreaOperations : OperationSet
    {
        public const int Read = 0, Write = 1, Config = 2, Delete = 3;

        public DataAreaOperations()
            : base(4)
        {
            setOperation(Read, new Operation(Read, "读取"));
            setOperation(Write, new Operation(Write, "写入", Read));
            setOperation(Config, new Operation(Config, "配置"));
            setOperation(Delete, new Operation(Delete, "删除", Config));
        }
    }
}
