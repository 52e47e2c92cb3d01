/*
 * Static helpers used by the controllers for saving uploaded files, naming and resizing uploaded
 * images, building the site root URL, shortening text, sending mail, making random codes and
 * encrypting strings. The four-argument SaveImage decodes an upload once and hands the image to
 * GetThumbnail, GetImageMedium and GetImageLage. Each of those reads its target size from the
 * image configuration row for its own key and the given module. No state is kept between calls:
 * each resizer opens its own UnitOfWork, and EncryptString and DecryptString rebuild the same key
 * on every call, so each one undoes the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Drawing;
using System.Net.Mail;
using System.Net;
using MireTec.Models;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Security.Cryptography;
using MireTec.DAL;

namespace MireTec.Common
{
    public static class Command
    {
        /// <summary>
        /// Creates the folder, with any missing parent folders, only when it is absent, so repeated
        /// calls do no harm.
        /// </summary>
        public static void CreateFolder(string path)
        {
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// A missing file is skipped instead of being treated as an error.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }

        public static void SaveFile(string path, string name, HttpPostedFileBase input)
        {
            // The folder is created first so that SaveAs has a directory to write into.
            Command.CreateFolder(path);
            input.SaveAs(path + "/" + name);
        }

        public static void SaveImage(string path, string imageSave, HttpPostedFileBase filePost)
        {
            Command.CreateFolder(path);
            // Image.FromStream throws on an upload that is not a readable image, so nothing is
            // written in that case; copying into a new Bitmap saves decoded pixels, not the
            // uploaded bytes.
            using (Image image = Image.FromStream(filePost.InputStream))
            using (Bitmap thumb = new Bitmap(image))
            {
                thumb.Save(path + "/" + imageSave);
            }
        }
        public static string GetNameImage(HttpPostedFileBase input)
        {
            // The uploaded file name keeps its own extension, and a 14-digit timestamp is appended
            // after a dash, so "cat.png" becomes "cat.png-" plus the digits plus ".png"; "hh" is a
            // 12-hour clock with no AM/PM marker.
            string nameImage = input.FileName + "-" + DateTime.Now.ToString("hhmmssffMMddyy");
            string extendFile = "." + Command.getFormatImage(input.ContentType);
            return nameImage + extendFile;
        }

        /// <summary>
        /// Only PNG and GIF content types keep their own extension; every other type, image/jpeg or
        /// not, is named "jpg".
        /// </summary>
        public static string getFormatImage(string contentType)
        {
            string format;
            switch (contentType)
            {
                case "image/png":
                    format = "png";
                    break;

                case "image/gif":
                    format = "gif";
                    break;

                default:
                    format = "jpg";
                    break;
            }
            return format;
        }

        public static void SaveImage(string path, string imageSave, HttpPostedFileBase filePost, string module)
        {
            // Layout: the large copy goes in path itself, and the other copies go in its thumb and
            // medium subfolders, all under the same file name.
            string thumbForler = path + "/thumb";
            string mediumForder = path + "/medium";
            Command.CreateFolder(path);
            Command.CreateFolder(thumbForler);
            Command.CreateFolder(mediumForder);

            // The using block disposes every bitmap, even if one of the Save calls throws.
            using (Image image = Image.FromStream(filePost.InputStream))
            using (Bitmap imageOrigin = new Bitmap(image), thumb = Command.GetThumbnail(image, module),
                medium = Command.GetImageMedium(image, module), largge = Command.GetImageLage(image, module))
            {
                thumb.Save(thumbForler + "/" + imageSave);
                medium.Save(mediumForder + "/" + imageSave);
                largge.Save(path + "/" + imageSave);
            }
        }

        public static Bitmap GetThumbnail(Image img, string module)
        {
            UnitOfWork unitOfWork = new UnitOfWork();
            // SingleOrDefault throws if more than one row has the same key and module.
            var imageConfig = unitOfWork.ImageConfigRepository.GetImageConfigs().SingleOrDefault(a => a.Key == "thumb" && a.Module == module);
            // A width or height that is not set becomes 0, and the Bitmap constructor rejects a
            // zero size with an exception.
            var width = imageConfig.Width ?? 0;
            var height = imageConfig.Height ?? 0;
            if (imageConfig.IsRatio == true && imageConfig.IsRatio != null)
            {
                // When IsRatio is set, the configured height is ignored and the aspect ratio is
                // kept, with the result truncated: a 1200x800 image with width 300 gives
                // 300*800/1200 = 200.
                height = (width * img.Height) / img.Width;
                var image = new Bitmap(img, width, height);
                return image;
            }
            else
            {
                // Without ratio both configured sizes are used as they are, so the image is
                // stretched to fit them.
                var image = new Bitmap(img, width, height);
                return image;
            }
        }

        public static Bitmap GetImageMedium(Image img, string module)
        {
            UnitOfWork unitOfWork = new UnitOfWork();
            // Same rules as GetThumbnail, reading the row keyed "medium".
            var imageConfig = unitOfWork.ImageConfigRepository.GetImageConfigs().SingleOrDefault(a => a.Key == "medium" && a.Module == module);
            var width = imageConfig.Width ?? 0;
            var height = imageConfig.Height ?? 0;
            if (imageConfig.IsRatio == true && imageConfig.IsRatio != null)
            {
                height = (width * img.Height) / img.Width;
                var image = new Bitmap(img, width, height);
                return image;
            }
            else
            {
                var image = new Bitmap(img, width, height);
                return image;
            }
        }

        public static Bitmap GetImageLage(Image img, string module)
        {
            UnitOfWork unitOfWork = new UnitOfWork();
            // Same rules as GetThumbnail, reading the row keyed "large"; its output replaces the
            // original in the root folder.
            var imageConfig = unitOfWork.ImageConfigRepository.GetImageConfigs().SingleOrDefault(a => a.Key == "large" && a.Module == module);
            var width = imageConfig.Width ?? 0;
            var height = imageConfig.Height ?? 0;
            if (imageConfig.IsRatio == true && imageConfig.IsRatio != null)
            {
                height = (width * img.Height) / img.Width;
                var image = new Bitmap(img, width, height);
                return image;
            }
            else
            {
                var image = new Bitmap(img, width, height);
                return image;
            }
        }

        /// <summary>
        /// Builds scheme, host, port and application path from the current request, so it only
        /// works inside an HTTP request.
        /// </summary>
        public static string GetSiteRoot()
        {
            string port = HttpContext.Current.Request.ServerVariables["SERVER_PORT"];
            // Default ports are left out, so port 8080 becomes ":8080" and ports 80 and 443 add
            // nothing.
            if (port == null || port == "80" || port == "443")
            {
                port = "";
            }
            else
            {
                port = ":" + port;
            }

            string protocol = HttpContext.Current.Request.ServerVariables["SERVER_PORT_SECURE"];
            // SERVER_PORT_SECURE is "1" on HTTPS; a missing value or "0" means plain HTTP.
            if (protocol == null || protocol == "0")
            {
                protocol = "http://";
            }
            else
            {
                protocol = "https://";
            }

            string sOut = protocol + HttpContext.Current.Request.ServerVariables["SERVER_NAME"] + port + HttpContext.Current.Request.ApplicationPath;

            // An application path of "/" would leave a trailing slash, and this step removes it so
            // callers can append "/theme/..." directly.
            if (sOut.EndsWith("/"))
            {
                sOut = sOut.Substring(0, sOut.Length - 1);
            }

            return sOut;
        }

        /// <summary>
        /// Returns text unchanged when it is null or no longer than length; otherwise it cuts the
        /// text and drops the last, possibly broken, word.
        /// </summary>
        public static string TextClear(string text, int length)
        {
            string html = "";
            if (text != null && text.Length > length)
            {
                html = text;
                var newlength = text.Length;
                if (newlength > length)
                {
                    // The inner check always holds in this branch, so html is always the cut text
                    // with "..." appended.
                    html = text.Substring(0, length) + "...";
                }
                // Example with length 8: "hello world foo" becomes "hello wo...", which splits
                // into "hello" and "wo..."; removing the last part and appending "..." gives
                // "hello...". If the cut part has no space, the only part is removed and the
                // result is just "...".
                var arraycharacter = html.Split(' ').ToArray();
                var list = new List<string>(arraycharacter);
                list.RemoveAt(arraycharacter.Count() - 1);
                html = string.Join(" ", list);
                html += "...";
            }
            else
            {
                html = text;
            }
            return html;
        }

        /// <summary>
        /// Sends one HTML message through SMTP, signed in as the sender address.
        /// </summary>
        public static void SendEmail(EmailModel model)
        {
            bool isGmail = false;
            // SSL is enabled only when the host name contains "gmail"; every other host is
            // contacted without it.
            if (model.Host.Contains("gmail"))
            {
                isGmail = true;
            }
            // An invalid address throws here, outside the try, so the caller sees that exception.
            MailAddress fromMailAddress = new MailAddress(model.EmailFrom);
            MailAddress toMailAddress = new MailAddress(model.EmailTo);
            SmtpClient smtp = new SmtpClient
            {
                Host = model.Host,
                EnableSsl = isGmail,
                DeliveryMethod = SmtpDeliveryMethod.Network,
                Credentials = new NetworkCredential(fromMailAddress.Address, model.PasswordEmailFrom)
            };
            // The body goes out as the given HTML with no encoding, so callers must encode any
            // user input themselves.
            var bodyMail = MvcHtmlString.Create(model.EmailBody);
            using (MailMessage mail = new MailMessage(fromMailAddress, toMailAddress)
            {
                Subject = model.EmailSubject,
                Body = bodyMail.ToHtmlString(),
                IsBodyHtml = true
            })
            {
                try
                {
                    smtp.Send(mail);
                }
                catch
                {
                    // Any failure while sending is caught and the method returns normally, so
                    // callers get no sign that delivery failed.
                    return;
                }
            }
        }

        /// <summary>
        /// Returns 8 characters, each taken from the 36 uppercase letters and digits.
        /// </summary>
        public static string RandomCharecter()
        {
            string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            byte[] buffer = new byte[8];
            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(buffer);
            }
            // Each random byte is reduced modulo 36 to pick a character: byte 37 gives index 1,
            // which is 'B'.
            string result = new string(
                buffer.Select(b => characters[b % characters.Length])
                      .ToArray());
            return result;
        }

        public static string EncryptString(string message)
        {
            byte[] results;
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();

            // Step 1. We hash the passphrase using MD5
            // We use the MD5 hash generator as the result is a 128 bit byte array
            // which is a valid length for the TripleDES encoder we use below

            MD5CryptoServiceProvider hashProvider = new MD5CryptoServiceProvider();
            // The 16-byte MD5 digest serves as a two-key TripleDES key; DecryptString must derive
            // it from the same passphrase, or decryption fails.
            byte[] tdesKey = hashProvider.ComputeHash(utf8.GetBytes("ENCRYPTION_PASSPHRASE_PLACEHOLDER"));

            // Step 2. Create a new TripleDESCryptoServiceProvider object
            TripleDESCryptoServiceProvider tdesAlgorithm = new TripleDESCryptoServiceProvider();

            // Step 3. Setup the encoder
            tdesAlgorithm.Key = tdesKey;
            // The mode and padding must match DecryptString; with ECB and a fixed key, the same
            // message always gives the same output.
            tdesAlgorithm.Mode = CipherMode.ECB;
            tdesAlgorithm.Padding = PaddingMode.PKCS7;

            // Step 4. Convert the input string to a byte[]
            byte[] dataToEncrypt = utf8.GetBytes(message);

            // Step 5. Attempt to encrypt the string
            try
            {
                ICryptoTransform encryptor = tdesAlgorithm.CreateEncryptor();
                // PKCS7 pads up to a multiple of 8 bytes: a 5-byte message encrypts to 8 bytes (12
                // Base64 characters), and an 8-byte message to 16 bytes (24 characters).
                results = encryptor.TransformFinalBlock(dataToEncrypt, 0, dataToEncrypt.Length);
            }
            finally
            {
                // Clear the TripleDes and Hashprovider services of any sensitive information
                tdesAlgorithm.Clear();
                hashProvider.Clear();
            }

            // Step 6. Return the encrypted string as a base64 encoded string
            return Convert.ToBase64String(results);
        }

        public static string DecryptString(string Message)
        {
            byte[] Results;
            System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();

            // Step 1. We hash the passphrase using MD5
            // We use the MD5 hash generator as the result is a 128 bit byte array
            // which is a valid length for the TripleDES encoder we use below

            MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
            // The key is derived exactly as in EncryptString, which is what makes the two methods
            // inverses.
            byte[] TDESKey = HashProvider.ComputeHash(UTF8.GetBytes("ENCRYPTION_PASSPHRASE_PLACEHOLDER"));

            // Step 2. Create a new TripleDESCryptoServiceProvider object
            TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();

            // Step 3. Setup the decoder
            TDESAlgorithm.Key = TDESKey;
            TDESAlgorithm.Mode = CipherMode.ECB;
            TDESAlgorithm.Padding = PaddingMode.PKCS7;

            // Step 4. Convert the input string to a byte[]
            byte[] DataToDecrypt = Convert.FromBase64String(Message);

            // Step 5. Attempt to decrypt the string
            try
            {
                ICryptoTransform Decryptor = TDESAlgorithm.CreateDecryptor();
                // Input that is not valid Base64 throws FormatException before this point; data
                // that EncryptString did not produce usually fails the padding check here and
                // throws.
                Results = Decryptor.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
            }
            finally
            {
                // Clear the TripleDes and Hashprovider services of any sensitive information
                TDESAlgorithm.Clear();
                HashProvider.Clear();
            }
            // Step 6. Return the decrypted string in UTF8 format
            return UTF8.GetString(Results);
        }
    }
}
