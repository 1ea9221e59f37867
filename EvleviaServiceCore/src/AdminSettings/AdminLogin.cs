/*
 * Holds the single administrator password and three security-question answers, stored salted and
 * hashed in an AdminSettingsData record that is read from the service data file once at
 * construction and written back after every successful save. Change and forgot-password calls
 * check configuration, input shape, throttling and credentials in that order. Set skips the last
 * two because it only runs while nothing is configured. Failed credential checks bump the shared
 * throttling counter and successes reset it. Change and forgot also invalidate every outstanding
 * token before issuing a new one. Login accepts either a password hash or an existing token,
 * telling them apart by length.
 */
using System.Collections.Generic;
using System.Linq;
using Intel.Services.Security.Helpers;
using EvleviaCommon;
using EvleviaCommon.Extensions;
using ErrorCodes = EvleviaCommon.Consts.ErrorCodes;

namespace EvleviaServiceCore.AdminSettings
{
    public class AdminLogin
    {
        private const string ServiceDataElementName = "AdminPasswordData";

        private readonly ServiceDataFile _serviceDataFile;
        private readonly AdminSettingsData _adminSettingsData;
        private readonly IThrottling _throttling;

        public const int NumSecurityQuestions = 3;
        /// <summary>
        /// Expected length of every password and answer hash, as a SHA-256 digest written in hex.
        /// Only the length is checked, never the characters, and Login also uses it to tell a hash
        /// from a token.
        /// </summary>
        private const int Sha256HashSize = 64;
        /// <summary>
        /// Question indexes are valid from 0 to 13 inclusive, so the -1 placeholders never pass.
        /// </summary>
        private const int SecurityQuestionMaxIndex = 13;

        private const uint SaltSizeBytes = 8;
        private const uint NumHashIterations = 8000;
        private const HashAlgorithmType HashGeneratorType = HashAlgorithmType.Sha256;

        public AdminLogin(ServiceDataFile serviceDataFile, IThrottling throttling)
        {
            _serviceDataFile = serviceDataFile;
            _throttling = throttling;

            // configure the password processor
            PasswordProcessor.Initialize();
            // The hashing settings are fixed here, before any data is loaded or any password is
            // encoded or checked.
            PasswordProcessor.ConfigurePasswordProcessor(SaltSizeBytes, NumHashIterations, HashGeneratorType);
            try
            {
                var elementString = _serviceDataFile.Load(ServiceDataElementName);
                _adminSettingsData = Serializer.DeserializeXmlElement<AdminSettingsData>(elementString);
            }
            catch (System.Exception e)
            {
                // Any load or parse failure starts from an empty, unconfigured record, so the
                // service comes up as not configured and SetAdminPassword is accepted again.
                Logger.WriteDebug("Error DeserializeXmlElement for Usb Blocking Data", e);
                _adminSettingsData = new AdminSettingsData();
            }
        }

        public bool IsAdminPasswordConfigured()
        {
            return _adminSettingsData.Configured;
        }

        public int[] GetSecurityQuestionIndexes()
        {
            // Before configuration the slots hold placeholders, so an empty array is returned
            // instead of -1 indexes.
            if (!_adminSettingsData.Configured)
                return new int[0];

            return _adminSettingsData.SecurityQuestions.Select(securityQuestionAnswer => securityQuestionAnswer.QuestionIndex).ToArray();
        }

        public AdminCallResponse SetAdminPassword(string passwordHash, SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            // Setting is a one-time step; once configured, only ChangeAdminPassword or
            // ForgotAdminPassword can replace the password.
            if (_adminSettingsData.Configured)
            {
                return new AdminCallResponse(ErrorCodes.AlreadyConfigured);
            }
            if (!ValidInputParams(passwordHash, securityQuestionAnswers))
            {
                return new AdminCallResponse(ErrorCodes.InvalidInputParameter);
            }

            SavePasswordData(passwordHash, securityQuestionAnswers);
            return new AdminCallResponse(LoginTokenManager.Instance.GenerateLoginToken());
        }

