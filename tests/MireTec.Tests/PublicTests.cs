/*
 * Checks the public pages as an anonymous visitor. The home page test creates two rows each of
 * products, news and slider items through admin forms, switches one of each off, reads / with a
 * fresh client, and deletes the rows in a finally block. The module test empties the module table
 * with psql before opening pages. The contact test posts the form with its anti-forgery token and
 * reads the mail files written since it started, then blanks the site email and restores the
 * settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace MireTec.Tests
{
    public class PublicTests
    {
        [Fact]
        public void HomePageListsActiveProductsHotNewsAndSlidersOnly()
        {
            var site = new Site();
            site.Login();
            var png = Site.Png(60, 30);
            string category = Site.Unique("Danh mục"), categoryId = CatalogueTests.Create(site, "Category", category),
                type = CatalogueTests.Create(site, "ProductType", Site.Unique("Dòng"));
            // kinds[i] and create[i] line up, and each create function returns the new row's id.
            string[] kinds = { "Product", "News", "SliderPartner" };
            Func<string, string>[] create =
            {
                name =>
                {
                    site.Post("/Admin/Product/Create", "Category", categoryId, "ProductType", type, "Sort", "-999999", "GiongLua", name, "VungTrong", "Sóc Trăng", "Price", "15000");
                    // Create redirects to Edit/{id}, so the last path segment is the id.
                    return site.LastPath.Split('/').Last();
                },
                title =>
                {
                    site.Post("/Admin/News/Create", "Title", title, "Content", "<p>Gạo <b>mới</b> về</p>", "IsHot", "true", "files", png, "files", png);
                    // Here the id is read from the row's Edit link in Index, or is "" when the row
                    // is absent.
                    return Site.RowId(site.Get("/Admin/News/Index"), title);
                },
                name =>
                {
                    site.Post("/Admin/SliderPartner/Create", "Name", name, "files", png);
                    return Site.RowId(site.Get("/Admin/SliderPartner/Index"), name);
                }
            };
            // Of each kind one row stays active and one is switched off.
            var names = kinds.Select(kind => new[] { Site.Unique(kind), Site.Unique(kind) }).ToArray();
            // ids[i][j] is the row named names[i][j].
            var ids = names.Select((pair, i) => pair.Select(create[i]).ToArray()).ToArray();
            // Active toggles, so the second row of each kind is switched off.
            for (int i = 0; i < 3; i++) site.Post("/Admin/" + kinds[i] + "/Active?id=" + ids[i][1]);
            try
            {
                // A new client has no login cookie.
                var home = new Site().Get("/");
                Assert.Matches("<td>" + names[0][0] + "</td>[\\s\\S]*?<td>Sóc Trăng</td>[\\s\\S]*?<td>15000</td>", home);
                // The news shows its title, a thumb named after the upload plus -digits, and its
                // content with the tags removed.
                Assert.Matches("<h3>" + names[1][0] + "</h3>\\s*<img src=\"/Images/news/thumb/" + png.Name + "-\\d+\\.png\"[^>]*>\\s*<p>Gạo mới về</p>", home);
                Assert.Matches("<img src=\"/Images/SliderPartner/" + png.Name + "-\\d+\\.png\" alt=\"" + names[2][0] + "\"", home);
                Assert.Contains("<li>" + category + "</li>", home);
                foreach (var off in names) Assert.DoesNotContain(off[1], home);
            }
            finally
            {
                // Runs even after a failed assertion, so the rows don't linger on the shared home
                // page.
                for (int i = 0; i < 3; i++) foreach (var id in ids[i]) site.Post("/Admin/" + kinds[i] + "/Delete?id=" + id);
            }
        }

        [Fact]
        public void PagesOpenBeforeTheirModulesExist()
        {
            SettingsTests.Psql("DELETE FROM module");
            // Each page must still load, since Get fails on a non-success status.
            foreach (var page in new[] { "/", "/Home/About", "/Home/Contact" }) new Site().Get(page);
            var admin = new Site();
            admin.Login();
            foreach (var module in new[] { "About", "Contact", "Video" }) admin.Get("/Admin/Module/" + module);
            // Opening the three admin module pages leaves exactly the rows 1, 2 and 3.
            Assert.Equal("1,2,3", SettingsTests.Psql("SELECT string_agg(id::text, ',' ORDER BY id) FROM module"));
        }

        private static string Contact(string subject)
        {
            var site = new Site();
            // The token comes from the same client's GET, whose cookies go out with the post.
            return site.Post("/Home/Contact", "__RequestVerificationToken", Site.Token(site.Get("/Home/Contact")), "name", "Trần Văn Bình",
                "phone", "0912345678", "email", "binh@example.com", "subject", subject, "message", "Mua gạo ST25 & nếp");
        }

        [Fact]
        public void ContactIsMailedToTheSiteEmailOrShowsTheErrorWithoutOne()
        {
            // Mails are matched by file write time at or after this moment.
            var since = DateTime.UtcNow;
            string subject = "Hoi" + Guid.NewGuid().ToString("N"), failed = "Hoi" + Guid.NewGuid().ToString("N"), page;
            // An empty fail paragraph means the send succeeded.
            Assert.Contains("<p class=\"fail\"></p>", Contact(subject));
            var mail = Site.MailsSince(since).Single(m => m.Contains(subject));
            Assert.Contains("To: contact@miretec.example", mail);
            // The body after the first blank line is base64 UTF-8 text that is still HTML-encoded,
            // so both encodings are undone before matching.
            var body = WebUtility.HtmlDecode(Encoding.UTF8.GetString(Convert.FromBase64String(mail.Substring(mail.IndexOf("\n\n")))));
            foreach (var text in new[] { "Trần Văn Bình", "0912345678", "binh@example.com", subject, "Mua gạo ST25 & nếp" })
                Assert.Contains(text, body);

            var admin = new Site();
            admin.Login();
            var settings = SettingsTests.Read(admin.Get("/Admin/Config/Index"));
            try
            {
                // EmailSite is blanked only for this send, and finally restores every setting.
                SettingsTests.Save(admin, settings.ToDictionary(s => s.Key, s => s.Key == "EmailSite" ? "" : s.Value));
                page = Contact(failed);
            }
            finally
            {
                SettingsTests.Save(admin, settings);
            }
            Assert.Contains("<p class=\"fail\">Email không tồn tại</p>", page);
            // No mail with the failed subject was written.
            Assert.DoesNotContain(Site.MailsSince(since), m => m.Contains(failed));
        }
    }
}
