namespace Garretor.Repositories
{
    /// <summary>
    /// 排序
    /// </summary>
    public interface IOrderBy<TEntity>
    {
    }
}
