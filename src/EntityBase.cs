namespace Garretor.Entities
{
    /// <summary>
    /// 实体基类
    /// </summary>
    public abstract class EntityBase
    {
    }
}
