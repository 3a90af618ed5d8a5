/*
 * Checks tag counting for the marketing-campaign domain type after an update has replaced a
 * component's tags. It expects only tags still on some component, expects a differently cased text
 * to count toward the existing tag, and expects null for any other domain type.
 */
using System.Collections.Generic;
using System.Linq;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.TagContext;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using VallaLio.Solution.SmartLoyalty.Code;
using VallaLio.Solution.SmartLoyalty.Service.TagContext;
using Xunit;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.Tests
{
    public class TagServiceTests : Store
    {
        [Fact]
        public void CountsEachUsedTagAndLeavesUnusedOnesOut()
        {
            // Component One gets tags "a" and "b"; component Two gets "c", then the update swaps
            // "c" for "A".
            Add(Component("One", "HomeSlider", "a", "b"));
            var twoId = Add(Component("Two", "HomeSlider", "c")).Id;
            var two = new VisualComponentService(NewContext()).GetVisualComponent(twoId).AdaptToVisualComponentDto();
            two.Tags = new List<TagDto> { new TagDto { Text = "A" } };
            new VisualComponentService(NewContext()).UpdateVisualComponent(two);

            var service = new TagService(NewContext());
            var counts = service.CountTagOccurrences(CodeConst.TagDomainTypeTable.MktCampaign.Code);

            // "A" is expected to add to "a" rather than form a tag of its own, giving a:2 and b:1;
            // "c", now on no component, must not appear at all. Sorting makes the check
            // independent of the order the service returns.
            Assert.Equal(new[] { "a:2", "b:1" }, counts.Select(c => c.Tag.Text + ":" + c.Count).OrderBy(t => t));
            // A domain type other than the campaign code is expected to give null, not an empty
            // list.
            Assert.Null(service.CountTagOccurrences("Survey"));
        }
    }
}
