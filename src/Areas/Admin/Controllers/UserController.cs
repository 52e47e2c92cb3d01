/*
 * Admin account pages, including changing the signed-in user's password. The POST trims both
 * inputs, passes them to UserChangePass, and reports the outcome through TempData on the same
 * view.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers

{
    public class UserController : BaseController

    {

        private UnitOfWork unitOfWork;



        public UserController() : this(new UnitOfWork())

        {

        }

        public UserController(UnitOfWork uow)

        {

            unitOfWork = uow;

        }

        // GET: Admin/User

        public ActionResult Index()

        {

            return View();

        }



        public ActionResult ChangePassword()

        {

            return View();

        }



        [HttpPost]

        public ActionResult ChangePassword(FormCollection form)

        {

            try

            {

                // A missing field becomes an empty string, so an absent old password is checked as
                // "" instead of causing a failure.
                string oldPass = form["oldPass"] == null ? "" : form["oldPass"].Trim();

                string newPass = form["newPass"] == null ? "" : form["newPass"].Trim();



                bool result = UserChangePass(oldPass, newPass);

                if (result)

                {



                    TempData["success"] = "Mật khẩu đã được thay đổi thành công!";

                    return View();

                }

                TempData["error"] = "Mật khẩu hiện tại không đúng hoặc không chính xác vui lòng nhập chính xác!";

                return View();

            }

            catch

            {



                // Any exception from the check or the save shows a generic failure message and
                // does not propagate.
                TempData["error"] = "Thay đổi mật khẩu thất bại";

                return View();



            }

           

        }



        bool UserChangePass(string oldPass, string newPass)

        {

            // Stored passwords are kept in the form produced by Command.EncryptString, so the old
            // password is converted the same way before the comparison.
            string pwd = Command.EncryptString(oldPass);

            // The UserModel in Session["User"] identifies the user, who is reloaded by username to
            // get the stored password.
            UserModel user = (UserModel)Session["User"];

            User _us = unitOfWork.UserRepository.GetUserByUsername(user.Username);

            if (_us.Password == pwd)

            {

                // Only when the passwords match is the new password converted and saved.
                newPass = Command.EncryptString(newPass);

                _us.Password = newPass;

                unitOfWork.UserRepository.UpdateUser(_us);

                unitOfWork.UserRepository.Save();

                return true;

            }



            return false;

        }

    }

}
