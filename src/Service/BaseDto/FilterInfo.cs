/*
 * Names a filter spec and its value, for example Tag with the value "sale" in the example's query.
 */
namespace VallaLio.Solution.SmartLoyalty.Service.BaseDto
{
    public class FilterInfo
    {
        public string Spec { get; set; }
        public string Value { get; set; }
    }
}
