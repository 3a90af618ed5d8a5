using System.Collections.Generic;
using System.Linq;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.ExceptionHandling;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using VallaLio.Solution.SmartLoyalty.Service.BaseDto;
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

        [Fact]
        public void QuerySortsPagesFiltersAndKeepsEachActiveLink()
        {
            var promotion = Component("Alpha", "Promotion", "sale");
            promotion.VisualComponentPromotionId = 1;
            promotion.WebLinks.Add(Link("Alpha/off", false));
            Add(promotion);
            var exchange = Component("Beta", "Exchange", "sale");
            exchange.VisualComponentExchangeId = 2;
            exchange.Attributes.Add(new VisualComponentAttributeValueDto { AttributeCode = "Points", Value = "500" });
            Add(exchange);
            Add(Component("Gamma", "HomeSlider", "other"));

            string[] Query(int page, int size, SortDirection direction, params FilterInfo[] filters)
            {
                var sort = new List<SortInfo> { new SortInfo { Field = "Name", Direction = direction } };
                var found = new VisualComponentService(NewContext()).QueryVisualComponent(page, size, sort, filters);
                return found.Select(v => v.Name + ":" + string.Join(",", v.WebLinks.Select(w => w.Url))).ToArray();
            }
            FilterInfo Filter(string spec, string value = "") => new FilterInfo { Spec = spec, Value = value };

            Assert.Equal(new[] { "Gamma:Gamma/on", "Beta:Beta/on" }, Query(0, 2, SortDirection.Descending));
            Assert.Equal(new[] { "Alpha:Alpha/on" }, Query(1, 2, SortDirection.Descending));
            Assert.Equal(new[] { "Alpha:Alpha/on", "Beta:Beta/on" }, Query(0, 10, SortDirection.Ascending, Filter("Tag", "SALE")));
            Assert.Equal(new[] { "Alpha:Alpha/on", "Beta:Beta/on" },
                Query(0, 10, SortDirection.Ascending, Filter("PromotionType"), Filter("ExchangeType")));
            Assert.Equal(new[] { "Beta:Beta/on" }, Query(0, 10, SortDirection.Ascending, Filter("PointsMin", "400")));
        }
    }
}
