using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Security.Authenticode
{
    public class SignedCatalog : ComposablePartCatalog
    {
        private readonly AggregateCatalog _aggregateCatalog = new AggregateCatalog();

        private const bool TestSafeCode = true;

        public static Action<string, string> OnError { private get; set; }

        public SignedCatalog(IEnumerable<string> assemblies)
        {
            var logger = EvleviaLogger.Instance;

            string appPath = Path.GetDirectoryName(
                AppDomain.CurrentDomain.BaseDirectory);
            AssemblyName safeCodeAssemblyName = Assembly.GetExecutingAssembly().GetName();

            var safeCode = new SafeCode();

            try
            {
                foreach (var assemblyPath in assemblies)
                {
                    var assembly = Assembly.ReflectionOnlyLoadFrom(assemblyPath);

                    if ( !SafeCode.StrongNameMatch(assembly.GetName(), safeCodeAssemblyName))
                    {
                        safeCode.TestSafeCode(false, OnError);
                    }
                    

                    logger.Info("*** VALIDATING: '" + assembly.FullName + "' @ '" + appPath + "'");
                    
                    logger.Info("* *" + Environment.NewLine + safeCode.Log);

                    if (!safeCode.ValidateReferencedAssembliesSignature(assembly, appPath, 0))
                    {
                        safeCode.TestSafeCode(false, OnError);
                    }

                    logger.Info("*** VALID: " + assembly.FullName);

                    _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(assemblyPath));
                }
            }
            catch (Exception)
            {
                safeCode.TestSafeCode(false, OnError);
            }
        }

        //
        // Summary:
        //     Gets the System.Linq.IQueryable of System.ComponentModel.Composition.Primitives.ComposablePartDefinition
        //     objects that are contained in the catalog.
        public override IQueryable<ComposablePartDefinition> Parts
        {
            get { return _aggregateCatalog.Parts; }
        }

        //
        // Summary:
        //     Returns the exports that match the conditions of the specified import, as known
        //     within this catalog.
        //
        // Parameters:
        //   definition:
        //     The System.ComponentModel.Composition.Primitives.ImportDefinition that defines
        //     the conditions of the System.ComponentModel.Composition.Primitives.ExportDefinition
        //     objects to return.
        //
        // Returns:
        //     A collection of System.Tuple objects that contain the System.ComponentModel.Composition.Primitives.ExportDefinition
        //     objects and their associated System.ComponentModel.Composition.Primitives.ComposablePartDefinition
        //     for, that match the specified defintion; or an empty collection of if no exports
        //     match the denifition, or if the catalog is empty.
        //
        // Exceptions:
        //   System.ArgumentNullException:
        //     definition is null.
        public override IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(
            ImportDefinition definition)
        {
            return _aggregateCatalog.GetExports(definition);
        }
    }
}
