// The example host, in place of the nopCommerce host that no registry serves: it loads the plug-in
// with the stand-in services of stubs/, fills the catalog, installs the plug-in and serves the store.
using System.Text.Json;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Core.Caching;
using Nop.Core.Configuration;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Stores;
using Nop.Core.Infrastructure;
using Nop.Core.Infrastructure.DependencyManagement;
using Nop.Data;
using Nop.Services.Configuration;
using Nop.Services.Events;
using Nop.Services.Localization;
using Nop.Services.Plugins;
using Nop.Web.Framework.Mvc.Routing;
using Nop.Web.Framework.Themes;
using ObneRia.Nop.Plugins.PrevNextProduct.Infrastructure;

// The plug-in's assembly supplies its controllers and views, settings types, registrars, event
// consumers and route providers to the steps below.
var pluginAssembly = typeof(PrevNextProductPlugin).Assembly;
var builder = WebApplication.CreateBuilder(args);

builder.Host.UseServiceProviderFactory(new AutofacServiceProviderFactory());
builder.Services.AddControllersWithViews().AddApplicationPart(pluginAssembly);
builder.Services.AddHttpContextAccessor();

// Every settings type is loaded per request for the current store.
foreach (var settingsType in new[] { typeof(ISettings).Assembly, pluginAssembly }.SelectMany(x => x.GetTypes()).Where(x => x.IsClass && typeof(ISettings).IsAssignableFrom(x)))
{
    // Each loop pass captures its own settingsType, so every registration builds its own type. The
    // values come from the store that IStoreContext reports for the scope.
    builder.Services.AddScoped(settingsType, services => services.GetRequiredService<ISettingService>().LoadSetting(settingsType, services.GetRequiredService<IStoreContext>().CurrentStore.Id));
}

builder.Host.ConfigureContainer<ContainerBuilder>(container =>
{
    // The stand-in services of stubs/: those that keep state live as long as the host.
    container.RegisterAssemblyTypes(typeof(ISettings).Assembly).Where(x => !typeof(ISettings).IsAssignableFrom(x)).AsImplementedInterfaces().InstancePerLifetimeScope();
    // There is one repository per entity type for the host's whole life, so the catalog inserted
    // below is what every request sees.
    container.RegisterGeneric(typeof(EntityRepository<>)).As(typeof(IRepository<>)).SingleInstance();
    container.RegisterType<MemoryCacheManager>().As<IStaticCacheManager>().SingleInstance();
    container.RegisterType<SettingService>().As<ISettingService>().SingleInstance();
    container.RegisterType<LocalizationService>().As<ILocalizationService>().SingleInstance();
    container.RegisterInstance(new ThemeContext("DefaultClean")).As<IThemeContext>();

    // The plug-in's own parts: its plug-in classes, its event consumers and its registrars.
    container.RegisterAssemblyTypes(pluginAssembly).AssignableTo<BasePlugin>().As<BasePlugin>().InstancePerLifetimeScope();
    // Each consumer is registered under every closed IConsumer<T> it implements, which is what
    // EventPublisher looks up when an event is published.
    container.RegisterAssemblyTypes(pluginAssembly).AsClosedTypesOf(typeof(IConsumer<>)).InstancePerLifetimeScope();
    // Each registrar needs a public parameterless constructor. A registrar derived from the
    // framework's base also adds its model maps to AutoMapperConfiguration here, before the
    // container is built.
    foreach (var registrarType in pluginAssembly.GetTypes().Where(x => !x.IsAbstract && typeof(IDependencyRegistrar).IsAssignableFrom(x)))
    {
        ((IDependencyRegistrar)Activator.CreateInstance(registrarType)).Register(container);
    }
});

var app = builder.Build();
// This must be set before the plug-ins install and before any request, since both reach services
// through EngineContext.
EngineContext.Current.ServiceProvider = app.Services;

// The first argument not starting with a dash names the catalog file. With the arguments -v
// shop.json it is shop.json; with none it is catalog.json beside the binaries.
var catalogPath = args.FirstOrDefault(x => !x.StartsWith('-')) ?? Path.Combine(AppContext.BaseDirectory, "catalog.json");
var catalog = JsonSerializer.Deserialize<Catalog>(File.ReadAllText(catalogPath), new JsonSerializerOptions(JsonSerializerDefaults.Web));
foreach (var store in catalog.Stores)
{
    app.Services.GetRequiredService<IRepository<Store>>().Insert(store);
}

foreach (var item in catalog.Products)
{
    var product = new Product { Id = item.Id, Name = item.Name, Published = true };
    app.Services.GetRequiredService<IRepository<Product>>().Insert(product);
    foreach (var productCategory in item.Categories)
    {
        // The link holds the product object itself, which is how the category and product services
        // match links by x.Product.Id.
        productCategory.Product = product;
        app.Services.GetRequiredService<IRepository<ProductCategory>>().Insert(productCategory);
    }

    foreach (var pictureId in item.PictureIds)
    {
        app.Services.GetRequiredService<IRepository<ProductPicture>>().Insert(new ProductPicture { ProductId = item.Id, PictureId = pictureId });
    }
}

// Plug-ins are registered per lifetime scope, so they are resolved in a scope that is disposed
// after installing. Outside a request, EngineContext falls back to the root provider.
using (var scope = app.Services.CreateScope())
{
    foreach (var plugin in scope.ServiceProvider.GetServices<BasePlugin>())
    {
        plugin.Install();
    }
}

// Route providers are created directly, not by the container, so each needs a parameterless
// constructor.
foreach (var routeProviderType in pluginAssembly.GetTypes().Where(x => !x.IsAbstract && typeof(IRouteProvider).IsAssignableFrom(x)))
{
    ((IRouteProvider)Activator.CreateInstance(routeProviderType)).RegisterRoutes(app);
}

app.MapControllers();

// Every picture answers with one blank placeholder image (a 1x1 GIF).
var blankImage = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");
// The file name is ignored, so every picture URL the picture service builds, such as
// /images/7_550.png, answers with the same image.
app.MapGet("/images/{name}", () => Results.File(blankImage, "image/gif"));

app.Run();

internal record Catalog(List<Store> Stores, List<CatalogProduct> Products);

internal record CatalogProduct(int Id, string Name, List<int> PictureIds, List<ProductCategory> Categories);
