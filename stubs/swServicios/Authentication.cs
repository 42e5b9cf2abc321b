// Stand-in for the stamping service's SDK (not served here): authentication. It works in
// process and never calls the URL it is given; see README.
using SW.Entities;

namespace SW.Services.Authentication
{
    public class AuthResponse : Response
    {
    }

    public class Authentication
    {
        private readonly string user;
        private readonly string password;

        public Authentication(string url, string user, string password)
        {
            this.user = user;
            this.password = password;
        }

        /// <summary>An account needs a user and a password.</summary>
        public AuthResponse GetToken()
        {
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
                return Response.error<AuthResponse>("Usuario o contrasena vacios.", "Se requieren usuario y contrasena para obtener el token.");
            return new AuthResponse { status = "success" };
        }
    }
}
