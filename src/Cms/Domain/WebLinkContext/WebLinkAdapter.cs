/*
 * Converts between the WebLink entity and WebLinkDto. MapToDto reads an entity out, AdaptToWebLink
 * copies editable fields onto an entity that already exists, and MapToNewDomainEntity builds a new
 * entity that is not yet added anywhere. A null input gives null back, or does nothing.
 */
using VallaLio.Solution.SmartLoyalty.Service.CmsContext;
using System.Linq;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.WebLinkContext
{
    public static class WebLinkAdapter
    {
        /// <summary>
        /// Copies every scalar field, Id included. Only VisualComponentId is copied; the
        /// VisualComponent navigation property is not read.
        /// </summary>
        public static WebLinkDto MapToDto(this WebLink entity)
        {
            if (entity == null)
            {
                return null;
            }

            var dto = new WebLinkDto
            {
                Id = entity.Id,
                Name = entity.Name,
                Description = entity.Description,
                CreatedDate = entity.CreatedDate,
                ActivatedDate = entity.ActivatedDate,
                DeactivateNote = entity.DeactivateNote,
                DeactivatedDate = entity.DeactivatedDate,
                Order = entity.Order,
                Url = entity.Url,
                VisualComponentId = entity.VisualComponentId,
            };
            return dto;
        }

        /// <summary>
        /// Overwrites the editable fields of an existing entity in place. Id and CreatedDate keep
        /// their stored values, so an update cannot change the key or the creation time. If either
        /// argument is null, the method returns and changes nothing.
        /// </summary>
        public static void AdaptToWebLink(this WebLinkDto webLinkDto, WebLink webLink)
        {
            if (webLinkDto == null || webLink == null)
            {
                return;
            }

            webLink.ActivatedDate = webLinkDto.ActivatedDate;
            webLink.DeactivateNote = webLinkDto.DeactivateNote;
            webLink.DeactivatedDate = webLinkDto.DeactivatedDate;
            webLink.Description = webLinkDto.Description;
            webLink.Name = webLinkDto.Name;
            webLink.Url = webLinkDto.Url;
            webLink.Order = webLinkDto.Order;
            webLink.VisualComponentId = webLinkDto.VisualComponentId;
        }

        /// <summary>
        /// Leaves Id at its default. Nothing here adds the entity to a view or context, so the
        /// caller has to do that before it can be saved.
        /// </summary>
        internal static WebLink MapToNewDomainEntity(this WebLinkDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            var entity = new WebLink()
            {
               Name = dto.Name,
                Description = dto.Description,
                CreatedDate = dto.CreatedDate,
                ActivatedDate = dto.ActivatedDate,
                DeactivateNote = dto.DeactivateNote,
                DeactivatedDate = dto.DeactivatedDate,
                Order = dto.Order,
                Url = dto.Url,
                VisualComponentId = dto.VisualComponentId,
            };
            return entity;
        }

    }
}
