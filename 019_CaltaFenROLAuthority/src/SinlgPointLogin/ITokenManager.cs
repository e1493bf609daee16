/*
 * Token store contract keyed by the token string, where HaveToken checks existence without listing
 * all tokens through GetToken.
 */
using System.Collections.Generic;
using CaltaFen.Framework.DataAccess;
using CaltaFen.JavaLib.IE;

namespace CaltaFen.ROL.Authority.SinlgPointLogin
{
    public interface ITokenManager
    {
        bool DeleteTokenInfo(string token);
        bool ModifyTokenInfo(TokenInfoServer tokenInfoServer);
        bool InsertTokenInfo(TokenInfoServer tokenInfoServer);
        List<TokenInfoServer> GetToken();
        bool HaveToken(string token);
    }
}
