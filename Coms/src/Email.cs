/*
 * Sends mail through one fixed SMTP host by trying ports 25, 587 and 2525 in turn until a send
 * succeeds. A single shared instance holds the user and password, which become network credentials
 * for each client. Disposing clears that shared instance and the stored login.
 */
using System;
using System.Net;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Security;
using System.Dynamic;

namespace Coms
{
    public class Email : IDisposable
    {
        public class RestMessage
        {
            public string error { get; set; }
            public string message { get; set; }
        }
        static Email _Instance;
        /// <summary>
        /// The private constructor stores itself in _Instance, so the first read creates and
        /// registers the shared object. Later reads return it until Dispose clears it.
        /// </summary>
        public static Email Instance { get { return _Instance != null ? _Instance : new Email(); } }
        string _User = "support@mailer.example";
        string _Password = "<smtp-password>";
        private Email() { _Instance = this; }
        public string User { private get { return _User; } set { _User = value; } }
        public string Password { private get { return _Password; } set { _Password = value; } }
        /// <summary>
        /// Builds a new SecureString from Password on every read, one character at a time.
        /// </summary>
        SecureString SecurePassword
        {
            get
            {
                SecureString SS = new SecureString();
                Password.ToList().ForEach(C => SS.AppendChar(C));
                return SS;
            }
        }
        NetworkCredential Credentials { get { return new NetworkCredential(User, SecurePassword); } }
        /// <summary>
        /// Blocks until a port accepts the message, or throws once all three ports have failed.
        /// </summary>
        public void SendMail(MailMessage MM)
        {
            int port = 0;
            int[] ports = new int[] { 25, 587, 2525 };
            bool sent = false;
            using (SmtpClient Out = new SmtpClient
            {
                Host = "pro.turbo-smtp.com",
                UseDefaultCredentials = false,
                EnableSsl = true,
                Credentials = Credentials
            })
            {
                while (!sent)
                {
                    try
                    {
                        // After 25, 587 and 2525 have each failed, port is 3. Reading ports[3]
                        // then throws before any send is attempted.
                        Out.Port = ports[port++];
                        Out.Send(MM);
                        sent = true;
                    }
                    catch (Exception x)
                    {
                        // Only that out-of-range read ends the loop. Any other send error is
                        // swallowed, and the loop moves on to the next port.
                        if (x is IndexOutOfRangeException) throw new Exception("Email failed to send on ports 25, 587 and 2525!", x);
                    }
                }
            }
        }
        /// <summary>
        /// Tries the ports in the same order as SendMail, awaiting each send before it tries the
        /// next port.
        /// </summary>
        public async Task SendMailAsync(MailMessage Message)
        {
            int port = 0;
            int[] ports = new int[] { 25, 587, 2525 };
            bool sent = false;
            using (SmtpClient Out = new SmtpClient
            {
                Host = "pro.turbo-smtp.com",
                UseDefaultCredentials = false,
                EnableSsl = true,
                Credentials = Credentials
            })
            {
                while (!sent)
                {
                    try
                    {
                        Out.Port = ports[port++];
                        await Out.SendMailAsync(Message);
                        sent = true;
                    }
                    catch (Exception x)
                    {
                        if (x is IndexOutOfRangeException) throw new Exception("Email failed to send on ports 25, 587 and 2525!", x);
                    }
                }
            }
        }
        /// <summary>
        /// Dispose sets this to true. The next read of Instance then builds a fresh object with the
        /// default login.
        /// </summary>
        public bool Disposed { get { return _Instance == null; } }
        public void Dispose()
        {
            _Instance = null;
            Password = null;
            User = null;
        }
    }
}
