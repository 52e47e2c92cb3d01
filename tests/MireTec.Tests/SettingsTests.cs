/*
 * Reads and writes the admin settings form and, through the psql command-line client, the config
 * and module tables. Read scrapes the Fields values from the form, and Save posts them back with a
 * password and an optional logo. PublicTests reuses all three helpers. The tests change the
 * settings and restore them, upload a logo twice, and edit the About module.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace MireTec.Tests
{
    public class SettingsTests
    {
        private const string Config = "/Admin/Config/Index";
        private static readonly string[] Fields = { "EmailSite", "PhoneSite", "SeoDescription", "Message", "EmailSend", "Port", "Protocol", "Server", "Title", "Logo" };

        internal static Dictionary<string, string> Read(string html)
        {
            // A field missing from the form reads as "".
            return Fields.ToDictionary(f => f, f => Regex.Match(html, "name=\"" + f + "\" value=\"([^\"]*)\"").Groups[1].Value);
        }

        internal static string Save(Site site, Dictionary<string, string> settings, string password = "", FileInfo logo = null)
        {
            // A blank Password and an empty file are sent when none is given; a logo FileInfo
            // switches Post to a multipart form.
            return site.Post(Config, settings.SelectMany(s => new object[] { s.Key, s.Value }).Concat(new[] { "Password", password, "file", (object)logo ?? "" }).ToArray());
        }

        internal static string Psql(string sql)
        {
            // -tAc prints bare, unaligned rows, which are trimmed here; the SQL sits inside double
            // quotes, so it can hold none.
            var start = new ProcessStartInfo("psql", "-h localhost -U miretec -tAc \"" + sql + "\" miretec") { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["PGPASSWORD"] = "miretec";
            using (var psql = Process.Start(start)) return psql.StandardOutput.ReadToEnd().Trim();
        }

        [Fact]
        public void SettingsAreSavedAndABlankPasswordKeepsTheStoredOne()
        {
            var site = new Site();
            site.Login();
            var old = Read(site.Get(Config));
            // The mail password is never shown: psql reads it.
            const string where = " WHERE id = 'PasswordEmail'";
            Func<string> stored = () => Psql("SELECT value FROM config" + where);
            // Unique adds a space, which is removed here.
            string oldPassword = stored(), password = Site.Unique("pw").Replace(" ", "");
            // The mail settings keep their values: other tests send mail meanwhile.
            var changed = old.ToDictionary(s => s.Key, s => s.Key.StartsWith("Email") || s.Key == "Server" || s.Key == "Logo" ? s.Value : Site.Unique(s.Key));
            try
            {
                // Save returns the page after posting, and that page must already show the new
                // values.
                Assert.Equal(changed, Read(Save(site, changed, password)));
                Assert.Equal(changed, Read(site.Get(Config)));
                Assert.Equal(password, stored());
                // Saving with the default blank password must keep the stored one.
                Save(site, changed);
                Assert.Equal(password, stored());
            }
            finally
            {
                Save(site, old);
                // The password is restored by SQL with its single quotes doubled, as the form
                // never shows a value to send back.
                Psql("UPDATE config SET value = '" + oldPassword.Replace("'", "''") + "'" + where);
            }
        }

        [Fact]
        public void UploadedLogoReplacesTheOldOneInImagesLogo()
        {
            var site = new Site();
            site.Login();
            var png = Site.Png(40, 20);
            var folder = Path.Combine(Site.RepoDir, "src", "Images", "Logo");

            // The same PNG is uploaded twice; each upload gets a new name, and the old file is
            // removed.
            var first = Read(Save(site, Read(site.Get(Config)), logo: png));
            var second = Read(Save(site, first, logo: png));
            Assert.NotEqual(first["Logo"], second["Logo"]);
            Assert.False(File.Exists(Path.Combine(folder, first["Logo"])));
            Assert.True(File.Exists(Path.Combine(folder, second["Logo"])));
            Assert.Contains("src=\"/Images/Logo/" + second["Logo"] + "\"", site.Get(Config));
        }

        [Fact]
        public void AboutContentEditedWithHtmlShowsOnThePublicAboutPage()
        {
            var site = new Site();
            site.Login();
            var edit = site.Get("/Admin/Module/About");
            // DateCreate is posted back unchanged and must stay so.
            string created = Regex.Match(edit, "name=\"DateCreate\" value=\"([^\"]*)\"").Groups[1].Value,
                name = Site.Unique("Giới thiệu"), content = "<p>Công ty <b>" + Site.Unique("MireTec") + "</b></p>";
            site.Post("/Admin/Module/About", "DateCreate", created, "Name", name, "Content", content);
            Assert.Contains("name=\"DateCreate\" value=\"" + created + "\"", site.Get("/Admin/Module/About"));

            // A client without a login reads the public page.
            var about = new Site().Get("/Home/About");
            Assert.Contains("<h2>" + name + "</h2>", about);
            Assert.Contains(content, about);
        }
    }
}
