/*
 * Hooks the plugin into dependency injection and object mapping. The service is registered behind
 * its interface once per lifetime scope. A mapping between the settings model and entity is
 * created for the ToModel and ToEntity extensions.
 */
using Autofac;
using ObneRia.Nop.Plugins.PrevNextProduct.Services;
using ObneRia.Nop.Framework.DependancyRegistrar;
using ObneRia.Nop.Plugins.PrevNextProduct.Areas.Admin.Models;
using ObneRia.Nop.Plugins.PrevNextProduct.Domain;

namespace ObneRia.Nop.Plugins.PrevNextProduct.Infrastructure
{
    public class DependancyRegister : BaseDependancyRegistrar7Spikes
    {
        #region Methods

        protected override void RegisterPluginServices(ContainerBuilder builder)
        {
            builder.RegisterType<PrevNextProductService>().As<IPrevNextProductService>().InstancePerLifetimeScope();
        }

        protected override void CreateModelMappings()
        {
            // This map is what lets MapTo convert in both directions for the settings page.
            this.CreateMvcModelMap<PrevNextProductSettingsModel, PrevNextProductSettings>();
        }

        #endregion
    } 
}
