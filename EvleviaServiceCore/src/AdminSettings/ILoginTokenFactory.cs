/*
 * Makes tokens for LoginTokenManager, which lets SetTokenFactory swap in another factory.
 */
namespace EvleviaServiceCore.AdminSettings
{
    public interface ILoginTokenFactory
    {
        ILoginToken GetLoginToken();
    }

}
