using Newtonsoft.Json;


namespace Bellalix.Models.ServerConnection.Server
{
    /// <summary>
    /// Ok is 0, so an unset LoginErrors reads as success.
    /// </summary>
    public enum LoginErrors
    {
        // Summary:
        //     Token valido.
        Ok = 0,
        //
        // Summary:
        //     El nombre de usuario y/o la contraseña son incorrectos.
        UserError = 1,
        //
        // Summary:
        //     Cuenta de usuario bloqueada de forma permanente.
        AccountLocked = 2,
        //
        // Summary:
        //     Cuenta de usuario bloqueada temporalmente.
        AccountLockedOutForMinutes = 3,
        //
        // Summary:
        //     El siguiente intento fallido bloqueará la cuenta de usuario.
        NearToExpireAttempts = 4,
        //
        // Summary:
        //     La contraseña es incorrecte.
        IncorrectPassword = 5,
        //
        // Summary:
        //     Cuenta de usuario no está confirmada.
        EmailNotConfirmed = 6,
    }

    /// <summary>
    /// Values jump from 0 to 429. Any other integer still casts to ServerErrors without error, so
    /// check the value against these two members rather than relying on the cast.
    /// </summary>
    public enum ServerErrors
    {
        // Summary:
        //     Token valido.
        Ok = 0,
        // Summary:
        //     El correo introducido está en uso
        MailAlreadyTaken = 429,
    }

    public class QueryParameters
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class SocialConnection
    {
        public string Provider
        {
            get;
            set;
        }

        public string Token
        {
            get;
            set;
        }

        public string TokenSecret
        {
            get;
            set;
        }

        public string AuthCode
        {
            get;
            set;
        }

        public string RefreshToken
        {
            get;
            set;
        }

        public int AppIdPosition
        {
            get;
            set;
        }
        public string CountryCode
        { get; set; }
    }
}
