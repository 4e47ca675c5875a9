/*
 * Acts as an MVC authorization filter usable on controllers and actions. Unless built with ignore
 * set, it asks the request's IPermissionService for ManagePlugins and, when refused, sets a 403
 * result, which stops the action from running.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using Nop.Services.Security;

namespace ObneRia.Nop.Framework.Areas.Admin.ControllerAttributes
{
    /// <summary>
    /// Unless ignored, a request without the manage-plugins permission gets 403.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class ManagePluginsAdminAuthorizeAttribute : Attribute, IAuthorizationFilter
    {
        private readonly bool _ignore;

        public ManagePluginsAdminAuthorizeAttribute(string systemName, bool ignore)
        {
            this._ignore = ignore;
        }

        public void OnAuthorization(AuthorizationFilterContext context)
        {
            // The service is resolved from the request's services on each call, so the scoped
            // service of that request is used.
            if (!this._ignore && !context.HttpContext.RequestServices.GetRequiredService<IPermissionService>().Authorize("ManagePlugins"))
            {
                context.Result = new StatusCodeResult(403);
            }
        }
    }
}
