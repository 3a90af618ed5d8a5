/*
 * Visual component variant that also stores a promotion id.
 */
namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext
{
    public class VisualComponentPromotion : VisualComponent
    {
        public int PromotionId { get; set; }
    }
}
