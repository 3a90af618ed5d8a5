/*
 * Takes VisualComponentService through adding, reading, paged and filtered querying, updating,
 * rating and state changes. Every call runs on a new context, and results are read on yet another,
 * so the asserts check what was saved rather than what a service still held. Components come from
 * Store's helpers, so each starts with one active link named after it, and cases add inactive
 * links, attributes and tags to show what reading and querying keep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.ExceptionHandling;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.WebLinkContext;
using VallaLio.Solution.SmartLoyalty.Service.BaseDto;
using VallaLio.Solution.SmartLoyalty.Service.CmsContext;
using VallaLio.Solution.SmartLoyalty.Service.TagContext;
using VallaLio.Solution.SmartLoyalty.Service.VisualComponentContext;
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
            // An inactive second link is added; only the "/on" link is expected back, so reading
            // leaves inactive links out.
            dto.WebLinks.Add(Link("Summer/off", false));
            dto.Attributes.Add(new VisualComponentAttributeValueDto { AttributeCode = "Points", Value = "100" });
            var id = Add(dto).Id;
            var plainId = Add(Component("Plain", "HomeSlider")).Id;

            var read = new VisualComponentService(NewContext()).GetVisualComponent(id);

            // The object read back may be a subclass of the entity type, so IsAssignableFrom is
            // used rather than IsType.
            var promotion = Assert.IsAssignableFrom<VisualComponentPromotion>(read);
            Assert.NotEqual(0, id);
            Assert.Equal(7, promotion.PromotionId);
            Assert.Equal("sale", Assert.Single(read.Tags).Text);
            Assert.Equal("Summer/on", Assert.Single(read.WebLinks).Url);
            Assert.Equal("100", Assert.Single(read.Attributes).Value);
            // The promotion-specific getter is expected to give the same PromotionId as the
            // general one.
            Assert.Equal(7, new VisualComponentService(NewContext()).GetVisualComponentPromotion(id).PromotionId);
            var plain = new VisualComponentService(NewContext()).GetVisualComponent(plainId);
            // A plain component's runtime type is expected to derive directly from
            // VisualComponent, not from one of its subtypes.
            Assert.Equal(typeof(VisualComponent), plain.GetType().BaseType);
        }

        [Fact]
        public void AddingNoComponentThrowsAppException()
        {
            // A null DTO is expected to be reported as AppException, not as a
            // NullReferenceException.
            Assert.Throws<AppException>(() => new VisualComponentService(NewContext()).AddVisualComponent(null));
        }

        [Fact]
        public void QuerySortsPagesFiltersAndKeepsEachActiveLink()
        {
            // Alpha is a Promotion tagged "sale" with an extra inactive link, Beta an Exchange
            // tagged "sale" with Points 500, and Gamma a HomeSlider tagged "other".
            var promotion = Component("Alpha", "Promotion", "sale");
            promotion.VisualComponentPromotionId = 1;
            promotion.WebLinks.Add(Link("Alpha/off", false));
            Add(promotion);
            var exchange = Component("Beta", "Exchange", "sale");
            exchange.VisualComponentExchangeId = 2;
            exchange.Attributes.Add(new VisualComponentAttributeValueDto { AttributeCode = "Points", Value = "500" });
            Add(exchange);
            Add(Component("Gamma", "HomeSlider", "other"));

            // Sorts by Name in the given direction and renders each hit as "Name:urls", so every
            // assert also shows which links a query keeps.
            string[] Query(int page, int size, SortDirection direction, params FilterInfo[] filters)
            {
                var sort = new List<SortInfo> { new SortInfo { Field = "Name", Direction = direction } };
                var found = new VisualComponentService(NewContext()).QueryVisualComponent(page, size, sort, filters);
                return found.Select(v => v.Name + ":" + string.Join(",", v.WebLinks.Select(w => w.Url))).ToArray();
            }
            FilterInfo Filter(string spec, string value = "") => new FilterInfo { Spec = spec, Value = value };

            // Three rows by name descending are Gamma, Beta, Alpha; page 0 of size 2 takes the
            // first two, and page 1 skips 1 * 2 = 2 rows, leaving Alpha, so pageIndex counts
            // pages, not rows.
            Assert.Equal(new[] { "Gamma:Gamma/on", "Beta:Beta/on" }, Query(0, 2, SortDirection.Descending));
            Assert.Equal(new[] { "Alpha:Alpha/on" }, Query(1, 2, SortDirection.Descending));
            // "SALE" is expected to match the tag "sale", so the tag filter ignores case; Gamma's
            // "other" tag keeps it out, and Alpha lists only its active link.
            Assert.Equal(new[] { "Alpha:Alpha/on", "Beta:Beta/on" }, Query(0, 10, SortDirection.Ascending, Filter("Tag", "SALE")));
            // The two type filters together return both components, so they are expected to
            // combine by or.
            Assert.Equal(new[] { "Alpha:Alpha/on", "Beta:Beta/on" },
                Query(0, 10, SortDirection.Ascending, Filter("PromotionType"), Filter("ExchangeType")));
            // Beta's Points 500 meets the minimum of 400; Alpha has no Points attribute and is
            // left out.
            Assert.Equal(new[] { "Beta:Beta/on" }, Query(0, 10, SortDirection.Ascending, Filter("PointsMin", "400")));
            // Only Alpha comes back, which fits Name and-ed with the or of the two types; any or
            // with Name would also return Beta.
            Assert.Equal(new[] { "Alpha:Alpha/on" },
                Query(0, 10, SortDirection.Ascending, Filter("Name", "Alpha"), Filter("PromotionType"), Filter("ExchangeType")));

            var lastId = 0;
            // Eight fillers bring the store to eleven components, so the id sort must reach the
            // newest one.
            for (var i = 0; i < 8; i++) lastId = Add(Component("Filler", "HomeSlider")).Id;
            var byId = new List<SortInfo> { new SortInfo { Field = "Id", Direction = SortDirection.Descending } };
            // Single also checks that a page size of 1 returns one row.
            Assert.Equal(lastId, Assert.Single(new VisualComponentService(NewContext()).QueryVisualComponent(0, 1, byId, new FilterInfo[0])).Id);
        }

        [Fact]
        public void UpdateChangesFieldsSwapsLinksReusesTagsAndSetsAttributes()
        {
            // "summer" is first stored on another component; its id is kept to check that the
            // update reuses that tag.
            var summerId = Add(Component("Other", "HomeSlider", "summer")).Tags.Single().Id;
            var main = Component("Main", "HomeSlider", "keep", "drop");
            main.Attributes.Add(new VisualComponentAttributeValueDto { AttributeCode = "Points", Value = "100" });
            var id = Add(main).Id;
            var dto = new VisualComponentService(NewContext()).GetVisualComponent(id).AdaptToVisualComponentDto();
            var oldLinkId = dto.WebLinks.Single().Id;
            dto.Name = "Renamed";
            dto.UpdateFile = true;
            var newLink = Link("Main/new", true);
            // The new link names its component, as the service gets it without any other owner.
            newLink.VisualComponentId = id;
            // The list now holds only the new link; the old one is expected to stay in the store
            // but deactivated, not deleted.
            dto.WebLinks = new List<WebLinkDto> { newLink };
            // "drop" is removed, "keep" stays and "SUMMER" is added in upper case; it is expected
            // to resolve to the stored "summer" tag with the same id.
            dto.Tags = dto.Tags.Where(t => t.Text == "keep").Append(new TagDto { Text = "SUMMER" }).ToList();
            // The existing attribute is changed in place; one attribute with the new value is
            // expected, not a second one.
            dto.Attributes.Single().Value = "200";

            new VisualComponentService(NewContext()).UpdateVisualComponent(dto);

            var read = new VisualComponentService(NewContext()).GetVisualComponent(id);
            Assert.Equal("Renamed", read.Name);
            Assert.Equal("Main/new", Assert.Single(read.WebLinks).Url);
            Assert.NotNull(new WebLinkService(NewContext()).GetWebLink(oldLinkId).DeactivatedDate);
            Assert.Equal(new[] { "keep", "summer" }, read.Tags.Select(t => t.Text).OrderBy(t => t));
            Assert.Equal(summerId, read.Tags.Single(t => t.Text == "summer").Id);
            Assert.Equal("200", Assert.Single(read.Attributes).Value);
        }

        [Fact]
        public void RatingStoresTheValorationForTheComponent()
        {
            var id = Add(Component("Rated", "HomeSlider")).Id;
            var date = DateTimeOffset.UtcNow;
            var customer = Guid.NewGuid();

            // Only Id and the valoration are set; exactly one valoration row is expected, linked
            // to that component with the given score, date and customer.
            new VisualComponentService(NewContext()).ValueVisualComponent(new VisualComponentDto
            {
                Id = id,
                VisualComponentValoration = new VisualComponentValorationDto { Score = 4, Date = date, CustomerId = customer }
            });

            // Read through the data view directly, since only the stored row is checked.
            var stored = Assert.Single(NewContext().GetView<VisualComponentValoration, int>().GetAll());
            Assert.Equal((id, 4, date, customer), (stored.VisualComponentId, stored.Score, stored.Date, stored.CustomerId));
        }

        [Fact]
        public void StateWordsDeactivateAndActivateAndOtherWordsChangeNeither()
        {
            var id = Add(Component("Switched", "HomeSlider")).Id;
            // Each change runs on one context and the read on another.
            VisualComponent Modify(string state, string note)
            {
                new VisualComponentService(NewContext()).ModifyVisualComponentState(id, state, note);
                return new VisualComponentService(NewContext()).GetVisualComponent(id);
            }

            // "Inactivo" is expected to clear ActivatedDate, set DeactivatedDate and keep the
            // note.
            var off = Modify("Inactivo", "expired");
            Assert.Equal((false, true, "expired"), (off.ActivatedDate.HasValue, off.DeactivatedDate.HasValue, off.DeactivateNote));
            // Lower-case "activo" still activates, so state words ignore case; the null note is
            // expected to come back as an empty string.
            var on = Modify("activo", null);
            Assert.Equal((true, false, ""), (on.ActivatedDate.HasValue, on.DeactivatedDate.HasValue, on.DeactivateNote));
            // A word that is neither state must leave both dates exactly as the previous step left
            // them.
            var same = Modify("pausado", null);
            Assert.Equal((on.ActivatedDate, on.DeactivatedDate), (same.ActivatedDate, same.DeactivatedDate));
        }
    }
}
