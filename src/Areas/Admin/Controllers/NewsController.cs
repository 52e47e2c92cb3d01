/*
 * Admin actions for news items: a list filtered by category, create and edit forms that take an
 * image and an attached file, toggles for the Active and IsHot flags, and deletion. All data
 * access goes through the single UnitOfWork, and each change is followed by Save. Uploaded files
 * are written with Command helpers under Images/news and Files/news/{Id}, and the entity stores
 * only their file names. Create saves the row twice, once to obtain the Id and once to record the
 * file names.
 */
using MireTec.Common;
using MireTec.DAL;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class NewsController : BaseController
    {
        /// <summary>
        /// Shared by every action, so repository changes made in one action are persisted by that
        /// action's own Save call.
        /// </summary>
        private UnitOfWork unitOfWork;

        /// <summary>
        /// The parameterless constructor builds its own UnitOfWork; the other constructor accepts
        /// an existing one.
        /// </summary>
        public NewsController() : this(new UnitOfWork()) { }

        public NewsController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        /// <summary>
        /// -1 is the "all categories" sentinel: with the default -1 every news item is listed, and
        /// any other value such as 3 filters by that category id.
        /// </summary>
        public ActionResult Index(int newsCateId = -1)
        {
            var listNews = newsCateId == -1 ? unitOfWork.NewsRepository.GetNews() : unitOfWork.NewsRepository.GetNews(newsCateId);

            ViewBag.NewsCateId = newsCateId;

            return View(listNews);
        }

        public ActionResult Create()
        {
            var newsCategories = unitOfWork.NewsCategoryRepository.GetNewsCategories();
            ViewBag.NewsCategories = newsCategories;

            return View();
        }

        /// <summary>
        /// ValidateInput(false) lets posted News fields carry HTML markup without request
        /// validation rejecting the form.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Create(News news, IEnumerable<HttpPostedFileBase> files)
        {
            // insert database first: the attached file's folder is named by the new Id
            news.Active = true;
            news.DateCreate = DateTime.Now;
            news.DateUpdate = DateTime.Now;

            unitOfWork.NewsRepository.InsertNews(news);
            unitOfWork.NewsRepository.Save();

            if (files != null)
            {
                try
                {
                    //Insert image
                    var file = Request.Files[0];
                    // Files are read by position from Request.Files, not from the files parameter,
                    // which is only null-checked. The form must post the image input first and the
                    // attached file second. An empty FileName means that input was left blank, so
                    // it is skipped.
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        // The stored image name comes from GetNameImage, not the uploaded name.
                        // The attached file below keeps its uploaded name.
                        string fileName = Command.GetNameImage(file);
                        var path = Server.MapPath("~/Images/news/");
                        // delete image current
                        Command.DeleteFile(string.Format("{0}\\{1}", path, System.IO.Path.GetFileName(news.Image)));

                        Command.SaveImage(path, fileName, file, "news");
                        news.Image = fileName;
                    }

                    //Insert attached file
                    file = Request.Files[1];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        string fileName = file.FileName;
                        var path = Server.MapPath("~/Files/news/" + news.Id);
                        // delete file current
                        Command.DeleteFile(string.Format("{0}\\{1}", path, System.IO.Path.GetFileName(news.AttachedFile)));

                        Command.SaveFile(path, fileName, file);
                        news.AttachedFile = fileName;
                    }
                }
                catch
                {
                    // The rethrow sends any file error to the caller, so the second update is
                    // skipped and the row stays inserted without the new file names.
                    throw;
                }
            }

            // Writes the file names assigned above into the row that was already inserted.
            unitOfWork.NewsRepository.UpdateNews(news);
            unitOfWork.NewsRepository.Save();

            return RedirectToAction("Index");
        }

        public ActionResult Edit(int id)
        {
            var news = unitOfWork.NewsRepository.GetNewsByID(id);

            if (news == null)
            {
                return HttpNotFound();
            }

            var newsCategories = unitOfWork.NewsCategoryRepository.GetNewsCategories();
            ViewBag.NewsCategories = newsCategories;

            return View(news);
        }

        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Edit(News news, IEnumerable<HttpPostedFileBase> files)
        {
            // The old image and file to delete are located through the posted news.Image and
            // news.AttachedFile, so the edit form must send the current names back.
            if (files != null)
            {
                try
                {
                    //Insert image
                    var file = Request.Files[0];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        string fileName = Command.GetNameImage(file);
                        var path = Server.MapPath("~/Images/news");
                        // delete image current
                        Command.DeleteFile(string.Format("{0}\\{1}", path, System.IO.Path.GetFileName(news.Image)));

                        Command.SaveImage(path, fileName, file, "news");
                        news.Image = fileName;
                    }

                    //Insert attached file
                    file = Request.Files[1];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        string fileName = file.FileName;
                        var path = Server.MapPath("~/Files/news/" + news.Id);
                        // delete file current
                        Command.DeleteFile(string.Format("{0}\\{1}", path, System.IO.Path.GetFileName(news.AttachedFile)));

                        Command.SaveFile(path, fileName, file);
                        news.AttachedFile = fileName;
                    }
                }
                catch
                {
                    throw;
                }
            }

            // Only DateUpdate is refreshed here; DateCreate and Active keep the posted values.
            news.DateUpdate = DateTime.Now;
            unitOfWork.NewsRepository.UpdateNews(news);
            unitOfWork.NewsRepository.Save();

            return RedirectToAction("Index");
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            var news = unitOfWork.NewsRepository.GetNewsByID(id);

            if(news == null)
            {
                return HttpNotFound();
            }

            // Active is nullable: null becomes true, and otherwise the value is flipped, so false
            // becomes true and true becomes false.
            news.Active = news.Active == null ? true : !(news.Active);
            unitOfWork.NewsRepository.UpdateNews(news);
            unitOfWork.NewsRepository.Save();

            // Returns the CSS class string for the toggle button so the page can restyle it;
            // btn-success marks an active item.
            return news.Active == true ? Json("status btn btn-circle btn-success") : Json("status btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult IsHot(int id)
        {
            var news = unitOfWork.NewsRepository.GetNewsByID(id);

            if (news == null)
            {
                return HttpNotFound();
            }

            // Same null-to-true flip as Active, applied to the IsHot flag.
            news.IsHot = news.IsHot == null ? true : !(news.IsHot);
            unitOfWork.NewsRepository.UpdateNews(news);
            unitOfWork.NewsRepository.Save();

            // btn-warning marks a hot item and btn-default marks one that is not.
            return news.IsHot == true ? Json("ishot btn btn-circle btn-warning") : Json("ishot btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult Delete(int id = 0)
        {
            var news = unitOfWork.NewsRepository.GetNewsByID(id);

            if(news == null)
            {
                return HttpNotFound();
            }

            // Delete image
            string path =  Server.MapPath("~/Images/news/" + news.Image);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Images/news/thumb/" + news.Image);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Images/news/medium/" + news.Image);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Files/news/" + news.Id + "/" + news.AttachedFile);
            Command.DeleteFile(path);

            // delete database
            unitOfWork.NewsRepository.DeleteNews(id);
            unitOfWork.NewsRepository.Save();

            // Json(true) tells the caller the delete succeeded; a missing id yields 404 instead.
            return Json(true);
        }

        /// <summary>
        /// Renders only as a child action inside another view. The categories go both into
        /// ViewBag.IdNewsCategory and into the partial's model.
        /// </summary>
        [ChildActionOnly]
        public ActionResult NewsCategoryList()
        {
            var newsCategories = unitOfWork.NewsCategoryRepository.GetNewsCategories();
            ViewBag.IdNewsCategory = newsCategories;

            return PartialView(newsCategories);
        }
    }
}
