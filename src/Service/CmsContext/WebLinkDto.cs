/*
 * Describes one web link of a visual component, with its URL, display order, owner id and
 * activation dates. The example counts a link as active when ActivatedDate is set and
 * DeactivatedDate is null.
 */
using System;

namespace VallaLio.Solution.SmartLoyalty.Service.CmsContext
{
    public class WebLinkDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset? ActivatedDate { get; set; }

        public DateTimeOffset? DeactivatedDate { get; set; }

        public string DeactivateNote { get; set; }

        public string Url { get; set; }

        public int Order { get; set; }

        public int VisualComponentId { get; set; }
    }
}
