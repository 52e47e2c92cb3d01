/*
 * Manages news categories for the admin. The list shows only top-level categories, while create,
 * inline rename, active toggling and delete each change one row and save at once. Rename, toggle
 * and delete reply with JSON, and delete refuses while the category still holds news.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class NewsCategoryController : BaseController
    {
        private UnitOfWork unitOfWork;

        public NewsCategoryController()
            : this(new UnitOfWork())
        {
        }

        public NewsCategoryController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }

        //
        // GET: /Admin/NewsCategory/

        public ActionResult Index()
        {
            // Only rows with no parent are listed, so child categories do not appear here.
            var listNewsCategorys = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(c => c.IdParent == null);
            return View(listNewsCategorys);
        }

        //
        // POST: /NewsCategory/Create
        [HttpPost]
        public ActionResult Create(FormCollection form)
        {
            // IdParent is left unset, so a category made here is top-level and shows up in Index.
            NewsCategory newsCategory = new NewsCategory();
            newsCategory.Name = form["Name"];
            newsCategory.Active = true;
            newsCategory.DateCreate = DateTime.Now;
            unitOfWork.NewsCategoryRepository.InsertNewsCategory(newsCategory);
            unitOfWork.NewsCategoryRepository.Save();
            return RedirectToAction("Index");
        }

        [HttpPost]
        public JsonResult UpdateName(FormCollection form)
        {
            var value = form["value"];
            // Expects form fields pk (the category id) and value (the new name). A missing or
            // non-numeric pk makes int.Parse throw, and an unknown id leaves news null.
            var id = int.Parse(form["pk"]);
            var news = unitOfWork.NewsCategoryRepository.GetNewsCategoryByID(id);
            news.Name = value;
            news.DateUpdate = DateTime.Now;
            unitOfWork.NewsCategoryRepository.UpdateNewsCategory(news);
            unitOfWork.NewsCategoryRepository.Save();
            return Json(true);
        }

        #region Action Active
        //
        // POST: /NewsCategory/Active
        [HttpPost]
        public ActionResult Active(int id)
        {
            NewsCategory newsCategory = unitOfWork.NewsCategoryRepository.GetNewsCategoryByID(id);
            // Active is a nullable flag: null becomes true, and otherwise the flag flips. For
            // example, false becomes true, and the reply is the success button class.
            if (newsCategory.Active == null)
            {
                newsCategory.Active = true;
            }
            else
            {
                newsCategory.Active = !newsCategory.Active;
            }
            unitOfWork.NewsCategoryRepository.UpdateNewsCategory(newsCategory);
            unitOfWork.NewsCategoryRepository.Save();
            return Json((newsCategory.Active == true) ? "status btn btn-circle btn-success" : "status btn btn-circle btn-default");
        }
        #endregion
        //
        // POST: /NewsCategory/Delete/5

        [HttpPost]
        public ActionResult Delete(int id)
        {
            DeleteModel dm = new DeleteModel();
            var newscategory = unitOfWork.NewsCategoryRepository.GetNewsCategoryByID(id);
            if (newscategory == null)
            {
                return HttpNotFound();
            }
            // A category that still has news is kept, and the client gets result false with an
            // alert text instead of a deletion.
            if (newscategory.News.ToList().Count > 0)
            {
                dm.result = false;
                dm.alert = "Vui lòng xóa hết tin tức thuộc danh mục trước khi xóa danh mục này";
                return Json(dm, JsonRequestBehavior.AllowGet);
            }
            unitOfWork.NewsCategoryRepository.DeleteNewsCategory(id);
            unitOfWork.NewsCategoryRepository.Save();
            dm.result = true;
            dm.alert = "Thành công";
            // JSON over GET is allowed here, though the action itself accepts only POST.
            return Json(dm, JsonRequestBehavior.AllowGet);
        }
    }
}
