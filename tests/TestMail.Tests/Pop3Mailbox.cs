/*
 * Serves fixed messages over POP3 on a loopback port the system picks, for a client under test.
 * The constructor turns each MimeMessage into CRLF text with dot-stuffing, starts listening and
 * then starts a background thread that takes one client at a time and answers its commands line by
 * line. Message numbers in RETR and DELE start at 1, as in POP3. The thread writes Deleted under a
 * lock on that list; Dispose stops the listener, which ends the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MimeKit;

namespace TestMail.Tests
{
    /// <summary>
    /// A POP3 mailbox on loopback for the bounce test: serves the given messages to the given user and
    /// records the numbers of the messages deleted.
    /// </summary>
    sealed class Pop3Mailbox : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port; Port reads back the one chosen.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly List<string> messages;
        private readonly string user, password;
        /// <summary>
        /// Holds the numbers given to DELE, in the order received; the messages themselves are
        /// never removed.
        /// </summary>
        public readonly List<int> Deleted = new List<int>();

        public Pop3Mailbox(string user, string password, params MimeMessage[] mails)
        {
            this.user = user;
            this.password = password;
            FormatOptions options = FormatOptions.Default.Clone();
            // POP3 lines end in CRLF, so messages are written with Dos line endings.
            options.NewLineFormat = NewLineFormat.Dos;
            messages = mails.Select(mail =>
            {
                MemoryStream stream = new MemoryStream();
                mail.WriteTo(options, stream);
                // Dot-stuffing: a line that starts with "." gets a second dot, so it cannot be
                // read as the end marker; with Multiline, ^ matches at each line start, turning
                // ".sig" into "..sig".
                return Regex.Replace(Encoding.UTF8.GetString(stream.ToArray()), "^\\.", "..", RegexOptions.Multiline);
            }).ToList();
            // The listener starts before the thread, so Port is valid as soon as the constructor
            // returns.
            listener.Start();
            // A background thread does not keep the process alive while it blocks in
            // AcceptTcpClient.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    // The next client is accepted only after this one closes its connection.
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                        // UTF8Encoding(false) writes no byte order mark ahead of the greeting, and
                        // AutoFlush sends each reply at once.
                        StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
                        writer.WriteLine("+OK ready");
                        // given keeps the name from USER for the password check in PASS.
                        string given = null, line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string[] command = line.Split(' ');
                            // A command without an argument gets an empty argument.
                            string argument = command.Length > 1 ? command[1] : "";
                            switch (command[0].ToUpperInvariant())
                            {
                                case "USER": given = argument; writer.WriteLine("+OK"); break;
                                case "PASS": writer.WriteLine(given == user && argument == password ? "+OK" : "-ERR denied"); break;
                                // The size reported is the total string length of the messages
                                // after dot-stuffing.
                                case "STAT": writer.WriteLine("+OK {0} {1}", messages.Count, messages.Sum(m => m.Length)); break;
                                // RETR n sends message n - 1 of the list, followed by the CRLF "."
                                // CRLF end marker.
                                case "RETR": writer.Write("+OK\r\n" + messages[int.Parse(argument) - 1] + "\r\n.\r\n"); break;
                                case "DELE": lock (Deleted) Deleted.Add(int.Parse(argument)); writer.WriteLine("+OK"); break;
                                // QUIT only replies; the session ends when the client closes and
                                // ReadLine returns null.
                                case "QUIT": writer.WriteLine("+OK"); break;
                                default: writer.WriteLine("-ERR"); break;
                            }
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes the blocked accept throw, which Serve catches and then
            // returns.
            listener.Stop();
        }
    }
}
