/*
 * Per-table repositories built on Repository<T>, each passing its table name and, where needed,
 * its key column and whether that key is generated. Reads run at once with the WHERE and ORDER BY
 * fragments given here. Inserts, updates and deletes are queued in the shared UnitOfWork until
 * Save. The by-Id lookups of categories, product types and news categories reach sibling
 * repositories through that unit of work to fill their child lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace MireTec.DAL
{
    public class CategoryRepository : Repository<Category>
    {
        public CategoryRepository(UnitOfWork unitOfWork) : base(unitOfWork, "category") { }

        public IEnumerable<Category> GetCategories() { return Query("ORDER BY Id"); }

        public Category GetCategoryByID(int id)
        {
            // GetByID returns null when no row has this Id, and the product lookup is then
            // skipped, so callers get null rather than an empty category.
            var category = GetByID(id);
            if (category != null)
            {
                // GetProductsWhere adds no IsDeleted filter, so products marked deleted are listed
                // too; the anonymous object binds @id.
                category.Products = unitOfWork.ProductRepository.GetProductsWhere("WHERE IdCategory = @id", new { id });
            }
            return category;
        }

        public void InsertCategory(Category category) { Insert(category); }
        public void UpdateCategory(Category category) { Update(category); }
        /// <summary>
        /// Queues the delete only; products whose IdCategory points here are not touched, and
        /// nothing reaches the database before Save.
        /// </summary>
        public void DeleteCategory(int id) { Delete(id); }
    }

    public class ProductTypeRepository : Repository<ProductType>
    {
        public ProductTypeRepository(UnitOfWork unitOfWork) : base(unitOfWork, "producttype") { }

        public IEnumerable<ProductType> GetProductTypes() { return Query("ORDER BY Id"); }

        public ProductType GetProductTypeById(int id)
        {
            var productType = GetByID(id);
            if (productType != null)
            {
                // Products link to a type through their Type column.
                productType.Products = unitOfWork.ProductRepository.GetProductsWhere("WHERE Type = @id", new { id });
            }
            return productType;
        }

        public void InsertProductType(ProductType productType) { Insert(productType); }
        public void UpdateProductType(ProductType productType) { Update(productType); }
        public void DeleteProductType(int id) { Delete(id); }
    }

    public class NewsCategoryRepository : Repository<NewsCategory>
    {
        public NewsCategoryRepository(UnitOfWork unitOfWork) : base(unitOfWork, "newscategory") { }

        public IEnumerable<NewsCategory> GetNewsCategories() { return Query("ORDER BY Id"); }

        public NewsCategory GetNewsCategoryByID(int id)
        {
            var newsCategory = GetByID(id);
            if (newsCategory != null)
            {
                newsCategory.News = unitOfWork.NewsRepository.GetNews(id);
            }
            return newsCategory;
        }

        public void InsertNewsCategory(NewsCategory newsCategory) { Insert(newsCategory); }
        public void UpdateNewsCategory(NewsCategory newsCategory) { Update(newsCategory); }
        public void DeleteNewsCategory(int id) { Delete(id); }
    }

    public class ProductRepository : Repository<Product>
    {
        public ProductRepository(UnitOfWork unitOfWork) : base(unitOfWork, "product") { }

        /// <summary>
        /// The fragment must be empty or start with WHERE, because ORDER BY Id is appended after
        /// it.
        /// </summary>
        internal List<Product> GetProductsWhere(string where, object param) { return Query(where + " ORDER BY Id", param); }

        /// <summary>
        /// All three public list overloads hide IsDeleted rows. For example, GetProducts(true) runs
        /// WHERE NOT IsDeleted ORDER BY Sort, Id, so products with equal Sort fall back to Id
        /// order.
        /// </summary>
        public IEnumerable<Product> GetProducts() { return Query("WHERE NOT IsDeleted ORDER BY Id"); }
        public IEnumerable<Product> GetProducts(int categoryId) { return Query("WHERE NOT IsDeleted AND IdCategory = @categoryId ORDER BY Id", new { categoryId }); }
        public IEnumerable<Product> GetProducts(bool orderBySort) { return Query("WHERE NOT IsDeleted ORDER BY " + (orderBySort ? "Sort, Id" : "Id")); }
        /// <summary>
        /// Unlike the lists, this returns a product even when IsDeleted is set.
        /// </summary>
        public Product GetProductByID(int id) { return GetByID(id); }
        public void InsertProduct(Product product) { Insert(product); }
        /// <summary>
        /// Setting IsDeleted and saving through this update is what hides a product from the
        /// GetProducts lists.
        /// </summary>
        public void UpdateProduct(Product product) { Update(product); }
    }

    public class ProductImageRepository : Repository<ProductImage>
    {
        public ProductImageRepository(UnitOfWork unitOfWork) : base(unitOfWork, "productimage") { }

        public ProductImage GetProductImageByID(int id) { return GetByID(id); }
        public IEnumerable<ProductImage> GetProductImagesByProductId(int productId) { return Query("WHERE IdProduct = @productId ORDER BY Id", new { productId }); }
        public void InsertProductImage(ProductImage image) { Insert(image); }
        public void UpdateProductImage(ProductImage image) { Update(image); }
        public void DeleteProductImage(int id) { Delete(id); }

        /// <summary>
        /// Queues one DELETE per image in enumeration order; an empty sequence queues nothing, and
        /// all of them run in one transaction at Save.
        /// </summary>
        public void DeleteProductImage(IEnumerable<ProductImage> images)
        {
            foreach (var image in images)
            {
                Delete(image.Id);
            }
        }
    }

    public class NewsRepository : Repository<News>
    {
        public NewsRepository(UnitOfWork unitOfWork) : base(unitOfWork, "news") { }

        public IEnumerable<News> GetNews() { return Query("ORDER BY Id"); }
        public IEnumerable<News> GetNews(int newsCategoryId) { return Query("WHERE IdNewsCategory = @newsCategoryId ORDER BY Id", new { newsCategoryId }); }
        public News GetNewsByID(int id) { return GetByID(id); }
        public void InsertNews(News news) { Insert(news); }
        public void UpdateNews(News news) { Update(news); }
        public void DeleteNews(int id) { Delete(id); }
    }

    public class ModuleRepository : Repository<Module>
    {
        /// <summary>
        /// The key is not generated here, so InsertModule writes the Id the caller set.
        /// </summary>
        public ModuleRepository(UnitOfWork unitOfWork) : base(unitOfWork, "module", "Id", false) { }

        public Module GetModuleByID(int id) { return GetByID(id); }
        public void InsertModule(Module module) { Insert(module); }
        public void UpdateModule(Module module) { Update(module); }
    }

    public class SliderPartnerRepository : Repository<SliderPartner>
    {
        public SliderPartnerRepository(UnitOfWork unitOfWork) : base(unitOfWork, "sliderpartner") { }

        public IEnumerable<SliderPartner> GetSliderPartners() { return Query("ORDER BY Id"); }
        public SliderPartner GetSliderPartnerByID(int id) { return GetByID(id); }
        public void InsertSliderPartner(SliderPartner sliderPartner) { Insert(sliderPartner); }
        public void UpdateSliderPartner(SliderPartner sliderPartner) { Update(sliderPartner); }
        public void DeleteSliderPartner(int id) { Delete(id); }
    }

    public class ConfigRepository : Repository<Config>
    {
        public ConfigRepository(UnitOfWork unitOfWork) : base(unitOfWork, "config", "Id", false) { }

        /// <summary>
        /// No ORDER BY, so rows come back in whatever order the database returns them.
        /// </summary>
        public IEnumerable<Config> GetConfigs() { return Query(); }

        /// <summary>
        /// Queues one UPDATE per entry, matched on its string Id; the affected-row count is
        /// ignored, so an Id with no row changes nothing and raises no error.
        /// </summary>
        public void UpdateConfig(IEnumerable<Config> configs)
        {
            foreach (var config in configs)
            {
                Update(config);
            }
        }
    }

    public class ImageConfigRepository : Repository<ImageConfig>
    {
        public ImageConfigRepository(UnitOfWork unitOfWork) : base(unitOfWork, "imageconfig") { }

        public IEnumerable<ImageConfig> GetImageConfigs() { return Query(); }
    }

    public class UserRepository : Repository<User>
    {
        public UserRepository(UnitOfWork unitOfWork) : base(unitOfWork, "users", "UserId") { }

        public IEnumerable<User> GetUsers() { return Query(); }
        /// <summary>
        /// SingleOrDefault gives null for an unknown username and throws if two rows share it.
        /// </summary>
        public User GetUserByUsername(string username) { return Query("WHERE Username = @username", new { username }).SingleOrDefault(); }
        public void UpdateUser(User user) { Update(user); }
    }
}
