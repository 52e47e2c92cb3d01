/*
 * Plain row classes that the generic repository maps column for column. Every value-type or string
 * property is read by Dapper and written by the generated INSERT and UPDATE statements. The
 * IEnumerable properties are not columns; only the matching repository's by-Id lookup fills them.
 * Most columns are nullable, so a missing value reads as null rather than a default. Every class
 * is keyed by an int Id except User, keyed by UserId, and Config, whose Id is a string.
 */
using System;
using System.Collections.Generic;

namespace MireTec.DAL
{
    public class Category
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? IdParent { get; set; }
        public bool? Active { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
        /// <summary>
        /// Filled only by CategoryRepository.GetCategoryByID, with every product whose IdCategory
        /// matches, marked deleted or not; null when the category is read any other way.
        /// </summary>
        public IEnumerable<Product> Products { get; set; }
    }

    public class ProductType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool? Active { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
        /// <summary>
        /// Set only by ProductTypeRepository.GetProductTypeById, from the products whose Type
        /// column equals this Id.
        /// </summary>
        public IEnumerable<Product> Products { get; set; }
    }

    public class NewsCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? IdParent { get; set; }
        public bool? Active { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
        /// <summary>
        /// Set only by NewsCategoryRepository.GetNewsCategoryByID, with the news whose
        /// IdNewsCategory equals this Id.
        /// </summary>
        public IEnumerable<News> News { get; set; }
    }

    public class Product
    {
        public int Id { get; set; }
        public string SerialNumber { get; set; }
        public int? IdCategory { get; set; }
        /// <summary>
        /// Holds a ProductType Id; ProductTypeRepository matches products to their type through
        /// this column.
        /// </summary>
        public int? Type { get; set; }
        public int? Quantity { get; set; }
        public int? QuantitySaled { get; set; }
        public int? Viewer { get; set; }
        public int? UserId { get; set; }
        public double? Price { get; set; }
        public string Description { get; set; }
        public int? Sort { get; set; }
        public bool? Active { get; set; }
        public bool? IsHot { get; set; }
        public bool? IsSale { get; set; }
        public bool? IsNew { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
        /// <summary>
        /// Unlike the other flags this is not nullable. The GetProducts overloads filter on NOT
        /// IsDeleted, while GetProductByID and the category and type lookups return rows whatever
        /// its value.
        /// </summary>
        public bool IsDeleted { get; set; }
    }

    public class ProductImage
    {
        public int Id { get; set; }
        public int IdProduct { get; set; }
        public string Image { get; set; }
        public bool? Avatar { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
    }

    public class News
    {
        public int Id { get; set; }
        public int? IdNewsCategory { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Image { get; set; }
        public string AttachedFile { get; set; }
        public bool? Active { get; set; }
        public bool? IsHot { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
    }

    public class Module
    {
        /// <summary>
        /// ModuleRepository does not generate this key, so the caller sets it before InsertModule.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public string Content { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
    }

    public class SliderPartner
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public bool? Active { get; set; }
    }

    public class Config
    {
        /// <summary>
        /// A string key supplied by the caller; ConfigRepository matches its updates on it.
        /// </summary>
        public string Id { get; set; }
        public string Value { get; set; }
    }

    public class ImageConfig
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string Module { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
        public bool? IsRatio { get; set; }
    }

    public class User
    {
        /// <summary>
        /// UserRepository keys on this column in place of Id, so updates are matched on UserId.
        /// </summary>
        public int UserId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string PhoneNo { get; set; }
        public string Company { get; set; }
        public string LanguageAbbreviation { get; set; }
    }
}
