/*
 * Wraps an Autofac container behind a single static Instance. Registrations collect in a
 * ContainerBuilder, Build turns them into Container, and Resolve reads from that container. Build
 * has to come after all registrations, because later ones go to a builder that has already been
 * built. Calling Resolve before Build fails because Container is still null.
 */
using Autofac;
using System;
using System.Linq;
using System.Reflection;

namespace AppDashBoard.Services
{
    public class ServiceLocator
    {
        private ContainerBuilder _containerBuilder;

        public ServiceLocator()
        {
            _containerBuilder = new ContainerBuilder();
        }

        public IContainer Container { get; set; }
        public static ServiceLocator Instance { get; } = new ServiceLocator();
        public bool Built { get; private set; }

        public void Build()
        {
            // The guard makes repeat calls keep the first Container.
            if (!Built)
            {
                Container = _containerBuilder.Build();
                Built = true;
            }
        }

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public object Resolve(Type type)
        {
            return Container.Resolve(type);
        }

        public void RegisterInstance<TInterface, TImplementation>(TImplementation instance) where TImplementation : class, TInterface
        {
            _containerBuilder.RegisterInstance(instance).As<TInterface>();
        }

        /// <summary>
        /// Registers the type as a singleton: the first resolve creates it and later resolves reuse
        /// it.
        /// </summary>
        public void RegisterInstance<TInterface, TImplementation>() where TImplementation : TInterface
        {
            _containerBuilder.RegisterType<TImplementation>().As<TInterface>().SingleInstance();
        }

        public void Register<TInterface, TImplementation>() where TImplementation : TInterface
        {
            // The lifetime is per scope, so resolving from the root Container gives one shared
            // instance.
            _containerBuilder.RegisterType<TImplementation>().As<TInterface>().InstancePerLifetimeScope();
        }

        public void Register<T>() where T : class
        {
            _containerBuilder.RegisterType<T>().InstancePerLifetimeScope();
        }

        public void RegisterViewModels()
        {
            // Registers every type in this assembly whose name ends with ViewModel, resolved as
            // its own type, with a new instance per resolve.
            _containerBuilder.RegisterAssemblyTypes(GetType().Assembly)
            .Where(type => type.Name.EndsWith("ViewModel"))
            .AsSelf()
            .InstancePerDependency();
        }
    }
}
