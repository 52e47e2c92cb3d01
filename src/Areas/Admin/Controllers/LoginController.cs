/*
 * Handles admin sign-in, sign-out and password reset, and keeps the UI language in a cookie.
 * Actions first call ApplyCulture, which sets the thread culture from the cookie so views and
 * messages use the stored language. A successful sign-in stores a UserModel in Session["User"],
 * sets the session timeout from app settings and rewrites the cookie with the user's language. The
 * reset flow checks the posted address against the EmailSite config row, mails a random password
 * and saves its encrypted form on the admin account.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Configuration;
using System.Data.Entity.Validation;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class LoginController : Controller
    {
        /// <summary>
        /// Shared by all actions. The parameterless constructor creates a new UnitOfWork, and the
        /// other constructor accepts one from the caller.
        /// </summary>
        private UnitOfWork unitOfWork;

        public LoginController()
            : this(new UnitOfWork())
        {
        }

        public LoginController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }

        //
        // GET: /Admin/Login/
        public ActionResult Index()
        {
            // Showing the sign-in form drops any existing session, so opening this page signs the
            // current user out.
            Session.Clear();
            ApplyCulture();
            return View();
        }

        //
        // POST: /Admin/Login/
        [HttpPost]
        public ActionResult Index(UserModel model)
        {
            try
            {
                // Apply the culture
                ApplyCulture();
                // Any exception raised in this block lands in the catch below and shows the
                // generic system error. Examples are a culture cookie naming an unknown culture or
                // a missing SessionTimeout setting.
                if (Userlogin(model.Username, model.Password))
                {
                    return RedirectToAction("Index", "Home");
                }
                else
                {
                    TempData["fail"] = Resources.Resource.Error_Login_Fail;
                }
            }
            catch
            {
                TempData["fail"] = Resources.Resource.Error_System;
            }
            return View();
        }

        public bool Userlogin(string username, string password)
        {
            // Passwords are matched in encrypted form, so the typed password is encrypted the same
            // way before the lookup.
            var pass = Command.EncryptString(password);
            // SingleOrDefault yields null when nothing matches and throws if two users share the
            // same username and encrypted password.
            var rel = unitOfWork.UserRepository.GetUsers().Where(p => p.Password == pass && p.Username == username).SingleOrDefault();
            UserModel user = rel != null ? new UserModel(rel) : null;
            if (user != null)
            {
                Session.Clear();
                Session["User"] = user;
                string SessionTimeout = ConfigurationManager.AppSettings["SessionTimeout"];
                // Session.Timeout is in minutes. A missing or non-numeric SessionTimeout setting
                // makes int.Parse throw.
                Session.Timeout = int.Parse(SessionTimeout);

                // Save the culture in the cookie
                this.SetCulture(user.LanguageAbbreviation);
                return true;
            }
            return false;
        }

        public ActionResult Logout()
        {
            Session.Abandon();
            return RedirectToAction("Index", "Login");
        }

        #region ForgotPass
        //
        // GET: /Admin/Login/ForgotPass
        public ActionResult ForgotPass()
        {
            Session.Clear();
            ApplyCulture();
            return View();
        }

        //
        // POST: /Admin/Login/ForgotPass
        [HttpPost]
        public ActionResult ForgotPass(string email)
        {
            // The reset proceeds only when the posted address equals the value of the config row
            // with Id EmailSite. No user record is checked.
            bool isSuccess = unitOfWork.ConfigRepository.GetConfigs().Any(c => c.Id.Equals("EmailSite") && c.Value.Equals(email));

            if (isSuccess)
            {
                string passwordNew = Command.RandomCharecter();

                #region SendMail
                EmailModel emailModel = new EmailModel();
                emailModel.EmailFrom = GetConfigData().EmailSend;
                emailModel.EmailTo = email;
                emailModel.EmailSubject = "Mật khẩu mới của bạn trên " + HttpContext.Request.Url.Host;
                StringBuilder body = new StringBuilder();
                var logo = Command.GetSiteRoot();
                body.Append("<img src='" + logo + "/theme/_img/logo.png'>");
                body.AppendFormat("<h2>Mật khẩu mới của bạn trên " + logo + "  là {0}</h2><br>", passwordNew);
                emailModel.EmailBody = body.ToString();
                emailModel.PasswordEmailFrom = GetConfigData().Password;
                emailModel.Host = GetConfigData().Server;
                // The mail goes out before the password is saved, so if SendEmail throws, the
                // stored password stays unchanged.
                Command.SendEmail(emailModel);
                #endregion

                // The new password is always written to the account named admin, whichever address
                // matched above.
                var user = unitOfWork.UserRepository.GetUserByUsername("admin");
                user.Password = Command.EncryptString(passwordNew);
                unitOfWork.UserRepository.UpdateUser(user);
                unitOfWork.UserRepository.Save();
            }
            else
            {
                TempData["fail"] = Resources.Resource.Error_Email_Not_Exist;
            }
            // Both outcomes redirect to the sign-in page, and TempData carries the failure message
            // across that redirect.
            return RedirectToAction("Index", "Login");
        }

        /// <summary>
        /// Builds mail settings from four config rows. Each Id must appear exactly once:
        /// SingleOrDefault throws on duplicates, and a missing row leaves null to read .Value from.
        /// </summary>
        public ConfigModel GetConfigData()
        {
            var config = new ConfigModel();
            var configs = unitOfWork.ConfigRepository.GetConfigs().ToList();
            config.EmailSite = configs.SingleOrDefault(p => p.Id.Equals("EmailSite")).Value;
            config.EmailSend = configs.SingleOrDefault(p => p.Id.Equals("EmailSend")).Value;
            config.Password = configs.SingleOrDefault(p => p.Id.Equals("PasswordEmail")).Value;
            config.Server = configs.SingleOrDefault(p => p.Id.Equals("Server")).Value;
            return config;
        }
        #endregion

        #region Culture

        // Set Culture
        private void SetCulture(string culture)
        {
            // Create cookie
            var cookie = Request.Cookies["MireTec_culture"];
            if (cookie != null)
            {
                cookie.Value = culture;   // update cookie value
            }
            else
            {
                cookie = new HttpCookie("MireTec_culture");
                cookie.HttpOnly = false;
                cookie.Value = culture;
            }
            // Each sign-in re-sends the cookie with a one-year expiry, so the language outlives
            // the session. HttpOnly is off, so client script can read the cookie.
            cookie.Expires = DateTime.Now.AddYears(1);
            Response.Cookies.Add(cookie);
        }

        //Read Culture
        private void ApplyCulture()
        {
            // Without the cookie the culture falls back to vi-VN. A cookie value that is not a
            // valid culture name makes the CultureInfo constructor throw.
            string cultureName = "vi-VN";
            HttpCookie cultureCookie = Request.Cookies["MireTec_culture"];

            if (cultureCookie != null)
                cultureName = cultureCookie.Value;

            Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureName);
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
        }
        #endregion
    }
}
