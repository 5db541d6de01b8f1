using System;
using System.Threading;
using System.Threading.Tasks;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace ServerCore
{
    /// <summary>The server's engine as the report senders reach it: the mail client for an SMTP server.</summary>
    public class EngineContext
    {
        public SmtpMailClient CreateMailClient(string serverAddress) => new SmtpMailClient(serverAddress);
    }

    /// <summary>Sends a mail through an SMTP server (MailKit), signing in when the settings give a login.</summary>
    public class SmtpMailClient
    {
        private readonly string _serverAddress;

        public SmtpMailClient(string serverAddress)
        {
            _serverAddress = serverAddress;
        }

        public async Task SendMailAsync(MimeMessage message, SmtpServerSettings server, CancellationToken cancellationToken)
        {
            using (var client = new SmtpClient())
            {
                client.Timeout = 60000;
                await client.ConnectAsync(_serverAddress, server.Port, server.UseSsl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.Auto, cancellationToken);
                if (!string.IsNullOrEmpty(server.Login))
                    await client.AuthenticateAsync(server.Login, server.Password ?? string.Empty, cancellationToken);
                await client.SendAsync(message, cancellationToken);
                await client.DisconnectAsync(true, cancellationToken);
            }
        }
    }

    /// <summary>Makes the mail of a report: its parts in one mixed body, from, to and subject of the mail info.</summary>
    public static class MailMessageFactory
    {
        public static MimeMessage CreateMessage(System.Collections.Generic.List<MimeEntity> parts, MailInfo mailInfo)
        {
            var message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse(mailInfo.From));
            foreach (var to in (mailInfo.To ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                message.To.Add(MailboxAddress.Parse(to.Trim()));
            message.Subject = mailInfo.Subject ?? string.Empty;
            var body = new Multipart("mixed");
            foreach (var part in parts)
                body.Add(part);
            message.Body = body;
            return message;
        }
    }

    /// <summary>The time formats of the server's file names and HTTP answers.</summary>
    public static class DateFormats
    {
        public const string ReportPeriodFileNameTemplate = "yyyy-MM-dd_HH-mm-ss";

        /// <summary>An event's time in the HTTP answers (as the server's other HTTP texts write times).</summary>
        public const string EventTimeFormat = "dd.MM.yyyy HH:mm:ss";

        /// <summary>An event's time with its zone offset.</summary>
        public const string ZonedEventTimeFormat = "dd.MM.yyyy HH:mm:ss zzz";
    }
}
