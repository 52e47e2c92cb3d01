/*
 * Authentication registration hook whose RegisterAuth method has an empty body.
 */
using System.Web.Configuration;

namespace MireTec
{
    public static class AuthConfig
    {
        public static void RegisterAuth()
        {
        }
    }
}
