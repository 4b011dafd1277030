/*
 * Gives Web API the assemblies to search for controllers: all assemblies already loaded in the
 * current AppDomain, plus the controller library loaded from the application's base directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
            // The controller assembly lies beside the executable, whatever the working directory.
            var controllerAssembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CardReader.Controller.dll"));
            // Assembly.LoadFrom throws if that file is missing, so controller discovery then
            // fails.
            assemblies.Add(controllerAssembly);

            return assemblies;
        }
    }
}
