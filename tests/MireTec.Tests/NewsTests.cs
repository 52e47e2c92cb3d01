/*
 * Round-trip tests for news items and slider partners with uploaded files. Each test creates an
 * item through the admin forms and finds its row. It then edits the item, toggles its flags,
 * deletes it and checks the files on disk under the repository's src folder. Edit posts are built
 * from the Edit page's hidden fields followed by the visible ones. Helpers pull a table row, the
 * hidden fields and image paths out of the HTML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace MireTec.Tests
{
    public class NewsTests
    {
        private static string Row(string html, string id)
        {
            // Matches from the <tr> whose first cell is exactly the id to the next </tr>. An id of
            // 1 cannot match a cell holding 12, because </td> must follow directly; a missing row
            // gives "".
            return Regex.Match(html, "<tr>\\s*<td>" + id + "</td>[\\s\\S]*?</tr>").Value;
        }

        /// <summary>The hidden fields of an Edit form, as name/value pairs for Post, with the given fields after them.</summary>
        private static object[] Hidden(string html, params object[] more)
        {
            var fields = new List<object>();
            // Expects name before type="hidden" and value right after it; for example, <input
            // name="Id" type="hidden" value="7"> adds "Id" and "7".
            foreach (Match m in Regex.Matches(html, "<input[^>]*name=\"([^\"]+)\"[^>]*type=\"hidden\" value=\"([^\"]*)\""))
            {
                fields.Add(m.Groups[1].Value);
                fields.Add(m.Groups[2].Value);
            }
            // The extra pairs follow the hidden ones, so a name present in both is sent twice.
            fields.AddRange(more);
            return fields.ToArray();
        }

        private static void AssertCarried(string edit, string fields)
        {
            foreach (var field in fields.Split(' '))
            {
                // The value must be non-empty, so a field carried as blank fails.
                Assert.Matches("name=\"" + field + "\" type=\"hidden\" value=\"[^\"]+\"", edit);
            }
        }

        private static void AssertImageSaved(string folder, string image)
        {
            Assert.NotEqual("", image);
            // The "" entry is the original-size folder, since Path.Combine leaves the path at the
            // folder itself; the image must also exist in thumb and medium.
            foreach (var size in new[] { "", "thumb", "medium" })
            {
                Assert.True(File.Exists(Path.Combine(Site.RepoDir, "src", "Images", folder, size, image)), size + "/" + image);
            }
        }

        [Fact]
        public void NewsWithImageAndFileIsListedByCategoryToggledEditedAndDeleted()
        {
            var site = new Site();
            site.Login();
            // Two categories, so the filtered list can be shown to include the item under one and
            // exclude it under the other.
            string mine = CatalogueTests.Create(site, "NewsCategory", Site.Unique("Chuyên mục")),
                other = CatalogueTests.Create(site, "NewsCategory", Site.Unique("Chuyên mục"));
            string title = Site.Unique("Bài"), content = "<p>Nội dung <b>HTML</b></p>";
            var attached = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt"));
            File.WriteAllText(attached.FullName, "tài liệu");

            // Both files go under the field name files; the checks below expect the PNG to become
            // Image and the text file to be stored as the attachment.
            site.Post("/Admin/News/Create", "Title", title, "IdNewsCategory", mine, "Content", content, "files", Site.Png(300, 200), "files", attached);
            var list = site.Get("/Admin/News/Index?newsCateId=" + mine);
            Assert.Contains("href=\"/Admin/News?newsCateId=" + mine + "\"", list);
            string id = Site.RowId(list, title);
            Assert.NotEqual("", id);
            Assert.Equal("", Site.RowId(site.Get("/Admin/News/Index?newsCateId=" + other), title));
            // The attachment is expected under src/Files/news/{id} with its own name, and the
            // delete below must remove it.
            string attachedPath = Path.Combine(Site.RepoDir, "src", "Files", "news", id, attached.Name);
            Assert.True(File.Exists(attachedPath));

            // A new item starts not hot, so the first IsHot post turns it on and returns
            // btn-warning.
            Assert.Equal("\"ishot btn btn-circle btn-warning\"", site.Post("/Admin/News/IsHot?id=" + id));

            // Edit writes every column: what the form does not show must come back unchanged.
            var edit = site.Get("/Admin/News/Edit?id=" + id);
            AssertCarried(edit, "Id Image AttachedFile Active IsHot DateCreate");
            Assert.Contains(content, edit);
            var image = Regex.Match(edit, "name=\"Image\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
            AssertImageSaved("news", image);
            var renamed = Site.Unique("Bài sửa");
            site.Post("/Admin/News/Edit", Hidden(edit, "Title", renamed, "IdNewsCategory", mine, "Content", content));
            var row = Row(site.Get("/Admin/News/Index"), id);
            Assert.Contains(renamed, row);
            Assert.Contains("ishot btn btn-circle btn-warning", row);
            Assert.Contains("status btn btn-circle btn-success", row);
            // Equal hidden fields before and after show the edit left Image, AttachedFile, the
            // flags and DateCreate as they were.
            Assert.Equal(Hidden(edit), Hidden(site.Get("/Admin/News/Edit?id=" + id)));

            Assert.Equal("\"ishot btn btn-circle btn-default\"", site.Post("/Admin/News/IsHot?id=" + id));
            Assert.Equal("\"status btn btn-circle btn-default\"", site.Post("/Admin/News/Active?id=" + id));
            row = Row(site.Get("/Admin/News/Index"), id);
            Assert.Contains("ishot btn btn-circle btn-default", row);
            Assert.Contains("status btn btn-circle btn-default", row);
            // News Delete answers a plain true, unlike the JSON result of the catalogue deletes.
            Assert.Equal("true", site.Post("/Admin/News/Delete?id=" + id));
            Assert.Equal("", Row(site.Get("/Admin/News/Index"), id));
            Assert.False(File.Exists(attachedPath));
            // Removes both test categories; the results go unchecked.
            site.Post("/Admin/NewsCategory/Delete?id=" + mine);
            site.Post("/Admin/NewsCategory/Delete?id=" + other);
        }

        [Fact]
        public void SliderWithImageIsRenamedToggledAndDeleted()
        {
            var site = new Site();
            site.Login();
            var name = Site.Unique("Slider");
            site.Post("/Admin/SliderPartner/Create", "Name", name, "files", Site.Png(300, 200));
            string id = Site.RowId(site.Get("/Admin/SliderPartner/Index"), name);
            Assert.NotEqual("", id);

            var edit = site.Get("/Admin/SliderPartner/Edit?id=" + id);
            // Slider partners carry only Id, Image and Active as hidden fields.
            AssertCarried(edit, "Id Image Active");
            AssertImageSaved("SliderPartner", Regex.Match(edit, "name=\"Image\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value);
            var renamed = Site.Unique("Đối tác");
            site.Post("/Admin/SliderPartner/Edit", Hidden(edit, "Name", renamed));
            var row = Row(site.Get("/Admin/SliderPartner/Index"), id);
            Assert.Contains("<td>" + renamed + "</td>", row);
            Assert.Contains("status btn btn-circle btn-success", row);
            Assert.Equal(Hidden(edit), Hidden(site.Get("/Admin/SliderPartner/Edit?id=" + id)));

            Assert.Equal("\"status btn btn-circle btn-default\"", site.Post("/Admin/SliderPartner/Active?id=" + id));
            Assert.Equal("true", site.Post("/Admin/SliderPartner/Delete?id=" + id));
            Assert.Equal("", Row(site.Get("/Admin/SliderPartner/Index"), id));
        }
    }
}
