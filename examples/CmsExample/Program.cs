/*
 * Runs the library's CMS services through one fixed scenario and prints each result. It adds two
 * components, reads one back, queries by tag, updates it, rates it, deactivates it, turns off a
 * link and counts tags. Each step builds a new context on the same database name, "cms-example",
 * so it sees rows saved by earlier steps. The order matters because later steps reuse promotion.Id
 * and plain.WebLinks from the two adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.TagContext;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.WebLinkContext;
using VallaLio.Solution.SmartLoyalty.Code;
using VallaLio.Solution.SmartLoyalty.Service.BaseDto;
using VallaLio.Solution.SmartLoyalty.Service.CmsContext;
using VallaLio.Solution.SmartLoyalty.Service.TagContext;
using VallaLio.Solution.SmartLoyalty.Service.VisualComponentContext;

// The caller's part: a new context over one in-memory database for each step, and the library's services.
IDataContext NewContext() => new DataContext(typeof(VisualComponent).Assembly, "cms-example");
// Joins the URLs of links that have been activated and not deactivated, in input order; a link
// with both dates set is left out.
string Links(IEnumerable<WebLink> links) => string.Join(", ", links.Where(w => w.ActivatedDate != null && w.DeactivatedDate == null).Select(w => w.Url));
// Sorts the tag texts with the default string comparer before joining, so the output order does
// not depend on storage order.
string Tags(IEnumerable<Tag> tags) => string.Join(", ", tags.Select(t => t.Text).OrderBy(t => t));

VisualComponentDto Component(string name, string type, string tag) => new VisualComponentDto
{
    Name = name, Code = name, Description = name, Type = type,
    ValidSinceDate = DateTime.Today, ValidToDate = DateTime.Today.AddDays(30),
    Tags = new List<TagDto> { new TagDto { Text = tag }, new TagDto { Text = name.ToLower() } },
    WebLinks = new List<WebLinkDto> { new WebLinkDto { Name = name, Url = "https://cms.example/" + name, ActivatedDate = DateTimeOffset.UtcNow } },
    Attributes = new List<VisualComponentAttributeValueDto> { new VisualComponentAttributeValueDto { AttributeCode = "Points", Value = "250" } }
};

var summer = Component("Summer", "Promotion", "sale");
// Only this component gets a nonzero VisualComponentPromotionId; the Banner component leaves it at
// 0.
summer.VisualComponentPromotionId = 10;
var promotion = new VisualComponentService(NewContext()).AddVisualComponent(summer);
// Both components carry the tag "sale", so the tag filter below can match either of them.
var plain = new VisualComponentService(NewContext()).AddVisualComponent(Component("Banner", "HomeSlider", "sale"));
Console.WriteLine($"Added: {promotion.GetType().Name} {promotion.Id}, {plain.GetType().Name} {plain.Id}");

// The returned entity is mapped back to a DTO, and that DTO is edited and resubmitted in the
// update step.
var dto = new VisualComponentService(NewContext()).GetVisualComponent(promotion.Id).AdaptToVisualComponentDto();
// Single() throws unless the read component has exactly one web link.
Console.WriteLine($"Read: {dto.GetType().Name} '{dto.Name}', tags {string.Join(", ", dto.Tags.Select(t => t.Text))}, link {dto.WebLinks.Single().Url}");

var sort = new List<SortInfo> { new SortInfo { Field = "Name", Direction = SortDirection.Ascending } };
var filter = new List<FilterInfo> { new FilterInfo { Spec = "Tag", Value = "sale" } };
// Asks for page 0 with up to 10 rows, sorted by Name ascending and filtered by the Tag spec with
// the value "sale".
var found = new VisualComponentService(NewContext()).QueryVisualComponent(0, 10, sort, filter);
Console.WriteLine("Query tag 'sale': " + string.Join("; ", found.Select(v => $"{v.Name} ({Links(v.WebLinks)})")));

dto.UpdateFile = true;
// The new list replaces the Summer link in the DTO with one Autumn link, which points back to the
// component through dto.Id.
dto.WebLinks = new List<WebLinkDto> { new WebLinkDto { Name = "Autumn", Url = "https://cms.example/Autumn", ActivatedDate = DateTimeOffset.UtcNow, VisualComponentId = dto.Id } };
dto.Tags.Add(new TagDto { Text = "autumn" });
var updated = new VisualComponentService(NewContext()).UpdateVisualComponent(dto);
// Links prints only active URLs, so a link that the update has deactivated does not appear.
Console.WriteLine($"Updated: tags {Tags(updated.Tags)}, active link {Links(updated.WebLinks)}");

// Only Id and the rating are set; the rating has a score of 5 and a freshly generated customer id.
var rated = new VisualComponentService(NewContext()).ValueVisualComponent(new VisualComponentDto
{
    Id = promotion.Id,
    VisualComponentValoration = new VisualComponentValorationDto { Score = 5, Date = DateTimeOffset.UtcNow, CustomerId = Guid.NewGuid() }
});
Console.WriteLine($"Rated: component {rated.Id}, score {rated.VisualComponentValoration.Score}");

// The same state string and a note are also used for the web link below.
var deactivated = new VisualComponentService(NewContext()).ModifyVisualComponentState(promotion.Id, "inactivo", "season over");
Console.WriteLine($"Deactivated: '{deactivated.Name}' on {deactivated.DeactivatedDate:u}, note '{deactivated.DeactivateNote}'");

// Needs the added Banner entity to hold exactly one web link with its Id filled in.
var linkOff = new WebLinkService(NewContext()).ModifyWebLinkState(plain.WebLinks.Single().Id, "inactivo", "moved");
Console.WriteLine($"Link off: {linkOff.Url} on {linkOff.DeactivatedDate:u}, note '{linkOff.DeactivateNote}'");

// Counts tag occurrences for the MktCampaign domain type code.
var counts = new TagService(NewContext()).CountTagOccurrences(CodeConst.TagDomainTypeTable.MktCampaign.Code);
Console.WriteLine("Tag counts: " + string.Join(", ", counts.Select(c => $"{c.Tag.Text} {c.Count}")));
