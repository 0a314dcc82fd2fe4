/*
 * Abstract repository that gives entities an ID before handing them to store-specific insert
 * methods that subclasses implement, along with the rest of the delete, update, get, count and
 * paged-list operations. The two `Entity` insert methods read the `IDGenerator` that a subclass
 * assigns, so it must be set before inserting an entity whose ID is zero. They then pass the
 * entity to an abstract `EntityBase` overload. Disposal follows the usual
 * `Dispose`/`Dispose(bool)` pattern.
 */
using Garretor.Distributed.ID;
using Garretor.Entities;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Garretor.Repositories
{
    public abstract class RepositoryBase : IRepository, IDisposable
    {
        /// <summary>
        /// ID 生成器
        /// </summary>
        protected IIDGenerator<long> IDGenerator { get; set; }

        /// <summary>
        /// 对象是否被释放
        /// </summary>
        protected bool DisposedValue;

        /// <summary>
        /// A zero ID is treated as unassigned and replaced by a generated one. A nonzero ID is
        /// passed back to `SetID` unchanged.
        /// </summary>
        public virtual async Task<TEntity> InsertAsync<TEntity>(TEntity entity, CancellationToken cancellationToken)
            where TEntity : Entity, new()
        {
            long id = entity.ID;
            if (entity.ID.Equals(default(long)))
            {
                id = IDGenerator.Create();
            }
            entity.SetID(id);
            // The cast to `EntityBase` selects the abstract overload. Without it, a `TEntity`
            // argument binds to this method again and recurses.
            return await InsertAsync<TEntity>((EntityBase)entity, cancellationToken);
        }

        /// <summary>
        /// When called through the method above, the entity already carries its final ID.
        /// </summary>
        public abstract Task<TEntity> InsertAsync<TEntity>(EntityBase entity, CancellationToken cancellationToken) where TEntity : EntityBase, new();

        /// <summary>
        /// Fills in missing IDs in place and hands the entities to the store's own insert; entities
        /// that already hold a nonzero ID keep it.
        /// </summary>
        public virtual async Task<IEnumerable<TEntity>> InsertManyAsync<TEntity>(IEnumerable<TEntity> entities, CancellationToken cancellationToken) where TEntity : Entity, new()
        {
            // Copying into a list enumerates the input once, so the entities given IDs here are
            // the same objects passed on. A lazy sequence enumerated again could produce new
            // objects with zero IDs.
            entities = new List<TEntity>(entities);
            entities.ForEach(entity =>
            {
                if (entity.ID.Equals(default(long)))
                {
                    entity.SetID(IDGenerator.Create());
                }
            });

            // The covariant cast to `IEnumerable<EntityBase>` routes to the abstract batch insert
            // rather than back into this method.
            return await InsertManyAsync<TEntity>((IEnumerable<EntityBase>)entities, cancellationToken);
        }

        public abstract Task<IEnumerable<TEntity>> InsertManyAsync<TEntity>(IEnumerable<EntityBase> entities, CancellationToken cancellationToken) where TEntity : EntityBase, new();

        public abstract Task<int> DeleteAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken) where TEntity : EntityBase, new();
        public abstract Task<int> DeleteAsync<TEntity>(long id, CancellationToken cancellationToken = default) where TEntity : Entity, new();
        public abstract Task<int> DeleteManyAsync<TEntity>(IEnumerable<long> ids, CancellationToken cancellationToken = default) where TEntity : Entity, new();
        public abstract Task<int> UpdateAsync<TEntity>(TEntity entity, CancellationToken cancellationToken) where TEntity : EntityBase, new();
        public abstract Task<int> UpdateManyAsync<TEntity>(IEnumerable<TEntity> entities, CancellationToken cancellationToken) where TEntity : EntityBase, new();
        public abstract Task<TEntity> GetAsync<TEntity>(long id, bool includeDetails, CancellationToken cancellationToken) where TEntity : Entity, new();
        public abstract Task<TEntity> GetAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, bool includeDetails, CancellationToken cancellationToken) where TEntity : EntityBase, new();
        public abstract Task<long> GetCountAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken) where TEntity : EntityBase, new();
        public abstract Task<(List<TEntity>, long)> GetListAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, int pageIndex, int pageSize, bool includeDetails, CancellationToken cancellationToken) where TEntity : EntityBase, new();
        public abstract Task<(List<TEntity>, long)> GetListAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, Action<IOrderBy<TEntity>> orderBy, int pageIndex, int pageSize, bool includeDetails, CancellationToken cancellationToken) where TEntity : EntityBase, new();
        /// <summary>
        /// Does nothing here; subclasses override it to release their resources, and can track this
        /// with `DisposedValue`.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared here, so this only matters for subclasses that add one.
            GC.SuppressFinalize(this);
        }
    }
}
