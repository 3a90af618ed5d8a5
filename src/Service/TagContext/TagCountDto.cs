/*
 * Pairs a tag with a count in read-only properties that only the constructor sets; the example
 * prints each pair as text and count.
 */
namespace VallaLio.Solution.SmartLoyalty.Service.TagContext
{
    public class TagCountDto
    {
        public TagCountDto(TagDto tag, int count)
        {
            Tag = tag;
            Count = count;
        }

        public TagDto Tag { get; }
        public int Count { get; }
    }
}
