// Stand-in for System.Runtime.Loader.AssemblyLoadContext, which .NET Framework and Mono do not
// have. As on .NET Framework, there is one context: the default one, which holds every assembly
// of the application domain.
using System.Collections.Generic;
using System.Reflection;

namespace System.Runtime.Loader
{
    public class AssemblyLoadContext
    {
        public static AssemblyLoadContext Default { get; } = new AssemblyLoadContext();

        private AssemblyLoadContext() { }

        /// <summary>Every assembly lives in the default context.</summary>
        public static AssemblyLoadContext GetLoadContext(Assembly assembly) => Default;

        public IEnumerable<Assembly> Assemblies => AppDomain.CurrentDomain.GetAssemblies();

        public Assembly LoadFromAssemblyPath(string assemblyPath) => Assembly.LoadFrom(assemblyPath);

        private Func<AssemblyLoadContext, AssemblyName, Assembly> resolving;

        /// <summary>Raised when the application domain fails to resolve an assembly by itself.</summary>
        public event Func<AssemblyLoadContext, AssemblyName, Assembly> Resolving
        {
            add
            {
                if (resolving == null)
                    AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
                resolving += value;
            }
            remove { resolving -= value; }
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var name = new AssemblyName(args.Name);
            foreach (Func<AssemblyLoadContext, AssemblyName, Assembly> handler in resolving?.GetInvocationList() ?? new Delegate[0])
            {
                Assembly found = handler(this, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
