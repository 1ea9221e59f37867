using CcfRuntime;

namespace Intel.EVLEVIA.EvleviaCcf
{
  /// <summary>
  /// A conversation with one associate over a runtime link. What the link reports reaches
  /// NotificationHandler as an EvleviaCcfConversationNotification: a new message (read it with
  /// GetNextMessage) or the associate closing the conversation.
  /// </summary>
  public class EvleviaCcfConversation
  {
    /// <summary>
    /// A handler's answer to an invitation or a new conversation: SUCCESS takes it on.
    /// </summary>
    public enum RequestResponse
    {
      SUCCESS,                     //  0
      FAILED,                      //  1
      REJECT,                      //  2
    }

    private readonly EvleviaCcf _owner;
    private readonly CcfLink _link;
    private EvleviaCcfConversationState _state = EvleviaCcfConversationState.Conversing;

    internal EvleviaCcfConversation(EvleviaCcf owner, EvleviaCcfAssociate associate, CcfLink link)
    {
      _owner = owner;
      _link = link;
      Associate = associate;
    }

    public EvleviaCcfAssociate Associate { get; private set; }

    public EvleviaCcfNotificationDelegate NotificationHandler { get; set; }

    /// <summary>
    /// Returns 0 once the message is on its way, an EvleviaCcfError when the conversation is over.
    /// </summary>
    public int SendMessage(string message)
    {
      if (_state == EvleviaCcfConversationState.Conversation_Terminated || !_link.Send(message))
      {
        return (int)EvleviaCcfError.ERR_GENERAL;
      }

      return 0;
    }

    /// <summary>
    /// The oldest message not read yet, or null.
    /// </summary>
    public string GetNextMessage()
    {
      return _link.Receive();
    }

    public void End()
    {
      if (_state == EvleviaCcfConversationState.Conversation_Terminated)
      {
        return;
      }

      _state = EvleviaCcfConversationState.Conversation_Terminated;
      _owner.Forget(_link);
      _link.Close();
    }

    internal void OnLinkEvent(CcfLinkEvent what)
    {
      EvleviaCcfConversationNotification notification;
      if (what == CcfLinkEvent.MessageArrived)
      {
        notification = EvleviaCcfConversationNotification.EVLEVIA_CCF_CONV_NOTIFY_NEW_MSG;
      }
      else
      {
        _state = EvleviaCcfConversationState.Conversation_Terminated;
        notification = EvleviaCcfConversationNotification.EVLEVIA_CCF_CONV_NOTIFY_CLOSED;
      }

      EvleviaCcfNotificationDelegate handler = NotificationHandler;
      if (handler != null)
      {
        handler((int)notification, this);
      }
    }
  }

}  // end EvleviaCcf namespace
