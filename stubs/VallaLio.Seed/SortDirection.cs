// Stand-in for the VallaLio.Seed framework: the direction of a sort.
namespace VallaLio.Seed.NLayer.Data.Ordering
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
