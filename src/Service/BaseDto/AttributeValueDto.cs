/*
 * Carries one attribute as a code and a string value, such as Points with the value "250".
 */
namespace VallaLio.Solution.SmartLoyalty.Service.BaseDto
{
    public class AttributeValueDto
    {
        public int Id { get; set; }
        public string AttributeCode { get; set; }
        public string Value { get; set; }
    }
}
