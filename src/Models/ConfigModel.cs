using System.Collections.Generic;
using MireTec.DAL;
using System;
using System.Linq;

namespace MireTec.Models
{
    /// <summary>
    /// Chua toan bo du lieu bieu config, co the dung
    /// cho bat ki trang nao, chu y tru phan Admin ra xai nhe
    /// </summary>
    public class ConfigModel
    {
        /// <summary>
        /// key:email cuar website
        /// </summary>
        public string EmailSite { get; set; }
        /// <summary>
        /// key:sdt cua website
        /// </summary>
        public string PhoneSite { get; set; }
        /// <summary>
        /// dinh dang ngay thang
        /// </summary>
        public string DateFormat { get; set; }
        /// <summary>
        /// co multi ngon ngu hay khong
        /// </summary>
        public bool MultiLang { get; set; }
        /// <summary>
        /// co su dung captcha hay khong
        /// </summary>
        public bool Captcha { get; set; }
        /// <summary>
        /// chua cookie google analytics
        /// </summary>
        public string Analytics { get; set; }
        /// <summary>
        /// cheo seo description
        /// </summary>
        public string SeoDescription { get; set; }
        /// <summary>
        /// logo cua website
        /// </summary>
        public string Logo { get; set; }
        /// <summary>
        /// tin nhan gui ve
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// email gui
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// mat khau email gui
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// port gửi mail
        /// </summary>
        public string Port { get; set; }
        /// <summary>
        /// protocol gửi mail
        /// </summary>
        public string Protocol { get; set; }
        /// <summary>
        /// server gửi mail
        /// </summary>
        public string Server { get; set; }
        /// <summary>
        /// tra loi email tu dong cho khach
        /// </summary>
        public string EmailSend { get; set; }
        /// <summary>
        /// title cua 1 website
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// chua ten page de check hien thi cho de phan biet 
        /// </summary>
        public string PageTitle { get; set; }
        /// <summary>
        /// ghi chú
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// khai bao rong
        /// </summary>
        public ConfigModel()
        {
        }

        /// <summary>
        /// dung khi lay IEnumerable config, dua de lay cac phan tiep theo
        /// </summary>
        /// <param name="configs"></param>
        public ConfigModel(IEnumerable<Config> configs)
        {
            // Each setting is looked up by its Id; a missing key leaves the property null.
            // Single() throws if two rows share the same Id, so Ids must be unique in the passed
            // collection.
            EmailSite = configs.Any(c => c.Id == "EmailSite") ? configs.Where(c => c.Id == "EmailSite").Single().Value : null;
            PhoneSite = configs.Any(c => c.Id == "PhoneSite") ? configs.Where(c => c.Id == "PhoneSite").Single().Value : null;
            SeoDescription = configs.Any(c => c.Id == "SeoDescription") ? configs.Where(c => c.Id == "SeoDescription").Single().Value : null;
            Message = configs.Any(c => c.Id == "Message") ? configs.Where(c => c.Id == "Message").Single().Value : null;
            Logo = configs.Any(c => c.Id == "Logo") ? configs.Where(c => c.Id == "Logo").Single().Value : null;
            EmailSend = configs.Any(c => c.Id == "EmailSend") ? configs.Where(c => c.Id == "EmailSend").Single().Value : null;
            // The Id here is "PasswordEmail", not the property name "Password"; renaming either
            // side silently yields null.
            Password = configs.Any(c => c.Id == "PasswordEmail") ? configs.Where(c => c.Id == "PasswordEmail").Single().Value : null;
            // Port is kept as text here and is not parsed; whoever builds a mail message must
            // convert it to a number.
            Port = configs.Any(c => c.Id == "Port") ? configs.Where(c => c.Id == "Port").Single().Value : null;
            Protocol = configs.Any(c => c.Id == "Protocol") ? configs.Where(c => c.Id == "Protocol").Single().Value : null;
            // DateFormat, MultiLang, Captcha, Analytics, Name, PageTitle and Notes are never
            // filled by this constructor and keep their defaults (null or false).
            Server = configs.Any(c => c.Id == "Server") ? configs.Where(c => c.Id == "Server").Single().Value : null;
            Title = configs.Any(c => c.Id == "Title") ? configs.Where(c => c.Id == "Title").Single().Value : null;

        }
    }
}
