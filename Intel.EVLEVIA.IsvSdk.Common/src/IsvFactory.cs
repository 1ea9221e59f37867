/*
 * Runs the SDK calls in the ISV proxy (Intel.EVLEVIA.IsvSdk.Proxy.dll), which the product installs
 * in the ISV\SDK folder under the path held by the DataPath value of
 * HKLM\Software\Intel\EVLEVIA\Runtime. The proxy is loaded only when its signature is trusted, and
 * each call goes to the public Isv method with the given name and number of arguments.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Authentication;
using Intel.EVLEVIA.Security.Authenticode;
using Microsoft.Win32;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    public static class IsvFactory
    {
        private const string RuntimeRegistryKey = @"Software\Intel\EVLEVIA\Runtime";
        private const string DataPathValueName = "DataPath";
        private const string ProxyDllName = "Intel.EVLEVIA.IsvSdk.Proxy.dll";
        private const string IsvTypeName = "Intel.EVLEVIA.IsvSdk.Isv";

        /// <summary>
        /// Invokes the proxy method; an exception the method throws reaches the caller as it was
        /// thrown, not wrapped in a TargetInvocationException.
        /// </summary>
        /// <exception cref="FileNotFoundException">the proxy DLL is not installed</exception>
        /// <exception cref="AuthenticationException">the proxy DLL's signature is not trusted</exception>
        public static object InvokeIsvSdkMethod(string methodName, object[] parameters)
        {
            object isv = CreateIsv();

            MethodInfo method = isv.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == parameters.Length);
            if (method == null)
            {
                throw new Exception(IsvResources.Operation_failed_exception);
            }

            try
            {
                return method.Invoke(isv, parameters);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private static object CreateIsv()
        {
            string proxyPath = GetProxyPath();
            if (proxyPath == null || !File.Exists(proxyPath))
            {
                throw new FileNotFoundException(IsvResources.Dll_not_found_exception, ProxyDllName);
            }

            if (!Authenticode.VerifyFileTrust(proxyPath))
            {
                throw new AuthenticationException(IsvResources.Signature_not_trusted_exception);
            }

            try
            {
                Assembly proxy = Assembly.LoadFrom(proxyPath);
                return Activator.CreateInstance(proxy.GetType(IsvTypeName, true));
            }
            catch (Exception ex)
            {
                throw new Exception(IsvResources.Operation_failed_exception, ex);
            }
        }

        /// <summary>
        /// Null when the product's data path is not registered.
        /// </summary>
        private static string GetProxyPath()
        {
            using (RegistryKey runtimeKey = Registry.LocalMachine.OpenSubKey(RuntimeRegistryKey))
            {
                string dataPath = runtimeKey == null ? null : runtimeKey.GetValue(DataPathValueName) as string;
                return string.IsNullOrEmpty(dataPath) ? null : Path.Combine(dataPath, "ISV", "SDK", ProxyDllName);
            }
        }
    }
}
