/*
 * Signs a temporary XML file with a test certificate through XmlSignTool, verifies it, then edits
 * one element's text and checks that verification now fails.
 */
using System;
using System.IO;
using Xunit;

namespace Tools.Tests
{
    public class XmlSignerTests
    {
        [Fact]
        public void SignedFileVerifiesAndAChangedOneIsRefused()
        {
            string pfx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "signer.pfx");
            string file = Path.Combine(Path.GetTempPath(), "XmlSignerTests_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<Settings>\n  <Name>Signed</Name>\n</Settings>\n");
            try
            {
                string output;
                // The certificate's password goes in with /p; the success message and a Signature
                // element written into the file show that signing worked.
                ProgramRunner.Run("XmlSignTool.exe", "sign \"" + file + "\" /f \"" + pfx + "\" /p test", out output);
                Assert.Contains("The operation completed successfully.", output);
                Assert.Contains("<Signature", File.ReadAllText(file));

                ProgramRunner.Run("XmlSignTool.exe", "verify \"" + file + "\"", out output);
                Assert.DoesNotContain("BadSignature", output);
                Assert.Contains("CN=EVLEVIA Test Signer", output);

                // Changing Signed to Signee alters signed content after signing, so the signature
                // no longer matches and verify must report BadSignature.
                File.WriteAllText(file, File.ReadAllText(file).Replace(">Signed<", ">Signee<"));
                ProgramRunner.Run("XmlSignTool.exe", "verify \"" + file + "\"", out output);
                Assert.Contains(": BadSignature", output);
            }
            finally
            {
                // Runs whether or not an assertion failed, so no temporary file is left behind.
                File.Delete(file);
            }
        }
    }
}
