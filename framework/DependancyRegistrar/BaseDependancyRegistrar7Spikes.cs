using Autofac;
using Nop.Core.Infrastructure.DependencyManagement;
using ObneRia.Nop.Framework.AutoMapper;
using ObneRia.Nop.Services.Helpers;

namespace ObneRia.Nop.Framework.DependancyRegistrar
{
    /// <summary>
    /// The host runs it at start: the framework's own services, then the plug-in's services and
    /// model maps.
    /// </summary>
    public abstract class BaseDependancyRegistrar7Spikes : IDependencyRegistrar
    {
        public void Register(ContainerBuilder builder)
        {
            builder.RegisterType<AclHelper>().As<IAclHelper>().InstancePerLifetimeScope();

            this.RegisterPluginServices(builder);
            this.CreateModelMappings();
        }

        protected abstract void RegisterPluginServices(ContainerBuilder builder);

        protected abstract void CreateModelMappings();

        protected void CreateMvcModelMap<TModel, TEntity>()
        {
            AutoMapperConfiguration.CreateMvcModelMap<TModel, TEntity>();
        }
    }
}
