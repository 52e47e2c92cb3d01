/*
 * Runs one shared flow over the three name-only admin lists: product categories, product types and
 * news categories. A second test checks that a list entry still holding items cannot be deleted.
 * The news tests also use Create to set up their categories.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace MireTec.Tests
{
    public class CatalogueTests
    {
        /// <summary>Creates a row through the Index page's form and returns its Id.</summary>
        public static string Create(Site site, string controller, string name)
        {
            var html = site.Post("/Admin/" + controller + "/Create", "Name", name);
            // Looks in the returned page for the inline-edit input holding the new name, whose
            // data-pk is the Id; a failed match yields "".
            return Regex.Match(html, "value=\"" + name + "\" data-pk=\"(\\d+)\"").Groups[1].Value;
        }

        [Theory]
        [InlineData("Category")]
        [InlineData("ProductType")]
        [InlineData("NewsCategory")]
        public void RowIsCreatedRenamedSwitchedOffAndOnAndDeleted(string controller)
        {
            var site = new Site();
            site.Login();
            string url = "/Admin/" + controller + "/", id = Create(site, controller, Site.Unique(controller));
            Assert.NotEqual("", id);

            var renamed = Site.Unique("Tên mới");
            // UpdateName takes the column in name, the new value and the row key in pk, and
            // answers true.
            Assert.Equal("true", site.Post(url + "UpdateName", "name", "Name", "value", renamed, "pk", id));
            Assert.Contains("value=\"" + renamed + "\" data-pk=\"" + id + "\"", site.Get(url + "Index"));

            // Each Active post flips the flag and returns the new button class. A new row starts
            // on (btn-success), so the first post gives btn-default and the second turns it back
            // on.
            Assert.Equal("\"status btn btn-circle btn-default\"", site.Post(url + "Active?id=" + id));
            Assert.Contains("btn-default\" data-post=\"" + url + "Active?id=" + id + "\"", site.Get(url + "Index"));
            Assert.Equal("\"status btn btn-circle btn-success\"", site.Post(url + "Active?id=" + id));

            Assert.Contains("\"result\":true", site.Post(url + "Delete?id=" + id));
            Assert.DoesNotContain("data-pk=\"" + id + "\"", site.Get(url + "Index"));
        }

        [Fact]
        public void DeletingARowThatStillHoldsItemsIsRefused()
        {
            var site = new Site();
            site.Login();
            string category = Create(site, "Category", Site.Unique("Danh mục")), type = Create(site, "ProductType", Site.Unique("Dòng")),
                newsCategory = Create(site, "NewsCategory", Site.Unique("Tin"));
            // The product and the news item each reference one of the new rows, so every row holds
            // an item.
            site.Post("/Admin/Product/Create", "Category", category, "ProductType", type, "Price", "1000", "SerialNumber", Site.Unique("SP"));
            site.Post("/Admin/News/Create", "IdNewsCategory", newsCategory, "Title", Site.Unique("Bài"), "Content", "x");

            // Each Delete answers result false with an alert asking to delete the contained items
            // first; the Index checks below confirm all three rows remain.
            Assert.Contains("\"result\":false,\"alert\":\"Vui lòng xóa hết sản phẩm thuộc danh mục", site.Post("/Admin/Category/Delete?id=" + category));
            Assert.Contains("\"result\":false,\"alert\":\"Vui lòng xóa hết sản phẩm thuộc loại", site.Post("/Admin/ProductType/Delete?id=" + type));
            Assert.Contains("\"result\":false,\"alert\":\"Vui lòng xóa hết tin tức", site.Post("/Admin/NewsCategory/Delete?id=" + newsCategory));
            Assert.Contains("data-pk=\"" + category + "\"", site.Get("/Admin/Category/Index"));
            Assert.Contains("data-pk=\"" + type + "\"", site.Get("/Admin/ProductType/Index"));
            Assert.Contains("data-pk=\"" + newsCategory + "\"", site.Get("/Admin/NewsCategory/Index"));
        }
    }
}
