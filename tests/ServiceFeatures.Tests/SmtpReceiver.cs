/*
 * Runs a minimal SMTP server on a loopback port chosen by the OS. A background thread accepts
 * connections and starts one background thread per client. Each session thread speaks a line-based
 * dialogue, takes AUTH LOGIN credentials, collects MAIL FROM, RCPT TO and DATA into a Mail, and
 * adds each finished mail to a blocking collection. Tests read that collection through Next.
 * Dispose stops the listener, which ends the accept loop through the exception it raises.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// A mail server on a free localhost port for the mail tests: it offers AUTH LOGIN and keeps
    /// every mail it takes, with the credentials of the session that sent it.
    /// </summary>
    internal sealed class SmtpReceiver : IDisposable
    {
        /// <summary>
        /// One instance per message. After DATA a new one is started that carries over User and
        /// Password.
        /// </summary>
        internal sealed class Mail
        {
            public string User;
            public string Password;
            public string From;
            public readonly List<string> To = new List<string>();
            public string Data;
        }

        /// <summary>
        /// Port 0 asks the OS for any free port, which Port reads back after Start.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

        /// <summary>
        /// Thread-safe handoff: session threads add, the test thread takes.
        /// </summary>
        public readonly BlockingCollection<Mail> Mails = new BlockingCollection<Mail>();

        public SmtpReceiver()
        {
            _listener.Start();
            // Background threads do not keep the test process alive while blocked in
            // AcceptTcpClient.
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            // The actual port is known only once the listener has started, which the constructor
            // does.
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public Mail Next()
        {
            Mail mail;
            // Waits up to 20 seconds. It returns null if nothing arrived, so a test fails instead
            // of hanging.
            return Mails.TryTake(out mail, TimeSpan.FromSeconds(20)) ? mail : null;
        }

        private void Accept()
        {
            try
            {
                // Left only by the exception thrown when Stop closes the socket.
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    // client is declared inside the loop, so each lambda captures its own
                    // connection.
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                // Accumulates fields across the commands of one session until DATA completes it.
                var mail = new Mail();
                writer.WriteLine("220 localhost ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // The upper-cased copy is only for matching. Substrings come from the original
                    // line, so addresses and credentials keep their case.
                    string command = line.ToUpperInvariant();
                    if (command.StartsWith("EHLO"))
                    {
                        writer.WriteLine("250-localhost");
                        writer.WriteLine("250 AUTH LOGIN");
                    }
                    else if (command.StartsWith("AUTH LOGIN"))
                    {
                        // The user name may come with the command or on its own line.
                        string user = line.Length > "AUTH LOGIN ".Length ? line.Substring("AUTH LOGIN ".Length) : null;
                        // A bare "AUTH LOGIN", with or without one trailing space, has no inline
                        // user. The server prompts and reads the next line.
                        if (user == null)
                        {
                            writer.WriteLine("334 VXNlcm5hbWU6");
                            user = reader.ReadLine();
                        }
                        writer.WriteLine("334 UGFzc3dvcmQ6");
                        // Decode expects base64 text and throws FormatException otherwise.
                        mail.User = Decode(user);
                        mail.Password = Decode(reader.ReadLine());
                        writer.WriteLine("235 Authenticated");
                    }
                    else if (command.StartsWith("MAIL FROM:"))
                    {
                        // Trim removes only whitespace, so angle brackets around the address are
                        // kept as sent.
                        mail.From = line.Substring("MAIL FROM:".Length).Trim();
                        writer.WriteLine("250 OK");
                    }
                    else if (command.StartsWith("RCPT TO:"))
                    {
                        // One RCPT line per recipient, so To collects them in order.
                        mail.To.Add(line.Substring("RCPT TO:".Length).Trim());
                        writer.WriteLine("250 OK");
                    }
                    else if (command == "DATA")
                    {
                        // Body lines are kept until a line holding only "."; a null from end of
                        // stream also stops the loop.
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var data = new StringBuilder();
                        while ((line = reader.ReadLine()) != null && line != ".")
                        {
                            data.AppendLine(line);
                        }
                        mail.Data = data.ToString();
                        Mails.Add(mail);
                        // Later mails in the same session still report the credentials the session
                        // authenticated with.
                        mail = new Mail { User = mail.User, Password = mail.Password };
                        writer.WriteLine("250 OK");
                    }
                    else if (command == "QUIT")
                    {
                        writer.WriteLine("221 Bye");
                        // Returning disposes the writer, reader, stream and client, closing the
                        // connection.
                        return;
                    }
                    else
                    {
                        // Any other command, such as NOOP or RSET, gets 250 and changes nothing.
                        writer.WriteLine("250 OK");
                    }
                }
            }
        }

        private static string Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        public void Dispose()
        {
            // Closes the listening socket, so the blocked AcceptTcpClient throws and Accept ends.
            // Sessions already open run on until their clients disconnect.
            _listener.Stop();
        }
    }
}
