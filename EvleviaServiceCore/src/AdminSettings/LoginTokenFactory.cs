/*
 * The default token factory returns a new LoginToken on each request.
 */
namespace EvleviaServiceCore.AdminSettings
{
    public class LoginTokenFactory : ILoginTokenFactory
    {
        #region Implementation of ILoginTokenFactory

        public ILoginToken GetLoginToken()
        {
            return new LoginToken();
        }

        #endregion
    }
}
