/*
 * Extends the visual component DTO with the id of an exchange.
 */
namespace VallaLio.Solution.SmartLoyalty.Service.CmsContext
{
    public class VisualComponentExchangeDto : VisualComponentDto
    {
        public int ExchangeId { get; set; }
    }
}
