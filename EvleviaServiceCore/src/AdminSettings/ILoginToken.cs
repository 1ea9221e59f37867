/*
 * Session token contract: LoginTokenManager keys tokens by Id and drops them when TokenInvalid
 * fires.
 */
using System;

namespace EvleviaServiceCore.AdminSettings
{
    public interface ILoginToken
    {
        string Id { get; }
        event EventHandler TokenInvalid;
        bool IsTokenValid();
    }
}