        public AdminCallResponse ChangeAdminPassword(string oldPasswordHash, string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            if (!_adminSettingsData.Configured)
            {
                return new AdminCallResponse(ErrorCodes.NotConfigured);
            }
            // Input shape is checked before throttling, so malformed calls never count as failed
            // attempts.
            if (!ValidInputParams(oldPasswordHash, newPasswordHash, securityQuestionAnswers))
            {
                return new AdminCallResponse(ErrorCodes.InvalidInputParameter);
            }
            if (_throttling.CurrentlyThrottled)
            {
                return new AdminCallResponse(ErrorCodes.Throttled);
            }
            // The old password must match even when only the security questions change, and each
            // mismatch adds to the throttling count.
            if (!ValidatePassword(oldPasswordHash))
            {
                _throttling.IncrementInvalidCount();
                return new AdminCallResponse(ErrorCodes.InvalidCredentials);
            }

            // An empty new hash means keep the current password; it is encoded and saved again
            // together with the new answers.
            if (string.IsNullOrEmpty(newPasswordHash))
            {
                newPasswordHash = oldPasswordHash;
            }

            SavePasswordData(newPasswordHash, securityQuestionAnswers);
            _throttling.ResetAttemptCount();
            // All sessions are dropped after a credential change, so only the token returned here
            // stays valid.
            LoginTokenManager.Instance.InvalidateAllTokens();
            return new AdminCallResponse(LoginTokenManager.Instance.GenerateLoginToken());
        }

        public AdminCallResponse ForgotAdminPassword(string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            if (!_adminSettingsData.Configured)
            {
                return new AdminCallResponse(ErrorCodes.NotConfigured);
            }
            // The static overload is used here, so every answer must carry a full hash; empty
            // answers are not reused as they are in a change.
            if (!ValidInputParams(newPasswordHash, securityQuestionAnswers))
            {
                return new AdminCallResponse(ErrorCodes.InvalidInputParameter);
            }
            if (_throttling.CurrentlyThrottled)
            {
                return new AdminCallResponse(ErrorCodes.Throttled);
            }
            // Answers are compared by position against the saved ones; a mismatch counts as a
            // failed attempt.
            if (!ValidateInputSecurityQuestionsMatch(securityQuestionAnswers))
            {
                _throttling.IncrementInvalidCount();
                return new AdminCallResponse(ErrorCodes.InvalidCredentials);
            }

            // The same answers are saved again, and because their hashes are non-empty they are
            // encoded anew rather than reused.
            SavePasswordData(newPasswordHash, securityQuestionAnswers);
            _throttling.ResetAttemptCount();
            LoginTokenManager.Instance.InvalidateAllTokens();
            return new AdminCallResponse(LoginTokenManager.Instance.GenerateLoginToken());
        }

        public AdminCallResponse Login(string passwordHashOrToken)
        {
            if (!_adminSettingsData.Configured)
            {
                return new AdminCallResponse(ErrorCodes.NotConfigured);
            }
            if (string.IsNullOrEmpty(passwordHashOrToken))
            {
                return new AdminCallResponse(ErrorCodes.InvalidInputParameter);
            }
            if (_throttling.CurrentlyThrottled)
            {
                return new AdminCallResponse(ErrorCodes.Throttled);
            }
            // A 64-character input is treated as a password hash and anything else as a token, so
            // a wrong password never falls back to token lookup. Both failed paths reach the
            // shared increment below.
            if (passwordHashOrToken.Length == Sha256HashSize)
            {
                var passwordHash = passwordHashOrToken;
                if (ValidatePassword(passwordHash))
                {
                    var token = LoginTokenManager.Instance.GenerateLoginToken();
                    _throttling.ResetAttemptCount();
                    return new AdminCallResponse(token);
                }
            }
            else
            {
                var loginToken = passwordHashOrToken;
                if (LoginTokenManager.Instance.LoginTokenValid(loginToken))
                {
                    // A valid token is returned unchanged and, unlike a password login, does not
                    // reset the throttling count.
                    return new AdminCallResponse(loginToken);
                }
            }
            _throttling.IncrementInvalidCount();
            return new AdminCallResponse(ErrorCodes.InvalidCredentials);
        }

