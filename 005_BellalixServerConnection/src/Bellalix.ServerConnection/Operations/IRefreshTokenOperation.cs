/*
 * Refresh call that wraps the resulting Token in GenericModel<Token>, unlike
 * ITokenManager.RefreshToken, which returns the Token directly.
 */
using Bellalix.Models.Server.Channels.NewModels;
using Bellalix.Models.Server.Users;
using System.Threading.Tasks;

namespace Bellalix.ServerConnection.Operations
{
    public interface IRefreshTokenOperation
    {
        Task<GenericModel<Token>> RefreshToken(Token session);
    }
}
