/*
 * Gives a set of lazily created repositories a shared queue of pending writes and a connection
 * factory. Repositories read through Open on their own connections and queue writes with Add. Save
 * replays the queue, in the order it was filled, on one connection inside one transaction, then
 * empties it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Npgsql;

namespace MireTec.DAL
{
    /// <summary>
    /// Holds the repositories of one request. Their Insert, Update and Delete calls wait here and take
    /// effect together, in one transaction, at the next Save() of any of them.
    /// </summary>
    public class UnitOfWork
    {
        /// <summary>
        /// Each entry runs one statement on the connection and transaction that Save supplies; list
        /// order is execution order.
        /// </summary>
        private readonly List<Action<IDbConnection, IDbTransaction>> changes = new List<Action<IDbConnection, IDbTransaction>>();

        private CategoryRepository categoryRepository;
        private ProductTypeRepository productTypeRepository;
        private NewsCategoryRepository newsCategoryRepository;
        private ProductRepository productRepository;
        private ProductImageRepository productImageRepository;
        private NewsRepository newsRepository;
        private ModuleRepository moduleRepository;
        private SliderPartnerRepository sliderPartnerRepository;
        private ConfigRepository configRepository;
        private ImageConfigRepository imageConfigRepository;
        private UserRepository userRepository;

        /// <summary>
        /// Each repository is created on first access and then reused, and each points back to this
        /// instance, so their writes share one queue.
        /// </summary>
        public CategoryRepository CategoryRepository { get { return categoryRepository ?? (categoryRepository = new CategoryRepository(this)); } }
        public ProductTypeRepository ProductTypeRepository { get { return productTypeRepository ?? (productTypeRepository = new ProductTypeRepository(this)); } }
        public NewsCategoryRepository NewsCategoryRepository { get { return newsCategoryRepository ?? (newsCategoryRepository = new NewsCategoryRepository(this)); } }
        public ProductRepository ProductRepository { get { return productRepository ?? (productRepository = new ProductRepository(this)); } }
        public ProductImageRepository ProductImageRepository { get { return productImageRepository ?? (productImageRepository = new ProductImageRepository(this)); } }
        public NewsRepository NewsRepository { get { return newsRepository ?? (newsRepository = new NewsRepository(this)); } }
        public ModuleRepository ModuleRepository { get { return moduleRepository ?? (moduleRepository = new ModuleRepository(this)); } }
        public SliderPartnerRepository SliderPartnerRepository { get { return sliderPartnerRepository ?? (sliderPartnerRepository = new SliderPartnerRepository(this)); } }
        public ConfigRepository ConfigRepository { get { return configRepository ?? (configRepository = new ConfigRepository(this)); } }
        public ImageConfigRepository ImageConfigRepository { get { return imageConfigRepository ?? (imageConfigRepository = new ImageConfigRepository(this)); } }
        public UserRepository UserRepository { get { return userRepository ?? (userRepository = new UserRepository(this)); } }

        internal static IDbConnection Open()
        {
            // Reads the connection string named MireTec from the application configuration and
            // returns the connection already open; the caller disposes it.
            var connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["MireTec"].ConnectionString);
            connection.Open();
            return connection;
        }

        internal void Add(Action<IDbConnection, IDbTransaction> change)
        {
            changes.Add(change);
        }

        /// <summary>
        /// With nothing queued, this still opens a connection and commits an empty transaction.
        /// </summary>
        public void Save()
        {
            using (var connection = Open())
            using (var transaction = connection.BeginTransaction())
            {
                foreach (var change in changes)
                {
                    // If a change throws, Commit is skipped and disposing the transaction rolls
                    // back what ran; Clear is skipped too, so the changes stay queued.
                    change(connection, transaction);
                }
                transaction.Commit();
            }
            // Clearing after the commit keeps the next Save from replaying the same statements.
            changes.Clear();
        }
    }
}
