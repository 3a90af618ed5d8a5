/*
 * Ties an attribute code and value to the visual component that owns it, by id.
 */
using VallaLio.Solution.SmartLoyalty.Service.BaseDto;

namespace VallaLio.Solution.SmartLoyalty.Service.CmsContext
{
    public class VisualComponentAttributeValueDto : AttributeValueDto
    {
        public int VisualComponentId { get; set; }
    }
}
