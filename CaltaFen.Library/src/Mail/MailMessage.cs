using System;
using System.Net;
using System.Net.Mail;

namespace CaltaFen.Library.Mail
{
    /// <summary>
    /// A mail to send through a given SMTP client: the sender, the receivers and the subject are
    /// set on it, and Send logs on to the server with the given account and sends it.
    /// </summary>
    public class MailMessage
    {
        private readonly SmtpClient _smtpClient;
        private readonly System.Net.Mail.MailMessage _message;

        public MailMessage(SmtpClient smtpClient, System.Net.Mail.MailMessage message)
        {
            _smtpClient = smtpClient;
            _message = message;
        }

        /// <summary>The sender's address.</summary>
        public string FromAddress { get; set; }

        /// <summary>The account of the mail server.</summary>
        public string UserName { get; set; }

        /// <summary>The password of the account.</summary>
        public string Password { get; set; }

        public string Subject
        {
            get { return _message.Subject; }
            set { _message.Subject = value; }
        }

        /// <summary>The mail's text, HTML (as the mail templates are written).</summary>
        public string Body
        {
            get { return _message.Body; }
            set
            {
                _message.Body = value;
                _message.IsBodyHtml = true;
            }
        }

        /// <summary>Adds a receiver.</summary>
        public void AddToAddress(string address)
        {
            _message.To.Add(address);
        }

        /// <summary>
        /// Sends the mail, logging on to the server as userName with password; false when the
        /// server cannot be reached or refuses the account or the mail.
        /// </summary>
        public bool Send(string userName, string password)
        {
            try
            {
                _message.From = new MailAddress(FromAddress);
                _smtpClient.Credentials = new NetworkCredential(userName, password);
                // An unset body goes as empty text (Mono's SmtpClient fails on a null body).
                _message.Body = _message.Body ?? string.Empty;
                _smtpClient.Send(_message);
                return true;
            }
            catch (SmtpException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
