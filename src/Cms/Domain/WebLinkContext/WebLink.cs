/*
 * Holds one CMS web link: its name, description, URL, display order, creation and activation
 * dates, a deactivation note, and the visual component it refers to by VisualComponentId.
 */
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using System;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.WebLinkContext
{
    public class WebLink : EntityAutoInc
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        /// <summary>
        /// When ModifyWebLinkState switches state, it sets one of these two dates and clears the
        /// other.
        /// </summary>
        public DateTimeOffset? ActivatedDate { get; set; }

        public DateTimeOffset? DeactivatedDate { get; set; }

        public string DeactivateNote { get; set; }

        public string Url { get; set; }

        public int Order { get; set; }

        public int VisualComponentId { get; set; }

        public virtual VisualComponent VisualComponent { get; set; }

    }
}
