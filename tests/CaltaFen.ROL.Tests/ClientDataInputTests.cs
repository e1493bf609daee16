using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.Client.WebService.Convent;
using Xunit;
using Ws = CaltaFen.ROL.Client.Webservice.BMBusinessService;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The formula editor (034 FormulaForm) checks a formula's three uses with CET_Verify, CET_Calc
    /// and CET_Balance; 045 FormulaBuilder hands the type to 023's SyntaxCheck, which converts it
    /// to the service's enum by name.
    /// </summary>
    public class ClientDataInputTests
    {
        [Fact]
        public void FormulaCheckTypesReachTheServiceAsItsOwnMembers()
        {
            Assert.Equal(Ws.CheckExprType.et_Check, BusinessEnumConvert.ToWsCheckExprType(CheckExprType.CET_Verify));
            Assert.Equal(Ws.CheckExprType.et_Calculate, BusinessEnumConvert.ToWsCheckExprType(CheckExprType.CET_Calc));
            Assert.Equal(Ws.CheckExprType.et_Balance, BusinessEnumConvert.ToWsCheckExprType(CheckExprType.CET_Balance));
            Assert.Equal(Ws.CheckExprType.et_Condition, BusinessEnumConvert.ToWsCheckExprType(CheckExprType.CONDITION));
            Assert.Equal(Ws.CheckExprType.et_Evaluate, BusinessEnumConvert.ToWsCheckExprType(CheckExprType.et_Evaluate));
        }
    }
}
