/*
 * Carries a sender name and a message description for a general notification; the constructor sets
 * both.
 */
using System;

namespace HLAPI.Services
{
    public class GeneralEventArgs : EventArgs
    {
        public string Sender { get; internal set; }
        public string MessageDescription { get; internal set; }
         
        public GeneralEventArgs(string sender, string messageDescription)
        {
            Sender = sender;
            MessageDescription = messageDescription;
        }
    }
}
