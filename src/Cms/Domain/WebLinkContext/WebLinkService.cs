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

        private IDataView<WebLink, int> ViewWebLink
        {
            get { return context.GetView<WebLink, int>(); }
        }

        private IDataView<WebLink, int> WebLinkView
        {
            get
            {
                return this.context.GetView<WebLink, int>();
            }
        }

        #endregion



        #region method

        public WebLink GetWebLink(int webContentId)
        {
            return this.ViewWebLink.Get(webContentId);
        }


        public WebLink AddWebLink(WebLinkDto webContentInfo)
        {
            try
            {
                var webLink = this.NewWebLink(webContentInfo);

                this.context.ApplyChanges(false);
                return webLink;
            }
            catch (Exception ex)
            {
                throw new AppException(ex.Message);
            }
        }

        public WebLink NewWebLink(WebLinkDto webContentInfo)
        {
            try
            {
                var entity = new WebLink
                {
                    Name = webContentInfo.Name,
                    Description = webContentInfo.Description,
                    CreatedDate = webContentInfo.CreatedDate,
                    ActivatedDate = webContentInfo.ActivatedDate,
                    DeactivatedDate = webContentInfo.DeactivatedDate,
                    DeactivateNote = webContentInfo.DeactivateNote,
                    Url = webContentInfo.Url,
                    Order = webContentInfo.Order,
                    VisualComponentId = webContentInfo.VisualComponentId
                };
                this.WebLinkView.Add(entity);
                return entity;
            }
            catch (Exception ex)
            {
                throw new AppException(ex.Message);
            }
        }

        public WebLink UpdateWebLinkt(WebLinkDto webLinkInfo)
        {
            var modifiedVisualComponent = ModifyVisualComponent(webLinkInfo);
            this.context.ApplyChanges(false);
            return modifiedVisualComponent;
        }

        public WebLink ModifyWebLinkState(int webLinkId, string estado, string desactivatedNote)
        {
            var webLinkService = new WebLinkService(this.context);
            var data = webLinkService.GetWebLink(webLinkId);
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
            this.ViewWebLink.Modify(data);
            this.context.ApplyChanges(false);
            return data;
        }

        private WebLink ModifyVisualComponent(WebLinkDto vcInfo)
        {
            var visualComponent = this.WebLinkView.Get(vcInfo.Id);
            vcInfo.AdaptToWebLink(visualComponent);
            this.ViewWebLink.Modify(visualComponent);
            return visualComponent;
        }
        #endregion
    }
}
