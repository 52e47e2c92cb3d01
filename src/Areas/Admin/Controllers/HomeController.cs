/*
 * Serves the admin area's landing page by returning its default view, with no model and no data
 * access.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class HomeController : BaseController
    {
        //
        // GET: /Admin/Home/

        public ActionResult Index()
        {
            return View();
        }
    }
}