        public int Logout(string loginToken)
        {
            if (!_adminSettingsData.Configured)
            {
                return (int)ErrorCodes.NotConfigured;
            }
            if (string.IsNullOrEmpty(loginToken))
            {
                return (int)ErrorCodes.InvalidInputParameter;
            }
            // Logout neither checks throttling nor counts failures; the token is passed to
            // InvalidateToken as given.
            LoginTokenManager.Instance.InvalidateToken(loginToken);
            return (int)ErrorCodes.Success;
        }

        /// <summary>
        /// Encodes the password, then walks the supplied answers by position. An answer whose index
        /// matches the saved slot and whose hash is empty keeps the saved encoded answer; any other
        /// answer is encoded and replaces the slot. Example: saved indexes [4,7,9] with input
        /// [(4,""),(8,h),(9,h2)] keep slot 0 and rewrite slots 1 and 2. Configured is set only
        /// after all slots are filled, then the record is persisted.
        /// </summary>
        private void SavePasswordData(string passwordHash, SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            var securePassword = passwordHash.ToSecureString(true);
            _adminSettingsData.EncodedPassword = PasswordProcessor.SaltHashAndEncodePassword(securePassword);
            _adminSettingsData.SecurityQuestionAnswerCount = NumSecurityQuestions;
            for (int i = 0; i < securityQuestionAnswers.Length; i++)
            {
                if (!ReuseSecurityQuestionAnswer(_adminSettingsData.SecurityQuestions[i], securityQuestionAnswers[i]))
                {
                    var secureAnswer = securityQuestionAnswers[i].AnswerHash.ToSecureString(true);
                    var answerHash = PasswordProcessor.SaltHashAndEncodePassword(secureAnswer);
                    var data = new SecurityQuestionAnswerData(securityQuestionAnswers[i].QuestionIndex, answerHash);
                    _adminSettingsData.SecurityQuestions[i] = data;
                }
            }
            _adminSettingsData.Configured = true;
            SaveData();
        }

        /// <summary>
        /// Used by set and forgot. The password hash must be 64 characters, and there must be
        /// exactly three non-null answers with distinct indexes. Each answer also needs a
        /// 64-character hash and an index from 0 to 13. Example: indexes 2, 2, 5 fail the distinct
        /// check because only two distinct values remain.
        /// </summary>
        private static bool ValidInputParams(string passwordHash, ICollection<SecurityQuestionAnswer> securityQuestionAnswers)
        {
            // validate new password hash
            if (!ValidateHash(passwordHash))
                return false;
            // validate data
            if (!(ValidateSecurityQuestionCount(securityQuestionAnswers) && ValidateSecurityQuestionUnique(securityQuestionAnswers)))
                return false;
            if (securityQuestionAnswers.Any(question => !(ValidateHash(question.AnswerHash) && ValiateSecurityQuestionIndex(question.QuestionIndex))))
                return false;
            return true;
        }

        /// <summary>
        /// Used by change. It works like the static overload, but the new password may be empty. An
        /// answer is exempt from the hash and range checks when its hash is empty and its index
        /// equals the saved index in the same slot, since SavePasswordData will keep the saved
        /// answer.
        /// </summary>
        private bool ValidInputParams(string oldPasswordHash, string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            // validate old password hash
            if (!ValidateHash(oldPasswordHash))
                return false;
            // new password hash is optional
            if (!string.IsNullOrEmpty(newPasswordHash) && !ValidateHash(newPasswordHash))
                return false;
            // validate data
            if (!(ValidateSecurityQuestionCount(securityQuestionAnswers) && ValidateSecurityQuestionUnique(securityQuestionAnswers)))
                return false;
            // make sure if the hash is empty that we reuse the savedSecurityQuestionAnswer, otherwise validate the passed information
            if (securityQuestionAnswers.Where((question, i) => !ReuseSecurityQuestionAnswer(_adminSettingsData.SecurityQuestions[i], question)).Any(question => !(ValidateHash(question.AnswerHash) && ValiateSecurityQuestionIndex(question.QuestionIndex))))
                return false;
            return true;
        }

