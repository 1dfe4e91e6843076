using Autofac;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.ViewModels;

namespace Galnoro.Mobile.Core.Infraestructure
{
    /// <summary>
    /// The app's container: services live for the process, view models are created anew for each
    /// view that resolves one.
    /// </summary>
    public class ServiceRegister
    {
        private ContainerBuilder builder = new ContainerBuilder();
        private IContainer container;

        public static ServiceRegister Instance { get; } = new ServiceRegister();

        /// <summary>
        /// Lets the platform head hand in its own implementation of a Core service; call it before
        /// the App builds the container.
        /// </summary>
        public void RegisterPlatform<TInterface, TImplementation>() where TImplementation : TInterface
        {
            builder.RegisterType<TImplementation>().As<TInterface>().SingleInstance();
        }

        public void Build()
        {
            builder.RegisterType<SettingsService>().As<ISettingsService>().SingleInstance();
            builder.RegisterType<WorkContext>().As<IWorkContext>().SingleInstance();
            builder.RegisterType<GenericRepository>().As<IRepository>().SingleInstance();

            builder.RegisterAssemblyTypes(typeof(ServiceRegister).Assembly)
                .Where(t => t.Namespace == typeof(IAuthService).Namespace && t.Name.EndsWith("Service") && t != typeof(EquipmentService))
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterAssemblyTypes(typeof(ServiceRegister).Assembly)
                .Where(t => t.IsSubclassOf(typeof(BaseViewModel)) && !t.IsAbstract)
                .AsSelf();

            container = builder.Build();
            // A later start (a new App) builds a fresh container.
            builder = new ContainerBuilder();
        }

        public T Resolve<T>() => container.Resolve<T>();
    }
}
