/*
 * Copies the fields of a DAL Product entity into a flat model: id, serial number, category, stock
 * and sold counts, view count, owning user, status flags and create and update timestamps. Most
 * values stay nullable, so an unset flag or count reads as null rather than false or zero, while
 * IsDeleted is a plain bool.
 */
using MireTec.DAL;
using System;
using System.Web;

namespace MireTec.Models
{
    public class ProductModel
    {
        public int Id { set; get; }
        public string SerialNumber { set; get; }
        public int? IdCategory { set; get; }
        public int? Quantity { set; get; }
        public int? QuantitySaled { set; get; }
        public int? Viewer { set; get; }
        public int? UserId { set; get; }
        public bool? Active { set; get; }
        public bool? IsHot { set; get; }
        public bool? IsSale { set; get; }
        public bool? IsNew { set; get; }
        public DateTime? DateCreate { set; get; }
        public DateTime? DateUpdate { set; get; }
        public bool IsDeleted { set; get; }

        /// <summary>
        /// Copies field by field and keeps no reference to the entity. A null product throws
        /// NullReferenceException at the first read.
        /// </summary>
        public ProductModel(Product product)
        {
            this.Id = product.Id;
            this.SerialNumber = product.SerialNumber;
            this.IdCategory = product.IdCategory;
            this.Quantity = product.Quantity;
            this.QuantitySaled = product.QuantitySaled;
            this.Viewer = product.Viewer;
            this.UserId = product.UserId;
            this.Active = product.Active;
            this.IsHot = product.IsHot;
            this.IsSale = product.IsSale;
            this.IsNew = product.IsNew;
            this.DateCreate = product.DateCreate;
            this.DateUpdate = product.DateUpdate;
            this.IsDeleted = product.IsDeleted;
        }
    }
}
