/*
 * Contract for a query block model exposing its id, its manager, and execute, save, calculate and
 * check operations.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Query;

namespace CaltaFen.ROL.UI.QueryPanel.Block
{
    public interface IQueryBlockModel
    {
        int BlockId { get; }
        QueryBlockModelManager BlockModelManager { get; }
        void Execute();
        void SaveData();
        void Calculate();
        void Check();
    }
}
