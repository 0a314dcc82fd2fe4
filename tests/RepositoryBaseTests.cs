/*
 * Checks, with the example's in-memory repository and a fresh counter per test, that inserts keep
 * a preset nonzero ID, give zero IDs the generator's next value, store entities in call order, and
 * that Dispose empties the stored rows.
 */
using Garretor.Entities;
using Garretor.Example;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Garretor.Tests
{
    public class RepositoryBaseTests
    {
        [Fact]
        public async Task InsertAsyncKeepsANonzeroIDAndGivesZeroTheNext()
        {
            using var repository = new MemoryRepository(new SequenceIDGenerator());
            var preset = new User();
            // Preset 42 must survive the insert without using up a generator value, so the next
            // new User still gets 1.
            preset.SetID(42);

            await repository.InsertAsync(preset, default);
            var fresh = await repository.InsertAsync(new User(), default);

            Assert.Equal(42, preset.ID);
            Assert.Equal(1, fresh.ID);
            Assert.Equal(new EntityBase[] { preset, fresh }, repository.Rows);
        }

        [Fact]
        public async Task InsertManyAsyncFillsMissingIDsAndStoresAll()
        {
            using var repository = new MemoryRepository(new SequenceIDGenerator());
            var users = new List<User> { new User(), new User(), new User() };
            // The middle user keeps 42 while the others take 1 and 2 in list order.
            users[1].SetID(42);

            var stored = await repository.InsertManyAsync(users, default);

            Assert.Equal(new long[] { 1, 42, 2 }, stored.Select(user => user.ID));
            Assert.Equal(users, repository.Rows);

            // A lazy sequence works too, and IDs continue from the same generator: after 1 and 2,
            // the two new Users get 3 and 4.
            var lazy = await repository.InsertManyAsync(Enumerable.Range(0, 2).Select(_ => new User()), default);

            Assert.Equal(new long[] { 3, 4 }, lazy.Select(user => user.ID));
        }

        [Fact]
        public async Task DisposeReleasesTheStore()
        {
            var repository = new MemoryRepository(new SequenceIDGenerator());
            await repository.InsertAsync(new User(), default);

            // Called directly rather than through using, so Rows can still be checked after
            // disposal.
            repository.Dispose();

            Assert.Empty(repository.Rows);
        }
    }
}
