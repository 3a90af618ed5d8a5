/*
 * Checks that a component added and read back adapts to the DTO subclass named by its Type,
 * carrying the subtype's own id: Alliance gives AllianceBenefitId, Promotion gives PromotionId and
 * Exchange gives ExchangeId. A type with no subtype, such as HomeSlider, must come back as the
 * base VisualComponentDto.
 */
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using VallaLio.Solution.SmartLoyalty.Service.CmsContext;
using Xunit;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.Tests
{
    public class VisualComponentAdapterTests : Store
    {
        [Fact]
        public void EachSubtypeMapsToItsOwnDtoWithItsId()
        {
            var alliance = Component("Alliance", "Alliance");
            alliance.VisualComponentAllianceId = 3;
            var promotion = Component("Promotion", "Promotion");
            promotion.VisualComponentPromotionId = 4;
            var exchange = Component("Exchange", "Exchange");
            exchange.VisualComponentExchangeId = 5;
            // Each case adds its DTO, then loads it on a new context before adapting, so the
            // subtype comes from what was stored and not from the object just built.
            VisualComponentDto Read(VisualComponentDto dto) =>
                new VisualComponentService(NewContext()).GetVisualComponent(Add(dto).Id).AdaptToVisualComponentDto();

            Assert.Equal(3, Assert.IsType<VisualComponentAllianceDto>(Read(alliance)).AllianceBenefitId);
            Assert.Equal(4, Assert.IsType<VisualComponentPromotionDto>(Read(promotion)).PromotionId);
            Assert.Equal(5, Assert.IsType<VisualComponentExchangeDto>(Read(exchange)).ExchangeId);
            // IsType checks the exact type, so this fails if a plain component adapts to any
            // subclass of VisualComponentDto.
            Assert.IsType<VisualComponentDto>(Read(Component("Plain", "HomeSlider")));
        }
    }
}
