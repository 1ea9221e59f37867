using System;
using System.Collections.Generic;
using CcfRuntime;

namespace Intel.EVLEVIA.EvleviaCcf
{
  /// <summary>
  /// The process's one way into the collaboration runtime. Init opens a session for the user of
  /// this machine; from then on the wrapper lists the associates online, invites them into
  /// conversations, and turns what the runtime reports (invitations, new conversations, messages,
  /// closings, associates coming online) into calls of the handlers that its callers set.
  /// </summary>
  public class EvleviaCcf
  {
    public enum EvleviaCcfStatus
    {
      SUCCESS,                     //  0
      FAILED,                      //  1
    }

    private static readonly EvleviaCcf _instance = new EvleviaCcf();

    private readonly object _sync = new object();

    // One object per associate ID, so a peer found twice is the same associate.
    private readonly Dictionary<string, EvleviaCcfAssociate> _associates = new Dictionary<string, EvleviaCcfAssociate>();

    // The open conversations by their runtime link.
    private readonly Dictionary<CcfLink, EvleviaCcfConversation> _conversations = new Dictionary<CcfLink, EvleviaCcfConversation>();

    private CcfSession _session;
    private EvleviaCcfColleague _me;
    private EvleviaCcfAssociate _meAssociate;

    private Action<string> _logger;
    private Func<EvleviaCcfAssociate, int> _conversationRequestHandler;
    private Func<EvleviaCcfConversation, int> _newConversationHandler;
    private EvleviaCcfNotifierDelegate _associatesChangeHandler;

    private EvleviaCcf()
    {
    }

    public static EvleviaCcf Instance
    {
      get { return _instance; }
    }

    public bool IsAvailable
    {
      get { return EvleviaCcfCfg.IsCcfInstalled(); }
    }

    public void SetLogger(Action<string> logger)
    {
      _logger = logger;
    }

    /// <summary>
    /// Opens the session of this machine's CCF user for the application (empty: EVLEVIA's own).
    /// The session stays open; later calls find it so.
    /// </summary>
    public EvleviaCcfStatus Init(string application)
    {
      TliStatus status;
      lock (_sync)
      {
        status = _session != null ? TliStatus.TLI_OK : OpenSession(string.IsNullOrEmpty(application) ? EvleviaCcfCfg.ApplicationName : application);
      }

      Log("Init: " + status);
      return status == TliStatus.TLI_OK ? EvleviaCcfStatus.SUCCESS : EvleviaCcfStatus.FAILED;
    }

    private TliStatus OpenSession(string application)
    {
      if (!EvleviaCcfCfg.IsCcfInstalled())
      {
        return TliStatus.TLI_NOT_INSTALLED;
      }

      CcfUser user = CcfHost.LocalUser;
      if (user == null)
      {
        return TliStatus.TLI_NO_USER;
      }

      _me = new EvleviaCcfColleague(user.Id, user.Name);
      _meAssociate = new EvleviaCcfAssociate(user.Id, user.Name, user.Avatar);
      _session = CcfHost.Open(user, application, OnInvitation, OnNewConversation, OnConversationEvent, OnAssociatesChange);
      return TliStatus.TLI_OK;
    }

    /// <summary>
    /// verS: the runtime's version; verT: this wrapper's.
    /// </summary>
    public void GetVersions(out string verS, out string verT)
    {
      verS = CcfHost.Version;
      verT = typeof(EvleviaCcf).Assembly.GetName().Version.ToString();
    }

    /// <summary>
    /// This machine's CCF user; null until Init succeeded.
    /// </summary>
    public EvleviaCcfColleague Me()
    {
      return _me;
    }

    public EvleviaCcfAssociate MeAssociate()
    {
      return _meAssociate;
    }

    /// <summary>
    /// Adds the associates online now; adds none before Init succeeded.
    /// </summary>
    public void FindAssociates(List<EvleviaCcfAssociate> associates)
    {
      CcfSession session = _session;
      if (session == null)
      {
        Log("FindAssociates: not initialised");
        return;
      }

      foreach (CcfUser user in session.Peers())
      {
        associates.Add(GetAssociate(user));
      }
    }

