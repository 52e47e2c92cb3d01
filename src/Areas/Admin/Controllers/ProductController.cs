/*
 * Admin controller that lists, creates, edits, toggles, sorts and soft-deletes products, and
 * manages each product's uploaded images on disk and in the database. Every action goes through
 * the UnitOfWork held by the controller: it reads an entity from a repository, changes it, then
 * calls that repository's Save. Create and Edit pack eight form fields into Description as one
 * pipe-separated string, and Edit's GET hands that string to ProductInformation for the form.
 * Images live under ~/Images/product/{productId}, with thumb and medium subfolders that the delete
 * paths clean up alongside the original. The toggle actions return a CSS class string so the page
 * can restyle the clicked button.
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

    public class ProductController : BaseController

    {

        /// <summary>
        /// Shared by every action of this controller instance; the repositories reached through it
        /// are used for both reads and saves.
        /// </summary>
        private UnitOfWork unitOfWork;

        /// <summary>
        /// MVC's default controller factory uses this parameterless constructor, so each controller
        /// gets a fresh UnitOfWork.
        /// </summary>
        public ProductController() : this(new UnitOfWork())

        {

        }

        /// <summary>
        /// Takes an existing UnitOfWork so the caller controls which data access instance the
        /// actions use.
        /// </summary>
        public ProductController(UnitOfWork uow)

        {

            unitOfWork = uow;

        }

        // GET: Admin/Product

        public ActionResult Index(int cateId = -1)

        {

            try

            {

                // The parameter default of -1 means no category filter; any other value goes to
                // the filtered overload, e.g. cateId=5 lists only what GetProducts(5) returns.
                IEnumerable<Product> products = cateId == -1 ? unitOfWork.ProductRepository.GetProducts() : unitOfWork.ProductRepository.GetProducts(cateId);

                // Passed to the view so it can tell which category is shown, or -1 for all.
                ViewBag.CateId = cateId;

                return View(products);

            }

            catch (Exception ex)

            {

                // Any failure while loading sends the user to the Home index instead of showing an
                // error page.
                return RedirectToAction("Index", "Home");

            }

        }

        public ActionResult Details(int id = 0)

        {

            Product product = unitOfWork.ProductRepository.GetProductByID(id);

            if (product == null)

            {

                return HttpNotFound();

            }

            return View(product);

        }

        public ActionResult Create()

        {

            IEnumerable<Category> categories = unitOfWork.CategoryRepository.GetCategories();

            IEnumerable<ProductType> productTypes = unitOfWork.ProductTypeRepository.GetProductTypes();

            ViewBag.Categories = categories;

            ViewBag.ProductTypes = productTypes;

            // Defaults for the empty form: a new product starts flagged as new and active.
            Product product = new Product

            {

                IsNew = true,

                Active = true,

            };

            return View(product);

        }



        [HttpPost]

        [ValidateInput(false)]

        public ActionResult Create(Product product, string submitButton, FormCollection form)

        {

            string giongLua = form["GiongLua"];

            string vungTrong = form["VungTrong"];

            string doAm = form["DoAm"];

            string tiLeTam = form["TiLeTam"];

            string baoBi = form["BaoBi"];

            string tachMau = form["TachMau"];

            // An empty or missing Price becomes 0; otherwise double.Parse uses the current culture
            // and throws on non-numeric text.
            double price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"]);

            string dacTinh = form["DacTinh"];



            // int.Parse throws if Category or ProductType is missing or not an integer, and
            // nothing has been saved at that point.
            product.IdCategory = int.Parse(form["Category"]);

            product.Type = int.Parse(form["ProductType"]);

            // These flags are forced whatever was posted: active, hot and not deleted.
            product.Active = true;

            product.IsHot = true;

            product.IsDeleted = false;

            product.Price = price;

            // The order of the eight slots is fixed and must match what ProductInformation reads
            // back; e.g. a price of 12.5 puts "12.5" in the seventh slot, so the price is stored
            // both here and in Price.
            product.Description = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", giongLua, vungTrong, doAm, tiLeTam, baoBi, tachMau, price, dacTinh);

            product.DateCreate = DateTime.Now;

            product.DateUpdate = DateTime.Now;

            unitOfWork.ProductRepository.InsertProduct(product);

            unitOfWork.ProductRepository.Save();

            // Redirects relative to the current URL to the new product's edit page at the Image
            // anchor, so the next step is uploading pictures; this needs product.Id to be set once
            // Save returns.
            return Redirect("Edit/" + product.Id + "#Image");

        }



        public ActionResult Edit(int id)

        {

            Product product = unitOfWork.ProductRepository.GetProductByID(id);

            if (product == null)

            {

                return HttpNotFound();

            }



            IEnumerable<Category> categories = unitOfWork.CategoryRepository.GetCategories();

            IEnumerable<ProductType> productTypes = unitOfWork.ProductTypeRepository.GetProductTypes();

            // Built from the pipe-separated Description so the view can fill the eight separate
            // fields.
            ProductInformation pi = new ProductInformation(product.Description);



            ViewBag.Categories = categories;

            ViewBag.ProductTypes = productTypes;

            ViewBag.ProductInfo = pi;

            return View(product);

        }



        [HttpPost]

        [ValidateInput(false)]

        public ActionResult Edit(Product product, FormCollection form)

        {

            try

            {

                string giongLua = form["GiongLua"];

                string vungTrong = form["VungTrong"];

                string doAm = form["DoAm"];

                string tiLeTam = form["TiLeTam"];

                string baoBi = form["BaoBi"];

                string tachMau = form["TachMau"];

                double price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"]);

                string dacTinh = form["DacTinh"];



                // Unlike Create, this action does not force Active, IsHot or IsDeleted; those
                // values come from model binding of the posted form.
                product.IdCategory = int.Parse(form["Category"]);

                product.Type = int.Parse(form["ProductType"]);

                // Rebuilt in the same slot order as Create.
                product.Description = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", giongLua, vungTrong, doAm, tiLeTam, baoBi, tachMau, price, dacTinh);

                product.DateUpdate = DateTime.Now;

                unitOfWork.ProductRepository.UpdateProduct(product);

                unitOfWork.ProductRepository.Save();

                return RedirectToAction("Index");

            }

            catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)

            {

                // Each failing entity and each of its property errors is written to the console;
                // throw then rethrows the original exception, so the request still fails with it.
                foreach (var validationErrors in dbEx.EntityValidationErrors)

                {

                    System.Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",

                        validationErrors.Entry.Entity.GetType().Name, validationErrors.Entry.State);

                    foreach (var validationError in validationErrors.ValidationErrors)

                    {

                        System.Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"",

                            validationError.PropertyName, validationError.ErrorMessage);

                    }

                }

                throw;

            }

        }



        [HttpPost]

        public ActionResult IsHot(int id)

        {

            Product product = unitOfWork.ProductRepository.GetProductByID(id);



            if (product == null)

            {

                return HttpNotFound();

            }

            // A null value counts as not hot: null becomes true, true becomes false, false becomes
            // true.
            product.IsHot = product.IsHot == null ? true : !product.IsHot;

            unitOfWork.ProductRepository.UpdateProduct(product);

            unitOfWork.ProductRepository.Save();

            // Returns the full class list for the clicked button: warning style when the product
            // is hot, default style otherwise.
            return product.IsHot == true ? Json("IsHot btn btn-circle btn-warning") : Json("IsHot btn btn-circle btn-default");

        }



        [HttpPost]

        public ActionResult Active(int id)

        {

            Product product = unitOfWork.ProductRepository.GetProductByID(id);



            if (product == null)

            {

                return HttpNotFound();

            }

            // Same three-way toggle as IsHot; the success class marks an active product.
            product.Active = product.Active == null ? true : !product.Active;

            unitOfWork.ProductRepository.UpdateProduct(product);

            unitOfWork.ProductRepository.Save();

            return product.Active == true ? Json("status btn btn-circle btn-success") : Json("status btn btn-circle btn-default");

        }



        /// <summary>
        /// As a child action it can only be rendered from within another view; it supplies the
        /// category list to the partial.
        /// </summary>
        [ChildActionOnly]

        public ActionResult CategoryList()

        {

            IEnumerable<Category> cates = unitOfWork.CategoryRepository.GetCategories();

            ViewBag.IdCategory = cates;

            return PartialView(cates);

        }



        public JsonResult SaveSort(int id, int? sort)

        {

            Product product = unitOfWork.ProductRepository.GetProductByID(id);

            // The net effect is Sort = sort, and a missing value clears the order; e.g. sort=3
            // stores and returns 3, while no sort stores and returns null.
            product.Sort = null;

            if (sort.HasValue)

            {

                product.Sort = sort;

            }

            unitOfWork.ProductRepository.UpdateProduct(product);

            unitOfWork.ProductRepository.Save();

            return Json(product.Sort);

        }



        [HttpPost]

        public ActionResult Upload(int id, IEnumerable<HttpPostedFileBase> files)

        {

            Product product = unitOfWork.ProductRepository.GetProductByID(id);

            if (product == null)

            {

                return HttpNotFound();

            }

            // Each product gets its own folder, named by its id; the save helper is called with
            // the "product" key.
            var folder = Server.MapPath("~/Images/product/" + product.Id);

            Command.CreateFolder(folder);

            // Files are read from Request.Files, not from the files parameter, so every posted
            // file is processed whatever its form field name.
            var fileCollection = Request.Files;

            for (int i = 0; i < fileCollection.Count; i++)

            {

                // Zero-length entries, such as an empty file input, are skipped without an error.
                var file = Request.Files[i];

                //check size image

                if (file.ContentLength > 0)

                {

                    // The generated name is stored as ProductImage.Image, and the delete paths
                    // combine it with the product folder.
                    string name = Command.GetNameImage(file);

                    Command.SaveImage(folder, name, file, "product");

                    ProductImage image = new ProductImage

                    {

                        IdProduct = product.Id,

                        Image = name,

                        Avatar = false,

                        DateCreate = DateTime.Now,

                        DateUpdate = DateTime.Now,

                    };

                    unitOfWork.ProductImageRepository.InsertProductImage(image);

                    // Each file is saved on its own, so images already processed stay recorded if
                    // a later file fails.
                    unitOfWork.ProductImageRepository.Save();

                }

            }

            return Json(true, JsonRequestBehavior.AllowGet);

        }



        [HttpPost]

        public ActionResult IsAvatar(int id, int preId)

        {

            // Marks image id as the avatar and, when preId is non-zero, clears the flag on the
            // previous avatar.
            ProductImage image = unitOfWork.ProductImageRepository.GetProductImageByID(id);

            if (image == null)

            {

                return HttpNotFound();

            }

            image.Avatar = true;

            unitOfWork.ProductImageRepository.UpdateProductImage(image);



            // A preId of 0 means there was no previous avatar to clear.
            if (preId != 0)

            {

                ProductImage preImage = unitOfWork.ProductImageRepository.GetProductImageByID(preId);

                if (preImage == null)

                {

                    // Returning here skips the single Save below, so this request persists neither
                    // the new flag nor the cleared one.
                    return HttpNotFound();

                }

                preImage.Avatar = false;

                unitOfWork.ProductImageRepository.UpdateProductImage(preImage);

            }

            // One Save commits both flag changes together; e.g. id=7, preId=3 leaves image 7 as
            // the avatar and image 3 not.
            unitOfWork.ProductImageRepository.Save();

            return Json(id);

        }



        [ChildActionOnly]

        public PartialViewResult Image(int id)

        {

            IEnumerable<ProductImage> images = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id);

            return PartialView(images);

        }



        [HttpPost]

        public ActionResult DeleteImageById(int id)

        {

            ProductImage productImage = unitOfWork.ProductImageRepository.GetProductImageByID(id);

            if (productImage == null)

            {

                return HttpNotFound();

            }

            // The same file name exists in three places, the original and its thumb and medium
            // copies, and all three are removed before the row.
            string fullPath = Server.MapPath("~/Images/product/" + productImage.IdProduct + "/" + productImage.Image);

            string thumb = Server.MapPath("~/Images/product/" + productImage.IdProduct + "/thumb/" + productImage.Image);

            string medium = Server.MapPath("~/Images/product/" + productImage.IdProduct + "/medium/" + productImage.Image);

            Command.DeleteFile(fullPath);

            Command.DeleteFile(thumb);

            Command.DeleteFile(medium);



            unitOfWork.ProductImageRepository.DeleteProductImage(id);

            unitOfWork.ProductImageRepository.Save();

            return Json(true);

        }

        /// <summary>
        /// NonAction stops this public helper from being reachable as a URL.
        /// </summary>
        [NonAction]

        public void DeleteProductImage(int productId)

        {

            // ToList loads the images once, for both the file loop and the bulk delete.
            var productImages = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId).ToList();

            foreach (var item in productImages)

            {

                string fullPath = Server.MapPath("~/Images/product/" + item.IdProduct + "/" + item.Image);

                Command.DeleteFile(fullPath);

                fullPath = Server.MapPath("~/Images/product/" + item.IdProduct + "/thumb/" + item.Image);

                Command.DeleteFile(fullPath);

                fullPath = Server.MapPath("~/Images/product/" + item.IdProduct + "/medium/" + item.Image);

                Command.DeleteFile(fullPath);

            }

            // Marks the rows for deletion but does not call Save; they are persisted only by a
            // later Save in the caller.
            unitOfWork.ProductImageRepository.DeleteProductImage(productImages);

        }



        [HttpPost]

        public ActionResult Delete(int id)

        {

            // Images and their files are removed first; the product itself is only soft-deleted
            // through IsDeleted, and the Save that follows is the only one on this path.
            DeleteProductImage(id);

            Product product = unitOfWork.ProductRepository.GetProductByID(id);

            product.IsDeleted = true;

            unitOfWork.ProductRepository.UpdateProduct(product);

            unitOfWork.ProductRepository.Save();

            return Json(true);

        }

    }

}
