/*
 * Admin page for site settings stored as Config rows keyed by Id. The GET shows them through
 * ConfigModel; the POST optionally replaces the logo file, copies each posted field onto its row,
 * saves through the repository and redisplays the saved values.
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
    public class ConfigController : BaseController
    {
        private UnitOfWork unitOfWork;
        public ConfigController()
            : this(new UnitOfWork())
        {
        }

        public ConfigController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        public ActionResult Index()
        {
            IEnumerable<Config> configs = unitOfWork.ConfigRepository.GetConfigs();
            ConfigModel model = new ConfigModel(configs);
            return View(model);
        }

        [HttpPost]
        public ActionResult Index(ConfigModel config, HttpPostedFileBase file)
        {
            // Each row is found with Single, so a missing Id such as "Port" throws instead of
            // being skipped.
            IEnumerable<Config> configs = unitOfWork.ConfigRepository.GetConfigs();
            if (file != null)
            {
                try
                {
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        // Example: 03:04:05.67 on 8 Jan 2024 gives "03040567010824"; 12-hour hh
                        // means morning and afternoon
                        // uploads can produce the same name.
                        var FileName = DateTime.Now.ToString("hhmmssffMMddyy");
                        var TargetLocation = Server.MapPath("~/Images/Logo");
                        var Extension = System.IO.Path.GetExtension(file.FileName);
                        var FullFileName = FileName + Extension;
                        // The folder path ends in a separator so the StartsWith check below cannot
                        // match a sibling folder whose name begins the same way.
                        var LogoFolder = System.IO.Path.GetFullPath(TargetLocation).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                        var OldLogoPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(LogoFolder, config.Logo ?? string.Empty));
                        // The old logo is deleted only when config.Logo resolves inside the logo
                        // folder; a value such as "..\x.png" resolves outside and is left alone.
                        if (OldLogoPath.StartsWith(LogoFolder, StringComparison.OrdinalIgnoreCase))
                        {
                            Common.Command.DeleteFile(OldLogoPath);
                        }
                        Common.Command.SaveImage(TargetLocation, FullFileName, file);
                        // The Logo row takes the new file name; without an upload it keeps its
                        // stored value.
                        configs.Where(c => c.Id == "Logo").Single().Value = FullFileName;
                    }
                }
                catch
                {
                    throw;
                }
            }
            // An empty password field keeps the stored PasswordEmail value, so the form need not
            // resend it.
            if (string.IsNullOrEmpty(config.Password))
            {
                config.Password = configs.Any(c=>c.Id=="PasswordEmail")?configs.Where(c => c.Id == "PasswordEmail").Single().Value:null;
            }
            configs.Where(c => c.Id == "EmailSite").Single().Value = config.EmailSite;
            configs.Where(c => c.Id == "PhoneSite").Single().Value = config.PhoneSite;
            configs.Where(c => c.Id == "SeoDescription").Single().Value = config.SeoDescription;
            configs.Where(c => c.Id == "Message").Single().Value = config.Message;
            configs.Where(c => c.Id == "EmailSend").Single().Value = config.EmailSend;
            configs.Where(c => c.Id == "PasswordEmail").Single().Value = config.Password;
            configs.Where(c => c.Id == "Port").Single().Value = config.Port;
            configs.Where(c => c.Id == "Protocol").Single().Value = config.Protocol;
            configs.Where(c => c.Id == "Server").Single().Value = config.Server;
            configs.Where(m => m.Id == "Title").Single().Value = config.Title;            
            unitOfWork.ConfigRepository.UpdateConfig(configs);
            unitOfWork.ConfigRepository.Save();
            // The model is rebuilt from the updated rows so the page shows what was saved.
            ConfigModel model = new ConfigModel(configs);
            return View(model);
        }
    }
}
