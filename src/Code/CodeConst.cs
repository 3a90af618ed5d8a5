/*
 * Nested static classes group constant codes; the example passes MktCampaign.Code to
 * CountTagOccurrences.
 */
namespace VallaLio.Solution.SmartLoyalty.Code
{
    public static class CodeConst
    {
        public static class TagDomainTypeTable
        {
            public static class MktCampaign
            {
                public const string Code = "MktCampaign";
            }
        }
    }
}
