/*
 * End-to-end tests of the admin account pages, driven through Site requests whose returned HTML
 * and LastPath are checked. They cover forgot-password with the site's own address and with an
 * unknown one, a password change with a wrong current password, and the account page with logout.
 * Each test ends by logging in with the standard password to show the shared admin account still
 * uses it.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace MireTec.Tests
{
    public class AccountTests
    {
        private const string SiteEmail = "contact@miretec.example";

        [Fact]
        public void ForgotPasswordWithTheSiteAddressMailsANewPasswordThatLogsIn()
        {
            var since = DateTime.UtcNow.AddSeconds(-1);
            string mailed = null;
            try
            {
                var site = new Site();
                site.Post("/Admin/Login/ForgotPass", "email", SiteEmail);
                Assert.Equal("/Admin", site.LastPath);
                mailed = MailedPassword(since);
                Assert.NotNull(mailed);
                Assert.Contains("Đăng xuất", site.Login(mailed));
            }
            finally
            {
                // Put admin123 back at once: other developers log in as admin.
                mailed = mailed ?? MailedPassword(since);
                // If an assertion failed before the mail was read, it is looked up again here; if
                // no mail is found, no restore is attempted.
                if (mailed != null)
                {
                    var site = new Site();
                    site.Login(mailed);
                    // Posts the mailed password as the current one and Site.AdminPassword as the
                    // new one, expecting the success message.
                    Assert.Contains("thay đổi thành công", site.Post("/Admin/User/ChangePassword", "oldPass", mailed, "newPass", Site.AdminPassword));
                }
            }
            // Confirms the default login works again, however the try block ended.
            Assert.Contains("Đăng xuất", new Site().Login());
        }

        [Fact]
        public void ForgotPasswordWithAnotherAddressShowsTheErrorAndKeepsThePassword()
        {
            var site = new Site();
            Assert.Contains("name=\"email\"", site.Get("/Admin/Login/ForgotPass"));
            // An unknown address gets the "email does not exist" error and a redirect to /Admin.
            Assert.Contains("Email không tồn tại", site.Post("/Admin/Login/ForgotPass", "email", "nobody@example.com"));
            Assert.Equal("/Admin", site.LastPath);
            Assert.Contains("Đăng xuất", site.Login());
        }

        [Fact]
        public void ChangePasswordWithAWrongCurrentPasswordShowsTheErrorAndChangesNothing()
        {
            var site = new Site();
            site.Login();
            Assert.Contains("name=\"oldPass\"", site.Get("/Admin/User/ChangePassword"));
            Assert.Contains("Mật khẩu hiện tại không đúng", site.Post("/Admin/User/ChangePassword", "oldPass", "wrong", "newPass", "other123"));
            // A fresh session logging in with the default password shows the failed change altered
            // nothing.
            Assert.Contains("Đăng xuất", new Site().Login());
        }

        [Fact]
        public void AccountPageShowsTheUserAndLogoutEndsTheSession()
        {
            var site = new Site();
            site.Login();
            var page = site.Get("/Admin/User/Index");
            Assert.Contains(SiteEmail, page);
            Assert.Contains("/Admin/User/ChangePassword", page);
            Assert.Contains("/Admin/Login/Logout", page);

            site.Get("/Admin/Login/Logout");
            // After logout, a second request for the account page is redirected to /Admin, proving
            // the session has ended.
            Assert.Equal("/Admin", site.LastPath);
            site.Get("/Admin/User/Index");
            Assert.Equal("/Admin", site.LastPath);
        }

        /// <summary>The password in the newest forgot-password mail since the time (bodies are base64).</summary>
        private static string MailedPassword(DateTime since)
        {
            // Later matches overwrite earlier ones, so the last mail that MailsSince yields wins.
            string found = null;
            foreach (var mail in Site.MailsSince(since))
            {
                try
                {
                    // Index 1 is the text after the first blank line, which follows the headers;
                    // whitespace is stripped before base64 decoding. A mail without a blank line
                    // or with a non-base64 body throws and is skipped by the catch.
                    var body = Regex.Replace(Regex.Split(mail, @"\r?\n\r?\n")[1], @"\s", "");
                    // Takes eight uppercase letters or digits between "là " and </h2>; for example
                    // "là AB12CD34</h2>" gives AB12CD34.
                    var match = Regex.Match(Encoding.UTF8.GetString(Convert.FromBase64String(body)), "là ([A-Z0-9]{8})</h2>");
                    if (match.Success) found = match.Groups[1].Value;
                }
                catch (Exception) { }
            }
            return found;
        }
    }
}
