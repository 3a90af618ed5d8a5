namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext
{
    using VallaLio.Solution.SmartLoyalty.Cms.Domain.AttributeValueContext;

    /// <summary>
    /// Atributos del Visual Component
    /// </summary>
    public class VisualComponentAttributeValue : AttributeValue
    {
        /// <summary>
        /// Id VisualComponent al que pertenece
        /// </summary>
        public int VisualComponentId { get; set; }
    }
}
