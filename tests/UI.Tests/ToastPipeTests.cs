using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Security.Principal;
using System.Threading.Tasks;
using Intel.EVLEVIA.Common.UI;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// Runs only on Windows: Mono has neither message-mode named pipes nor the user's SID
    /// (WindowsIdentity.User), which the toast process's pipe needs.
    /// </summary>
    public sealed class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute()
        {
            if (Path.DirectorySeparatorChar != '\\' || Type.GetType("Mono.Runtime") != null)
            {
                Skip = "Named pipes of the toast process need Windows";
            }
        }
    }

    /// <summary>
    /// A UI process's message to the toast process (050) over the user's toast pipe, read as the
    /// toast process's loop reads one: the sender line, then the command.
    /// </summary>
    public class ToastPipeTests
    {
        private static Task<bool> Listen(object[] message)
        {
            var read = typeof(Intel.EVLEVIA.Notifications.Notifications).GetMethod("GetMessageFromNamedPipe", BindingFlags.NonPublic | BindingFlags.Static);
            return Task.Run(() => (bool)read.Invoke(null, message));
        }

        [WindowsFact]
        public void TheToastProcessGetsTheSenderAndTheCommand()
        {
            var message = new object[2];
            var listener = Listen(message);
            Assert.True(pipes.SendNamedPipe(pipes.TOAST_PIPE_NAME, pipes.EXIT_TOAST));

            Assert.True(listener.Result);
            Assert.Equal(Process.GetCurrentProcess().ProcessName, message[0]);
            Assert.Equal(pipes.EXIT_TOAST, message[1]);
        }

        [WindowsFact]
        public void AMessageWithoutItsTwoLinesIsIgnored()
        {
            var message = new object[2];
            var listener = Listen(message);
            using (var client = new NamedPipeClientStream(".", pipes.TOAST_PIPE_NAME + WindowsIdentity.GetCurrent().User, PipeDirection.Out))
            {
                client.Connect(5000);
                using (var writer = new StreamWriter(client))
                {
                    writer.WriteLine(pipes.EXIT_TOAST);
                }
            }

            Assert.False(listener.Result);
            Assert.Equal(string.Empty, message[0]);
            Assert.Equal(string.Empty, message[1]);
        }
    }
}
