// The example host's own pages, in place of the nopCommerce host's: the product page with the
// active widgets, the admin with the plug-ins' menu and the store-scope choice, and product deletion.
using Microsoft.AspNetCore.Mvc;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Cms;
using Nop.Core.Domain.Stores;
using Nop.Data;
using Nop.Services.Catalog;
using Nop.Services.Cms;
using Nop.Services.Plugins;
using Nop.Services.Seo;
using Nop.Web.Framework;
using Nop.Web.Framework.Menu;

public class HostController : Controller
{
    private readonly IRepository<Product> _productRepository;
    private readonly IRepository<Store> _storeRepository;
    private readonly IProductService _productService;
    private readonly IUrlRecordService _urlRecordService;
    /// <summary>
    /// Every plug-in class the container holds as BasePlugin, widget or not; the widget and
    /// admin-menu roles are picked out below by type tests.
    /// </summary>
    private readonly IEnumerable<BasePlugin> _plugins;
    private readonly WidgetSettings _widgetSettings;

    public HostController(
        IRepository<Product> productRepository,
        IRepository<Store> storeRepository,
        IProductService productService,
        IUrlRecordService urlRecordService,
        IEnumerable<BasePlugin> plugins,
        WidgetSettings widgetSettings)
    {
        this._productRepository = productRepository;
        this._storeRepository = storeRepository;
        this._productService = productService;
        this._urlRecordService = urlRecordService;
        this._plugins = plugins;
        this._widgetSettings = widgetSettings;
    }

    /// <summary>
    /// Literal routes such as /Admin take precedence over this one-segment pattern. The template's
    /// SeName binds to seName because binding ignores case.
    /// </summary>
    [HttpGet("{SeName}", Name = "Product")]
    public IActionResult Product(string seName)
    {
        // The slug is computed from each product's name rather than stored, so every product is
        // tried in turn. For example, "Blue Shirt (XL)" gives "blue-shirt-xl". The comparison is
        // case-sensitive, so /Blue-Shirt-XL answers 404.
        var product = this._productRepository.Table.ToList().FirstOrDefault(x => this._urlRecordService.GetSeName(x) == seName);
        if (product == null)
        {
            return NotFound();
        }

        // Exposes the product id as a route value, under the key productid, for the rest of this
        // request.
        this.RouteData.Values["productid"] = product.Id;
        // Gives one view component name per active widget for the productdetails_top zone. The
        // cast holds because IsActiveWidget has already tested the type.
        this.ViewData["Widgets"] = this._plugins
            .Where(this.IsActiveWidget)
            .Select(x => ((IWidgetPlugin)x).GetWidgetViewComponentName("productdetails_top"))
            .ToList();

        return View(product);
    }

    [HttpGet("/Admin")]
    public IActionResult Admin()
    {
        // Each admin-menu plug-in appends its own node to this root, in the order the container
        // lists the plug-ins.
        var rootNode = new SiteMapNode();
        foreach (var plugin in this._plugins.OfType<IAdminMenuPlugin>())
        {
            plugin.ManageSiteMap(rootNode);
        }

        this.ViewData["Plugins"] = this._plugins.Select(x => (x.PluginDescriptor.SystemName, ConfigurationPageUrl: x.GetConfigurationPageUrl(), ActiveWidget: this.IsActiveWidget(x))).ToList();
        this.ViewData["Stores"] = this._storeRepository.Table.ToList();

        return View(rootNode);
    }

    [HttpGet("/Admin/StoreScope/{storeId:int}")]
    public IActionResult StoreScope(int storeId)
    {
        // The cookie only comes back with the next request, which the redirect makes.
        this.Response.Cookies.Append(WebStoreContext.StoreScopeCookieName, storeId.ToString());

        return Redirect("/Admin");
    }

    [HttpPost("/Admin/Product/Delete/{id:int}")]
    public IActionResult DeleteProduct(int id)
    {
        var product = this._productService.GetProductById(id);
        if (product == null)
        {
            return NotFound();
        }

        // Goes through the service rather than the repository, so the product's category links are
        // removed too and the deletion event reaches the registered consumers.
        this._productService.DeleteProduct(product);

        return Redirect("/Admin");
    }

    private bool IsActiveWidget(BasePlugin plugin)
    {
        // List.Contains uses ordinary string equality, so the system name must match exactly, case
        // included.
        return plugin is IWidgetPlugin && this._widgetSettings.ActiveWidgetSystemNames.Contains(plugin.PluginDescriptor.SystemName);
    }
}
