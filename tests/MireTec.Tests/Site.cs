using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

// The tests share one site and one database, and some change the admin password: run them one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MireTec.Tests
{
    /// <summary>A browser on the started site: it keeps its cookies and follows redirects.</summary>
    public class Site
    {
        public const string AdminPassword = "admin123";
        public static readonly string RepoDir = FindRepoDir();
        public static readonly string MailDir = Path.Combine(RepoDir, ".run", "mail", "new");
        private readonly HttpClient client;

        public Site()
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
            {
                BaseAddress = new Uri("http://127.0.0.1:8088"),
                Timeout = TimeSpan.FromMinutes(3)
            };
        }

        /// <summary>The address the last request ended on, after redirects.</summary>
        public string LastPath { get; private set; }

        public string Get(string path)
        {
            return Read(client.GetAsync(path).Result);
        }

        /// <summary>The status code of a GET, whatever it is.</summary>
        public HttpStatusCode Status(string path)
        {
            return client.GetAsync(path).Result.StatusCode;
        }

        /// <summary>Posts name/value pairs as a form; a value that is a FileInfo is sent as a file.</summary>
        public string Post(string path, params object[] fields)
        {
            HttpContent content;
            if (fields.OfType<FileInfo>().Any())
            {
                var multipart = new MultipartFormDataContent();
                for (int i = 0; i < fields.Length; i += 2)
                {
                    var file = fields[i + 1] as FileInfo;
                    if (file != null)
                    {
                        var bytes = new ByteArrayContent(File.ReadAllBytes(file.FullName));
                        bytes.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(file.Extension == ".png" ? "image/png" : "application/octet-stream");
                        multipart.Add(bytes, (string)fields[i], file.Name);
                    }
                    else
                    {
                        multipart.Add(new StringContent(fields[i + 1].ToString()), (string)fields[i]);
                    }
                }
                content = multipart;
            }
            else
            {
                var pairs = new List<KeyValuePair<string, string>>();
                for (int i = 0; i < fields.Length; i += 2)
                {
                    pairs.Add(new KeyValuePair<string, string>((string)fields[i], fields[i + 1].ToString()));
                }
                content = new FormUrlEncodedContent(pairs);
            }
            return Read(client.PostAsync(path, content).Result);
        }

        private string Read(HttpResponseMessage response)
        {
            LastPath = response.RequestMessage.RequestUri.PathAndQuery;
            Assert.True(response.IsSuccessStatusCode, LastPath + ": " + (int)response.StatusCode);
            return WebUtility.HtmlDecode(response.Content.ReadAsStringAsync().Result);
        }

        public string Login(string password = AdminPassword)
        {
            return Post("/Admin/Login/Index", "Username", "admin", "Password", password);
        }

        /// <summary>The anti-forgery token of the form in a page.</summary>
        public static string Token(string html)
        {
            return Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        }

        /// <summary>The mails that arrived after the given time, newest last.</summary>
        public static List<string> MailsSince(DateTime time)
        {
            return new DirectoryInfo(MailDir).GetFiles().Where(f => f.LastWriteTimeUtc >= time)
                .OrderBy(f => f.LastWriteTimeUtc).Select(f => File.ReadAllText(f.FullName)).ToList();
        }

        /// <summary>A new PNG file of that size in the temporary folder.</summary>
        public static FileInfo Png(int width, int height)
        {
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Unique("img").Replace(' ', '_') + ".png"));
            using (var bitmap = new Bitmap(width, height)) bitmap.Save(file.FullName, ImageFormat.Png);
            return file;
        }

        /// <summary>The Id of the row showing text in an admin Index page (from its Edit link), or "".</summary>
        public static string RowId(string html, string text)
        {
            return Regex.Match(html, "<td>" + Regex.Escape(text) + "</td>[\\s\\S]*?Edit\\?id=(\\d+)").Groups[1].Value;
        }

        public static string Unique(string prefix)
        {
            return prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static string FindRepoDir()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "start.sh")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }
}
