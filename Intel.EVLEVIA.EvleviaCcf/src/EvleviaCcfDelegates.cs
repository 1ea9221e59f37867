/*
 * Declares the callback signatures and the integer codes for status, errors, conversation states,
 * conversation types and notifications. The callbacks pass their data as plain object and most
 * return int, so callers must cast both the data and any code to the matching type.
 */
namespace Intel.EVLEVIA.EvleviaCcf
{
  public delegate int TliNewConversationHandlerDelegate(
      object dataAssociate,        // The associate contract this conversation goes with
      object dataConversation      // TLI_CONVERSATION contract giving new conversation details
      );

  public delegate int TliInvitationHandlerDelegate(
      object dataAssociate          // The associate contract this invitation goes with
      );

  public delegate int TliConversationEventHandlerDelegate(
     object objConversation,       // _TLI_CONVERSATION object
     int type,                     // Type from EVLEVIA_CCF_CONVERSATION_TYPE
     object objData                // Associated data
     );

  /// <summary>
  /// Both integer arguments are unnamed, so their meaning and any matching enum are not fixed by
  /// this signature.
  /// </summary>
  public delegate int TliErrorDelegate(
      object obj,
      int val1,
      int val2
  );

  public enum EvleviaCcfError
  {
    /// <summary>
    /// Only these two codes are defined; casting any other int to this type still succeeds but
    /// gives an unnamed value.
    /// </summary>
    ERR_TLI_AUTHORIZATION = 20,
    ERR_GENERAL           = 999,
  }

  /// <summary>
  /// Values are numbered implicitly from 0, so inserting a member shifts every later code and the
  /// trailing number comments.
  /// </summary>
  public enum TliStatus
  {
    TLI_OK,                     //  0
    TLI_NOT_INITED,             //  1
    TLI_NOT_INSTALLED,          //  2
    TLI_NOT_AVAILABLE,          //  3
    TLI_NOT_ACTIVE,             //  4
    TLI_BAD_VERSION,            //  5
    TLI_NO_USER,                //  6
    TLI_ERR_AUTHORIZATION       //  7
  }

  public enum EvleviaCcfConversationState
  {
    Conversation_Inactive,       //  0
    Inviting,                    //  1
    Invitation_Rejected,         //  2
    Invitation_Accepted,         //  3
    Invitation_Failed,           //  4
    Conversing,                  //  5
    Message_Sent,                //  6
    Message_Received,            //  7
    Conversation_Terminated,     //  8
  }
  public enum EvleviaCcfConversationType
  {
    Conversation_None,           //  0
    Conversation_Initiator,      //  1
    Conversation_Responder,      //  2
    Conversation_Chat,           //  3
  }

  /// <summary>
  /// EVLEVIA_CCF_CONVERSATION_NOTIFICATION - describes what is happening with a conversation.
  /// </summary>
  public enum EvleviaCcfConversationNotification
  {
    Invitation_Sent,             //  0 
    Invitation_Accepted,         //  1 
    Invitation_Rejected,         //  2
    Conversation_Started,        //  3
    Conversation_Closed_Remote,  //  4
    Conversation_Closed_Local,   //  5
    Message_Received,            //  6
    /// <summary>
    /// These aliases reuse 4 and 6, so Enum.GetName or ToString on those values may return either
    /// name.
    /// </summary>
    EVLEVIA_CCF_CONV_NOTIFY_CLOSED = Conversation_Closed_Remote,
    EVLEVIA_CCF_CONV_NOTIFY_NEW_MSG = Message_Received,
    /// <summary>
    /// The value is given explicitly so that it follows Message_Received (6) without colliding with
    /// the aliases above.
    /// </summary>
    EVLEVIA_CCF_CONV_NOTIFY_BAD_DATA = 7,
    EVLEVIA_CCF_CONV_NOTIFY_BROKEN = 8,
  }

  /// <summary>
  /// Unlike the other callbacks here, this one returns nothing.
  /// </summary>
  public delegate void EvleviaCcfNotificationDelegate(int ID, object data);

  public delegate int EvleviaCcfNotifierDelegate(int val);

}  // end EvleviaCcf namespace
