/*
 * Carries a tag's id and text; the example builds its tags from text alone.
 */
namespace VallaLio.Solution.SmartLoyalty.Service.TagContext
{
    public class TagDto
    {
        public int Id { get; set; }
        public string Text { get; set; }
    }
}
