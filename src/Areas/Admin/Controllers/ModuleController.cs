/*
 * Edits three fixed content pages stored as Module rows with ids 1, 2 and 3, served by About,
 * Contact and Video. Each GET loads its row, and on the first visit it inserts the row with a
 * localized name and current timestamps, so the edit form always has a record. Each POST pins the
 * id, stamps DateUpdate and saves whatever the form bound.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class ModuleController : BaseController
    {
        /// <summary>
        /// Shared by all actions. The parameterless constructor creates a new UnitOfWork, and the
        /// other accepts one from the caller.
        /// </summary>
        private UnitOfWork unitOfWork;

        public ModuleController()
            : this(new UnitOfWork())
        {
        }

        public ModuleController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }

        #region About
        // GET: /Admin/Module/About/
        public ActionResult About()
        {
            var module = unitOfWork.ModuleRepository.GetModuleByID(1);
            // On the first visit the row is created here, so later GETs skip this branch and
            // return the stored module.
            if (module == null)
            {
                var moduleNew = new Module();
                moduleNew.Id = 1;
                moduleNew.Name = Resources.Resource.Introduction;
                moduleNew.DateCreate = DateTime.Now;
                moduleNew.DateUpdate = DateTime.Now;
                unitOfWork.ModuleRepository.InsertModule(moduleNew);
                unitOfWork.ModuleRepository.Save();
                return View(moduleNew);
            }
            return View(module);
        }

        // POST: /Admin/Module/About
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult About(Module module)
        {
            // Request validation is off for this action, so posted content may contain HTML
            // markup. The id is forced to 1, so the update always hits the About row whatever id
            // the form carried.
            module.Id = 1;
            module.DateUpdate = DateTime.Now;
            unitOfWork.ModuleRepository.UpdateModule(module);
            unitOfWork.ModuleRepository.Save();
            return View(module);
        }
        
        #endregion

        #region Contact
        //
        // GET: /Admin/Module/Contact
        public ActionResult Contact()
        {
            var module = unitOfWork.ModuleRepository.GetModuleByID(2);
            // This uses the same lazy creation as About, with id 2 and the Contact resource string
            // as the name.
            if (module == null)
            {
                var moduleNew = new Module();
                moduleNew.Id = 2;
                moduleNew.Name = Resources.Resource.Contact;
                moduleNew.DateCreate = DateTime.Now;
                moduleNew.DateUpdate = DateTime.Now;
                unitOfWork.ModuleRepository.InsertModule(moduleNew);
                unitOfWork.ModuleRepository.Save();
                return View(moduleNew);
            }
            return View(module);
        }

        // POST: /Admin/Module/Contact
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Contact(Module module)
        {
            // The id is forced to 2, so a Contact post updates only the Contact row.
            module.Id = 2;
            module.DateUpdate = DateTime.Now;
            unitOfWork.ModuleRepository.UpdateModule(module);
            unitOfWork.ModuleRepository.Save();
            return View(module);
        }

        #endregion

        #region Video
        //
        // GET: /Admin/Module/Video/
        public ActionResult Video()
        {
            var module = unitOfWork.ModuleRepository.GetModuleByID(3);
            // This uses the same lazy creation, with id 3 for the video page.
            if (module == null)
            {
                var moduleNew = new Module();
                moduleNew.Id = 3;
                moduleNew.Name = Resources.Resource.Video;
                moduleNew.DateCreate = DateTime.Now;
                moduleNew.DateUpdate = DateTime.Now;
                unitOfWork.ModuleRepository.InsertModule(moduleNew);
                unitOfWork.ModuleRepository.Save();
                return View(moduleNew);
            }
            return View(module);
        }

        // POST: /Admin/Module/Video
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Video(Module module)
        {
            // The id is forced to 3, and DateUpdate is refreshed on every save.
            module.Id = 3;
            module.DateUpdate = DateTime.Now;
            unitOfWork.ModuleRepository.UpdateModule(module);
            unitOfWork.ModuleRepository.Save();
            return View(module);
        }
        #endregion

    }
}
