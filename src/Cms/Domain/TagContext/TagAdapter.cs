/*
 * Maps tags and tag counts to DTOs, and a DTO to a new tag; each mapping returns null for null
 * input.
 */
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using VallaLio.Solution.SmartLoyalty.Service.TagContext;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.TagContext
{
    internal static class TagAdapter
    {
        /// <summary>
        /// Copies only Text; the DTO's Id is not carried over.
        /// </summary>
        internal static Tag MapToNewDomainEntity(this TagDto dto)
        {
            return dto == null ? 
                null : new Tag
                {
                    Text = dto.Text
                };
        }
        internal static TagDto MapToDto(this Tag entity)
        {
            return entity == null ?
                null : new TagDto
                {
                    Id = entity.Id,
                    Text = entity.Text
                };
        }
        internal static TagCountDto MapToDto(this TagCount entity)
        {
            // A count whose Tag is null yields a DTO with a null tag, because the tag mapping
            // returns null for it.
            return entity == null ? 
                null : new TagCountDto(entity.Tag.MapToDto(), entity.Count);
        }
    }
}
