/*
 * Serves the home page, the About and Contact pages and a side navigation partial, reading all
 * data through a single UnitOfWork per controller instance. The Contact POST builds an HTML
 * message from encoded form fields and sends it to the site address, using mail settings read from
 * the configuration rows.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.Models;
using MireTec.DAL;
using System.Net.Mail;
using System.Text;
using MireTec.Common;

namespace MireTec.Controllers
{
    public class HomeController : BaseController
    {
        // GET: /Home/
        private UnitOfWork unitOfWork;

        #region
        /// <summary>
        /// The parameterless constructor lets MVC create the controller; the other constructor
        /// accepts a supplied UnitOfWork.
        /// </summary>
        public HomeController()
            : this(new UnitOfWork())
        { }

        public HomeController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }
        #endregion
        public ActionResult Index()
        {
            // Takes at most six of each list, in the order the repositories return them, except
            // news, which is sorted newest first and limited to hot items.
            var ListProduct = unitOfWork.ProductRepository.GetProducts(true).Where(p => p.Active == true).Take(6);
            var ListNews = unitOfWork.NewsRepository.GetNews().Where(n => n.Active == true && n.IsHot == true).OrderByDescending(n => n.DateCreate).Take(6);
            var sliders = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(a => a.Active == true).Take(4);
            ViewBag.Products = ListProduct;
            ViewBag.News = ListNews;
            ViewBag.sliders = sliders;
            return View();
        }

        public ActionResult About()
        {
            // About and Contact each show a module record fetched by a fixed ID.
            var info = unitOfWork.ModuleRepository.GetModuleByID(1);
            return View(info);
        }

        public ActionResult Contact()
        {
            var info = unitOfWork.ModuleRepository.GetModuleByID(2);
            return View(info);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Contact(FormCollection form)
        {
            string Ten = form["name"];
            string Phone = form["phone"];
            string Email = form["email"];
            string Tua = form["subject"];
            string NoiDung = form["message"];
            // Mail is sent only when both the sending and the receiving addresses are configured;
            // otherwise a failure message is put in TempData. Each call to GetConfigData queries
            // the configuration again.
            if (!string.IsNullOrEmpty(GetConfigData().EmailSend) && !string.IsNullOrEmpty(GetConfigData().EmailSite))
            {
                EmailModel mailtoSite = new EmailModel();
                mailtoSite.EmailFrom = GetConfigData().EmailSend;
                mailtoSite.EmailTo = GetConfigData().EmailSite;
                mailtoSite.EmailSubject = "Liên Hệ: " + Tua;
                StringBuilder mail = new StringBuilder();
                var domain = Command.GetSiteRoot();
                // The logo URL is absolute because the mail client loads it outside the site.
                mail.Append("<img src='" + domain + "/theme/_img/logo.png'>");
                // Each form value is HTML-encoded because SendEmail sends the body as raw HTML.
                mail.AppendFormat("<br/><b>Họ và tên: {0}</b>", HttpUtility.HtmlEncode(Ten));
                mail.AppendFormat("<br/><b>Số điện thoại: {0}</b>", HttpUtility.HtmlEncode(Phone));
                mail.AppendFormat("<br/><b>Địa chỉ Email: {0}</b>", HttpUtility.HtmlEncode(Email));
                mail.AppendFormat("<br/><b>Tựa đề: {0}</b>", HttpUtility.HtmlEncode(Tua));
                mail.AppendFormat("<br/><b>Nội dung:<b> <br/><p>{0}</p>", HttpUtility.HtmlEncode(NoiDung));
                mailtoSite.EmailBody = mail.ToString();
                mailtoSite.PasswordEmailFrom = GetConfigData().Password;
                mailtoSite.Host = GetConfigData().Server;
                // Send errors are swallowed inside SendEmail, so no failure message is set for
                // them, and the page is shown the same way as after a GET.
                Command.SendEmail(mailtoSite);
            }
            else
            {
                TempData["fail"] = Resources.Resource.Error_Email_Not_Exist;
            }
            var info = unitOfWork.ModuleRepository.GetModuleByID(2);
            return View(info);
        }

        /// <summary>
        /// Loads every configuration row and picks four by Id; a missing row gives null through ?.,
        /// and a duplicate Id makes SingleOrDefault throw.
        /// </summary>
        public ConfigModel GetConfigData()
        {
            ConfigModel modelConfig = new ConfigModel();
            var listParam = unitOfWork.ConfigRepository.GetConfigs().ToList();
            modelConfig.EmailSite = listParam.SingleOrDefault(p => p.Id.Equals("EmailSite"))?.Value;
            modelConfig.EmailSend = listParam.SingleOrDefault(p => p.Id.Equals("EmailSend"))?.Value;
            modelConfig.Password = listParam.SingleOrDefault(p => p.Id.Equals("PasswordEmail"))?.Value;
            modelConfig.Server = listParam.SingleOrDefault(p => p.Id.Equals("Server"))?.Value;
            return modelConfig;
        }
        #region Action Child

        [ChildActionOnly]
        public PartialViewResult _NavRight()
        {
            // Only active categories, product types and news categories reach the partial through
            // ViewBag.
            var Category = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true);
            var ProductType = unitOfWork.ProductTypeRepository.GetProductTypes().Where(pt => pt.Active == true);
            var NewCategory = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(nc => nc.Active == true);
            ViewBag.Category = Category;
            ViewBag.Productype = ProductType;
            ViewBag.NewsCategories = NewCategory;
            return PartialView();
        }
        #endregion
    }
}
