/*
 * Carries a visual component between callers and services. It holds identity and texts, a validity
 * window, activation dates with a deactivation note, and collections of attributes, web links and
 * tags. VisualComponentDetail nests another component of the same type. The example fills these
 * fields to add a component, sets UpdateFile before updating, sends only Id and
 * VisualComponentValoration to rate one, and reads DeactivatedDate and DeactivateNote after a
 * state change.
 */
using System;
using System.Collections.Generic;
using VallaLio.Solution.SmartLoyalty.Service.TagContext;
using VallaLio.Solution.SmartLoyalty.Service.VisualComponentContext;

namespace VallaLio.Solution.SmartLoyalty.Service.CmsContext
{
    public class VisualComponentDto
    {
        public int Id { get; set; }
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
        public ICollection<VisualComponentAttributeValueDto> Attributes { get; set; }
        public ICollection<WebLinkDto> WebLinks { get; set; }
        public ICollection<TagDto> Tags { get; set; }

        public int? VisualComponentDetailId { get; set; }
        public VisualComponentDto VisualComponentDetail { get; set; }

        public VisualComponentValorationDto VisualComponentValoration { get; set; }
        /// <summary>
        /// These three ids are plain ints, so any id left unset reads as 0; the example sets only
        /// VisualComponentPromotionId.
        /// </summary>
        public int VisualComponentAllianceId { get; set; }
        public int VisualComponentPromotionId { get; set; }
        public int VisualComponentExchangeId { get; set; }
        public bool UpdateFile { get; set; }
    }
}
