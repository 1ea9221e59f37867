/*
 * Runs a two-party CCF conversation inside one process. After the wrapper has started, a second
 * user is opened on the runtime with callbacks that keep the incoming link and queue each message.
 * The test finds that user as an associate and opens a conversation. Messages go both ways, and
 * the conversation must report the close and refuse later sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CcfRuntime;
using Intel.EVLEVIA.EvleviaCcf;
using Xunit;

namespace Foundation.Tests
{
    public class CcfTests
    {
        [Fact]
        public void ConversationWithAnAssociateCarriesMessagesBothWaysUntilItIsClosed()
        {
            // This machine's user gets a CCF identity from the dashboard, then the wrapper opens its session.
            EvleviaCcfCfg.RunCcfDashboard(true);
            EvleviaCcf ccf = EvleviaCcf.Instance;
            // Init with an empty string must report SUCCESS before associates can be looked up.
            Assert.Equal(EvleviaCcf.EvleviaCcfStatus.SUCCESS, ccf.Init(string.Empty));

            // The manager: another associate signed in to the runtime, who takes invitations on.
            var managerInbox = new List<string>();
            // Filled in by the second callback once the conversation reaches the manager, and used
            // later to answer and to close.
            CcfLink managerLink = null;
            // The first two callbacks return 0, and the second keeps the link; the third queues
            // the text of each arrived message; the last ignores its count.
            CcfHost.Open(new CcfUser(Guid.NewGuid().ToString(), "Manager", null), EvleviaCcfCfg.ApplicationName,
                inviter => 0,
                (inviter, link) => { managerLink = link; return 0; },
                (link, what) => { if (what == CcfLinkEvent.MessageArrived) managerInbox.Add(link.Receive()); },
                count => { });

            var associates = new List<EvleviaCcfAssociate>();
            ccf.FindAssociates(associates);
            // Assert.Single with a predicate fails if no associate or several associates have this
            // name.
            EvleviaCcfAssociate manager = Assert.Single(associates, associate => associate.Name == "Manager");

            var notifications = new List<EvleviaCcfConversationNotification>();
            EvleviaCcfConversation conversation = ccf.InitiateConversation(manager,
                (what, data) => notifications.Add((EvleviaCcfConversationNotification)what));
            Assert.NotNull(conversation);
            Assert.Same(manager, conversation.Associate);

            Assert.Equal(0, conversation.SendMessage("request"));
            // The assertion runs right after SendMessage returns, so delivery to the manager's
            // inbox must already have happened.
            Assert.Equal(new[] { "request" }, managerInbox);

            managerLink.Send("answer");
            // The manager's send must reach the conversation's callback as a new-message
            // notification.
            Assert.Equal(EvleviaCcfConversationNotification.EVLEVIA_CCF_CONV_NOTIFY_NEW_MSG, notifications.Last());
            Assert.Equal("answer", conversation.GetNextMessage());
            // Once the single message is taken, GetNextMessage returns null instead of waiting.
            Assert.Null(conversation.GetNextMessage());

            managerLink.Close();
            Assert.Equal(EvleviaCcfConversationNotification.EVLEVIA_CCF_CONV_NOTIFY_CLOSED, notifications.Last());
            // After the manager closes, sending returns a nonzero status.
            Assert.NotEqual(0, conversation.SendMessage("late"));
        }
    }
}