    /// <summary>
    /// The handler is called with the number of associates online whenever that changes.
    /// </summary>
    public void SetTheAssociatesChangeHandler(EvleviaCcfNotifierDelegate handler)
    {
      _associatesChangeHandler = handler;
    }

    /// <summary>
    /// The handler answers an associate's invitation with a RequestResponse; without one,
    /// invitations are rejected.
    /// </summary>
    public void SetTheConversationRequestHandler(Func<EvleviaCcfAssociate, int> handler)
    {
      _conversationRequestHandler = handler;
    }

    /// <summary>
    /// The handler receives each conversation accepted here and answers with a RequestResponse.
    /// </summary>
    public void SetTheNewConversationHandler(Func<EvleviaCcfConversation, int> handler)
    {
      _newConversationHandler = handler;
    }

    /// <summary>
    /// Invites the associate; the conversation is returned once the associate took it on, else null.
    /// </summary>
    public EvleviaCcfConversation InitiateConversation(EvleviaCcfAssociate associate, EvleviaCcfNotificationDelegate notificationHandler)
    {
      CcfSession session = _session;
      if (session == null)
      {
        Log("InitiateConversation: not initialised");
        return null;
      }

      CcfLink link = session.Invite(associate.ID);
      if (link == null)
      {
        Log("InitiateConversation: " + associate.Name + " did not accept");
        return null;
      }

      var conversation = new EvleviaCcfConversation(this, associate, link) { NotificationHandler = notificationHandler };
      lock (_sync)
      {
        _conversations[link] = conversation;
      }

      return conversation;
    }

    internal void Forget(CcfLink link)
    {
      lock (_sync)
      {
        _conversations.Remove(link);
      }
    }

    private EvleviaCcfAssociate GetAssociate(CcfUser user)
    {
      lock (_sync)
      {
        EvleviaCcfAssociate associate;
        if (!_associates.TryGetValue(user.Id, out associate))
        {
          associate = new EvleviaCcfAssociate(user.Id, user.Name, user.Avatar);
          _associates.Add(user.Id, associate);
        }

        return associate;
      }
    }

    private int OnInvitation(CcfUser user)
    {
      EvleviaCcfAssociate associate = GetAssociate(user);
      Func<EvleviaCcfAssociate, int> handler = _conversationRequestHandler;
      int response = handler != null ? handler(associate) : (int)EvleviaCcfConversation.RequestResponse.REJECT;
      Log("Invitation from " + associate.Name + ": " + (EvleviaCcfConversation.RequestResponse)response);
      return response;
    }

    private int OnNewConversation(CcfUser user, CcfLink link)
    {
      var conversation = new EvleviaCcfConversation(this, GetAssociate(user), link);
      lock (_sync)
      {
        _conversations[link] = conversation;
      }

      Func<EvleviaCcfConversation, int> handler = _newConversationHandler;
      int response = handler != null ? handler(conversation) : (int)EvleviaCcfConversation.RequestResponse.FAILED;
      if (response != (int)EvleviaCcfConversation.RequestResponse.SUCCESS)
      {
        Forget(link);
      }

      return response;
    }

    private void OnConversationEvent(CcfLink link, CcfLinkEvent what)
    {
      EvleviaCcfConversation conversation;
      lock (_sync)
      {
        if (!_conversations.TryGetValue(link, out conversation))
        {
          return;
        }

        if (what == CcfLinkEvent.Closed)
        {
          _conversations.Remove(link);
        }
      }

      conversation.OnLinkEvent(what);
    }

    private void OnAssociatesChange(int count)
    {
      EvleviaCcfNotifierDelegate handler = _associatesChangeHandler;
      if (handler != null)
      {
        handler(count);
      }
    }

    private void Log(string message)
    {
      Action<string> logger = _logger;
      if (logger != null)
      {
        logger("EvleviaCcf: " + message);
      }
    }
  }

}  // end EvleviaCcf namespace
