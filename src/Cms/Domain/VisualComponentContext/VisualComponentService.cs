/*
 * Manages CMS visual components and their promotion, exchange and alliance subtypes: creating,
 * updating, rating and activating them, and paged, filtered queries over them. Public methods read
 * and write through the shared IDataContext, and each write ends with context.ApplyChanges(), so
 * private helpers such as NewVisualComponent and ModifyVisualComponent only stage changes. Queries
 * turn FilterInfo entries into composed Specification objects in GetVisualComponentSpecification,
 * run them with sort expressions through the VisualComponent view, and then trim each component's
 * WebLinks down to active links. Tag updates look up existing Tag rows by text so that equal texts
 * reuse one Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.NLayer.Domain.Specification;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.ExceptionHandling;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.WebLinkContext;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.TagContext;
using VallaLio.Solution.SmartLoyalty.Service.CmsContext;
using VallaLio.Solution.SmartLoyalty.Service.BaseDto;
using VallaLio.Solution.SmartLoyalty.Service.TagContext;
namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext 
{
public class VisualComponentService
    {
        /// <summary>
        /// Shared unit of work behind every view property and every ApplyChanges call;
        /// UpdateWebLinks also passes it to the WebLinkService it creates, so those changes are
        /// saved with this service's own.
        /// </summary>
        private readonly IDataContext context;

        public IDataContext AllianceCtx { get; set; }

        public VisualComponentService(IDataContext context)
        {
            this.context = context;
        }
        /// <summary>
        /// Each view property asks the context for a view on every access and keeps no reference,
        /// so all reads and writes go through the one context given to the constructor.
        /// </summary>
        private IDataView<VisualComponent, int> VisualComponentView
        {
            get { return context.GetView<VisualComponent, int>(); }
        }
        private IDataView<VisualComponentAlliance, int> VisualComponentAllianceView
        {
            get { return context.GetView<VisualComponentAlliance, int>(); }
        }
        private IDataView<VisualComponentPromotion, int> VisualComponentPromotionView
        {
            get { return context.GetView<VisualComponentPromotion, int>(); }
        }
        private IDataView<VisualComponentExchange, int> VisualComponentExchangeView
        {
            get { return context.GetView<VisualComponentExchange, int>(); }
        }
        private IDataView<VisualComponentValoration, int> VisualComponentValorationView
        {
            get { return context.GetView<VisualComponentValoration, int>(); }
        }
        private IDataView<Tag, int> VisualComponentTagView
        {
            get { return context.GetView<Tag, int>(); }
        }
        private IDataView<VisualComponentAttributeValue, int> VisualComponentAttributeValueView
        {
            get { return context.GetView<VisualComponentAttributeValue, int>(); }
        }
        /// <summary>
        /// Loads one component and replaces its WebLinks with at most one link: the first link that
        /// has an activation date, has no deactivation date and points back to this component. The
        /// active links are copied into a separate list before the collection is emptied, because
        /// clearing it first would leave nothing to pick from.
        /// </summary>
        public VisualComponent GetVisualComponent(int visualComponentId)
        {
            VisualComponent visualComponent = VisualComponentView.Get(visualComponentId);

            var list = visualComponent.WebLinks.Where(w
                => w.ActivatedDate.HasValue
                && !w.DeactivatedDate.HasValue).ToList();
            // ToArray takes a snapshot, so removing items does not change the collection that the
            // loop is walking.
            foreach (var link in visualComponent.WebLinks.ToArray())
            {
                visualComponent.WebLinks.Remove(link);
            }

            var old = list.FirstOrDefault(w => w.VisualComponentId.Equals(visualComponent.Id));

            if (old != null)
            {
                visualComponent.WebLinks.Add(old);
            }

            return visualComponent;
        }

        /// <summary>
        /// Loads the row from the alliance view by id, without the WebLinks trimming that
        /// GetVisualComponent does.
        /// </summary>
        public VisualComponentAlliance GetVisualComponentAlliance(int visualComponentAllianceId)
        {
            return VisualComponentAllianceView.Get(visualComponentAllianceId);
        }

        public VisualComponentPromotion GetVisualComponentPromotion(int visualComponentPromotionId)
        {
            return VisualComponentPromotionView.Get(visualComponentPromotionId);
        }

        /// <summary>
        /// Stages the new entity through NewVisualComponent and saves it in one ApplyChanges call.
        /// Any failure, including a save error, is rethrown as an AppException that carries only
        /// the original message.
        /// </summary>
        public VisualComponent AddVisualComponent(VisualComponentDto visualComponentInfo)
        {
            try
            {
                var result = NewVisualComponent(visualComponentInfo);
                context.ApplyChanges();

                return result;
            }
            catch (Exception ex)
            {
                throw new AppException(ex.Message);
            }
        }

        /// <summary>
        /// Unlike AddVisualComponent, exceptions from staging or saving are not wrapped and reach
        /// the caller unchanged.
        /// </summary>
        public VisualComponent UpdateVisualComponent(VisualComponentDto visualComponentInfo)
        {
            var result = ModifyVisualComponent(visualComponentInfo);
            context.ApplyChanges();
            return result;
        }

        /// <summary>
        /// Builds the ordering from sortInfo in the order it is given. A field matches one of eight
        /// property names without regard to case, and a field that matches none is skipped, so
        /// sorting on "name" then "id" orders by Name first and Id second. Both sortInfo and
        /// filterInfo are enumerated directly, so neither may be null.
        /// </summary>
        public IEnumerable<VisualComponent> QueryVisualComponent(int pageIndex, int pageSize, ICollection<SortInfo> sortInfo, ICollection<FilterInfo> filterInfo)
        {
            var orderBy = new List<IOrderByExpression<VisualComponent>>();
            foreach (var sort in sortInfo)
            {
                if (sort.Field.Equals("Id", StringComparison.InvariantCultureIgnoreCase))
                    orderBy.Add(new OrderByExpression<VisualComponent, int>(pt => pt.Id, sort.Direction));

                if (sort.Field.Equals("Code", StringComparison.InvariantCultureIgnoreCase))
                    orderBy.Add(new OrderByExpression<VisualComponent, string>(pt => pt.Code, sort.Direction));

                if (sort.Field.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
                    orderBy.Add(new OrderByExpression<VisualComponent, string>(pt => pt.Name, sort.Direction));

                if (sort.Field.Equals("Description", StringComparison.InvariantCultureIgnoreCase))
                    orderBy.Add(new OrderByExpression<VisualComponent, string>(pt => pt.Description, sort.Direction));

                if (sort.Field.Equals("ValidSinceDate", StringComparison.InvariantCultureIgnoreCase))
                    orderBy.Add(new OrderByExpression<VisualComponent, DateTimeOffset?>(pt => pt.ValidSinceDate, sort.Direction));

                if (sort.Field.Equals("ValidToDate", StringComparison.InvariantCultureIgnoreCase))
                    orderBy.Add(new OrderByExpression<VisualComponent, DateTimeOffset?>(pt => pt.ValidToDate, sort.Direction));

                if (sort.Field.Equals("ActivatedDate", StringComparison.InvariantCultureIgnoreCase))
                    orderBy.Add(new OrderByExpression<VisualComponent, DateTimeOffset?>(pt => pt.ActivatedDate, sort.Direction));

                if (sort.Field.Equals("DeactivatedDate", StringComparison.InvariantCultureIgnoreCase))
                    orderBy.Add(new OrderByExpression<VisualComponent, DateTimeOffset?>(pt => pt.DeactivatedDate, sort.Direction));

            }

            // Runs one page of the query; the specification is built from filterInfo, and the sort
            // array may be empty.
            var list = VisualComponentView.Query(pageIndex, pageSize, orderBy.ToArray(), GetVisualComponentSpecification(filterInfo.ToList()));

            // Collects every active link (activation date set, no deactivation date) across the
            // whole page before any component's links are cleared, since clearing first would
            // leave nothing to collect.
            var linksFiltered = list.SelectMany(s => s.WebLinks.Where(w
                 => w.ActivatedDate != null
                 && w.DeactivatedDate == null)).ToList();

            // Each component then keeps all of its own active links, matched by VisualComponentId.
            // GetVisualComponent, by contrast, keeps only the first one.
            foreach (var v in list)
            {
                foreach (var link in v.WebLinks.ToArray())
                {
                    v.WebLinks.Remove(link);
                }

                var old = linksFiltered?.Where(w => w.VisualComponentId.Equals(v.Id));

                if (old != null)
                {
                    foreach (var i in old)
                    {
                        v.WebLinks.Add(i);
                    }
                }
            }

            return list;
        }
        
        /// <summary>
        /// Records one rating for the component whose id is visualComponentInfo.Id and saves it at
        /// once. When the DTO carries no rating, a default-constructed VisualComponentValoration is
        /// added instead. The DTO passed in is returned unchanged.
        /// </summary>
        public VisualComponentDto ValueVisualComponent(VisualComponentDto visualComponentInfo)
        {
            try
            {
                var visualComponentValoration = new VisualComponentValoration();

                if (visualComponentInfo.VisualComponentValoration != null)
                {
                    // VisualComponentId comes from the outer DTO, so the component being rated is
                    // set by the DTO's Id and not by any id inside the nested rating.
                    visualComponentValoration = new VisualComponentValoration()
                    {
                        Date = visualComponentInfo.VisualComponentValoration.Date,
                        Score = visualComponentInfo.VisualComponentValoration.Score,
                        CustomerId = visualComponentInfo.VisualComponentValoration.CustomerId,
                        VisualComponentId = visualComponentInfo.Id,
                    };
                }
                                
                VisualComponentValorationView.Add(visualComponentValoration);
                context.ApplyChanges();

                return visualComponentInfo;
            }
            catch (Exception ex)
            {
                throw new AppException(ex.Message);
            }
        }

        /// <summary>
        /// Switches a component between the two states named by estado, compared in lower case.
        /// "inactivo" stamps DeactivatedDate with the current UTC time, stores the note and clears
        /// ActivatedDate. "activo" does the reverse and empties the note. Any other value changes
        /// no field, but the entity is still modified and saved.
        /// </summary>
        public VisualComponent ModifyVisualComponentState(int visualComponentId, string estado, string desactivatedNote)
        {

            var visualComponent = VisualComponentView.Get(visualComponentId);

            if (estado.ToLower().Equals("inactivo"))
            {
                visualComponent.DeactivatedDate = DateTimeOffset.UtcNow;
                visualComponent.DeactivateNote = desactivatedNote;
                visualComponent.ActivatedDate = null;
            }
            if (estado.ToLower().Equals("activo"))
            {
                visualComponent.DeactivatedDate = null;
                visualComponent.DeactivateNote = string.Empty;
                visualComponent.ActivatedDate = DateTimeOffset.UtcNow;
            }

            VisualComponentView.Modify(visualComponent);
            context.ApplyChanges();

            return visualComponent;
        }

        /// <summary>
        /// Matches components that were deactivated: there is no activation date and there is a
        /// deactivation date.
        /// </summary>
        private static Specification<VisualComponent> SpecVisualComponentByDesactive()
        {
            return new DirectSpecification<VisualComponent>(p => !p.ActivatedDate.HasValue && p.DeactivatedDate.HasValue);
        }

        /// <summary>
        /// Matches components never activated or deactivated, meaning both dates are null.
        /// </summary>
        private static Specification<VisualComponent> SpecVisualComponentByCreated()
        {
            return new DirectSpecification<VisualComponent>(p => !p.ActivatedDate.HasValue && !p.DeactivatedDate.HasValue);
        }

        /// <summary>
        /// Prefix match on Code, so the value "AB" matches "AB1" and "ABX" but not "XAB".
        /// </summary>
        private static Specification<VisualComponent> SpecVisualComponentByCode(string value)
        {
            return new DirectSpecification<VisualComponent>(c => c.Code.StartsWith(value));
        }

        /// <summary>
        /// Keeps components that point to a detail component. SpecVisualComponentOnlyDetail keeps
        /// the opposite set, where VisualComponentDetailId is null.
        /// </summary>
        private static Specification<VisualComponent> SpecVisualComponentOnlyCard()
        {
            return new DirectSpecification<VisualComponent>(c => c.VisualComponentDetailId != null);
        }

        private static Specification<VisualComponent> SpecVisualComponentOnlyDetail()
        {
            return new DirectSpecification<VisualComponent>(c => c.VisualComponentDetailId == null);
        }

        private static Specification<VisualComponent> SpecVisualComponentHighLight()
        {
            return new DirectSpecification<VisualComponent>(c => c.Highlight == true);
        }

        private static Specification<VisualComponent> SpecVisualComponentNotHighLight()
        {
            return new DirectSpecification<VisualComponent>(c => c.Highlight == false);
        }

        /// <summary>
        /// Matches both "Promotion" and "PromotionWeb" types, so this filter also covers everything
        /// the PromotionWeb filter would return.
        /// </summary>
        private static Specification<VisualComponent> SpecVisualComponentPromotionType()
        {
            return new DirectSpecification<VisualComponent>(c => (new List<string>() { "Promotion", "PromotionWeb" }).Contains(c.Type));
        }

        private static Specification<VisualComponent> SpecVisualComponentPromotionWebType()
        {
            return new DirectSpecification<VisualComponent>(c => c.Type.Equals("PromotionWeb"));
        }

        private static Specification<VisualComponent> SpecVisualComponentExchangeType()
        {
            return new DirectSpecification<VisualComponent>(c => c.Type.Equals("Exchange"));
        }

        private static Specification<VisualComponent> SpecVisualComponentAllianceType()
        {
            return new DirectSpecification<VisualComponent>(c => c.Type.Equals("Alliance"));
        }

        private static Specification<VisualComponent> SpecVisualComponentHomeSliderType()
        {
            return new DirectSpecification<VisualComponent>(c => c.Type.Equals("HomeSlider"));
        }

        private static Specification<VisualComponent> SpecVisualComponentById(int value)
        {
            return new DirectSpecification<VisualComponent>(c => c.Id.Equals(value));
        }

        /// <summary>
        /// Substring match on Name, unlike the prefix match used for Code.
        /// </summary>
        private static Specification<VisualComponent> SpecVisualComponentByName(string value)
        {
            return new DirectSpecification<VisualComponent>(c => c.Name.Contains(value));
        }
        /// <summary>
        /// Shifts the current UTC time by the zone's BaseUtcOffset, which leaves out
        /// daylight-saving adjustments, then goes back 30 days. A component matches when its
        /// ValidToDate is at or after that point. With an offset of -5 hours and 12:00 UTC now, the
        /// cutoff is 07:00 thirty days earlier.
        /// </summary>
        private static Specification<VisualComponent> SpecVisualComponentByDate(TimeZoneInfo timeZone)
        {
            var currentDate = DateTime.UtcNow;
            currentDate = currentDate.Add(timeZone.BaseUtcOffset);
            DateTime fromDate = currentDate.AddDays(-30);
            return new DirectSpecification<VisualComponent>(c => c.ValidToDate >= fromDate);
        }

        /// <summary>
        /// A component matches when any of its tags has exactly this text, compared without regard
        /// to case under the current culture.
        /// </summary>
        private static Specification<VisualComponent> SpecVisualComponentByTag(string value)
        {
            return new DirectSpecification<VisualComponent>(p => p.Tags.Any(tag => tag.Text.Equals(value, StringComparison.CurrentCultureIgnoreCase)));
        }

        /// <summary>
        /// Combines three conditions with AND: the component is active, and "now" (UTC shifted by
        /// the zone's base offset) lies between ValidSinceDate and ValidToDate, both ends included.
        /// </summary>
        private static Specification<VisualComponent> SpecVisualComponentAvailableActiveAndVigency(TimeZoneInfo timeZone)
        {
            var now = DateTime.UtcNow.Add(timeZone.BaseUtcOffset);

            return new DirectSpecification<VisualComponent>(p => p.ActivatedDate.HasValue
                && !p.DeactivatedDate.HasValue) &
                new DirectSpecification<VisualComponent>(p => now >= p.ValidSinceDate) &
                new DirectSpecification<VisualComponent>(p => now <= p.ValidToDate);
        }

        private Specification<VisualComponent> SpecVisualComponentByActive()
        {
            return new DirectSpecification<VisualComponent>(p => p.ActivatedDate.HasValue && !p.DeactivatedDate.HasValue);
        }

        /// <summary>
        /// Splits the value on commas and joins one clause per piece with OR. A clause matches an
        /// exact tag text (case-insensitive), or a Name or Description that contains the piece. The
        /// value "sale,news" matches any component that qualifies for either word. Each lambda
        /// captures its own loop variable, so each clause keeps its own piece.
        /// </summary>
        private Specification<VisualComponent> SpecVisualComponentByText(string value)
        {
            var valueSplited = value.Split(new[] { ',' });

            Specification<VisualComponent> result = null;

            foreach (var item in valueSplited)
            {
                if (result == null)
                {
                    result = new DirectSpecification<VisualComponent>(p => p.Tags.Any(tag => tag.Text.Equals(item, StringComparison.CurrentCultureIgnoreCase)) || p.Name.Contains(item) || p.Description.Contains(item));
                }
                else
                {
                    result |= new DirectSpecification<VisualComponent>(p => p.Tags.Any(tag => tag.Text.Equals(item, StringComparison.CurrentCultureIgnoreCase)) || p.Name.Contains(item) || p.Description.Contains(item));
                }
            }
            return result;
        }

        /// <summary>
        /// Loads every VisualComponentPromotion row into memory and keeps the Ids of those linked
        /// to the promotion. These rows are VisualComponent subtypes, so those Ids are component
        /// Ids that the returned specification tests with Contains. The Where/Select is deferred
        /// and runs over the in-memory list when the specification is evaluated.
        /// </summary>
        private Specification<VisualComponent> SpecVisualComponentByPromotionId(int id)
        {
            var listPromotion = VisualComponentPromotionView.GetAll().ToList();

            var visualComponents = listPromotion.Where(p => p.PromotionId.Equals(id)).Select(s => s.Id);

            return new DirectSpecification<VisualComponent>(c => visualComponents.Contains(c.Id));
        }

        /// <summary>
        /// Same in-memory lookup as SpecVisualComponentByPromotionId, keyed on ExchangeId over the
        /// exchange rows.
        /// </summary>
        private Specification<VisualComponent> SpecVisualComponentByExchangeId(int id)
        {
            var listExchange = VisualComponentExchangeView.GetAll().ToList();

            var visualComponents = listExchange.Where(p => p.ExchangeId.Equals(id)).Select(s => s.Id);

            return new DirectSpecification<VisualComponent>(c => visualComponents.Contains(c.Id));
        }

        /// <summary>
        /// Same in-memory lookup, keyed on AllianceBenefitId over the alliance rows.
        /// </summary>
        private Specification<VisualComponent> SpecVisualComponentByAllianceId(int id)
        {
            var listAlliance= VisualComponentAllianceView.GetAll().ToList();

            var visualComponents = listAlliance.Where(p => p.AllianceBenefitId.Equals(id)).Select(s => s.Id);

            return new DirectSpecification<VisualComponent>(c => visualComponents.Contains(c.Id));
        }

        /// <summary>
        /// Loads every attribute value, keeps those whose code is "Points" and whose parsed value
        /// is at least minPoints, and limits the match to components of type "Exchange". int.Parse
        /// runs only on "Points" rows, because &amp;&amp; skips it for other codes. It runs when
        /// the deferred query is enumerated, and a non-numeric Points value then throws
        /// FormatException.
        /// </summary>
        private Specification<VisualComponent> SpecVisualComponentByPointsMin(int minPoints)
        {
            var visualComponentAttributeValues = VisualComponentAttributeValueView.GetAll().ToList();

            var visualComponents = visualComponentAttributeValues.Where(p => p.AttributeCode.Equals("Points") && int.Parse(p.Value) >= minPoints).Select(s => s.VisualComponentId);

            return new DirectSpecification<VisualComponent>(c => visualComponents.Contains(c.Id) && c.Type == "Exchange");
        }

        /// <summary>
        /// Mirror of SpecVisualComponentByPointsMin with &lt;=. Sending both PointsMin and
        /// PointsMax filters ANDs them into a range, so a minimum of 100 and a maximum of 500 keeps
        /// Exchange components with 100 to 500 points.
        /// </summary>
        private Specification<VisualComponent> SpecVisualComponentByPointsMax(int maxPoints)
        {
            var visualComponentAttributeValues = VisualComponentAttributeValueView.GetAll().ToList();

            var visualComponents = visualComponentAttributeValues.Where(p => p.AttributeCode.Equals("Points") && int.Parse(p.Value) <= maxPoints).Select(s => s.VisualComponentId);

            return new DirectSpecification<VisualComponent>(c => visualComponents.Contains(c.Id) && c.Type == "Exchange");
        }

        /// <summary>
        /// Picks the entity subtype from the first nonzero id, checked in the order alliance,
        /// promotion, exchange, and falls back to a plain VisualComponent. A DTO with alliance id
        /// 0, promotion id 7 and exchange id 3 becomes a VisualComponentPromotion. The entity is
        /// only added to its view; the caller saves it.
        /// </summary>
        private VisualComponent NewVisualComponent(VisualComponentDto visualComponentInfo)
        {
            try
            {

                if (visualComponentInfo.VisualComponentAllianceId != 0)
                {
                    // ValidSinceDate and ValidToDate keep only their date part, and a null
                    // Attributes, WebLinks or Tags collection on the DTO stays null on the entity,
                    // because of the ?. operator.
                    var visualComponentAlliance = new VisualComponentAlliance()
                    {
                        Name = visualComponentInfo.Name,
                        Code = visualComponentInfo.Code,
                        Description = visualComponentInfo.Description,
                        CreatedDate = visualComponentInfo.CreatedDate,
                        ActivatedDate = visualComponentInfo.ActivatedDate,
                        ValidSinceDate = visualComponentInfo.ValidSinceDate.Date,
                        ValidToDate = visualComponentInfo.ValidToDate.Date,
                        DeactivatedDate = visualComponentInfo.DeactivatedDate,
                        DeactivateNote = visualComponentInfo.DeactivateNote,
                        AllianceBenefitId = visualComponentInfo.VisualComponentAllianceId,
                        VisualComponentDetailId = visualComponentInfo.VisualComponentDetailId,
                        Legal = visualComponentInfo.Legal,
                        Highlight = visualComponentInfo.Highlight,
                        Type = visualComponentInfo.Type,
                        Attributes = visualComponentInfo.Attributes?.Select(s => VisualComponentAdapter.MapToNewDomainEntity(s)).ToList(),
                        WebLinks = visualComponentInfo.WebLinks?.Select(t => WebLinkAdapter.MapToNewDomainEntity(t)).ToList(),
                        Tags = visualComponentInfo.Tags?.Select(t => TagAdapter.MapToNewDomainEntity(t)).ToList(),
                    };
                    VisualComponentAllianceView.Add(visualComponentAlliance);

                    return visualComponentAlliance;
                }

                if (visualComponentInfo.VisualComponentPromotionId != 0)
                {
                    var visualComponentPromotion = new VisualComponentPromotion()
                    {
                        Name = visualComponentInfo.Name,
                        Code = visualComponentInfo.Code,
                        Description = visualComponentInfo.Description,
                        CreatedDate = visualComponentInfo.CreatedDate,
                        ActivatedDate = visualComponentInfo.ActivatedDate,
                        ValidSinceDate = visualComponentInfo.ValidSinceDate.Date,
                        ValidToDate = visualComponentInfo.ValidToDate.Date,
                        DeactivatedDate = visualComponentInfo.DeactivatedDate,
                        DeactivateNote = visualComponentInfo.DeactivateNote,
                        PromotionId = visualComponentInfo.VisualComponentPromotionId,
                        VisualComponentDetailId = visualComponentInfo.VisualComponentDetailId,
                        Legal = visualComponentInfo.Legal,
                        Highlight = visualComponentInfo.Highlight,
                        Type = visualComponentInfo.Type,
                        Attributes = visualComponentInfo.Attributes?.Select(s => VisualComponentAdapter.MapToNewDomainEntity(s)).ToList(),
                        WebLinks = visualComponentInfo.WebLinks?.Select(t => WebLinkAdapter.MapToNewDomainEntity(t)).ToList(),
                        Tags = visualComponentInfo.Tags?.Select(t => TagAdapter.MapToNewDomainEntity(t)).ToList(),
                    };
                    VisualComponentPromotionView.Add(visualComponentPromotion);

                    return visualComponentPromotion;
                }

                if (visualComponentInfo.VisualComponentExchangeId != 0)
                {
                    var visualComponentExchange = new VisualComponentExchange()
                    {
                        Name = visualComponentInfo.Name,
                        Code = visualComponentInfo.Code,
                        Description = visualComponentInfo.Description,
                        CreatedDate = visualComponentInfo.CreatedDate,
                        ActivatedDate = visualComponentInfo.ActivatedDate,
                        ValidSinceDate = visualComponentInfo.ValidSinceDate.Date,
                        ValidToDate = visualComponentInfo.ValidToDate.Date,
                        DeactivatedDate = visualComponentInfo.DeactivatedDate,
                        DeactivateNote = visualComponentInfo.DeactivateNote,
                        ExchangeId = visualComponentInfo.VisualComponentExchangeId,
                        VisualComponentDetailId = visualComponentInfo.VisualComponentDetailId,
                        Legal = visualComponentInfo.Legal,
                        Highlight = visualComponentInfo.Highlight,
                        Type = visualComponentInfo.Type,
                        Attributes = visualComponentInfo.Attributes?.Select(s => VisualComponentAdapter.MapToNewDomainEntity(s)).ToList(),
                        WebLinks = visualComponentInfo.WebLinks?.Select(t => WebLinkAdapter.MapToNewDomainEntity(t)).ToList(),
                        Tags = visualComponentInfo.Tags?.Select(t => TagAdapter.MapToNewDomainEntity(t)).ToList(),
                    };
                    VisualComponentExchangeView.Add(visualComponentExchange);

                    return visualComponentExchange;
                }

                // Used when all three subtype ids are 0. The mapping is the same as above, minus
                // the subtype's foreign key.
                var visualComponent = new VisualComponent()
                {
                    Name = visualComponentInfo.Name,
                    Code = visualComponentInfo.Code,
                    Description = visualComponentInfo.Description,
                    CreatedDate = visualComponentInfo.CreatedDate,
                    ActivatedDate = visualComponentInfo.ActivatedDate,
                    ValidSinceDate = visualComponentInfo.ValidSinceDate.Date,
                    ValidToDate = visualComponentInfo.ValidToDate.Date,
                    DeactivatedDate = visualComponentInfo.DeactivatedDate,
                    DeactivateNote = visualComponentInfo.DeactivateNote,
                    VisualComponentDetailId = visualComponentInfo.VisualComponentDetailId,
                    Legal = visualComponentInfo.Legal,
                    Highlight = visualComponentInfo.Highlight,
                    Type = visualComponentInfo.Type,
                    Attributes = visualComponentInfo.Attributes?.Select(s => VisualComponentAdapter.MapToNewDomainEntity(s)).ToList(),
                    WebLinks = visualComponentInfo.WebLinks?.Select(t => WebLinkAdapter.MapToNewDomainEntity(t)).ToList(),
                    Tags = visualComponentInfo.Tags?.Select(t => TagAdapter.MapToNewDomainEntity(t)).ToList(),
                };

                VisualComponentView.Add(visualComponent);

                return visualComponent;
            }
            catch (Exception ex)
            {
                // Only the message carries over; the caught exception is not attached to the
                // AppException.
                throw new AppException(ex.Message);
            }
        }

        /// <summary>
        /// Copies the DTO onto the tracked entity through the adapter, then updates each child
        /// collection only when the DTO asks for it. Web links are replaced only when UpdateFile is
        /// set; tags and attributes are touched only when the DTO collection is not null. Saving is
        /// left to the caller.
        /// </summary>
        private VisualComponent ModifyVisualComponent(VisualComponentDto visualComponentInfo)
        {
            VisualComponent visualComponent = VisualComponentView.Get(visualComponentInfo.Id);

            VisualComponentAdapter.AdaptToVisualComponent(visualComponentInfo, visualComponent);

            if (visualComponentInfo.UpdateFile)
            {
                UpdateWebLinks(visualComponent, visualComponentInfo);
            }

            if (visualComponentInfo.Tags != null)
            {
                UpdateTags(visualComponent, visualComponentInfo);
                // Must run after UpdateTags. It swaps any tag whose text already exists in storage
                // for that stored Tag, including tags that UpdateTags has just created.
                GetExistingTagsForNewVisualComponent(visualComponent);
            }

            if (visualComponentInfo.Attributes != null)
            {
                UpdateVisualComponentAttributes(visualComponent, visualComponentInfo);
            }

            VisualComponentView.Modify(visualComponent);

            return visualComponent;
        }

        /// <summary>
        /// Filters with a recognised Spec name are ANDed onto a TrueSpecification, so an empty list
        /// matches everything. Type filters are ORed among themselves and ANDed on once at the end,
        /// so PromotionType, ExchangeType and Code "AB" give Code(AB) AND (Promotion types OR
        /// Exchange). A Spec name that matches nothing is skipped.
        /// </summary>
        private Specification<VisualComponent> GetVisualComponentSpecification(List<FilterInfo> filterInfo)
        {
            Specification<VisualComponent> visualComponentSpecification = new TrueSpecification<VisualComponent>();

            Specification<VisualComponent> typeSpecification = null;
            // Acts only as a flag: empty until the first type filter is seen, which tells the loop
            // whether typeSpecification still needs a starting value.
            var type = string.Empty;
           
            foreach (var filter in filterInfo)
            {
                // A null entry or a null Value is skipped, even for filters such as "Active" that
                // never read Value.
                if(filter != null && filter.Value != null)
                {
                    // break, not continue: a null Spec stops the loop, so every filter after it is
                    // ignored.
                    if (filter.Spec == null) break;

                    if (filter.Spec.Equals("Code", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentByCode(filter.Value);
                    }

                    if (filter.Spec.Equals("Id", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Id, Promotion, Exchange, Alliance, PointsMin and PointsMax values go
                        // through int.Parse, so a non-numeric value throws FormatException out of
                        // the query.
                        visualComponentSpecification &= SpecVisualComponentById(int.Parse(filter.Value));
                    }

                    if (filter.Spec.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentByName(filter.Value);
                    }

                    if (filter.Spec.Equals("Active", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentByActive();
                    }

                    if (filter.Spec.Equals("Desactive", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentByDesactive();
                    }

                    if (filter.Spec.Equals("Create", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentByCreated();
                    }

                    if (filter.Spec.Equals("Promotion", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var id = int.Parse(filter.Value);
                        visualComponentSpecification &= SpecVisualComponentByPromotionId(id);
                    }

                    if (filter.Spec.Equals("Exchange", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var id = int.Parse(filter.Value);
                        visualComponentSpecification &= SpecVisualComponentByExchangeId(id);
                    }

                    if (filter.Spec.Equals("Alliance", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var id = int.Parse(filter.Value);
                        visualComponentSpecification &= SpecVisualComponentByAllianceId(id);
                    }

                    if (filter.Spec.Equals("Card", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentOnlyCard();
                    }

                    if (filter.Spec.Equals("Detail", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentOnlyDetail();
                    }

                    if (filter.Spec.Equals("HighLight", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentHighLight();
                    }

                    if (filter.Spec.Equals("NotHighLight", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentNotHighLight();
                    }

                    if (filter.Spec.Equals("PromotionType", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (type == string.Empty)
                        {
                            typeSpecification = SpecVisualComponentPromotionType();
                            type = "Promotion";
                        }
                        else
                        {
                            typeSpecification |= SpecVisualComponentPromotionType();
                        }
                    }

                    if (filter.Spec.Equals("PromotionWeb", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (type == string.Empty)
                        {
                            typeSpecification = SpecVisualComponentPromotionWebType();
                            type = "PromotionWeb";
                        }
                        else
                        {
                            typeSpecification |= SpecVisualComponentPromotionWebType();
                        }
                    }

                    if (filter.Spec.Equals("ExchangeType", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (type == string.Empty)
                        {
                            typeSpecification = SpecVisualComponentExchangeType();
                            type = "Exchange";
                        }
                        else
                        {
                            typeSpecification |= SpecVisualComponentExchangeType();
                        }
                    }

                    if (filter.Spec.Equals("AllianceType", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (type == string.Empty)
                        {
                            typeSpecification = SpecVisualComponentAllianceType();
                            type = "Alliance";
                        }
                        else
                        {
                            typeSpecification |= SpecVisualComponentAllianceType();
                        }
                    }

                    if (filter.Spec.Equals("HomeSliderType", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (type == string.Empty)
                        {
                            typeSpecification = SpecVisualComponentHomeSliderType();
                            type = "HomeSlider";
                        }
                        else
                        {
                            typeSpecification |= SpecVisualComponentHomeSliderType();
                        }
                    }

                    if (filter.Spec.Equals("Tag", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentByTag(filter.Value);
                    }

                    if (filter.Spec.Equals("PointsMin", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentByPointsMin(int.Parse(filter.Value));
                    }

                    if (filter.Spec.Equals("PointsMax", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentByPointsMax(int.Parse(filter.Value));
                    }

                    if (filter.Spec.Equals("Text", StringComparison.InvariantCultureIgnoreCase))
                    {
                        visualComponentSpecification &= SpecVisualComponentByText(filter.Value);
                    }

                    if (filter.Spec.Equals("AvailableActiveAndVigency", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The value must be a string in the format produced by
                        // TimeZoneInfo.ToSerializedString.
                        var timeZone = TimeZoneInfo.FromSerializedString(filter.Value);

                        visualComponentSpecification &= SpecVisualComponentAvailableActiveAndVigency(timeZone);
                    }
                }
            }
            // Applies the OR of the type filters only when at least one was given. Otherwise
            // typeSpecification is still null and the base specification is returned as it is.
            return type == string.Empty ? visualComponentSpecification : visualComponentSpecification & typeSpecification;
        }

        /// <summary>
        /// Deactivates every link on the component that has no deactivation date, through
        /// WebLinkService on the same context. It then adds only the DTO links whose Id is 0, so a
        /// DTO link that already has an Id is not reactivated or re-added.
        /// </summary>
        private void UpdateWebLinks(VisualComponent visualComponent, VisualComponentDto visualComponentDto)
        {
            var webLinkService = new WebLinkService(context);

            var oldActives = visualComponent.WebLinks.Where(s => s.DeactivatedDate == null).ToList();

            foreach (var old in oldActives)
            {
                webLinkService.ModifyWebLinkState(old.Id, "inactivo", string.Empty);
            }

            if (visualComponentDto.WebLinks != null)
            {
                foreach (var webLink in visualComponentDto.WebLinks)
                {
                    if (webLink.Id == 0)
                    {
                        webLinkService.AddWebLink(webLink);
                    }
                }
            }
        }

        private void UpdateTags(VisualComponent visualComponent, VisualComponentDto visualComponentDto)
        {
            // The list of tags to remove is taken before new tags are added, so only tags whose Id
            // is missing from the DTO are removed. New tags carry Id 0 and are not in the list.
            var tagsToBeDeleted = visualComponent.Tags
                .Where(p => !visualComponentDto.Tags.Any(p2 => p2.Id == p.Id)).ToList();

            // For each new DTO tag, an existing Tag with the same text (case-insensitive) is
            // reused, and only when none exists is a new Tag created. With stored tags {1:"a",
            // 2:"b"} and DTO tags {Id 1, new "c"}, tag 2 is dropped and "c" is reused or created.
            foreach (var dto in visualComponentDto.Tags.Where(t => t.Id == 0).ToList())
            {
                var existing = VisualComponentTagView.GetFirst(t => t.Text.Equals(dto.Text, StringComparison.CurrentCultureIgnoreCase));

                if (existing != null)
                {
                    visualComponent.Tags.Add(existing);
                }
                else
                {
                    visualComponent.Tags.Add(TagAdapter.MapToNewDomainEntity(dto));
                }
            }

            foreach (var tag in tagsToBeDeleted)
            {
                visualComponent.Tags.Remove(tag);
            }
        }

        /// <summary>
        /// For each DTO attribute, every component attribute with the same AttributeCode takes its
        /// value. A DTO code that matches no existing attribute adds nothing.
        /// </summary>
        private void UpdateVisualComponentAttributes(VisualComponent visualComponent, VisualComponentDto visualComponentDto)
        {
            foreach (var x in visualComponentDto.Attributes)
            {
                foreach (var att in visualComponent.Attributes)
                {
                    if (att.AttributeCode == x.AttributeCode)
                    {
                        att.Value = x.Value;
                    }
                    // Sits outside the if, so every component attribute is marked modified once
                    // for each DTO attribute, whether its value changed or not.
                    VisualComponentAttributeValueView.Modify(att);
                }
            }
        }

        /// <summary>
        /// Replaces each tag on the component with the first stored Tag that has the same text,
        /// compared without regard to case. Swaps are collected first and applied after the loop,
        /// because changing the Tags collection while it is being enumerated throws
        /// InvalidOperationException.
        /// </summary>
        private void GetExistingTagsForNewVisualComponent(VisualComponent newVisualComponent)
        {
            var tagsToBeAdded = new List<Tag>();
            var tagsToBeRemoved = new List<Tag>();

            foreach (var tag in newVisualComponent.Tags)
            {
                var existingTag = VisualComponentTagView.GetFirst(t => t.Text.Equals(tag.Text, StringComparison.CurrentCultureIgnoreCase));

                // A tag that is already stored finds itself here, so it is removed and added back
                // as the same instance.
                if (existingTag != null)
                {
                    tagsToBeRemoved.Add(tag);
                    tagsToBeAdded.Add(existingTag);
                }
            }

            foreach (var tag in tagsToBeRemoved)
            {
                newVisualComponent.Tags.Remove(tag);
            }

            foreach (var tag in tagsToBeAdded)
            {
                newVisualComponent.Tags.Add(tag);
            }
        }
    }
}
