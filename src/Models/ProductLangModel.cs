/*
 * Holds one product's content for one language, keyed by product id and language id: name, alias,
 * summary, description, price and virtual price, meta tags and a deleted flag.
 */
using System.Web;

namespace MireTec.Models
{
    public class ProductLangModel
    {
        public int IdProduct { get; set; }
        public int IdLang { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public double Price { get; set; }
        public double VirtualPrice { get; set; }
        public string MetaKeyword { get; set; }
        public string MetaDescription { get; set; }
        public bool IsDeleted { get; set; }
    }
}
