/*
 * Registers HandleErrorAttribute for every MVC action, rendering the Error view for unhandled
 * exceptions when custom errors are on.
 */
using System.Web;
using System.Web.Mvc;

namespace MireTec
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
