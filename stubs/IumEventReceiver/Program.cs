// Stand-in for the IUM event server: runs the local receiver until the process is stopped.
using System;
using System.Threading;

namespace IumEventReceiver
{
    internal static class Program
    {
        private const string DefaultPrefix = "http://localhost:8095/ium/v3/events/";

        private static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : DefaultPrefix;
            using (var receiver = new IumReceiver(prefix))
            {
                receiver.Start();
                Console.WriteLine("IUM event receiver listening at " + prefix);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
