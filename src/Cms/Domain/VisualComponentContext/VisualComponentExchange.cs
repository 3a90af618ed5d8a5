/*
 * Visual component variant that also stores an exchange id.
 */
namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext
{
    public class VisualComponentExchange : VisualComponent
    {
        public int ExchangeId { get; set; }
    }
}
