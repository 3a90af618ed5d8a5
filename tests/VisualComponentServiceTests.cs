using System.Linq;
using VallaLio.Seed.ExceptionHandling;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using VallaLio.Solution.SmartLoyalty.Service.CmsContext;
using Xunit;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.Tests
{
    public class VisualComponentServiceTests : Store
    {
        [Fact]
        public void AddedComponentIsReadBackAsItsSubtypeWithOnlyItsActiveLink()
        {
            var dto = Component("Summer", "Promotion", "sale");
            dto.VisualComponentPromotionId = 7;
            dto.WebLinks.Add(Link("Summer/off", false));
            dto.Attributes.Add(new VisualComponentAttributeValueDto { AttributeCode = "Points", Value = "100" });
            var id = Add(dto).Id;
            var plainId = Add(Component("Plain", "HomeSlider")).Id;

            var read = new VisualComponentService(NewContext()).GetVisualComponent(id);

            var promotion = Assert.IsAssignableFrom<VisualComponentPromotion>(read);
            Assert.NotEqual(0, id);
            Assert.Equal(7, promotion.PromotionId);
            Assert.Equal("sale", Assert.Single(read.Tags).Text);
            Assert.Equal("Summer/on", Assert.Single(read.WebLinks).Url);
            Assert.Equal("100", Assert.Single(read.Attributes).Value);
            Assert.Equal(7, new VisualComponentService(NewContext()).GetVisualComponentPromotion(id).PromotionId);
            var plain = new VisualComponentService(NewContext()).GetVisualComponent(plainId);
            Assert.Equal(typeof(VisualComponent), plain.GetType().BaseType);
        }

        [Fact]
        public void AddingNoComponentThrowsAppException()
        {
            Assert.Throws<AppException>(() => new VisualComponentService(NewContext()).AddVisualComponent(null));
        }
    }
}
