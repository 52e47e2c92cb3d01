using System.Web.Mvc;

namespace MireTec.Areas.Admin
{
    public class AdminAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Admin";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Order matters: this two-segment route is tried first, and bare "Admin/" lands on
            // Login/Index. Namespaces restrict matching to admin controllers, avoiding clashes
            // with same-named root controllers.
            context.MapRoute(
                "Admin_default",
                "Admin/{controller}/{action}",
                new { action = "Index", controller = "Login" },new string[] {"MireTec.Areas.Admin.Controllers"}
            );

            // Three-segment URLs with an id fall through to here; action defaults to Index.
            context.MapRoute(
                "Admin_common",
                "Admin/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }, new string[] { "MireTec.Areas.Admin.Controllers" }
            );
            
        }
    }
}
