/*
 * Defines the persisted XML shape of the admin credentials: a configured flag, the encoded
 * password and a fixed set of encoded question answers, which stay placeholder slots until a
 * password is first set.
 */
using System.Xml.Serialization;

namespace EvleviaServiceCore.AdminSettings
{
    public class AdminSettingsData
    {
        [XmlElement("Configured")]
        public bool Configured { get; set; }
        [XmlElement("EncodedPassword")]
        public string EncodedPassword { get; set; }
        [XmlElement("SecurityQuestionAnswerCount")]
        public int SecurityQuestionAnswerCount { get; set; }
        [XmlElement("SecurityQuestionAnswers")]
        public SecurityQuestionAnswerData[] SecurityQuestions { get; set; }

        public AdminSettingsData()
        {
            // Preallocating three placeholder slots lets AdminLogin write and compare by index,
            // and their -1 index never passes the 0 to 13 range check.
            SecurityQuestions = new SecurityQuestionAnswerData[AdminLogin.NumSecurityQuestions];
            for (int i = 0; i < SecurityQuestions.Length; i++)
            {
                SecurityQuestions[i] = new SecurityQuestionAnswerData();
            }
        }
    }

    public class SecurityQuestionAnswerData
    {
        [XmlElement("QuestionIndex")]
        public int QuestionIndex { get; set; }
        [XmlElement("EncodedAnswer")]
        public string EncodedAnswer { get; set; }

        public SecurityQuestionAnswerData()
        {
            QuestionIndex = -1;
            EncodedAnswer = string.Empty;
        }

        public SecurityQuestionAnswerData(int index, string answer)
        {
            QuestionIndex = index;
            EncodedAnswer = answer;
        }
    }
}
