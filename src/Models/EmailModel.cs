/*
 * Bundles what sending one email needs: sender address and password, recipient, subject, body, and
 * the mail server's host and port.
 */
using System.Web;

namespace MireTec.Models
{
    public class EmailModel
    {
        public string EmailFrom { get; set; }
        public string PasswordEmailFrom { get; set; }
        public string EmailTo { get; set; }
        public string EmailSubject { get; set; }
        public string EmailBody { get; set; }
        public int Port { get; set; }
        public string Host { get; set; }
    }
}
