using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Intel.EVLEVIA.Security.Authenticode
{
    /// <summary>
    /// Keeps the programs from running code that is not their publisher's: a managed file must carry
    /// the strong name of this assembly, a native one a trusted Authenticode signature. A failed
    /// test tells onError (message, caption) and ends the process.
    /// </summary>
    public class SafeCode
    {
        private const int UnsafeCodeExitCode = 1;
        private const int MaxReferenceDepth = 4;

        private readonly StringBuilder _log = new StringBuilder();

        /// <summary>
        /// The assemblies that ValidateReferencedAssembliesSignature went through.
        /// </summary>
        public string Log
        {
            get { return _log.ToString(); }
        }

        public static bool StrongNameMatch(AssemblyName assemblyName, AssemblyName referenceAssemblyName)
        {
            var token = assemblyName.GetPublicKeyToken() ?? new byte[0];
            var referenceToken = referenceAssemblyName.GetPublicKeyToken() ?? new byte[0];
            return token.SequenceEqual(referenceToken);
        }

        /// <summary>
        /// Checks that every assembly that the given one references from the program's folder, and
        /// the assemblies those reference in turn, carry the strong name of this assembly.
        /// </summary>
        /// <param name="depth">How deep in the references the given assembly lies; 0 for the first.</param>
        public bool ValidateReferencedAssembliesSignature(Assembly assembly, string appPath, int depth)
        {
            var ownName = Assembly.GetExecutingAssembly().GetName();
            foreach (var reference in assembly.GetReferencedAssemblies())
            {
                var path = Path.Combine(appPath, reference.Name + ".dll");
                if (!File.Exists(path))
                {
                    // The framework's assemblies lie elsewhere.
                    continue;
                }

                _log.AppendLine(new string(' ', depth * 2) + reference.FullName);
                if (!StrongNameMatch(reference, ownName) || !StrongNameMatch(AssemblyName.GetAssemblyName(path), ownName))
                {
                    return false;
                }
                if (depth < MaxReferenceDepth &&
                    !ValidateReferencedAssembliesSignature(Assembly.ReflectionOnlyLoadFrom(path), appPath, depth + 1))
                {
                    return false;
                }
            }
            return true;
        }

        public void TestSafeCode(bool isSafe, Action<string, string> onError)
        {
            if (!isSafe)
            {
                Abort(Log, onError);
            }
        }

        /// <summary>
        /// Tests the native files that the program loads.
        /// </summary>
        public static void TestSafeCode(IEnumerable<string> unmanagedFiles, Action<string, string> onError)
        {
            foreach (var file in unmanagedFiles.Where(file => !Authenticode.VerifyFileTrust(file)))
            {
                Abort(file, onError);
            }
        }

        /// <summary>
        /// Tests a helper program of the product before it is started.
        /// </summary>
        public static void TestHelperProcess(string path, Action<string, string> onError)
        {
            if (!IsOwnAssembly(path))
            {
                Abort(path, onError);
            }
        }

        /// <summary>
        /// Tests a program, managed or native, before it is started.
        /// </summary>
        public static void TestAnyProcess(string path, Action<string, string> onError)
        {
            if (!IsOwnAssembly(path) && !Authenticode.VerifyFileTrust(path))
            {
                Abort(path, onError);
            }
        }

        /// <summary>
        /// Tests the satellite resource assemblies of the culture in the program's folder.
        /// </summary>
        public static void TestSafeLocalizationResources(string culture, Action<string, string> onError)
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, culture ?? string.Empty);
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (var file in Directory.GetFiles(folder, "*.resources.dll").Where(file => !IsOwnAssembly(file)))
            {
                Abort(file, onError);
            }
        }

        private static bool IsOwnAssembly(string path)
        {
            try
            {
                return StrongNameMatch(AssemblyName.GetAssemblyName(path), Assembly.GetExecutingAssembly().GetName());
            }
            catch (BadImageFormatException)
            {
                // A native file.
                return false;
            }
        }

        private static void Abort(string file, Action<string, string> onError)
        {
            if (onError != null)
            {
                onError(string.Format("The program will close: this file is not from its publisher.\n{0}", file), "Security check");
            }
            Environment.Exit(UnsafeCodeExitCode);
        }
    }
}
