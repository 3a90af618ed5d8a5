/*
 * Tag entity: a text label plus the visual components it is attached to.
 */
using System.Collections.Generic;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.NLayer.Domain.Specification;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using VallaLio.Solution.SmartLoyalty.Code;
using VallaLio.Solution.SmartLoyalty.Service.TagContext;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.TagContext
{
    public class Tag : EntityAutoInc
    {
        public Tag()
        {
            // Starts with an empty set, so callers can add components or count them without a null
            // check.
            VisualComponents = new HashSet<VisualComponent>();
        }
        public string Text { get; set; }

        public virtual ICollection<VisualComponent> VisualComponents { get; set; }
    }
}
