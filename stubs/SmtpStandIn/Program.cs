// A stand-in for the SMTP server pro.turbo-smtp.com, which can't be had here: it listens on
// 127.0.0.1:2525, offers STARTTLS with the certificate made by the README's setup and AUTH
// (any non-empty login), and saves each message it is given as a file in a folder.
using System;
using System.Buffers;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Mail;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace SmtpStandIn
{
    public class Program
    {
        public const string Certificate = "/usr/local/share/ca-certificates/pro.turbo-smtp.com.crt";
        public const string Key = "/etc/ssl/private/pro.turbo-smtp.com.key";

        public static async Task Main(string[] Args)
        {
            string Folder = Path.GetFullPath(Args.Length > 0 ? Args[0] : "mail");
            Console.WriteLine("Listening on 127.0.0.1:2525, saving each message in " + Folder);
            await Run(Folder, CancellationToken.None);
        }

        /// <summary>
        /// Serves until Token is cancelled.
        /// </summary>
        public static Task Run(string Folder, CancellationToken Token)
        {
            Directory.CreateDirectory(Folder);
            ISmtpServerOptions Options = new SmtpServerOptionsBuilder()
                .ServerName("pro.turbo-smtp.com")
                .Endpoint(Builder => Builder
                    .Endpoint(new IPEndPoint(IPAddress.Loopback, 2525))
                    .Certificate(X509Certificate2.CreateFromPemFile(Certificate, Key))
                    .AllowUnsecureAuthentication(false)
                    .AuthenticationRequired())
                .Build();

            ServiceProvider Services = new ServiceProvider();
            Services.Add(new FolderStore(Folder));
            Services.Add(new LoginCheck());
            return new SmtpServer.SmtpServer(Options, Services).StartAsync(Token);
        }
    }

    class LoginCheck : IUserAuthenticator
    {
        public Task<bool> AuthenticateAsync(ISessionContext Context, string User, string Password, CancellationToken Token)
        {
            return Task.FromResult(!string.IsNullOrEmpty(User) && !string.IsNullOrEmpty(Password));
        }
    }

    /// <summary>
    /// Writes the envelope's sender and recipients, then the message as it was sent.
    /// </summary>
    class FolderStore(string Folder) : MessageStore
    {
        public override async Task<SmtpResponse> SaveAsync(ISessionContext Context, IMessageTransaction Transaction, ReadOnlySequence<byte> Buffer, CancellationToken Token)
        {
            string File = Path.Combine(Folder, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid() + ".eml");
            using (FileStream Out = new FileStream(File, FileMode.CreateNew))
            {
                using (StreamWriter Envelope = new StreamWriter(Out, leaveOpen: true))
                {
                    await Envelope.WriteLineAsync("X-Envelope-From: " + Transaction.From.User + "@" + Transaction.From.Host);
                    foreach (IMailbox To in Transaction.To) await Envelope.WriteLineAsync("X-Envelope-To: " + To.User + "@" + To.Host);
                }
                foreach (ReadOnlyMemory<byte> Segment in Buffer) await Out.WriteAsync(Segment, Token);
            }
            Console.WriteLine("Saved " + File);
            return SmtpResponse.Ok;
        }
    }
}
