/*
 * Shares one compile-time passphrase string through a static constants class.
 */
using System.Web;

namespace MireTec.Common
{
    public static class Constants
    {
        public const string PassPhrase = "YOUR_PASSPHRASE_HERE";
    }
}