        private static bool ValidateHash(string hashParam)
        {
            return hashParam != null && (hashParam.Length == Sha256HashSize);
        }

        private static bool ValiateSecurityQuestionIndex(int index)
        {
            return ((index <= SecurityQuestionMaxIndex) && (index >= 0));
        }

        private static bool ValidateSecurityQuestionCount(ICollection<SecurityQuestionAnswer> securityQuestionAnswers)
        {
            // count is correct
            if ((securityQuestionAnswers != null) && (securityQuestionAnswers.Count == NumSecurityQuestions))
            {
                // Null entries are rejected here, so the later lambdas can read QuestionIndex
                // without a null check.
                return (securityQuestionAnswers.All(question => (question != null)));
            }
            return false;
        }

        private static bool ValidateSecurityQuestionUnique(IEnumerable<SecurityQuestionAnswer> securityQuestionAnswers)
        {
            var indexes = securityQuestionAnswers.Select(securityQuestionAnswer => securityQuestionAnswer.QuestionIndex).ToList();
            return (indexes.Distinct().Count() == indexes.Count());
        }

        private static bool ReuseSecurityQuestionAnswer(SecurityQuestionAnswerData savedAnswer, SecurityQuestionAnswer newAnswer)
        {
            // Reuse applies only to an unchanged question at the same position; an empty hash for
            // a different question fails validation instead.
            return (savedAnswer.QuestionIndex == newAnswer.QuestionIndex && string.IsNullOrEmpty(newAnswer.AnswerHash));
        }

        private bool ValidatePassword(string passwordHash)
        {
            var securePassword = passwordHash.ToSecureString(true);
            return PasswordProcessor.ValidatePassword(securePassword, _adminSettingsData.EncodedPassword);
        }

        /// <summary>
        /// Verifies a plain answer hash against a stored encoded answer using the same routine as
        /// the password check.
        /// </summary>
        private bool ValidateHash(string encodedHash, string inputHashData)
        {
            var secureInput = inputHashData.ToSecureString(true);
            return PasswordProcessor.ValidatePassword(secureInput, encodedHash);
        }

        /// <summary>
        /// Comparison is positional: saved [4,7,9] against supplied [7,4,9] fails on the first slot
        /// even though the set of questions is the same. Any question or answer mismatch ends the
        /// check immediately.
        /// </summary>
        private bool ValidateInputSecurityQuestionsMatch(SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            var securityQuestions = _adminSettingsData.SecurityQuestions;

            // count must be the same
            if (securityQuestions.Count() != securityQuestionAnswers.Count())
            {
                return false;
            }

            // make sure each question/answer match
            for (int i=0; i<securityQuestions.Count(); i++)
            {
                // needs to be same question
                if (securityQuestionAnswers[i].QuestionIndex != securityQuestions[i].QuestionIndex)
                {
                    return false;
                }
                // needs to have same answer
                if (!ValidateHash(securityQuestions[i].EncodedAnswer, securityQuestionAnswers[i].AnswerHash))
                {
                    return false;
                }
            }

            return true;
        }

        private void SaveData()
        {
            // The whole record is rewritten under one element name, so the password and the
            // answers are always stored together.
            var elementString = Serializer.SerializeXmlElement(_adminSettingsData);
            _serviceDataFile.Save(ServiceDataElementName, elementString);
        }
    }
}
