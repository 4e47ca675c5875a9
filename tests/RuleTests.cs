/*
 * Checks two rules in isolation: how neighbour ids are picked from an ordered id list with and
 * without looping, and that the admin authorization filter answers 403 when permission is denied,
 * unless it is told to ignore the check.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Nop.Services.Security;
using ObneRia.Nop.Framework.Areas.Admin.ControllerAttributes;
using ObneRia.Nop.Plugins.PrevNextProduct.Domain;
using ObneRia.Nop.Plugins.PrevNextProduct.Services;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// With looping, 10 wraps back to 30 and 30 on to 10; without it, the ends get 0; an id missing
    /// from the list gets 0 either way.
    /// </summary>
    [Theory]
    [InlineData(false, 10, 0, 20)]
    [InlineData(false, 30, 20, 0)]
    [InlineData(true, 10, 30, 20)]
    [InlineData(true, 30, 20, 10)]
    [InlineData(true, 99, 0, 0)]
    public void NeighboursAtBothEndsWithAndWithoutLooping(bool looping, int currentId, int prevId, int nextId)
    {
        var service = new PrevNextProductService(null, null, null, null, null, null, null, null);
        var settings = new PrevNextProductSettings { EnableProductLooping = looping };

        var ids = service.PreparePrevNextIdsModel(currentId, new List<int> { 10, 20, 30 }, settings);
        // In a one-item list the product would be its own neighbour, but both ids stay 0 even with
        // looping.
        var single = service.PreparePrevNextIdsModel(10, new List<int> { 10 }, settings);

        Assert.Equal((prevId, nextId), (ids.PrevProductId, ids.NextProductId));
        Assert.Equal((0, 0), (single.PrevProductId, single.NextProductId));
    }

    [Fact]
    public void AdminPagesAnswer403WithoutTheManagePluginsPermissionUnlessIgnored()
    {
        var httpContext = new DefaultHttpContext { RequestServices = new ServiceCollection().AddSingleton<IPermissionService, NoPermissionService>().BuildServiceProvider() };
        var context = new AuthorizationFilterContext(new ActionContext(httpContext, new RouteData(), new ActionDescriptor()), new List<IFilterMetadata>());

        // The same context is used for both calls; with the ignore flag true, the filter sets no
        // result.
        new ManagePluginsAdminAuthorizeAttribute("Plugin", true).OnAuthorization(context);
        Assert.Null(context.Result);

        new ManagePluginsAdminAuthorizeAttribute("Plugin", false).OnAuthorization(context);
        Assert.Equal(403, Assert.IsType<StatusCodeResult>(context.Result).StatusCode);
    }

    /// <summary>
    /// Denies every permission, so only the ignore flag can let a request through.
    /// </summary>
    private class NoPermissionService : IPermissionService
    {
        public bool Authorize(string permissionRecordSystemName)
        {
            return false;
        }
    }
}
