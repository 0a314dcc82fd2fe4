/*
 * Stores one User per command-line argument in an in-memory list, then prints each stored row as
 * its ID and name. SequenceIDGenerator hands out 1, 2, 3 and so on, and MemoryRepository receives
 * it in its constructor and keeps inserted entities in Rows in call order. Only the two insert
 * methods store anything; every query, update and delete override throws NotSupportedException.
 * Disposing the repository empties Rows, so Main reads the rows inside its using block.
 */
using Garretor.Distributed.ID;
using Garretor.Entities;
using Garretor.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Garretor.Example
{
    public class User : Entity
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// 从 1 开始递增的 ID 生成器
    /// </summary>
    public class SequenceIDGenerator : IIDGenerator<long>
    {
        /// <summary>
        /// Last value handed out; it starts at 0, so the first Create returns 1.
        /// </summary>
        private long _last;

        /// <summary>
        /// Interlocked.Increment adds one atomically and returns the new value, so concurrent
        /// callers each get a distinct number; past long.MaxValue it wraps to long.MinValue.
        /// </summary>
        public long Create() => Interlocked.Increment(ref _last);
    }

    /// <summary>
    /// A caller's store, in memory: it keeps only what RepositoryBase hands it.
    /// </summary>
    public class MemoryRepository : RepositoryBase
    {
        /// <summary>
        /// Holds the inserted objects themselves, not copies, in insertion order; it stays readable
        /// after Dispose.
        /// </summary>
        public List<EntityBase> Rows { get; } = new List<EntityBase>();

        public MemoryRepository(IIDGenerator<long> idGenerator)
        {
            // The tests expect inserts to give each entity whose ID is zero the next value of this
            // generator.
            IDGenerator = idGenerator;
        }

        public override Task<TEntity> InsertAsync<TEntity>(EntityBase entity, CancellationToken cancellationToken)
        {
            Rows.Add(entity);
            // Returns the same object cast to TEntity; the cast throws InvalidCastException if the
            // entity is not a TEntity.
            return Task.FromResult((TEntity)entity);
        }

        public override Task<IEnumerable<TEntity>> InsertManyAsync<TEntity>(IEnumerable<EntityBase> entities, CancellationToken cancellationToken)
        {
            Rows.AddRange(entities);
            // AddRange enumerates entities to store them, while Cast is lazy and converts each
            // item only when the caller reads it.
            return Task.FromResult(entities.Cast<TEntity>());
        }

        public override Task<int> DeleteAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken) => throw new NotSupportedException();
        public override Task<int> DeleteAsync<TEntity>(long id, CancellationToken cancellationToken) => throw new NotSupportedException();
        public override Task<int> DeleteManyAsync<TEntity>(IEnumerable<long> ids, CancellationToken cancellationToken) => throw new NotSupportedException();
        public override Task<int> UpdateAsync<TEntity>(TEntity entity, CancellationToken cancellationToken) => throw new NotSupportedException();
        public override Task<int> UpdateManyAsync<TEntity>(IEnumerable<TEntity> entities, CancellationToken cancellationToken) => throw new NotSupportedException();
        public override Task<TEntity> GetAsync<TEntity>(long id, bool includeDetails, CancellationToken cancellationToken) => throw new NotSupportedException();
        public override Task<TEntity> GetAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, bool includeDetails, CancellationToken cancellationToken) => throw new NotSupportedException();
        public override Task<long> GetCountAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken) => throw new NotSupportedException();
        public override Task<(List<TEntity>, long)> GetListAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, int pageIndex, int pageSize, bool includeDetails, CancellationToken cancellationToken) => throw new NotSupportedException();
        public override Task<(List<TEntity>, long)> GetListAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, Action<IOrderBy<TEntity>> orderBy, int pageIndex, int pageSize, bool includeDetails, CancellationToken cancellationToken) => throw new NotSupportedException();

        /// <summary>
        /// Empties Rows whatever the disposing flag is; the list object itself remains usable
        /// afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Rows.Clear();
        }
    }

    public static class Program
    {
        public static async Task Main(string[] args)
        {
            using (var repository = new MemoryRepository(new SequenceIDGenerator()))
            {
                // With no arguments nothing is inserted and the loop below prints nothing.
                if (args.Length > 0)
                {
                    await repository.InsertAsync(new User { Name = args[0] }, CancellationToken.None);
                    // ToList builds every User before the call; for arguments "a b c", a goes
                    // through InsertAsync and b, c through InsertManyAsync, printing "1 a", "2 b",
                    // "3 c".
                    await repository.InsertManyAsync(args.Skip(1).Select(name => new User { Name = name }).ToList(), CancellationToken.None);
                }
                // The User loop variable casts each row, which holds because only Users are
                // inserted above.
                foreach (User user in repository.Rows)
                {
                    Console.WriteLine($"{user.ID} {user.Name}");
                }
            }
        }
    }
}
