/*
 * Admin actions for product types: create, rename inline, toggle active and delete. Each action
 * loads or builds a ProductType through the shared UnitOfWork and saves at once; a type still used
 * by products that are not soft-deleted cannot be deleted.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers

{

    public class ProductTypeController : BaseController

    {

        private UnitOfWork unitOfWork;



        public ProductTypeController() : this(new UnitOfWork())

        {

        }

        public ProductTypeController(UnitOfWork uow)

        {

            unitOfWork = uow;

        }



        public ActionResult Index()

        {

            IEnumerable<ProductType> productTypes = unitOfWork.ProductTypeRepository.GetProductTypes();

            return View(productTypes);

        }



        [HttpPost]

        public ActionResult Create(FormCollection form)

        {

            ProductType productType = new ProductType();

            // Only Name comes from the form; a new type always starts active, stamped with its
            // creation time.
            productType.Name = form["Name"];

            productType.Active = true;

            productType.DateCreate = DateTime.Now;

            unitOfWork.ProductTypeRepository.InsertProductType(productType);

            unitOfWork.ProductTypeRepository.Save();

            return RedirectToAction("Index");

        }



        [HttpPost]

        public JsonResult UpdateName(FormCollection form)

        {

            // The fields follow an inline-edit post: pk is the row id and value becomes the new
            // name; Int32.Parse throws if pk is missing or not a number.
            string name = form["name"];

            string value = form["value"];

            int pk = Int32.Parse(form["pk"]);



            ProductType productType = unitOfWork.ProductTypeRepository.GetProductTypeById(pk);

            productType.Name = value;

            productType.DateUpdate = DateTime.Now;

            unitOfWork.ProductTypeRepository.UpdateProductType(productType);

            unitOfWork.ProductTypeRepository.Save();

            return Json(true);

        }



        [HttpPost]

        public ActionResult Active(int id)

        {

            ProductType productType = unitOfWork.ProductTypeRepository.GetProductTypeById(id);

            // A null flag is treated as inactive and becomes true; otherwise the flag flips, and
            // the returned class string restyles the button.
            if (productType.Active == null)

            {

                productType.Active = true;

            }

            else

            {

                productType.Active = !productType.Active;

            }

            unitOfWork.ProductTypeRepository.UpdateProductType(productType);

            unitOfWork.ProductTypeRepository.Save();

            if (productType.Active == true)

            {

                return Json("status btn btn-circle btn-success");

            }

            else

            {

                return Json("status btn btn-circle btn-default");

            }

        }

        [HttpPost]

        public ActionResult Delete(int id)

        {

            DeleteModel result = new DeleteModel();

            ProductType productType = unitOfWork.ProductTypeRepository.GetProductTypeById(id);

            if (productType != null)

            {

                // Only products that are not soft-deleted count; e.g. a type whose three products
                // all have IsDeleted true can still be deleted.
                var c = productType.Products.Where(p => !p.IsDeleted).ToList().Count;

                if (c > 0)

                {

                    // A refusal comes back as a DeleteModel with result false and an alert
                    // message, and nothing is removed.
                    result.result = false;

                    result.alert = "Vui lòng xóa hết sản phẩm thuộc loại sản phẩm này";

                    return Json(result, JsonRequestBehavior.AllowGet);

                }

                unitOfWork.ProductTypeRepository.DeleteProductType(id);

                unitOfWork.ProductTypeRepository.Save();

                result.result = true;

                result.alert = "Thành công";

                return Json(result, JsonRequestBehavior.AllowGet);

            }

            // An unknown id gets a bare false instead of a DeleteModel, so the client has to
            // handle both shapes.
            return Json(false);

        }

    }

}
