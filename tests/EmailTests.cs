/*
 * Tests that Email.Instance delivers mail through the server that SmtpStandIn.Program.Run starts,
 * saving each message as a file in a new temporary folder, and that it throws when nothing
 * listens. Parallel runs are turned off for the whole assembly because the no-listener test would
 * fail while another test's server runs, and the other test classes share static server and
 * settings state.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using Coms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class EmailTests
    {
        static MailMessage Message(string Subject) => new MailMessage("support@mailer.example", "someone@mail.example", Subject, "Buzzer 1 maps to A1.");

        /// <summary>
        /// Sends one message with the SMTP stand-in listening, and checks the file it saved.
        /// </summary>
        static async Task AssertDelivered(Func<MailMessage, Task> Send, string Subject)
        {
            string Folder = Directory.CreateTempSubdirectory().FullName;
            using CancellationTokenSource Stop = new CancellationTokenSource();
            // The server starts before the send and is cancelled after it, so the send happens
            // while it listens. Awaiting Server in finally rethrows any failure from Run, and the
            // folder is read only after Run has ended.
            Task Server = SmtpStandIn.Program.Run(Folder, Stop.Token);
            try
            {
                await Send(Message(Subject));
            }
            finally
            {
                Stop.Cancel();
                await Server;
            }
            // Assert.Single fails unless exactly one file was saved, so a repeated delivery also
            // fails.
            string Saved = File.ReadAllText(Assert.Single(Directory.GetFiles(Folder)));

            Assert.Contains("X-Envelope-To: someone@mail.example", Saved);
            Assert.Contains("Subject: " + Subject, Saved);
            Assert.Contains("Buzzer 1 maps to A1.", Saved);
        }

        [Fact]
        public async Task SendMailDeliversAfterRefusedPorts()
        {
            // SendMail is synchronous, so it is wrapped to return a finished task and fit the Func
            // that AssertDelivered takes.
            await AssertDelivered(M => { Email.Instance.SendMail(M); return Task.CompletedTask; }, "Sync mail");
        }

        [Fact]
        public async Task SendMailAsyncDeliversAfterRefusedPorts()
        {
            await AssertDelivered(M => Email.Instance.SendMailAsync(M), "Async mail");
        }

        [Fact]
        public void SendMailWithNothingListeningThrows()
        {
            // Assert.Throws matches the exact type Exception and rejects a subclass, so the sender
            // must throw a plain Exception.
            Exception Failure = Assert.Throws<Exception>(() => Email.Instance.SendMail(Message("Lost mail")));

            Assert.Equal("Email failed to send on ports 25, 587 and 2525!", Failure.Message);
        }
    }
}
