/*
 * Child actions that render the admin header and left navigation partials.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System.Data.Entity;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class ControlController : BaseController
    {
        [ChildActionOnly]
        public PartialViewResult NavHeader()
        {
            UserModel user = (UserModel)Session["User"];
            string controlUsername = user == null ? "" : user.Username;
            // Names longer than 30 characters are cut to 30 plus "...", e.g. 35 characters become
            // 33; with no user the name is empty.
            if (controlUsername.Length > 30)
            {
                controlUsername = controlUsername.Substring(0, 30) + "...";
            }
            ViewBag.UserName = controlUsername;
            return PartialView();
        }

        [ChildActionOnly]
        public PartialViewResult NavLeft()
        {
            return PartialView();
        }
    }
}
