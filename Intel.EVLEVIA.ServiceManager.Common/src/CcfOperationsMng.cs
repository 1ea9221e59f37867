/*
 * Wraps one shared EvleviaCcf collaboration instance so the service can find colleagues, match them
 * against the trusted managers that ServiceManager reports, and start, accept and end
 * conversations. The first read of Instance creates the object, and its constructor starts a
 * message watcher. Each CCF_CHANGED message then reruns InitCCF, which initialises EvleviaCcf and
 * installs the request and new-conversation callbacks only when that succeeds. Incoming
 * conversations reach newConversationHandler, which passes them to the single static delegate
 * _newEvleviaCcfConversation.
 * Trust checks and registration go to a new ServiceManager object created on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Intel.EVLEVIA.EvleviaCcf;
using Intel.EVLEVIA.Utils;
using System.Threading;

namespace Intel.EVLEVIA.ServiceManager.Common
{

    /// <summary>
    /// This class responsible for handling the CCF objects
    /// </summary>
    public class CcfOperationsMng : IDisposable
    {
        // notify when a new conversation is being completed - means that we have 
        // the conversation object and has been handshaken.
        public delegate void DlgNewEvleviaCcfConversation(EvleviaCcfAssociate evleviaCcfAssociate,
            EvleviaCcfConversation conversation);

        // event for new conversation.
        private static DlgNewEvleviaCcfConversation _newEvleviaCcfConversation = null;

        /// <summary>
        /// Lock-free accessors: each loop reads _newEvleviaCcfConversation, builds the combined or
        /// reduced delegate, and publishes it only if the field still holds the value it read. If
        /// another thread swapped the field in between, CompareExchange returns that other value and
        /// the loop retries, so no concurrent add or remove is lost.
        /// </summary>
        private static event DlgNewEvleviaCcfConversation OnNewEvleviaCcfConversation
        {
            add
            {
                DlgNewEvleviaCcfConversation dlg;
                DlgNewEvleviaCcfConversation dlgND;
                do
                {
                    dlg = _newEvleviaCcfConversation;
                    dlgND = (DlgNewEvleviaCcfConversation)System.Delegate.Combine(dlg, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _newEvleviaCcfConversation, dlgND, dlg) != dlg);

            }

            remove
            {
                DlgNewEvleviaCcfConversation dlg;
                DlgNewEvleviaCcfConversation dlgND;
                do
                {
                    dlg = _newEvleviaCcfConversation;
                    dlgND = (DlgNewEvleviaCcfConversation)System.Delegate.Remove(dlg, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _newEvleviaCcfConversation, dlgND, dlg) != dlg);
            }
        }

        /// <summary>
        /// Guards only the lazy creation of the instance in Instance.
        /// </summary>
        private static readonly object SyncObject = new object();
        private static CcfOperationsMng _instance = null;
        private const string _logMsgPrefix = "CCF Operation Manager: ";
        /// <summary>
        /// Captured once when the singleton is built; all CCF calls below except the Me checks go
        /// through this reference.
        /// </summary>
        private EvleviaCcf.EvleviaCcf _evleviaCcf = EvleviaCcf.EvleviaCcf.Instance;
        private EvleviaLogger _logger = EvleviaLogger.Instance;
        /// <summary>
        /// Set to null on disposal, after this object unsubscribes from it.
        /// </summary>
        private MessageEventWatcherImpl _watcher;
        private bool _disposed;

        /// <summary>
        /// Get the CCF Operation manager
        /// </summary>
        public static CcfOperationsMng Instance
        {
            get
            {
                // Double-checked creation: the unlocked test avoids taking the lock on every read.
                // The second test, inside the lock, stops two threads that both saw null from
                // building two instances, which would start two watchers.
                if (_instance == null)
                {
                    lock (SyncObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new CcfOperationsMng();
                        }
                    }
                }
                return _instance;
            }
        }

        // ctor
        private CcfOperationsMng()
        {
            // The watcher starts here, so merely reading Instance begins listening for CCF_CHANGED
            // messages; InitCCF runs only when such a message arrives or a caller invokes it.
            _watcher = new MessageEventWatcherImpl();
            _watcher.EventArrived += new MessageEventArrivedEventHandler(WatcherEventArrived);
            _watcher.Start();
        }

        /// <summary>
        /// Handle CCF_CHANGED message
        /// </summary>
        private void WatcherEventArrived(EvleviaMessage alert)
        {
            // event of apppropriate type?
            if (alert.EventId == (Int32)MessageOpcode.CCF_CHANGED)
            {
                // CCF is changed, so an event has been sent
                // re init the CCF, to get the latest data
                InitCCF();
            }
        }

        public static void RegisterToNewEvleviaCcfConversation(DlgNewEvleviaCcfConversation dlgNewEvleviaCcfConversation)
        {
            // Assigns rather than combines: the given delegate replaces whatever the field held,
            // including handlers added through the event accessors, and passing null removes all
            // notification.
            _newEvleviaCcfConversation = dlgNewEvleviaCcfConversation;
        }

        /// <summary>
        /// Get the CCF versions
        /// </summary>
        public void GetVersions(out string verS, out string verT)
        {
            // Passes straight through to EvleviaCcf, which fills both out strings.
            _evleviaCcf.GetVersions(out verS, out verT);
        }


        /// <summary>
        /// Get the online managers
        /// Return true/false - if succeeded to get / not succeeded
        /// managers:
        /// In success - list will contain all the online managers
        /// Not succeeded - list will indicate that where is no managers online
        /// </summary>
        public bool GetAllOnlineManagers(out List<EvleviaCcfAssociate> managers)
        {
            // Stays null on every false return; a list is assigned only on success.
            managers = null;
            var serviceManager = new ServiceManager();

            // get the managers from serviceManager (who are trusted)
            List<EvleviaAssociate> managersFromService = serviceManager.CCF_GetManagersFromTrustedPeople();
            // With no trusted managers nothing can match, so the CCF lookup is skipped.
            if (managersFromService.Count == 0)
            {
                return false;
            }

            // get the collegues from the CCF
            List<EvleviaCcfAssociate> colleagues;
            // The return value is not checked. On failure GetColleagues still leaves an empty
            // list, so the Any test below is false and the method returns false.
            GetColleagues(out colleagues);

            // are there connections between the service and the ccf
            if (colleagues.Any(evleviaCcfAssociate => managersFromService.Any(mng => mng.CcfAssociateId == new Guid(evleviaCcfAssociate.ID))))
            {
                managers =
                    colleagues.Where(
                        evleviaCcfAssociate =>
                        managersFromService.Any(
                            mng => mng.CcfAssociateId == new Guid(evleviaCcfAssociate.ID))).ToList();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passed to EvleviaCcf as its log callback, so library messages reach the service log at
        /// Verbose level.
        /// </summary>
        private void evleviaCcfLogger(string msg)
        {
            _logger.Verbose(msg);
        }

        /// <summary>
        /// Init CCF services: find collegues and init conversations
        /// Has to be performed after reveived CCF_CHANGED from the Service Manager
        /// </summary>
        /// <returns></returns>
        public bool InitCCF()
        {
            // set logger
            _evleviaCcf.SetLogger(evleviaCcfLogger);

            // The logger is set before Init so that messages from initialisation are captured. A
            // status other than SUCCESS, or any exception, yields false, and the callbacks below
            // are then not installed.
            try
            {
                var ret = _evleviaCcf.Init(string.Empty);
                if (ret != EvleviaCcf.EvleviaCcf.EvleviaCcfStatus.SUCCESS)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "CCF Operation Manager: Failed to init the CCF");
                return false;
            }

            // set the objects that handle new conversation events
            _evleviaCcf.SetTheConversationRequestHandler(requestHandler);
            _evleviaCcf.SetTheNewConversationHandler(newConversationHandler);

            return true;
        }

        /// <summary>
        /// Retreives my CCF details.
        /// </summary>
        /// <returns></returns> 
        public string GetMyAssociateData()
        {
            // Both Me and MeAssociate must exist, because the name and ID come from one and the
            // avatar from the other.
            if (EvleviaCcf.EvleviaCcf.Instance.Me() == null ||
                EvleviaCcf.EvleviaCcf.Instance.MeAssociate() == null)
            {
                return null;
            }

            var evleviaMeAssociate = new EvleviaAssociate
            {
                CcfAssociateAvatar = EvleviaCcf.EvleviaCcf.Instance.MeAssociate().Avatar,
                CcfAssociateName = EvleviaCcf.EvleviaCcf.Instance.Me().Name,
                CcfAssociateId = new Guid(EvleviaCcf.EvleviaCcf.Instance.Me().ID)
            };

            // The result is the serialized EvleviaAssociate; a null return above means the CCF
            // identity is not available.
            return StringSerializer.SerializeObject(evleviaMeAssociate);
        }

        /// <summary>
        /// Checks whether my CCF details are available.
        /// </summary>
        /// <returns></returns> 
        public bool DoIhaveCcfId()
        {
            // Tests the same two conditions under which GetMyAssociateData returns null.
            if (EvleviaCcf.EvleviaCcf.Instance.Me() == null ||
                EvleviaCcf.EvleviaCcf.Instance.MeAssociate() == null)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Invokes once we need to accept a conversation
        /// </summary>
        private int requestHandler(EvleviaCcfAssociate associate)
        {
            // Every incoming request gets SUCCESS, cast to int for the library callback, whichever
            // associate asked.
            EvleviaCcf.EvleviaCcfConversation.RequestResponse response =
                EvleviaCcf.EvleviaCcfConversation.RequestResponse.SUCCESS;

            _logger.Verbose("CCF Operation Manager: Accept the conversation");

            return (int)response;
        }

        /// <summary>
        /// Invokes when there is a change after one of the conversations was active.
        /// </summary>
        private int newConversationHandler(EvleviaCcfConversation conversation)
        {
            // if null - return failed
            if (conversation == null)
            {
                // A null conversation is reported to the library as FAILED, and no subscriber is
                // told.
                _logger.Warning("CCF Operation Manager: Failed to accept Conversation");
                return (int)EvleviaCcf.EvleviaCcfConversation.RequestResponse.FAILED;
            }

            // registered? notify
            if (_newEvleviaCcfConversation != null)
            {
                // Subscribers receive the associate taken from the conversation along with the
                // conversation itself. SUCCESS is returned after they run, and an exception from a
                // subscriber propagates out of this callback.
                _newEvleviaCcfConversation(conversation.Associate, conversation);
            }
            return (int)EvleviaCcf.EvleviaCcfConversation.RequestResponse.SUCCESS;
        }

        /// <summary>
        /// Close the Conversation
        /// </summary>
        /// <param name="conversation">Conversation object</param>
        /// <returns></returns>
        public EvleviaCcfConversation CloseConversation(EvleviaCcfConversation conversation)
        {
            // Null is accepted and only skips End.
            if (conversation != null)
            {
                _logger.Warning("CCF Operation Manager: In CloseConversation");
                conversation.End();
            }

            conversation = null;

            // Always returns null; assigning the result to the caller's variable drops its
            // reference to the ended conversation.
            return null;
        }

        /// <summary>
        /// Get the Colleague details
        /// </summary>
        public bool GetColleagues(out List<EvleviaCcfAssociate> colleaguesData)
        {
            _logger.Verbose("CCF Operation Manager: In GetColleagues");

            // The list is created before the call, so the out value is never null, even when
            // FindAssociates throws; FindAssociates fills it in place.
            colleaguesData = new List<EvleviaCcfAssociate>();
            try
            {
                _evleviaCcf.FindAssociates(colleaguesData);
            }
            catch (Exception e)
            {
                _logger.Error(e, "CCF Operation Manager: Failed to get colleagues");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets whether this instance is a manager.
        /// </summary>
        public bool IsManager
        {
            get
            {
                // A new ServiceManager is built on every read, and the answer is not cached.
                var serviceManager = new ServiceManager();

                return serviceManager.IsManager();
            }
        }

        /// <summary>
        /// Intiate a conversation with a specified EVLEVIA
        /// </summary>
        /// <param name="colleagueDetails"> The colleague details </param>
        /// <returns>EVLEVIA conversation - null if failed</returns>
        public EvleviaCcfConversation InitiateConversation(EvleviaCcfAssociate colleagueDetails, EvleviaCcfNotificationDelegate dlg)
        {
            EvleviaCcfConversation conversation;

            try
            {
                _logger.Verbose("CCF Operation Manager: before InitiateConversation");
                // The notification delegate goes straight to EvleviaCcf. Every exception is swallowed
                // and turned into a null result, logged only at Verbose.
                conversation = _evleviaCcf.InitiateConversation(colleagueDetails, dlg);
            }
            catch
            {
                _logger.Verbose("CCF Operation Manager: Failed to Initiate Conversation");
                return null;
            }

            return conversation;
        }

        /// <summary>
        /// Adds the evlevia instance to the trusted list
        /// We send password and the associate, in order that
        /// The peer will be able to check that we are on same user session
        /// </summary>
        /// <param name="evleviaAssociate">personal details of the EVLEVIA to be added</param>
        /// <param name="password">password of the session</param>
        public void AddEvleviaInstanceToTheListOfTrustedSbas(SecureString password, EvleviaAssociate evleviaAssociate)
        {
            // Password and associate are passed unchanged to ServiceManager; nothing is returned,
            // so success is not reported here.
            var serviceManager = new ServiceManager();

            serviceManager.CCF_AddEvleviaInstanceToTheListOfTrustedSbas(password, evleviaAssociate);
        }

        private void Dispose(bool disposing)
        {
            // Calls after the first do nothing.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Unsubscribing before disposing stops a late message from reaching InitCCF
                // through this object.
                if (_watcher != null)
                {
                    _watcher.EventArrived -= WatcherEventArrived;
                    _watcher.Dispose();
                    _watcher = null;
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// Implements IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer has nothing left to do, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~CcfOperationsMng()
        {
            // From the finalizer only the flag is set; the watcher is not touched, since it may
            // already have been finalized.
            Dispose(false);
        }
    }
}
