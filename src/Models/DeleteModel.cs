/*
 * Carries the outcome of a delete: a success flag and an alert message.
 */
using System.Web;

namespace MireTec.Models
{
    public class DeleteModel
    {
        public bool result { get; set; }
        public string alert { get; set; }
    }
}
