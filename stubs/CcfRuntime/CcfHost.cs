// Stand-in for the outside CCF collaboration runtime: the runtime installed on this machine, its
// dashboard (where the user of the machine gets a CCF identity), the applications registered with
// it, and the sessions that signed-in associates hold open. Everything lives in this process:
// sessions opened here see and reach each other; other processes and machines are not reached.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CcfRuntime
{
    public static class CcfHost
    {
        internal static readonly object Sync = new object();
        internal static readonly List<CcfSession> Sessions = new List<CcfSession>();
        private static readonly HashSet<string> Applications = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static CcfUser _localUser;

        public static string Version
        {
            get { return typeof(CcfHost).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// The stand-in is installed wherever it is deployed.
        /// </summary>
        public static bool IsInstalled
        {
            get { return true; }
        }

        /// <summary>
        /// The CCF identity of the user of this machine; null until the dashboard has made one.
        /// </summary>
        public static CcfUser LocalUser
        {
            get { lock (Sync) return _localUser; }
        }

        /// <summary>
        /// The dashboard: gives the user of this machine a CCF identity when there is none yet.
        /// </summary>
        public static void RunDashboard()
        {
            lock (Sync)
            {
                if (_localUser == null)
                {
                    _localUser = new CcfUser(Guid.NewGuid().ToString(), Environment.UserName, null);
                }
            }
        }

        public static void RegisterApplication(string application)
        {
            lock (Sync) Applications.Add(application);
        }

        public static bool IsApplicationRegistered(string application)
        {
            lock (Sync) return Applications.Contains(application);
        }

        /// <summary>
        /// Signs the user in for the application. The session's peers are the other users with a
        /// session for the same application; each of them is told that its peers changed.
        /// Handlers answer 0 to take an invitation or a new link on.
        /// </summary>
        public static CcfSession Open(CcfUser user, string application,
            Func<CcfUser, int> invitationHandler,
            Func<CcfUser, CcfLink, int> newLinkHandler,
            Action<CcfLink, CcfLinkEvent> linkEventHandler,
            Action<int> peersChangedHandler)
        {
            var session = new CcfSession(user, application, invitationHandler, newLinkHandler, linkEventHandler,
                peersChangedHandler);
            List<CcfSession> others;
            lock (Sync)
            {
                Sessions.Add(session);
                others = Sessions.Where(session.IsPeer).ToList();
            }

            foreach (CcfSession other in others)
            {
                other.OnPeersChanged(other.Peers().Count);
            }

            return session;
        }
    }
}
