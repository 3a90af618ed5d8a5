/*
 * Content item entity with code, name, validity and activation dates, legal text, type and a
 * highlight flag. It links to attribute values, web links, tags and an optional detail component
 * of the same type.
 */
using System;
using System.Collections.Generic;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.AttributeValueContext;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.TagContext;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.WebLinkContext;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext
{
    public class VisualComponent : EntityAutoInc
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public DateTime ValidSinceDate { get; set; }
        public DateTime ValidToDate { get; set; }
        public DateTimeOffset? ActivatedDate { get; set; }
        public DateTimeOffset? DeactivatedDate { get; set; }
        public string DeactivateNote { get; set; }
        public string Legal { get; set; }
        public string Type { get; set; }
        public bool Highlight { get; set; }
        /// <summary>
        /// Unlike Tag's set, these collections are not initialized here, so they stay null until
        /// they are assigned or loaded.
        /// </summary>
        public virtual ICollection<VisualComponentAttributeValue> Attributes { get; set; }
        public virtual ICollection<WebLink> WebLinks { get; set; }
        public virtual ICollection<Tag> Tags { get; set; }

        /// <summary>
        /// Nullable key for the self-reference below; null means there is no detail component.
        /// </summary>
        public int? VisualComponentDetailId { get; set; }
        public virtual VisualComponent VisualComponentDetail { get; set; }
    }
}
