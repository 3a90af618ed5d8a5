/*
 * Records one customer's score for a component and the time it was given; the example sends a
 * score of 5.
 */
using System;

namespace VallaLio.Solution.SmartLoyalty.Service.VisualComponentContext
{
    public class VisualComponentValorationDto
    {
        public int Score { get; set; }
        public DateTimeOffset Date { get; set; }
        public Guid CustomerId { get; set; }
    }
}
