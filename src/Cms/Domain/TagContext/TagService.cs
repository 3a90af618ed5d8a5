/*
 * Counts how many visual components each tag is attached to, for one supported domain code.
 * CountTagOccurrences queries tags that have at least one component. CountTags then enumerates
 * that query and builds one TagCount per tag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.NLayer.Domain.Specification;
using VallaLio.Solution.SmartLoyalty.Code;
using VallaLio.Solution.SmartLoyalty.Service.VisualComponentContext;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.TagContext
{
    public class TagService
    {
        private readonly IDataContext context;

        public TagService(IDataContext context)
        {
            this.context = context;
        }
        
        private IDataView<Tag, int> MktCampaignTagView => context.GetView<Tag, int>();
        private IDataView<Tag, int> SurveyTagView => context.GetView<Tag, int>();

        public ICollection<TagCount> CountTagOccurrences(string domainCode)
        {
            // domainCode must not be null, since Equals is called on it. Any code other than the
            // campaign code returns null, not an empty collection.
            if(domainCode.Equals(CodeConst.TagDomainTypeTable.MktCampaign.Code))
            {
                Specification<Tag> sp = new DirectSpecification<Tag>(
                    (t => t.VisualComponents.Any()));

                var query = MktCampaignTagView.Query(sp);

                return CountTags(query);
            }
            return null;
        }
        private ICollection<TagCount> CountTags(IQueryable<Tag> tags)
        {
            var tagsCount = new Collection<TagCount>();
            // Enumerating the query runs it, and each tag's Count reads its component collection,
            // so a tag on three components gives a count of 3.
            foreach(var t in tags)
            {
                tagsCount.Add(new TagCount(t, t.VisualComponents.Count));
            }
            return tagsCount;
        }
    }
}
