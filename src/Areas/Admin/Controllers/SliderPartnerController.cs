/*
 * Manages slider partner entries, each with one uploaded image kept under ~/Images/SliderPartner.
 * Create and Edit take the first uploaded file from the request and delete the file named by the
 * posted Image value. They then save the new file under a generated name and store only that name
 * on the entity. Active flips a nullable flag and answers with a CSS class. Delete removes the
 * image from the folder and its thumb and medium subfolders before removing the row.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class SliderPartnerController : BaseController
    {
        private UnitOfWork unitOfWork;

        public SliderPartnerController()
            : this(new UnitOfWork())
        {
        }

        public SliderPartnerController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }

        //
        // GET: /Admin/SliderPartner/

        public ActionResult Index()
        {
            var listSliderPartner = unitOfWork.SliderPartnerRepository.GetSliderPartners();
            return View(listSliderPartner);
        }

        //
        // GET: /SliderPartner/Create

        public ActionResult Create()
        {
            return View();
        }

        //
        // POST: /SliderPartner/Create

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Create(SliderPartner SliderPartner, IEnumerable<HttpPostedFileBase> files)
        {
            if (files != null)
            {
                try
                {
                    // The file is read from Request.Files[0], not from the files argument, which
                    // only gates this block. An empty FileName means no file was chosen, so the
                    // current Image stays.
                    HttpPostedFileBase large = Request.Files[0];
                    if (!string.IsNullOrEmpty(large.FileName))
                    {
                        var nameImage = Command.GetNameImage(large);
                        string pathSlider = Server.MapPath("~/Images/SliderPartner");
                        // Path.GetFileName strips any directory part from the posted Image value
                        // before it is joined to the slider folder.
                        Command.DeleteFile(String.Format("{0}\\{1}", pathSlider, System.IO.Path.GetFileName(SliderPartner.Image)));
                        Command.SaveImage(pathSlider, nameImage, large, "slider");
                        // Only the generated name is stored, and Delete rebuilds each path by
                        // joining it to the folder.
                        SliderPartner.Image = nameImage;
                    }
                }
                catch
                {
                    throw;
                }
            }
            // New entries always start active.
            SliderPartner.Active = true;
            unitOfWork.SliderPartnerRepository.InsertSliderPartner(SliderPartner);
            unitOfWork.SliderPartnerRepository.Save();
            return RedirectToAction("Index");
        }

        //
        // GET: /SliderPartner/Edit/5

        public ActionResult Edit(int id)
        {
            SliderPartner sliderPartner = unitOfWork.SliderPartnerRepository.GetSliderPartnerByID(id);
            // An unknown id gets a 404 instead of an empty form.
            if (sliderPartner == null)
            {
                return HttpNotFound();
            }
            return View(sliderPartner);
        }

        //
        // POST: /SliderPartner/Edit/5

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Edit(SliderPartner SliderPartner, IEnumerable<HttpPostedFileBase> files)
        {
            if (files != null)
            {
                try
                {
                    HttpPostedFileBase large = Request.Files[0];
                    if (!string.IsNullOrEmpty(large.FileName))
                    {
                        var nameImage = Command.GetNameImage(large);
                        string pathSlider = Server.MapPath("~/Images/SliderPartner");
                        // When the form posts the current Image name, the old file is removed
                        // before the replacement is written.
                        Command.DeleteFile(String.Format("{0}\\{1}", pathSlider, System.IO.Path.GetFileName(SliderPartner.Image)));
                        Command.SaveImage(pathSlider, nameImage, large, "slider");
                        SliderPartner.Image = nameImage;
                    }
                }
                catch
                {
                    throw;
                }
            }
            // Without a new upload, the Image value from the form is saved as it is.
            unitOfWork.SliderPartnerRepository.UpdateSliderPartner(SliderPartner);
            unitOfWork.SliderPartnerRepository.Save();
            return RedirectToAction("Index");
        }

        //
        // POST: /SliderPartner/Active
        [HttpPost]
        public ActionResult Active(int id)
        {
            var sliderPartner = unitOfWork.SliderPartnerRepository.GetSliderPartnerByID(id);
            if (sliderPartner == null)
            {
                return HttpNotFound();
            }
            // Null becomes true, and otherwise the flag flips. True returns the success button
            // class, and false returns the default one.
            sliderPartner.Active = (sliderPartner.Active == null) ? true : !sliderPartner.Active;
            unitOfWork.SliderPartnerRepository.UpdateSliderPartner(sliderPartner);
            unitOfWork.SliderPartnerRepository.Save();
            return Json((sliderPartner.Active == true) ? "status btn btn-circle btn-success" : "status btn btn-circle btn-default");
        }

        //
        // POST: /SliderPartner/Delete/5

        [HttpPost]
        public ActionResult Delete(int id = 0)
        {
            // When no id is posted it defaults to 0, and if no row has that id the action returns
            // 404.
            SliderPartner sliderPartner = unitOfWork.SliderPartnerRepository.GetSliderPartnerByID(id);
            if (sliderPartner == null)
            {
                return HttpNotFound();
            }
            // All three copies share the stored name: the original, plus the copies in thumb/ and
            // medium/ under the slider folder.
            var path = Server.MapPath(String.Format("~/Images/SliderPartner/{0}", sliderPartner.Image));
            Command.DeleteFile(path);
            path = Server.MapPath(String.Format("~/Images/SliderPartner/thumb/{0}", sliderPartner.Image));
            Command.DeleteFile(path);
            path = Server.MapPath(String.Format("~/Images/SliderPartner/medium/{0}", sliderPartner.Image));
            Command.DeleteFile(path);

            // The row is deleted only after the file removals, and the client just receives true.
            unitOfWork.SliderPartnerRepository.DeleteSliderPartner(id);
            unitOfWork.SliderPartnerRepository.Save();
            return Json(true);
        }
    }
}
