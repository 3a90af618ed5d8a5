// Stand-in for the VallaLio.Seed framework: base of every entity, keyed by an int the store assigns.
namespace VallaLio.Seed.NLayer.Domain
{
    public abstract class EntityAutoInc
    {
        public int Id { get; set; }
    }
}
