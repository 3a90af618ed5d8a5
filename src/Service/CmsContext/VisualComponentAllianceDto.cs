/*
 * Extends the visual component DTO with the id of an alliance benefit.
 */
namespace VallaLio.Solution.SmartLoyalty.Service.CmsContext
{
    public class VisualComponentAllianceDto : VisualComponentDto
    {
        public int AllianceBenefitId { get; set; }
    }
}
