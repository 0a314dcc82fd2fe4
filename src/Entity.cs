namespace Garretor.Entities
{
    /// <summary>
    /// 带 long ID 的实体
    /// </summary>
    public abstract class Entity : EntityBase
    {
        public long ID { get; private set; }

        public void SetID(long id)
        {
            ID = id;
        }
    }
}
