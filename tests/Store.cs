/*
 * Gives each test its own in-memory database and a new DataContext for every service call, so a
 * read after a write goes through a context that did not do the write and sees only what was
 * saved. Component and Link build DTOs with fixed validity dates and one active link, which each
 * test then changes to suit its case.
 */
using System;
using System.Collections.Generic;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using VallaLio.Solution.SmartLoyalty.Service.CmsContext;
using VallaLio.Solution.SmartLoyalty.Service.TagContext;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.Tests
{
    /// <summary>
    /// A database of its own for each test, and a new context for each step, as a caller works.
    /// </summary>
    public abstract class Store
    {
        /// <summary>
        /// xUnit makes a new instance of the test class for each test, so every test starts on an
        /// empty store under a name no other test uses.
        /// </summary>
        private readonly string database = Guid.NewGuid().ToString();

        protected DataContext NewContext()
        {
            // The model is built from the assembly that holds VisualComponent, so any entity type
            // the services touch must live in that assembly.
            return new DataContext(typeof(VisualComponent).Assembly, database);
        }

        protected VisualComponent Add(VisualComponentDto dto)
        {
            // The service runs on a context of its own; tests mostly keep only the Id of what it
            // returns and read the rest back later.
            return new VisualComponentService(NewContext()).AddVisualComponent(dto);
        }

        protected static VisualComponentDto Component(string name, string type, params string[] tags)
        {
            // The name also serves as code and description, and each component starts with one
            // active link whose URL is the name plus "/on", for example "Alpha/on".
            var dto = new VisualComponentDto
            {
                Name = name,
                Code = name,
                Description = name,
                Type = type,
                ValidSinceDate = DateTime.Today,
                ValidToDate = DateTime.Today.AddDays(30),
                Tags = new List<TagDto>(),
                WebLinks = new List<WebLinkDto> { Link(name + "/on", true) },
                Attributes = new List<VisualComponentAttributeValueDto>()
            };
            foreach (var tag in tags)
            {
                dto.Tags.Add(new TagDto { Text = tag });
            }
            return dto;
        }

        protected static WebLinkDto Link(string url, bool active)
        {
            // Exactly one of the two dates is set: an active link gets ActivatedDate now and no
            // DeactivatedDate, an inactive one the reverse.
            return new WebLinkDto
            {
                Name = url,
                Url = url,
                ActivatedDate = active ? DateTimeOffset.UtcNow : null,
                DeactivatedDate = active ? null : DateTimeOffset.UtcNow
            };
        }
    }
}
