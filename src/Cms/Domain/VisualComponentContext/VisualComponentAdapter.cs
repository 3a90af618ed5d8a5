/*
 * Converts visual component domain entities into their DTO forms and copies edited DTO values back
 * onto an existing entity. AdaptToVisualComponentDto is the full conversion. It fills a base DTO
 * and, for alliance, promotion and exchange entities, hands off to the matching subtype adapter,
 * which returns a DTO carrying that subtype's linked id. MapToDto is a lighter mapping that leaves
 * out the detail and web links and tolerates missing attribute and tag lists. Attribute values
 * move between entity and DTO through the two small mappers at the end.
 */
namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext
{
    using VallaLio.Solution.SmartLoyalty.Service.CmsContext;
    using System;
    using System.Linq;
    using VallaLio.Solution.SmartLoyalty.Cms.Domain.WebLinkContext;
    using VallaLio.Solution.SmartLoyalty.Cms.Domain.TagContext;

    /// <summary>
    /// Holds no state. Every method is an extension that either builds a new object or writes into
    /// the argument it is given.
    /// </summary>
    public static class VisualComponentAdapter
    {
        #region Adaptadores
        /// <summary>
        /// Pasa de VisualComponent a VisualComponentDto
        /// </summary>
        /// <param name="entity">VisualComponent</param>
        /// <returns>VisualComponentDto</returns>
        public static VisualComponentDto AdaptToVisualComponentDto(this VisualComponent entity)
        {
            // A null entity yields null rather than an empty DTO, so callers must check the
            // result.
            if (entity == null) return null;
            // The base DTO is built before the subtype checks, so WebLinks, Attributes and Tags
            // are enumerated for every entity and must not be null, because Select on a null
            // source throws ArgumentNullException. Where VisualComponentDetail is itself a
            // VisualComponent, its conversion runs through this same method, and a null detail
            // comes back as null.
            var dto = new VisualComponentDto
            {
                Id = entity.Id,
                Code = entity.Code,
                Name = entity.Name,
                Description = entity.Description,
                CreatedDate = entity.CreatedDate,
                ActivatedDate = entity.ActivatedDate,
                DeactivateNote = entity.DeactivateNote,
                DeactivatedDate = entity.DeactivatedDate,
                ValidSinceDate = entity.ValidSinceDate,
                ValidToDate = entity.ValidToDate,
                VisualComponentDetailId = entity.VisualComponentDetailId,
                VisualComponentDetail = entity.VisualComponentDetail.AdaptToVisualComponentDto(),
                Legal = entity.Legal,
                Highlight = entity.Highlight,
                Type = entity.Type,
                WebLinks = entity.WebLinks.Select(s => s.MapToDto()).ToList(),
                Attributes = entity.Attributes.Select(i => i.MapToDto()).ToList(),
                Tags = entity.Tags.Select(i => i.MapToDto()).ToList()
            };
            // Subtype checks run in this order and the first match wins. On a match, the base DTO
            // built above is discarded and the subtype adapter builds a fresh one. Entities of any
            // other type get the base DTO.
            if(entity is VisualComponentAlliance)
            {
                return entity.AdaptToVisualComponentAllianceDto();
            }
            if(entity is VisualComponentPromotion)
            {
                return entity.AdaptToVisualComponentPromotionDto();
            }
            if(entity is VisualComponentExchange)
            {
                return entity.AdaptToVisualComponentExchangeDto();
            }
            return dto;
        }

        /// <summary>
        /// Pasa de VisualComponentAlliance a VisualComponentAllianceDto
        /// </summary>
        /// <param name="entity">VisualComponent</param>
        /// <returns>VisualComponentAllianceDto</returns>
        public static VisualComponentAllianceDto AdaptToVisualComponentAllianceDto(this VisualComponent entity)
        {
            if (entity == null) return null;
            // The parameter is typed as the base class so this can be called on any
            // VisualComponent. The as cast picks out alliances and lets everything else fall
            // through.
            var alliance = entity as VisualComponentAlliance;
            if(alliance != null)
            {
                var dto = new VisualComponentAllianceDto
                {
                    Id = alliance.Id,
                    Code = alliance.Code,
                    Name = alliance.Name,
                    Description = alliance.Description,
                    CreatedDate = alliance.CreatedDate,
                    ActivatedDate = alliance.ActivatedDate,
                    DeactivateNote = alliance.DeactivateNote,
                    DeactivatedDate = alliance.DeactivatedDate,
                    ValidSinceDate = alliance.ValidSinceDate,
                    ValidToDate = alliance.ValidToDate,
                    AllianceBenefitId = alliance.AllianceBenefitId,
                    WebLinks = entity.WebLinks.Select(s => s.MapToDto()).ToList(),
                    VisualComponentDetailId = entity.VisualComponentDetailId,
                    VisualComponentDetail = entity.VisualComponentDetail.AdaptToVisualComponentDto(),
                    Legal = entity.Legal,
                    Highlight = entity.Highlight,
                    Type = entity.Type,
                    Attributes = entity.Attributes.Select(i => i.MapToDto()).ToList(),
                    Tags = entity.Tags.Select(i => i.MapToDto()).ToList()
                };

                return dto;
            }

            // A non-alliance entity returns null, not a base DTO. Use AdaptToVisualComponentDto
            // when the concrete type is not known in advance.
            return null;
        }

        /// <summary>
        /// Pasa de VisualComponentPromotion a VisualComponentPromotionDto
        /// </summary>
        /// <param name="entity">VisualComponent</param>
        /// <returns>VisualComponentPromotionDto</returns>
        public static VisualComponentPromotionDto AdaptToVisualComponentPromotionDto(this VisualComponent entity)
        {
            if (entity == null) return null;
            var promotion = entity as VisualComponentPromotion;
            if (promotion != null)
            {
                // Besides the shared fields, the promotion link is written twice: PromotionId and
                // VisualComponentPromotionId both receive promotion.PromotionId. A promotion with
                // PromotionId 7 therefore yields a DTO where both properties read 7. Non-promotion
                // entities reach the null return below.
                var dto = new VisualComponentPromotionDto
                {
                    Id = promotion.Id,
                    Code = promotion.Code,
                    Name = promotion.Name,
                    Description = promotion.Description,
                    CreatedDate = promotion.CreatedDate,
                    ActivatedDate = promotion.ActivatedDate,
                    DeactivateNote = promotion.DeactivateNote,
                    DeactivatedDate = promotion.DeactivatedDate,
                    ValidSinceDate = promotion.ValidSinceDate,
                    ValidToDate = promotion.ValidToDate,
                    PromotionId = promotion.PromotionId,
                    WebLinks = entity.WebLinks.Select(s => s.MapToDto()).ToList(),
                    VisualComponentDetailId = entity.VisualComponentDetailId,
                    VisualComponentDetail = entity.VisualComponentDetail.AdaptToVisualComponentDto(),
                    Legal = entity.Legal,
                    Highlight = entity.Highlight,
                    Type = entity.Type,
                    Attributes = entity.Attributes.Select(i => i.MapToDto()).ToList(),
                    Tags = entity.Tags.Select(i => i.MapToDto()).ToList(),
                    VisualComponentPromotionId = promotion.PromotionId
                };

                return dto;
            }

            return null;
        }

        public static VisualComponentExchangeDto AdaptToVisualComponentExchangeDto(this VisualComponent entity)
        {
            if (entity == null) return null;
            var exchange = entity as VisualComponentExchange;
            if (exchange != null)
            {
                // Same shape as the promotion adapter. ExchangeId is copied into both ExchangeId
                // and VisualComponentExchangeId, and entities that are not exchanges yield null.
                var dto = new VisualComponentExchangeDto
                {
                    Id = exchange.Id,
                    Code = exchange.Code,
                    Name = exchange.Name,
                    Description = exchange.Description,
                    CreatedDate = exchange.CreatedDate,
                    ActivatedDate = exchange.ActivatedDate,
                    DeactivateNote = exchange.DeactivateNote,
                    DeactivatedDate = exchange.DeactivatedDate,
                    ValidSinceDate = exchange.ValidSinceDate,
                    ValidToDate = exchange.ValidToDate,
                    ExchangeId = exchange.ExchangeId,
                    WebLinks = entity.WebLinks.Select(s => s.MapToDto()).ToList(),
                    VisualComponentDetailId = entity.VisualComponentDetailId,
                    VisualComponentDetail = entity.VisualComponentDetail.AdaptToVisualComponentDto(),
                    Legal = entity.Legal,
                    Highlight = entity.Highlight,
                    Type = entity.Type,
                    Attributes = entity.Attributes.Select(i => i.MapToDto()).ToList(),
                    Tags = entity.Tags.Select(i => i.MapToDto()).ToList(),
                    VisualComponentExchangeId = exchange.ExchangeId
                };

                return dto;
            }

            return null;
        }


        /// <summary>
        /// Adapta un VisualComponentDto a VisualComponent
        /// </summary>
        /// <param name="visualComponentDto">VisualComponentDto</param>
        /// <param name="visualComponent">VisualComponent</param>
        public static void AdaptToVisualComponent(this VisualComponentDto visualComponentDto, VisualComponent visualComponent)
        {
            // If either argument is missing this is a silent no-op, and nothing tells the caller
            // that no copy happened.
            if (visualComponentDto == null || visualComponent == null)
            {
                return;
            }

            // Only editable fields are copied. Id, Code, CreatedDate, web links, attributes, tags
            // and any subtype-specific ids on the target keep their current values.
            visualComponent.ActivatedDate = visualComponentDto.ActivatedDate;
            visualComponent.DeactivateNote = visualComponentDto.DeactivateNote;
            visualComponent.DeactivatedDate = visualComponentDto.DeactivatedDate;
            // Date drops the time of day, so validity bounds are stored at day granularity. A
            // ValidToDate of 18:45 on some day becomes 00:00 of that same day.
            visualComponent.ValidSinceDate = visualComponentDto.ValidSinceDate.Date;
            visualComponent.ValidToDate = visualComponentDto.ValidToDate.Date;
            visualComponent.Description = visualComponentDto.Description;
            visualComponent.Name = visualComponentDto.Name;
            visualComponent.VisualComponentDetailId = visualComponentDto.VisualComponentDetailId;
            visualComponent.Legal = visualComponentDto.Legal;
            visualComponent.Highlight = visualComponentDto.Highlight;
            visualComponent.Type = visualComponentDto.Type;
        }

        #endregion

        #region Mapping
        /// <summary>
        /// Pasa de VisualComponent a VisualComponentDto
        /// </summary>
        /// <param name="entity">VisualComponent</param>
        /// <returns>VisualComponentDto</returns>
        public static VisualComponentDto MapToDto(this VisualComponent entity)
        {
            // Unlike AdaptToVisualComponentDto, this leaves VisualComponentDetail and WebLinks
            // unset and never dispatches on subtype. It returns a plain VisualComponentDto even
            // for alliances, promotions and exchanges.
            if (entity == null) return null;
            // The null-conditional operators make a null Attributes or Tags collection produce a
            // null list in the DTO, not an empty one.
            var o = new VisualComponentDto
            {
                Id = entity.Id,
                Code = entity.Code,
                Name = entity.Name,
                Description = entity.Description,
                CreatedDate = entity.CreatedDate,
                ActivatedDate = entity.ActivatedDate,
                DeactivateNote = entity.DeactivateNote,
                DeactivatedDate = entity.DeactivatedDate,
                ValidSinceDate = entity.ValidSinceDate,
                ValidToDate = entity.ValidToDate,
                VisualComponentDetailId = entity.VisualComponentDetailId,
                Legal = entity.Legal,
                Highlight = entity.Highlight,
                Type = entity.Type,
                Attributes = entity.Attributes?.Select(s => s.MapToDto()).ToList(),
                Tags = entity.Tags?.Select(s => s.MapToDto()).ToList()
            };
            return o;
        }

        /// <summary>
        /// Builds a fresh, unattached attribute value from the DTO. Only the code, value and owning
        /// component id are copied, so anything else on the entity keeps its default.
        /// </summary>
        internal static VisualComponentAttributeValue MapToNewDomainEntity(this VisualComponentAttributeValueDto dto)
        {
            if (dto == null) return null;
            return new VisualComponentAttributeValue
            {
                AttributeCode = dto.AttributeCode,
                Value = dto.Value,
                VisualComponentId = dto.VisualComponentId
            };
        }

        /// <summary>
        /// Mirror of MapToNewDomainEntity, used for each attribute by both entity-to-DTO
        /// conversions above. A null attribute maps to null, which then appears as a null element
        /// in the resulting list.
        /// </summary>
        internal static VisualComponentAttributeValueDto MapToDto(this VisualComponentAttributeValue attr)
        {
            if (attr == null) return null;

            return new VisualComponentAttributeValueDto
            {
                AttributeCode = attr.AttributeCode,
                Value = attr.Value,
                VisualComponentId = attr.VisualComponentId
            };
        }

        #endregion
    }
}
