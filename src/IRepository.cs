/*
 * Declares IRepository, an interface with no members.
 */
namespace Garretor.Repositories
{
    public interface IRepository
    {
    }
}
