/*
 * Mono.Addins file-system extension that reports no isolation is required when scanning add-ins.
 */
using Mono.Addins.Database;

namespace DalreNix.Core
{
    // see https://svn.mono-project.com/mono.addins/trunk/example/ExampleApp/ExampleApp.Console/ExampleApp.cs
    internal class ForceLocalAddinFileSystemExtension : AddinFileSystemExtension
    {
        public override bool RequiresIsolation { get { return false; } }
    }
}
