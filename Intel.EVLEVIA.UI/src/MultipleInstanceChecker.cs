/*
 * Keeps one main program per user session. The first instance holds a session mutex and listens
 * on the dashboard pipe (025 pipes: DASHBOARD_PIPE_NAME plus the user's SID); a later instance
 * finds the mutex taken, hands its command line to the first one over that pipe and exits. The
 * toast process sends the alert center command (pipes.ALERT_SCREEN) the same way. A message is
 * two lines, the sender's process name and then the command line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI
{
    internal static class MultipleInstanceChecker
    {
        /// <summary>
        /// Held for the life of the first instance; "Local\" makes it one per session.
        /// </summary>
        private static Mutex _instanceMutex;

        public static bool IsMultipleInstanceRunning()
        {
            bool createdNew;
            _instanceMutex = new Mutex(true, @"Local\" + pipes.DASHBOARD_PROCESS, out createdNew);
            return !createdNew;
        }

        /// <summary>
        /// Hands this instance's command line to the running instance.
        /// </summary>
        public static void SendSingleInstanceMessage(string[] args)
        {
            pipes.SendNamedPipe(pipes.DASHBOARD_PIPE_NAME, args.ToList());
        }

        /// <summary>
        /// Serves the dashboard pipe on a background thread; each command line that arrives is
        /// given to onArguments, split into its arguments.
        /// </summary>
        public static void ListenForInstanceMessages(Action<string[]> onArguments)
        {
            var listener = new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        string[] message = ReadMessage();
                        if (message.Length == 2)
                        {
                            onArguments(message[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                        }
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Warning(ex);
                    }
                }
            }) { IsBackground = true, Name = "DashboardPipeListener" };
            listener.Start();
        }

        private static string[] ReadMessage()
        {
            var pipeSecurity = new PipeSecurity();
            pipeSecurity.AddAccessRule(new PipeAccessRule(new SecurityIdentifier("S-1-5-32-545"),
                PipeAccessRights.ReadWrite | PipeAccessRights.ReadPermissions,
                AccessControlType.Allow));
            // Only the current user may create new instances, so no other user can serve this pipe.
            pipeSecurity.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().User, PipeAccessRights.CreateNewInstance, AccessControlType.Allow));
            using (var serverPipe = new NamedPipeServerStream(pipes.DASHBOARD_PIPE_NAME + WindowsIdentity.GetCurrent().User, PipeDirection.InOut, 10,
                                                              PipeTransmissionMode.Message, PipeOptions.None, 1024, 1024, pipeSecurity))
            {
                serverPipe.WaitForConnection();
                var lines = new List<string>();
                using (var reader = new StreamReader(serverPipe))
                {
                    while (!reader.EndOfStream)
                    {
                        lines.Add(reader.ReadLine());
                    }
                }
                return lines.ToArray();
            }
        }
    }
}
