// Stand-in for the outside CCF collaboration runtime: one signed-in associate's session, through
// which it lists its online peers and invites them into conversations (links).
using System;
using System.Collections.Generic;
using System.Linq;

namespace CcfRuntime
{
    public sealed class CcfSession
    {
        private readonly Func<CcfUser, int> _invitationHandler;
        private readonly Func<CcfUser, CcfLink, int> _newLinkHandler;
        private readonly Action<CcfLink, CcfLinkEvent> _linkEventHandler;
        private readonly Action<int> _peersChangedHandler;

        internal CcfSession(CcfUser user, string application,
            Func<CcfUser, int> invitationHandler,
            Func<CcfUser, CcfLink, int> newLinkHandler,
            Action<CcfLink, CcfLinkEvent> linkEventHandler,
            Action<int> peersChangedHandler)
        {
            User = user;
            Application = application;
            _invitationHandler = invitationHandler;
            _newLinkHandler = newLinkHandler;
            _linkEventHandler = linkEventHandler;
            _peersChangedHandler = peersChangedHandler;
        }

        public CcfUser User { get; private set; }

        public string Application { get; private set; }

        public List<CcfUser> Peers()
        {
            lock (CcfHost.Sync)
            {
                return CcfHost.Sessions.Where(IsPeer).Select(session => session.User).ToList();
            }
        }

        /// <summary>
        /// Invites the peer with the given id. The peer's session is asked to take the invitation
        /// and then the new link; the link's own end is returned once both are taken, else null.
        /// </summary>
        public CcfLink Invite(string peerId)
        {
            CcfSession peer;
            lock (CcfHost.Sync)
            {
                peer = CcfHost.Sessions.FirstOrDefault(session => IsPeer(session) && session.User.Id == peerId);
            }

            if (peer == null || peer._invitationHandler(User) != 0)
            {
                return null;
            }

            var mine = new CcfLink(this, peer.User);
            var theirs = new CcfLink(peer, User);
            mine.Other = theirs;
            theirs.Other = mine;
            if (peer._newLinkHandler(User, theirs) != 0)
            {
                mine.Close();
                return null;
            }

            return mine;
        }

        internal bool IsPeer(CcfSession session)
        {
            return session.Application == Application && session.User.Id != User.Id;
        }

        internal void OnLinkEvent(CcfLink link, CcfLinkEvent what)
        {
            _linkEventHandler(link, what);
        }

        internal void OnPeersChanged(int count)
        {
            _peersChangedHandler(count);
        }
    }
}
