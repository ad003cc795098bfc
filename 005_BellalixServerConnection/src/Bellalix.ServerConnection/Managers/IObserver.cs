/*
 * Callback that receives failures as one of the ErrorCodes values from the Operations namespace.
 */
using Bellalix.ServerConnection.Operations;

namespace Bellalix.ServerConnection.Managers
{
    public interface IObserver
    {
        void ProcessError(ErrorCodes errorCode);
    }
}
