/*
 * Pairs a field name with a sort direction; a list of these is passed to the component query.
 */
using VallaLio.Seed.NLayer.Data.Ordering;

namespace VallaLio.Solution.SmartLoyalty.Service.BaseDto
{
    public class SortInfo
    {
        public string Field { get; set; }
        public SortDirection Direction { get; set; }
    }
}
