/*
 * Takes one web link through adding, a URL change and switching off and on with WebLinkService,
 * reading it back on a new context after each step. Its component is added first so the link's
 * VisualComponentId refers to a stored component.
 */
using VallaLio.Solution.SmartLoyalty.Cms.Domain.WebLinkContext;
using Xunit;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.Tests
{
    public class WebLinkServiceTests : Store
    {
        [Fact]
        public void LinksAreAddedChangedAndSwitchedOffAndOn()
        {
            var link = Link("first", true);
            link.VisualComponentId = Add(Component("Linked", "HomeSlider")).Id;
            var id = new WebLinkService(NewContext()).AddWebLink(link).Id;
            WebLink Read() => new WebLinkService(NewContext()).GetWebLink(id);
            Assert.Equal("first", Read().Url);

            // The stored link is mapped back to a DTO so only Url differs from what is saved.
            var changed = Read().MapToDto();
            changed.Url = "second";
            new WebLinkService(NewContext()).UpdateWebLinkt(changed);
            Assert.Equal("second", Read().Url);

            // Upper-case "INACTIVO" deactivates here and lower-case "activo" reactivates below, so
            // state words are matched without regard to case.
            new WebLinkService(NewContext()).ModifyWebLinkState(id, "INACTIVO", "gone");
            // Read runs three times, each on its own context, and all three must agree with the
            // change just made.
            Assert.Equal((false, true, "gone"), (Read().ActivatedDate.HasValue, Read().DeactivatedDate.HasValue, Read().DeactivateNote));
            new WebLinkService(NewContext()).ModifyWebLinkState(id, "activo", null);
            Assert.Equal((true, false), (Read().ActivatedDate.HasValue, Read().DeactivatedDate.HasValue));
        }
    }
}
