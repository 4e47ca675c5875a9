/*
 * Drives the prev-next product plug-in through the example host over HTTP, each test on its own
 * WebApplicationFactory so that repositories, settings and caches start again from the catalog.
 * Settings change only by posting the admin form, and the product pages are then read as HTML and
 * searched for the widget's links, alt texts and cut titles. One test instead resolves the service
 * and the event publisher from the host's container to watch the cached id lists empty on product
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Stores;
using Nop.Core.Events;
using Nop.Data;
using Nop.Services.Events;
using ObneRia.Nop.Plugins.PrevNextProduct.Services;
using Xunit;

/// <summary>
/// The jobs, driven through the example host as a browser would, on example/catalog.json: category 1
/// holds, in display order, Basic Phone (3), Smartphone Ultra Max Pro (1), Flip Phone (4, no
/// picture) and Rugged Outdoor Phone (2, also in category 2); Gift Card (6) is alone in its category.
/// </summary>
public class HostTests
{
    private const string SettingsUrl = "/Admin/PrevNextProductAdmin/Settings";

    /// <summary>
    /// Posts the raw form body, so a field left out of the string is not sent at all, as an
    /// unchecked box would be.
    /// </summary>
    private static Task<HttpResponseMessage> SaveSettings(HttpClient client, string form)
    {
        return client.PostAsync(SettingsUrl, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded"));
    }

    [Fact]
    public async Task ProductPageLinksNeighboursInDisplayOrderWithCutNames()
    {
        using var factory = new WebApplicationFactory<Program>();
        var client = factory.CreateClient();
        // A title length of 10 keeps "Flip Phone" whole, since it is exactly 10 characters, but
        // cuts "Basic Phone" (11) to its first 10 plus an ellipsis.
        await SaveSettings(client, "EnablePrevNextProduct=true&ProductTitleLength=10");

        // Product 1 sits second in category 1, so Basic Phone comes before it and Flip Phone after
        // it.
        var page = await client.GetStringAsync("/smartphone-ultra-max-pro");

        Assert.Contains("<a class=\"previous-product\" href=\"/basic-phone\">", page);
        Assert.Contains("alt=\"Picture of Basic Phone\"", page);
        Assert.Contains(">Basic Phon...<", page);
        Assert.Contains("<a class=\"next-product\" href=\"/flip-phone\">", page);
        Assert.Contains(">Flip Phone<", page);
        // Flip Phone has no picture, so its link carries no picture alt text.
        Assert.DoesNotContain("Picture of Flip Phone", page);
    }

    [Fact]
    public async Task WidgetShowsNothingWhenDisabledOrAloneAndTakesTheFirstMappingWithoutHiddenProducts()
    {
        using var factory = new WebApplicationFactory<Program>();
        var client = factory.CreateClient();
        // Entities are changed on the table directly, with no update call, and the page assertions
        // below depend on the host reading these same objects.
        var products = factory.Services.GetRequiredService<IRepository<Product>>().Table;
        products.First(x => x.Id == 4).Published = false;
        products.First(x => x.Id == 1).Deleted = true;
        // Basic Phone becomes visible in store 1 only, through the mapping inserted next.
        products.First(x => x.Id == 3).LimitedToStores = true;
        factory.Services.GetRequiredService<IRepository<StoreMapping>>().Insert(new StoreMapping { EntityId = 3, EntityName = nameof(Product), StoreId = 1 });
        // No settings have been saved yet, so the widget is off and its holder is absent.
        Assert.DoesNotContain("prev-next-holder", await client.GetStringAsync("/basic-phone"));

        await SaveSettings(client, "EnablePrevNextProduct=true&ProductTitleLength=50");

        // Gift Card is the only product in its category, so it has no neighbour to show.
        Assert.DoesNotContain("prev-next-holder", await client.GetStringAsync("/gift-card"));
        // Rugged Outdoor Phone is also in category 2, yet its neighbours come from category 1;
        // with products 4 and 1 hidden, the nearest earlier one is Basic Phone.
        Assert.Contains("<a class=\"previous-product\" href=\"/basic-phone\">", await client.GetStringAsync("/rugged-outdoor-phone"));
        var secondStore = factory.CreateClient(new WebApplicationFactoryClientOptions { BaseAddress = new Uri("http://127.0.0.1") });
        Assert.DoesNotContain("prev-next-holder", await secondStore.GetStringAsync("/rugged-outdoor-phone"));
    }

    [Fact]
    public async Task SettingsSaveForAllStoresAndOverrideForOneStore()
    {
        using var factory = new WebApplicationFactory<Program>();
        var admin = factory.CreateClient();
        var secondStore = factory.CreateClient(new WebApplicationFactoryClientOptions { BaseAddress = new Uri("http://127.0.0.1") });

        // No StoreScope cookie is set yet, so ActiveStoreScopeConfiguration is 0 and these values
        // are saved for all stores.
        var saved = await (await SaveSettings(admin, "EnablePrevNextProduct=true&EnableProductLooping=true&ProductTitleLength=12")).Content.ReadAsStringAsync();
        Assert.Contains("The configuration has been updated successfully.", saved);
        // "abc" is not a number; the next assertion shows that the stored length stays 12.
        await SaveSettings(admin, "EnablePrevNextProduct=true&ProductTitleLength=abc");
        Assert.Contains("value=\"12\"", await admin.GetStringAsync(SettingsUrl));
        // The all-stores length reaches the other store too: "Smartphone Ultra Max Pro" is cut to
        // its first 12 characters, "Smartphone U".
        Assert.Contains(">Smartphone U...<", await secondStore.GetStringAsync("/basic-phone"));

        // Chooses store 2 as the admin scope, which WebStoreContext reads back from the StoreScope
        // cookie on later requests.
        await admin.GetAsync("/Admin/StoreScope/2");
        // EnableProductLooping itself is left out, so the value saved as store 2's override is
        // looping off.
        await SaveSettings(admin, "EnablePrevNextProduct=true&EnableProductLooping_OverrideForStore=true&ProductTitleLength=12");
        Assert.Contains("name=\"EnableProductLooping_OverrideForStore\" value=\"true\" checked=\"checked\"", await admin.GetStringAsync(SettingsUrl));
        // Basic Phone is first in category 1, so it gets a previous link only with looping; store
        // 2 now has looping off, while the admin's store keeps the all-stores value.
        Assert.DoesNotContain("previous-product", await secondStore.GetStringAsync("/basic-phone"));
        Assert.Contains("previous-product", await admin.GetStringAsync("/basic-phone"));

        // Without the override flag the store-2 value is dropped, and store 2 falls back to
        // looping on.
        await SaveSettings(admin, "EnablePrevNextProduct=true&ProductTitleLength=12");
        Assert.Contains("previous-product", await secondStore.GetStringAsync("/basic-phone"));
    }

    [Fact]
    public async Task AdminListsMenuAndConfigureLinkOfTheActiveWidget()
    {
        using var factory = new WebApplicationFactory<Program>();
        var client = factory.CreateClient();

        // The admin page lists the plug-in's menu node, its Settings and Configure links and its
        // row among the active widgets.
        var admin = await client.GetStringAsync("/Admin");

        Assert.Contains("Prev-Next Product", admin);
        Assert.Contains("<a href=\"http://localhost/Admin/PrevNextProductAdmin/Settings\">Settings</a>", admin);
        Assert.Contains("<a href=\"http://localhost/Admin/PrevNextProductAdmin/Settings\">Configure</a>", admin);
        Assert.Contains("<td>Active widget</td>", admin);
        Assert.Contains(">Product title length</label>", await client.GetStringAsync(SettingsUrl));
    }

    [Fact]
    public async Task DeletingAProductDropsTheCachedNeighbours()
    {
        using var factory = new WebApplicationFactory<Program>();
        var client = factory.CreateClient();
        await SaveSettings(client, "EnablePrevNextProduct=true&ProductTitleLength=50");
        Assert.Contains("<a class=\"next-product\" href=\"/flip-phone\">", await client.GetStringAsync("/smartphone-ultra-max-pro"));

        // Deleting Flip Phone through the admin must drop the cached neighbours, or the page would
        // still link to it.
        await client.PostAsync("/Admin/Product/Delete/4", null);

        Assert.Contains("<a class=\"next-product\" href=\"/rugged-outdoor-phone\">", await client.GetStringAsync("/smartphone-ultra-max-pro"));
    }

    [Fact]
    public void EachProductEventEmptiesTheCachedIdLists()
    {
        using var factory = new WebApplicationFactory<Program>();
        var productCategories = factory.Services.GetRequiredService<IRepository<ProductCategory>>();
        // One of each product event; each one on its own must empty the cached lists.
        var events = new Action<IEventPublisher>[]
        {
            x => x.Publish(new EntityInsertedEvent<Product>()),
            x => x.Publish(new EntityUpdatedEvent<Product>()),
            x => x.Publish(new EntityDeletedEvent<Product>())
        };
        // Category 1's product ids in display order.
        var expected = new List<int> { 3, 1, 4, 2 };

        foreach (var publish in events)
        {
            using var scope = factory.Services.CreateScope();
            var service = scope.ServiceProvider.GetRequiredService<IPrevNextProductService>();
            Assert.Equal(expected, service.GetProductIdsSortedByDisplayOrder(1));
            // Removes the first product's category mapping straight from the repository, so that
            // no event is published.
            productCategories.Delete(productCategories.Table.First(x => x.Product.Id == expected[0]));
            // The unchanged list shows that the ids come from a cache.
            Assert.Equal(expected, service.GetProductIdsSortedByDisplayOrder(1));

            // Publishing the event empties the cache, so the next call reloads the ids without the
            // removed product.
            publish(scope.ServiceProvider.GetRequiredService<IEventPublisher>());

            expected.RemoveAt(0);
            Assert.Equal(expected, service.GetProductIdsSortedByDisplayOrder(1));
        }
    }
}
