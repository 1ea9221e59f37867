/*
 * Tests AdminLogin against a real data file. xUnit builds the class anew for each test, so every
 * test gets its own temporary path, deleted by Dispose. Passwords and answers go in as lowercase
 * hex SHA-256 of the UTF-8 text, as Hash builds them. NewLogin opens a fresh AdminLogin over the
 * same file, so calling it a second time stands for a restarted service.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using EvleviaServiceCore;
using EvleviaServiceCore.AdminSettings;
using Xunit;
using ErrorCodes = EvleviaCommon.Consts.ErrorCodes;

namespace EvleviaService.Tests
{
    public class AdminSettingsTests : IDisposable
    {
        /// <summary>
        /// A GUID name keeps tests from sharing a file; File.Delete does not throw when a test
        /// never saved one.
        /// </summary>
        private readonly string _dataFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public void Dispose()
        {
            File.Delete(_dataFile);
        }

        [Fact]
        public void AdminPasswordIsSetChangedResetAndLoggedIn()
        {
            var login = NewLogin();
            Assert.False(login.IsAdminPasswordConfigured());

            // Answers numbers the questions 1, 2 and 3. The response carries a login token that
            // Login accepts just as it accepts the password hash.
            var first = login.SetAdminPassword(Hash("first"), Answers("red", "cat", "oslo"));
            Assert.Equal((int)ErrorCodes.Success, first.StatusCode);
            Assert.Equal(ErrorCodes.Success, Status(login.Login(first.LoginToken)));
            Assert.Equal(ErrorCodes.Success, Status(login.Login(Hash("first"))));

            // Empty answers keep the saved ones; the change logs every session out.
            var changed = login.ChangeAdminPassword(Hash("first"), Hash("second"), Answers("", "", ""));
            Assert.Equal(ErrorCodes.Success, Status(changed));
            Assert.Equal(ErrorCodes.InvalidCredentials, Status(login.Login(first.LoginToken)));
            Assert.Equal(ErrorCodes.InvalidCredentials, Status(login.Login(Hash("first"))));

            // One wrong answer of the three ("dog") refuses the reset; with all three right, the
            // password becomes "third".
            Assert.Equal(ErrorCodes.InvalidCredentials, Status(login.ForgotAdminPassword(Hash("third"), Answers("red", "dog", "oslo"))));
            Assert.Equal(ErrorCodes.Success, Status(login.ForgotAdminPassword(Hash("third"), Answers("red", "cat", "oslo"))));

            // What was saved is what a restarted service reads.
            var restarted = NewLogin();
            Assert.True(restarted.IsAdminPasswordConfigured());
            // These are the 1, 2, 3 numbering from Answers, kept through the change that sent
            // empty answers.
            Assert.Equal(new[] { 1, 2, 3 }, restarted.GetSecurityQuestionIndexes());
            Assert.Equal(ErrorCodes.Success, Status(restarted.Login(Hash("third"))));
            Assert.Equal(ErrorCodes.InvalidCredentials, Status(restarted.Login(Hash("second"))));
        }

        [Fact]
        public void MalformedRequestsAreRefused()
        {
            var login = NewLogin();
            Assert.Equal(ErrorCodes.NotConfigured, Status(login.Login(Hash("any"))));
            Assert.Equal(ErrorCodes.NotConfigured, Status(login.ChangeAdminPassword(Hash("a"), Hash("b"), Answers("x", "y", "z"))));
            // A password not in Hash's form is refused, as are two answers instead of three below.
            Assert.Equal(ErrorCodes.InvalidInputParameter, Status(login.SetAdminPassword("abc", Answers("x", "y", "z"))));
            Assert.Equal(ErrorCodes.InvalidInputParameter, Status(login.SetAdminPassword(Hash("a"), Answers("x", "y"))));
            var sameQuestion = Answers("x", "y", "z");
            // Questions 1, 2, 1: a repeated question index is refused.
            sameQuestion[2].QuestionIndex = 1;
            Assert.Equal(ErrorCodes.InvalidInputParameter, Status(login.SetAdminPassword(Hash("a"), sameQuestion)));
            // None of the refused calls saved anything.
            Assert.False(login.IsAdminPasswordConfigured());

            Assert.Equal(ErrorCodes.Success, Status(login.SetAdminPassword(Hash("a"), Answers("x", "y", "z"))));
            Assert.Equal(ErrorCodes.AlreadyConfigured, Status(login.SetAdminPassword(Hash("b"), Answers("x", "y", "z"))));
            // An empty string is malformed input, not a wrong password.
            Assert.Equal(ErrorCodes.InvalidInputParameter, Status(login.Login(string.Empty)));
        }

        [Fact]
        public void FiveBadTriesThrottleEvenTheRightPassword()
        {
            var login = NewLogin();
            login.SetAdminPassword(Hash("right"), Answers("x", "y", "z"));

            for (var i = 0; i < 4; i++)
            {
                // Four failures still let the right password in on the next try.
                Assert.Equal(ErrorCodes.InvalidCredentials, Status(login.Login(Hash("wrong"))));
            }
            Assert.Equal(ErrorCodes.Success, Status(login.Login(Hash("right"))));

            for (var i = 0; i < 5; i++)
            {
                // These five failures still answer InvalidCredentials; only the calls after them
                // are throttled, and ForgotAdminPassword is throttled as well.
                Assert.Equal(ErrorCodes.InvalidCredentials, Status(login.Login(Hash("wrong"))));
            }
            Assert.Equal(ErrorCodes.Throttled, Status(login.Login(Hash("right"))));
            Assert.Equal(ErrorCodes.Throttled, Status(login.ForgotAdminPassword(Hash("new"), Answers("x", "y", "z"))));
        }

        private AdminLogin NewLogin()
        {
            // Each test gets its own throttling: the service's instance stays throttled for a minute.
            var throttling = (Throttling)Activator.CreateInstance(typeof(Throttling), true);
            return new AdminLogin(new ServiceDataFile(_dataFile), throttling);
        }

        private static ErrorCodes Status(AdminCallResponse response)
        {
            return (ErrorCodes)response.StatusCode;
        }

        internal static string Hash(string text)
        {
            using (var sha256 = SHA256.Create())
            {
                // Two lowercase hex digits per byte, so 64 characters.
                return string.Concat(sha256.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        private static SecurityQuestionAnswer[] Answers(params string[] answers)
        {
            // An empty answer stays empty instead of being hashed, so ChangeAdminPassword keeps
            // the saved answer for that question.
            return answers.Select((answer, i) => new SecurityQuestionAnswer(i + 1, answer.Length == 0 ? string.Empty : Hash(answer))).ToArray();
        }
    }
}
