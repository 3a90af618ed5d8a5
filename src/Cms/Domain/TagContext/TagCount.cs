/*
 * Immutable pair of a tag and a count, set once through the constructor.
 */
namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.TagContext
{
    public class TagCount
    {
        public TagCount(Tag tag, int count)
        {
            Tag = tag;
            Count = count;
        }

        public Tag Tag { get; }
        public int Count { get; }
    }
}
