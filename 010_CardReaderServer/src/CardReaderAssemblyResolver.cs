using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Http.Dispatcher;

namespace CardReader.Server
{
    public class CardReaderAssemblyResolver : IAssembliesResolver
    {
        public ICollection<Assembly> GetAssemblies()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            // The relative path resolves against the process working directory, not the executable
            // folder, so starting elsewhere makes this throw.
            var controllerAssemblies = Assembly.LoadFrom(@".\CardReader.Controller.dll");
            assemblies.Add(controllerAssemblies);

            return assemblies;
        }
    }
}
