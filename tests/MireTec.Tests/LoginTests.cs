/*
 * Checks the admin login. A wrong password stays on the login page with an error, the right one
 * lands on /Admin/Home, and an admin page requested without a session redirects to /Admin with the
 * login form.
 */
using Xunit;

namespace MireTec.Tests
{
    public class LoginTests
    {
        [Fact]
        public void WrongPasswordShowsTheErrorAndTheRightOneReachesTheAdminHome()
        {
            var site = new Site();
            Assert.Contains("Bạn đã nhập sai tên tài khoản hoặc mật khẩu", site.Login("wrong"));
            Assert.Equal("/Admin/Login/Index", site.LastPath);

            Assert.Contains("Danh mục sản phẩm", site.Login());
            Assert.Equal("/Admin/Home", site.LastPath);
        }

        [Fact]
        public void AdminPageWithoutSessionRedirectsToTheLoginPage()
        {
            var site = new Site();
            Assert.Contains("name=\"Password\"", site.Get("/Admin/Category/Index"));
            Assert.Equal("/Admin", site.LastPath);
        }
    }
}
