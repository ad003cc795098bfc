// Stand-in for Xamarin.Auth 1.x: Account, the signed-in account whose Properties hold the provider's tokens.
using System.Collections.Generic;

namespace Xamarin.Auth
{
    public class Account
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }
}
