/*
 * Renders the module record with ID 3 as a partial view, using the same injectable UnitOfWork
 * pattern as HomeController; ChildActionOnly limits it to rendering from inside another view, and
 * it returns 404 when no record is found.
 */
using MireTec.DAL;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Controllers
{
    public class ModuleController : Controller
    {
        private UnitOfWork unitOfWork;

        #region
        public ModuleController()
            : this(new UnitOfWork())
        { }

        public ModuleController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }
        #endregion
        [ChildActionOnly]
        public ActionResult Video()
        {
            var info = unitOfWork.ModuleRepository.GetModuleByID(3);
            if (info == null)
            {
                return HttpNotFound();
            }
            return PartialView(info);
        }
    }
}
