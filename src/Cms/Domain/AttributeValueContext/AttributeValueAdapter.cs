/*
 * Converts attribute values to and from their DTO in three ways: entity to DTO, DTO to a new
 * entity of a chosen subclass, and DTO copied onto an existing entity. Each conversion returns
 * null, or does nothing, on null input instead of throwing.
 */
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using VallaLio.Solution.SmartLoyalty.Service.BaseDto;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.AttributeValueContext
{
    internal static class AttributeValueAdapter
    {
        public static AttributeValueDto AdaptToAttributeValueDto(this AttributeValue entity)
        {
            return entity == null ?
                null : new AttributeValueDto
                {
                    Id = entity.Id,
                    AttributeCode = entity.AttributeCode,
                    Value = entity.Value,
                };
        }

        /// <summary>
        /// T must be a concrete subclass with a parameterless constructor, and default(T) is null
        /// here because T is a class.
        /// </summary>
        public static T AdaptTo<T>(this AttributeValueDto dto) where T : AttributeValue, new()
        {
            if (dto == null)
            {
                return default(T);
            }

            var entity = new T();
            entity.Id = dto.Id;
            entity.AttributeCode = dto.AttributeCode;
            entity.Value = dto.Value;

            return entity;
        }

        /// <summary>
        /// Overwrites all three fields of the given entity in place, Id included; if either
        /// argument is null, nothing changes.
        /// </summary>
        public static void AdaptToAttributeValue(this AttributeValueDto dto,  AttributeValue to)
        {
            if (dto == null || to == null)
            {
                return;
            }

            to.Value = dto.Value;
            to.AttributeCode = dto.AttributeCode;
            to.Id = dto.Id;
        }
    }
}
