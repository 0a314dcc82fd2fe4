namespace Garretor.Distributed.ID
{
    /// <summary>
    /// ID 生成器
    /// </summary>
    public interface IIDGenerator<T>
    {
        T Create();
    }
}
