/*
 * Visual component variant that also stores an alliance benefit id.
 */
namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext
{
    public class VisualComponentAlliance : VisualComponent
    {
        public int AllianceBenefitId { get; set; }
    }
}
