/*
 * Untyped login contract: both Login arguments and the OnLogin payload are plain object.
 */
using System;

namespace Bellalix.ServerConnection.Operations
{
    public interface ISocialLogin
    {
        event EventHandler<object> OnLogin;
        void Login(object currentView, object service);
    }
}
