using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EvleviaCommon.Plugins
{
    /// <summary>
    /// This assembly catalog will provide the functionality
    /// to load only the assemblies inside a depending on
    /// whether the assembly is strong-name signed or not.
    /// </summary>
    public class StrongNameCatalog : ComposablePartCatalog
    {
        /// <summary>
        /// Aggregate catalog which will handle the 
        /// queries from the composition containter.
        /// </summary>
        private readonly AggregateCatalog _aggregateCatalog = new AggregateCatalog();

        [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
        private static extern bool StrongNameSignatureVerificationEx(string wszFilePath, bool fForceVerification, ref bool pfWasVerified);

        private static bool IsSignatureValid(string filePath)
        {
            bool wasVerified = false;
            return StrongNameSignatureVerificationEx(filePath, true, ref wasVerified) && wasVerified;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="StrongNameCatalog"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        public StrongNameCatalog(string path)
        {
            var key = Assembly.GetExecutingAssembly().GetName().GetPublicKey();

            foreach(var filePath in Directory.GetFiles(path))
            {
                AssemblyName assemblyName = null;
                try
                {
                    assemblyName = AssemblyName.GetAssemblyName(filePath);
                }
                catch (System.ArgumentException)
                {
                    // this file is not an assembly
                }
                catch (System.BadImageFormatException)
                {
                    // this file is not an assembly
                }

                if (assemblyName != null && key != null && key.Length > 0 && assemblyName.GetPublicKey() != null && assemblyName.GetPublicKey().SequenceEqual(key) && IsSignatureValid(filePath))
                {
                    _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(filePath));
                }
            }
        }

        /// <summary>
        /// Gets the parts.
        /// </summary>
        /// <value>
        /// The parts.
        /// </value>
        public override IQueryable<ComposablePartDefinition> Parts
        {
            get { return _aggregateCatalog.Parts; }
        }

        /// <summary>
        /// Returns all export definitions that match the conditions specified by
        ///     the specified definition.
        /// </summary>
        /// <param name="definition">The conditions of the <see cref="T:System.ComponentModel.Composition.Primitives.ExportDefinition"/> objects to be returned.</param>
        /// <returns>
        /// A collection of all <see cref="T:System.ComponentModel.Composition.Primitives.ExportDefinition"/>
        /// objects that match the specified conditions.
        /// </returns>
        public override IEnumerable<System.Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(ImportDefinition definition)
        {
            return _aggregateCatalog.GetExports(definition);
        }
    }
}
