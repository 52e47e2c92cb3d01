/*
 * Flattens a DAL User entity into a model with identity, login credentials, name, contact details,
 * company and a language abbreviation.
 */
using MireTec.DAL;
using System.Web;

namespace MireTec.Models
{
    public class UserModel
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string PhoneNo { get; set; }
        public string Company { get; set; }
        public string LanguageAbbreviation { get; set; }

        /// <summary>
        /// Leaves every property at its default, so the model can be filled property by property.
        /// </summary>
        public UserModel()
        {
        }
        /// <summary>
        /// Copies each field from the entity. The entity's UserId becomes Id, and Password is
        /// copied exactly as the entity holds it.
        /// </summary>
        public UserModel(User user)
        {
            this.Id = user.UserId;
            this.Username = user.Username;
            this.Password = user.Password;
            this.FirstName = user.FirstName;
            this.LastName = user.LastName;
            this.Email = user.Email;
            this.Address = user.Address;
            this.PhoneNo = user.PhoneNo;
            this.Company = user.Company;
            this.LanguageAbbreviation = user.LanguageAbbreviation;
        }
    }


}
