/*
 * Starts a WPF program composed with MEF: Run builds the container from the program's catalog
 * files (file names beside the program; without a list, every DLL there), takes the runnable
 * application part that T exports under its own type name, and runs it, which shows the main
 * window. A program that shows its main window later sets ShowMainWindowsOnStart to false and
 * composes itself from Container. Shutdown releases the container and its parts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using Intel.EVLEVIA.Common.Contracts;

namespace Intel.EVLEVIA.Common
{
    public class Bootstrapper<T> where T : IRunable
    {
        public Bootstrapper()
        {
            ShowMainWindowsOnStart = true;
        }

        public bool ShowMainWindowsOnStart { get; set; }

        /// <summary>
        /// Assembly files, beside the program, whose parts are composed.
        /// </summary>
        public IEnumerable<string> CatalogFiles { get; set; }

        public CompositionContainer Container { get; private set; }

        public void Run()
        {
            var directory = AppDomain.CurrentDomain.BaseDirectory;
            var catalog = new AggregateCatalog();
            if (CatalogFiles == null)
            {
                catalog.Catalogs.Add(new DirectoryCatalog(directory));
            }
            else
            {
                foreach (var file in CatalogFiles)
                {
                    var path = Path.Combine(directory, file);
                    if (File.Exists(path))
                    {
                        catalog.Catalogs.Add(new AssemblyCatalog(path));
                    }
                }
            }

            Container = new CompositionContainer(catalog);
            var application = Container.GetExportedValue<T>(typeof(T).Name);
            if (ShowMainWindowsOnStart)
            {
                application.Run();
            }
        }

        public void Shutdown()
        {
            if (Container != null)
            {
                Container.Dispose();
                Container = null;
            }
        }
    }
}
