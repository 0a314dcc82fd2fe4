using Garretor.Entities;
using Garretor.Example;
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
            preset.SetID(42);

            await repository.InsertAsync(preset, default);
            var fresh = await repository.InsertAsync(new User(), default);

            Assert.Equal(42, preset.ID);
            Assert.Equal(1, fresh.ID);
            Assert.Equal(new EntityBase[] { preset, fresh }, repository.Rows);
        }

        [Fact]
        public async Task DisposeReleasesTheStore()
        {
            var repository = new MemoryRepository(new SequenceIDGenerator());
            await repository.InsertAsync(new User(), default);

            repository.Dispose();

            Assert.Empty(repository.Rows);
        }
    }
}
