/*
 * Exercises the admin product pages of the running site through one logged-in Site per test. The
 * constructor creates a fresh category and product type. CreateProduct posts the Create form with
 * them and reads the new product id from the redirect, and each test then reads the Details, Edit
 * and Index HTML and matches its markup. Hidden pulls the hidden columns off the Edit form so an
 * Edit post can send them back, and Width measures the image files written under the repository's
 * Images folder.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace MireTec.Tests
{
    public class ProductTests
    {
        private const string Url = "/Admin/Product/";
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own client, login and
        /// freshly created category and type.
        /// </summary>
        private readonly Site site = new Site();
        /// <summary>
        /// Values returned by CatalogueTests.Create; they are posted as the Category and
        /// ProductType fields and matched as the selected option value, and category also filters
        /// Index and is deleted at the end of the image test.
        /// </summary>
        private readonly string category, type;

        public ProductTests()
        {
            // Login comes first so the later admin requests carry its cookie.
            site.Login();
            category = CatalogueTests.Create(site, "Category", Site.Unique("Danh mục"));
            type = CatalogueTests.Create(site, "ProductType", Site.Unique("Dòng"));
        }

        /// <summary>Creates a product through the Create form and returns its Id (Create leads to Edit/{id}#Image).</summary>
        private string CreateProduct(string serial, string price = "15000")
        {
            // Checks that the form renders before posting, so a broken Create page fails here
            // rather than as an empty id.
            Assert.Contains("name=\"GiongLua\"", site.Get(Url + "Create"));
            // IsNew is sent as true then false, as a checked box with its hidden field would be,
            // and the Edit page is later expected to show it checked; IsSale gets only false.
            site.Post(Url + "Create", "Category", category, "ProductType", type, "SerialNumber", serial, "GiongLua", "ST25",
                "VungTrong", "Sóc Trăng", "DoAm", "14%", "TiLeTam", "5%", "BaoBi", "50kg", "TachMau", "Có", "Price", price,
                "DacTinh", "Thơm", "Quantity", "30", "IsNew", "true", "IsNew", "false", "IsSale", "false");
            // Post follows the redirect, and PathAndQuery holds no fragment, so the anchored
            // pattern sees /Admin/Product/Edit/42 and yields 42; any other path gives an empty
            // string.
            return Regex.Match(site.LastPath, "^/Admin/Product/Edit/(\\d+)$").Groups[1].Value;
        }

        private static string Hidden(string html, string name)
        {
            // The attributes must appear in the order name, type, value; Site has already
            // HTML-decoded the page.
            var m = Regex.Match(html, "name=\"" + name + "\" type=\"hidden\" value=\"([^\"]*)\"");
            // The field name is the failure message.
            Assert.True(m.Success, name);
            return m.Groups[1].Value;
        }

        private static int Width(string path)
        {
            // Disposing the bitmap closes the file before the server is later asked to delete it.
            using (var bitmap = new Bitmap(path)) return bitmap.Width;
        }

        [Fact]
        public void CreatedProductShowsItsFieldsAndEditChangesThemKeepingTheOtherColumns()
        {
            string serial = Site.Unique("SP"), id = CreateProduct(serial);
            Assert.NotEqual("", id);
            var details = site.Get(Url + "Details/" + id);
            foreach (var text in new[] { serial, "ST25", "Sóc Trăng", "14%", "5%", "50kg", "Có", "15000", "Thơm", "30" })
                Assert.Contains("<td>" + text + "</td>", details);
            var edit = site.Get(Url + "Edit/" + id);
            Assert.Contains("value=\"Sóc Trăng\"", edit);
            Assert.Contains("<option value=\"" + category + "\" selected=\"selected\">", edit);
            Assert.Contains("checked=\"checked\" id=\"IsNew\"", edit);

            // Sort is set before Edit is read, so the hidden Sort carries 7 back in the Edit post,
            // and Index showing 7 afterwards proves that Edit kept it.
            site.Post(Url + "SaveSort?id=" + id, "sort", "7");
            edit = site.Get(Url + "Edit/" + id);
            // Kept to check that Edit does not change the creation date.
            string dateCreate = Hidden(edit, "DateCreate");
            // Each hidden column is sent back with its current value, followed by the changed
            // visible fields; IsNew goes off (false only) and IsSale goes on (true then false).
            var fields = new[] { "Id", "Active", "IsHot", "IsDeleted", "Sort", "DateCreate", "Viewer", "QuantitySaled", "UserId" }
                .SelectMany(n => new object[] { n, Hidden(edit, n) }).Concat(new object[] { "Category", category, "ProductType", type,
                "SerialNumber", serial, "GiongLua", "OM5451", "VungTrong", "Long An", "DoAm", "15%", "TiLeTam", "10%", "BaoBi", "25kg",
                "TachMau", "Không", "Price", "18000", "DacTinh", "Dẻo", "Quantity", "40", "IsNew", "false", "IsSale", "true", "IsSale", "false" });
            site.Post(Url + "Edit?id=" + id, fields.ToArray());
            // A successful Edit redirects to Index.
            Assert.Equal("/Admin/Product", site.LastPath);

            details = site.Get(Url + "Details/" + id);
            foreach (var text in new[] { "OM5451", "Long An", "15%", "10%", "25kg", "Không", "18000", "Dẻo", "40" })
                Assert.Contains("<td>" + text + "</td>", details);
            Assert.Contains("Sản phẩm mới</th><td>Không", details);
            Assert.Contains("Khuyến mãi</th><td>Có", details);
            Assert.Contains("Ngày tạo</th><td>" + dateCreate + "<", details);
            // The Active and IsHot buttons still show their initial classes, and the sort input
            // shows 7.
            var index = site.Get(Url + "Index?cateId=" + category);
            Assert.Contains("btn-success\" data-post=\"" + Url + "Active?id=" + id + "\"", index);
            Assert.Contains("btn-warning\" data-post=\"" + Url + "IsHot?id=" + id + "\"", index);
            Assert.Contains("value=\"7\" data-post=\"" + Url + "SaveSort?id=" + id + "\"", index);
        }

        [Fact]
        public void BlankPriceIsSavedAsZeroByCreateAndEdit()
        {
            string serial = Site.Unique("SP"), id = CreateProduct(serial, "");
            Assert.NotEqual("", id);
            // An empty Price is stored and shown as 0.
            Assert.Contains("<th>Giá bán</th><td>0</td>", site.Get(Url + "Details/" + id));
            // A sparse Edit post with an empty Price must still save and redirect to Index.
            site.Post(Url + "Edit?id=" + id, "Id", id, "Category", category, "ProductType", type, "SerialNumber", serial, "Price", "", "IsDeleted", "false");
            Assert.Equal("/Admin/Product", site.LastPath);
        }

        [Fact]
        public void IsHotActiveAndSortChangeTheIndex()
        {
            string id = CreateProduct(Site.Unique("SP")), index = Url + "Index?cateId=" + category;
            Assert.Contains("IsHot btn btn-circle btn-warning\" data-post=\"" + Url + "IsHot?id=" + id + "\"", site.Get(index));
            // IsHot and Active answer with the new button class as a JSON string; both start on
            // and are switched off here.
            Assert.Equal("\"IsHot btn btn-circle btn-default\"", site.Post(Url + "IsHot?id=" + id));
            Assert.Equal("\"status btn btn-circle btn-default\"", site.Post(Url + "Active?id=" + id));
            // The sort is sent both as name/value/pk and as a plain sort field, and the response
            // echoes 12.
            Assert.Equal("12", site.Post(Url + "SaveSort?id=" + id, "name", "sort", "value", "12", "pk", "", "sort", "12"));
            var html = site.Get(index);
            Assert.Contains("IsHot btn btn-circle btn-default\" data-post=\"" + Url + "IsHot?id=" + id + "\"", html);
            Assert.Contains("status btn btn-circle btn-default\" data-post=\"" + Url + "Active?id=" + id + "\"", html);
            Assert.Contains("name=\"sort\" size=\"3\" value=\"12\" data-post=\"" + Url + "SaveSort?id=" + id + "\"", html);
        }

        [Fact]
        public void ImagesAreSavedInThreeSizesBecomeAvatarAndAreDeletedWithTheProduct()
        {
            // Uploaded files land in a folder named by the product id, with thumb and medium
            // subfolders.
            string id = CreateProduct(Site.Unique("SP")), dir = Path.Combine(Site.RepoDir, "src", "Images", "product", id);
            Assert.Equal("true", site.Post(Url + "Upload?id=" + id, "files", Site.Png(800, 400), "files", Site.Png(500, 500)));
            var edit = site.Get(Url + "Edit/" + id);
            // File names come from the thumb image paths and image ids from the delete links, both
            // in page order.
            var names = Regex.Matches(edit, "src=\"/Images/product/" + id + "/thumb/([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            var ids = Regex.Matches(edit, "DeleteImageById\\?id=(\\d+)").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(2, names.Count);
            // Each upload is stored three times: 700 wide in the main folder, 120 in thumb and 300
            // in medium. The 500-wide source also comes out 700 wide, so the main copy is widened
            // too.
            Assert.Equal(new[] { 700, 120, 300 }, new[] { "", "thumb", "medium" }.Select(s => Width(Path.Combine(dir, s, names[0]))));
            Assert.Equal(new[] { 700, 120, 300 }, new[] { "", "thumb", "medium" }.Select(s => Width(Path.Combine(dir, s, names[1]))));

            // preId names the current avatar; 0 means there is none.
            site.Post(Url + "IsAvatar?id=" + ids[0] + "&preId=0");
            // Once ids[0] is the avatar, the other image's link offers it as the previous one.
            Assert.Contains("IsAvatar?id=" + ids[1] + "&preId=" + ids[0] + "\"", site.Get(Url + "Edit/" + id));
            site.Post(Url + "IsAvatar?id=" + ids[1] + "&preId=" + ids[0]);
            edit = site.Get(Url + "Edit/" + id);
            Assert.Contains("IsAvatar?id=" + ids[0] + "&preId=" + ids[1] + "\"", edit);
            // The current avatar shows no IsAvatar link.
            Assert.DoesNotContain("IsAvatar?id=" + ids[1], edit);

            // A GET to DeleteProductImage is not found and leaves the files in place; Status is
            // used because Get asserts success.
            Assert.Equal(System.Net.HttpStatusCode.NotFound, site.Status(Url + "DeleteProductImage?productId=" + id));
            Assert.True(File.Exists(Path.Combine(dir, names[0])));

            Assert.Equal("true", site.Post(Url + "DeleteImageById?id=" + ids[0]));
            Assert.DoesNotContain(names[0], site.Get(Url + "Edit/" + id));
            // Deleting one image removes all three of its sizes.
            Assert.DoesNotContain(new[] { "", "thumb", "medium" }, s => File.Exists(Path.Combine(dir, s, names[0])));

            Assert.Equal("true", site.Post(Url + "Delete?id=" + id));
            Assert.DoesNotContain("Active?id=" + id + "\"", site.Get(Url + "Index"));
            // Deleting the product removes the remaining image's files too.
            Assert.DoesNotContain(new[] { "", "thumb", "medium" }, s => File.Exists(Path.Combine(dir, s, names[1])));
            // With its product gone, the test category can be deleted.
            Assert.Contains("\"result\":true", site.Post("/Admin/Category/Delete?id=" + category));
        }
    }
}
