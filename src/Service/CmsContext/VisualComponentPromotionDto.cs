/*
 * Extends the visual component DTO with the id of a promotion.
 */
namespace VallaLio.Solution.SmartLoyalty.Service.CmsContext
{
    public class VisualComponentPromotionDto : VisualComponentDto
    {
        public int PromotionId { get; set; }
    }
}
