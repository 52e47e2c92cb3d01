/*
 * Builds SQL from the entity type by reflection when the repository is constructed. Reads then run
 * at once, each on a fresh connection, while writes become closures queued on the unit of work.
 * Because reads use their own connection, they do not see changes still waiting for Save.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dapper;

namespace MireTec.DAL
{
    /// <summary>
    /// Reads and writes one table whose columns are the entity's plain properties; the entity's
    /// repository names the calls. Writes wait in the unit of work until Save().
    /// </summary>
    public class Repository<T> where T : class
    {
        protected readonly UnitOfWork unitOfWork;
        private readonly string table;
        private readonly PropertyInfo key;
        private readonly bool keyGenerated;
        private readonly PropertyInfo[] columns;

        protected Repository(UnitOfWork unitOfWork, string table, string key = "Id", bool keyGenerated = true)
        {
            this.unitOfWork = unitOfWork;
            this.table = table;
            this.key = typeof(T).GetProperty(key);
            this.keyGenerated = keyGenerated;
            // Value types, nullable ones included, and strings count as columns; for Category this
            // keeps Id, Name, IdParent, Active, DateCreate and DateUpdate and drops Products.
            columns = typeof(T).GetProperties().Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string)).ToArray();
        }

        protected List<T> Query(string where = "", object param = null)
        {
            using (var connection = UnitOfWork.Open())
            {
                // The where text is appended raw after the table name, so it may carry just an
                // ORDER BY; param binds its @ names.
                return connection.Query<T>("SELECT * FROM " + table + " " + where, param).ToList();
            }
        }

        protected T GetByID(object id)
        {
            return Query("WHERE " + key.Name + " = @id", new { id }).SingleOrDefault();
        }

        protected void Insert(T entity)
        {
            // A generated key is left out. Category inserts Name, IdParent, Active, DateCreate and
            // DateUpdate from the matching @ parameters, and RETURNING Id hands back the new key.
            var inserted = columns.Where(p => !keyGenerated || p != key).ToList();
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", table,
                string.Join(", ", inserted.Select(p => p.Name)), string.Join(", ", inserted.Select(p => "@" + p.Name)));
            if (keyGenerated)
            {
                sql += " RETURNING " + key.Name;
            }
            unitOfWork.Add((connection, transaction) =>
            {
                if (keyGenerated)
                {
                    // The new key is written onto the entity only when Save runs this closure, so
                    // entity.Id stays 0 until then.
                    key.SetValue(entity, connection.ExecuteScalar<int>(sql, entity, transaction));
                }
                else
                {
                    connection.Execute(sql, entity, transaction);
                }
            });
        }

        protected void Update(T entity)
        {
            // Every non-key column is written, so a property left null on the entity overwrites
            // the stored value.
            string sql = string.Format("UPDATE {0} SET {1} WHERE {2} = @{2}", table,
                string.Join(", ", columns.Where(p => p != key).Select(p => p.Name + " = @" + p.Name)), key.Name);
            unitOfWork.Add((connection, transaction) => connection.Execute(sql, entity, transaction));
        }

        protected void Delete(object id)
        {
            string sql = "DELETE FROM " + table + " WHERE " + key.Name + " = @id";
            unitOfWork.Add((connection, transaction) => connection.Execute(sql, new { id }, transaction));
        }

        /// <summary>
        /// Commits the changes queued by every repository sharing this unit of work, not only this
        /// one's.
        /// </summary>
        public void Save()
        {
            unitOfWork.Save();
        }
    }
}
