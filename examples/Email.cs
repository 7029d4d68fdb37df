// Sends one message through Coms.Email; with the SMTP stand-in of the README running, the
// message lands in the stand-in's folder.
#:property Nullable=disable
#:property PublishAot=false
#:project ../Coms/Coms.csproj
using System;
using System.Net.Mail;
using Coms;

Email.Instance.SendMail(new MailMessage("support@mailer.example", "someone@mail.example", "Hello from Coms", "Sent by examples/Email.cs."));
Console.WriteLine("Sent.");
