/*
 * Creates, reads, updates and switches the activation state of WebLink rows through an
 * IDataContext. Add and Modify on the view only stage changes, and ApplyChanges(false) commits
 * them. NewWebLink and ModifyWebLink never call ApplyChanges, so the caller has to. AddWebLink,
 * UpdateWebLinkt and ModifyWebLinkState call it themselves. On the add path, exceptions are
 * rethrown as AppException carrying only the original message.
 */
using VallaLio.Seed.ExceptionHandling;
using System;
using System.Linq;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Solution.SmartLoyalty.Cms.Domain.VisualComponentContext;
using VallaLio.Solution.SmartLoyalty.Service.CmsContext;
using VallaLio.Solution.SmartLoyalty.Service.VisualComponentContext;

namespace VallaLio.Solution.SmartLoyalty.Cms.Domain.WebLinkContext
{
    public class WebLinkService
    {
        private readonly IDataContext context;

        public WebLinkService(IDataContext context)
        {
            this.context = context;
        }

        #region Views

        /// <summary>
        /// Asked from the context on every access; the view is not cached.
        /// </summary>
        private IDataView<WebLink, int> WebLinkView
        {
            get
            {
                return this.context.GetView<WebLink, int>();
            }
        }

        #endregion



        #region method

        public WebLink GetWebLink(int webLinkId)
        {
            return this.WebLinkView.Get(webLinkId);
        }


        /// <summary>
        /// Stages the entity through NewWebLink, then commits it. Any failure while staging or
        /// committing reaches the caller as AppException.
        /// </summary>
        public WebLink AddWebLink(WebLinkDto webLinkInfo)
        {
            try
            {
                var webLink = this.NewWebLink(webLinkInfo);

                this.context.ApplyChanges(false);
                return webLink;
            }
            catch (Exception ex)
            {
                throw new AppException(ex.Message);
            }
        }

        /// <summary>
        /// Stages the entity without committing, so several can be added before a single
        /// ApplyChanges. If webLinkInfo is null, the NullReferenceException is raised inside the
        /// try and surfaces as AppException.
        /// </summary>
        public WebLink NewWebLink(WebLinkDto webLinkInfo)
        {
            try
            {
                var entity = new WebLink
                {
                    Name = webLinkInfo.Name,
                    Description = webLinkInfo.Description,
                    CreatedDate = webLinkInfo.CreatedDate,
                    ActivatedDate = webLinkInfo.ActivatedDate,
                    DeactivatedDate = webLinkInfo.DeactivatedDate,
                    DeactivateNote = webLinkInfo.DeactivateNote,
                    Url = webLinkInfo.Url,
                    Order = webLinkInfo.Order,
                    VisualComponentId = webLinkInfo.VisualComponentId
                };
                this.WebLinkView.Add(entity);
                return entity;
            }
            catch (Exception ex)
            {
                throw new AppException(ex.Message);
            }
        }

        /// <summary>
        /// Loads the entity by webLinkInfo.Id, copies the editable fields onto it and commits.
        /// Unlike the add path, exceptions are not wrapped here.
        /// </summary>
        public WebLink UpdateWebLinkt(WebLinkDto webLinkInfo)
        {
            var modifiedWebLink = ModifyWebLink(webLinkInfo);
            this.context.ApplyChanges(false);
            return modifiedWebLink;
        }

        /// <summary>
        /// The state is matched after ToLower, so "Inactivo" counts as "inactivo". Going inactive
        /// stamps DeactivatedDate with UTC now, stores the note and clears ActivatedDate. Going
        /// active does the reverse and sets the note to an empty string. A null estado throws.
        /// </summary>
        public WebLink ModifyWebLinkState(int webLinkId, string estado, string desactivatedNote)
        {
            var data = this.GetWebLink(webLinkId);
            if (estado.ToLower().Equals("inactivo"))
            {
                data.DeactivatedDate = DateTimeOffset.UtcNow;
                data.DeactivateNote = desactivatedNote;
                data.ActivatedDate = null;
            }
            if (estado.ToLower().Equals("activo"))
            {
                data.DeactivatedDate = null;
                data.DeactivateNote = string.Empty;
                data.ActivatedDate = DateTimeOffset.UtcNow;
            }
            // Modify and the commit run even when estado matched neither branch.
            this.WebLinkView.Modify(data);
            this.context.ApplyChanges(false);
            return data;
        }

        /// <summary>
        /// Does not commit. Modify is called on the same instance that was loaded from the view and
        /// then changed by AdaptToWebLink.
        /// </summary>
        private WebLink ModifyWebLink(WebLinkDto webLinkInfo)
        {
            var webLink = this.WebLinkView.Get(webLinkInfo.Id);
            webLinkInfo.AdaptToWebLink(webLink);
            this.WebLinkView.Modify(webLink);
            return webLink;
        }
        #endregion
    }
}
