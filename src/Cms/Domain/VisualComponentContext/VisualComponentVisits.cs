/*
 * Records one customer's visit to a visual component and its time, keyed by VisualComponentId
 * alongside the navigation property.
 */
using System;
using VallaLio.Seed.NLayer.Domain;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext
{
    public class VisualComponentVisits : EntityAutoInc
    {
        public DateTimeOffset Date { get; set; }
        public Guid CustomerId { get; set; }
        public int VisualComponentId { get; set; }
        public VisualComponent VisualComponent { get; set; }
    }
}
