// Stand-in for the nopCommerce host's Nop.Web.Framework and Nop.Web libraries, which no registry
// serves: only the members that the plug-in, the framework and the example host call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Nop.Core;
using Nop.Core.Domain.Stores;
using Nop.Core.Infrastructure;
using Nop.Data;
using Nop.Services.Localization;

namespace Nop.Web.Framework
{
    public static class AreaNames
    {
        public const string Admin = "Admin";
    }

    /// <summary>
    /// The current store is the one whose host name is the request's, else the first; the active
    /// store scope is the one chosen on the admin page, kept in a cookie.
    /// </summary>
    public class WebStoreContext : IStoreContext
    {
        public const string StoreScopeCookieName = "StoreScope";

        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IRepository<Store> _storeRepository;

        public WebStoreContext(IHttpContextAccessor httpContextAccessor, IRepository<Store> storeRepository)
        {
            this._httpContextAccessor = httpContextAccessor;
            this._storeRepository = storeRepository;
        }

        public Store CurrentStore
        {
            get
            {
                var stores = this._storeRepository.Table.ToList();
                var host = this._httpContextAccessor.HttpContext?.Request.Host.Host;

                return stores.FirstOrDefault(x => x.Hosts.Split(',', StringSplitOptions.TrimEntries).Contains(host, StringComparer.OrdinalIgnoreCase)) ?? stores.First();
            }
        }

        public int ActiveStoreScopeConfiguration
        {
            get
            {
                var cookie = this._httpContextAccessor.HttpContext?.Request.Cookies[StoreScopeCookieName];

                return int.TryParse(cookie, out var storeId) ? storeId : 0;
            }
        }
    }

    public class WebWorkContext : IWorkContext
    {
    }
}

namespace Nop.Web.Framework.Menu
{
    public class SiteMapNode
    {
        public string SystemName { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }

        public IList<SiteMapNode> ChildNodes { get; set; } = new List<SiteMapNode>();
    }

    public interface IAdminMenuPlugin
    {
        void ManageSiteMap(SiteMapNode rootNode);
    }
}

namespace Nop.Web.Framework.Mvc.ModelBinding
{
    /// <summary>
    /// Shows the localized resource as the property's display name.
    /// </summary>
    public class NopResourceDisplayNameAttribute : DisplayNameAttribute
    {
        public NopResourceDisplayNameAttribute(string resourceKey)
        {
            this.ResourceKey = resourceKey;
        }

        public string ResourceKey { get; }

        public override string DisplayName => EngineContext.Current.Resolve<ILocalizationService>().GetResource(this.ResourceKey);
    }
}

namespace Nop.Web.Framework.Mvc.Routing
{
    public interface IRouteProvider
    {
        void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder);
    }
}

namespace Nop.Web.Framework.Themes
{
    public interface IThemeContext
    {
        string WorkingThemeName { get; }
    }

    public class ThemeContext : IThemeContext
    {
        public ThemeContext(string workingThemeName)
        {
            this.WorkingThemeName = workingThemeName;
        }

        public string WorkingThemeName { get; }
    }
}

namespace Nop.Web.Models.Media
{
    public class PictureModel
    {
        public string ImageUrl { get; set; }

        public string FullSizeImageUrl { get; set; }

        public string Title { get; set; }

        public string AlternateText { get; set; }
    }
}
