/*
 * Declares storage for IQueryBlock objects: insert, delete, fetch by block id and list by modal
 * id, with no update.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Query.DAO
{
   public interface IQueryBlockDAO
    { 
       int InsertQueryBlock (IQueryBlock queryblock);
       void DeleteQueryBlockByID(int queryBlockID );
       IQueryBlock QueryQueryBlockByID(int queryBlockID );

       List<IQueryBlock> QueryQueryBlockByModalID(int modalID);
        
    }
}
