/*
 * Admin management of categories through the UnitOfWork's category repository: Index lists
 * top-level categories, while Create and the AJAX endpoints UpdateName, Active and Delete each
 * change one row and call Save before responding.
 */
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class CategoryController : BaseController
    {
        private UnitOfWork unitOfWork;

        /// <summary>
        /// The parameterless constructor lets MVC build the controller with a fresh UnitOfWork; the
        /// other accepts one from outside.
        /// </summary>
        public CategoryController()
            : this(new UnitOfWork())
        {
        }

        public CategoryController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        public ActionResult Index()
        {
            // Only top-level categories are listed; those with an IdParent are left out.
            IEnumerable<Category> model = (from c in unitOfWork.CategoryRepository.GetCategories()
                                           where !c.IdParent.HasValue
                                           select c);
            return View(model);
        }

        [HttpPost]
        public ActionResult Create(FormCollection form)
        {
            var param = new Category();
            param.Name = form["Name"];
            param.Active = true;
            // New categories start active, stamped with the server's local time.
            param.DateCreate = DateTime.Now;
            unitOfWork.CategoryRepository.InsertCategory(param);
            unitOfWork.CategoryRepository.Save();
            return RedirectToAction("Index");
        }

        [HttpPost]
        public JsonResult UpdateName(FormCollection form)
        {
            var field = form["name"];
            var value = form["value"];
            // Only Name is changed: the posted "pk" field identifies the row and "value" holds the
            // new text.
            var pk = int.Parse(form["pk"]);
            var obj = unitOfWork.CategoryRepository.GetCategoryByID(pk);
            obj.Name = value;
            obj.DateUpdate = DateTime.Now;
            unitOfWork.CategoryRepository.UpdateCategory(obj);
            unitOfWork.CategoryRepository.Save();
            return Json(true);
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            var param = unitOfWork.CategoryRepository.GetCategoryByID(id);
            // A null Active counts as inactive, so it becomes true; otherwise the flag flips, e.g.
            // true becomes false.
            param.Active = param.Active == null ? true : !param.Active;
            unitOfWork.CategoryRepository.UpdateCategory(param);
            unitOfWork.CategoryRepository.Save();
            // The response is the CSS class for the toggle button: success style when active,
            // default style otherwise.
            if (param.Active != null && param.Active == true)
            {
                return Json("status btn btn-circle btn-success");
            }
            return Json("status btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult Delete(int id)
        {
            DeleteModel deleteModelResult = new DeleteModel();
            Category category = unitOfWork.CategoryRepository.GetCategoryByID(id);
            if (category == null)
            {
                return HttpNotFound();
            }
            // Soft-deleted products (IsDeleted true) do not block removal; any other product does.
            var products = category.Products.Where(p=>p.IsDeleted==false).ToList();
            if (products.Count > 0)
            {
                // A refusal returns result false with a Vietnamese alert asking that the
                // category's products be deleted first.
                deleteModelResult.result = false;
                deleteModelResult.alert = "Vui lòng xóa hết sản phẩm thuộc danh mục trước khi xóa danh mục này";                
                return Json(deleteModelResult, JsonRequestBehavior.AllowGet);
            }
            unitOfWork.CategoryRepository.DeleteCategory(id);
            unitOfWork.CategoryRepository.Save();
            deleteModelResult.result = true;
            deleteModelResult.alert = "Thành công";            
            return Json(deleteModelResult, JsonRequestBehavior.AllowGet);
        }
    }
}
