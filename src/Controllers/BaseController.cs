/*
 * Base class for the site's controllers; it adds no per-action filtering, and because
 * DisableAsyncSupport is true, requests run through the synchronous ExecuteCore path.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using MireTec.Models;
using MireTec.DAL;
using MireTec.Common;

namespace MireTec.Controllers
{
    public class BaseController : Controller
    {
        protected override void ExecuteCore()
        {
            base.ExecuteCore();
        }

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
        }

        protected override bool DisableAsyncSupport
        {
            get { return true; }
        }
    }
}
