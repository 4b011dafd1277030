/*
 * Resolves service interfaces from one Autofac container, which is built on first use and then
 * kept. The container registers every type in CardReaderService's assembly that is assignable to
 * ICardReaderService, under all the interfaces it implements.
 */
using System.Reflection;
using Autofac;
using CardReader.Core.Service;
using CardReader.Interfaces.Service;

namespace CardReader.Common{
    public static class ServiceFactory{
        private static IContainer container;

        private static IContainer Container{
            // The first access builds and caches the container, and later accesses reuse it.
            get { return container ?? (container = Register()); }
        }

        private static IContainer Register(){
            var builder = new ContainerBuilder();
            var assembly = Assembly.GetAssembly(typeof(CardReaderService));
            RegisterAssemblyType<ICardReaderService>(builder, assembly);
            return builder.Build();
        }

        private static void RegisterAssemblyType<T>(ContainerBuilder builder, Assembly assembly){
            builder.RegisterAssemblyTypes(assembly)
                   .Where(t => typeof (T).IsAssignableFrom(t))
                   .AsImplementedInterfaces()
                   .InstancePerLifetimeScope()
                   .SingleInstance();
        }

        public static TInterface Resolve<TInterface>(){
            return Container.Resolve<TInterface>();
        }
    }
}
