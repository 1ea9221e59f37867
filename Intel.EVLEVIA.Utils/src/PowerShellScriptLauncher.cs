/*
 * Code-signs a file with Authenticode by running PowerShell commands in an in-process runspace.
 * The certificate path, password and target path are passed in as runspace variables. The
 * certificate is loaded from the file and the signing output is scanned for a valid status. Neither
 * attempt adds the certificate to the local machine's trusted root store, which would make anything
 * signed with its key trusted machine-wide; if the first attempt throws, signing is retried once.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security;

namespace Intel.EVLEVIA.Utils
{
    public class PowerShellScriptLauncher
    {
        public static void SignFile(string certPath, SecureString certPass, string appPath)
        {
            try
            {
                // Any failure of the first attempt leads to the retry, including output without a
                // valid status. A failure during the retry propagates to the caller.
                PerformSigning(certPath, certPass, appPath, false);
            }
            catch (Exception e)
            {
                Utils.EvleviaLogger.Instance.Error("failed during signing : " + e.ToString() + "   \n trying to sign again");
                PerformSigning(certPath, certPass, appPath, false);
            }
        }

        private static void PerformSigning(string certPath, SecureString certPass, string appPath, bool addToCertStore)
        {
            //Script variables
            String ScriptLoadCert = "$Cert = New-Object System.Security.Cryptography.X509Certificates.X509Certificate2($CertPath, $CertPass)";
            String ScriptSignApp = "Set-AuthenticodeSignature -FilePath $AppPath -certificate $Cert";

            //Create Runspace and open it
            Runspace runspace = RunspaceFactory.CreateRunspace();
            runspace.Open();
            // These names become $CertPath, $CertPass and $AppPath inside the scripts below, so
            // they must match the script text exactly.
            runspace.SessionStateProxy.SetVariable("CertPath", certPath);
            // The password reaches the runspace as the string that SecurityUtils.ConvertToString
            // returns.
            runspace.SessionStateProxy.SetVariable("CertPass", SecurityUtils.ConvertToString(certPass));
            runspace.SessionStateProxy.SetVariable("AppPath", appPath);
            Pipeline pipeline = runspace.CreatePipeline();

            //Load the certificate
            pipeline.Commands.AddScript(ScriptLoadCert);

            // Writing to LocalMachine\Root needs administrative rights. Neither attempt of SignFile
            // asks for this block.
            if (addToCertStore)
            {
                //Add the certificate to trusted root store
                pipeline.Commands.AddScript(@"$store = get-item Cert:\LocalMachine\Root");
                pipeline.Commands.AddScript("$store.Open(\"ReadWrite\")");
                pipeline.Commands.AddScript("$store.Add($Cert)");
                pipeline.Commands.AddScript("$store.Close()");
            }

            //Sign the application
            pipeline.Commands.AddScript(ScriptSignApp);

            //Convert output to string format
            pipeline.Commands.Add("Out-String");

            //Invoke/execute the above mentioned commands
            Collection<PSObject> StatusMsg;
            try
            {
                StatusMsg = pipeline.Invoke();
            }
            finally
            {
                //Close the runspace
                runspace.Close();
                runspace.Dispose();
            }

            // Out-String turns the signature objects into text. Signing counts as successful when
            // any output contains "Valid"; otherwise every output line is logged and an exception
            // is thrown.
            if (!StatusMsg.Any(obj => obj.ToString().Contains("Valid")))
            {
                foreach (var obj in StatusMsg)
                {
                    Utils.EvleviaLogger.Instance.Error("powershell error: " + obj.ToString());
                }
                throw new Exception(string.Format("Error Signing file"));
            }
        }
    }
}
