/*
 * Base for admin controllers: a request with no "User" in session is redirected to Login/Logout
 * before its action runs; otherwise the thread cultures and the session "lang" value follow the
 * signed-in user's language.
 */
using MireTec.Models;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class BaseController : Controller
    {
        protected override void ExecuteCore()
        {
            if (Session["User"] != null)
            {
                UserModel user = (UserModel)Session["User"];
                Thread.CurrentThread.CurrentCulture = new CultureInfo(user.LanguageAbbreviation);
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
                // Only "vi-VN" maps to Vietnamese; every other abbreviation falls back to English.
                Session["lang"] = user.LanguageAbbreviation == "vi-VN" ? Common.LanguageConstants.Vietnamese : Common.LanguageConstants.English;
            }
            base.ExecuteCore();
        }
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (Session["User"] == null)
            {
                filterContext.Result = RedirectToAction("Logout", "Login");
            }
        }
        /// <summary>
        /// Returning true makes MVC call the synchronous ExecuteCore above; with async support on,
        /// that override would be bypassed.
        /// </summary>
        protected override bool DisableAsyncSupport
        {
            get { return true; }
        }
    }
}
