/*
 * Holds the data context passed to its constructor and exposes no operations of its own.
 */
using VallaLio.Seed.NLayer.Data;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.AttributeValueContext
{
    internal class AttributeValueService
    {
        private readonly IDataContext context;

        public AttributeValueService(IDataContext context)
        {
            this.context = context;
        }
    }
}
