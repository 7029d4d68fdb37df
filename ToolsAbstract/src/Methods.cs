using System.Net.Mail;
using System.Net.NetworkInformation;

namespace Tools
{
    public static class Methods
    {
        /// <summary>
        /// True while any network interface other than loopback is up.
        /// </summary>
        public static bool IsOnline => NetworkInterface.GetIsNetworkAvailable();

        public static bool IsValidEmail(string Email)
        {
            return MailAddress.TryCreate(Email, out MailAddress Address) && Address.Address == Email;
        }
    }
}
