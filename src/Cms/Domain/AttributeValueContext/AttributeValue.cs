/*
 * Abstract base for a stored attribute pairing a code with its value, both kept as strings.
 */
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.AttributeValueContext
{
    public abstract class AttributeValue : EntityAutoInc
    {
        public string AttributeCode { get; set; }
        public string Value { get; set; }
    }
}
