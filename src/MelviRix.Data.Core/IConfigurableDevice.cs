namespace MelviRix.Data.Core
{
    /// <summary>
    /// A device whose settings are read and written over a comm channel after a login.
    /// </summary>
    public interface IConfigurableDevice
    {
        void SetupComm(IComm comm);

        LoginErrorCode Login(string userName, string userID, string password);

        bool Logout();
    }
}
