/*
 * Defines a business object whose credentials, username and password, callers can only read.
 */
namespace TELTATRA.Notifier.Mobile.Business.Gateway
{
    using TELTATRA.BusinessCore.Interfaces;

    public interface IGateway : IWin911BusinessObject
    {
        string Username { get; }
        
        string Password { get; }
    }
}
