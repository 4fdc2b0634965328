using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace DeviceProxy.Tests.Helpers
{
    /// <summary>
    /// A pseudo-terminal that plays a board at the port's edge: SerialPort opens SlavePath, the test
    /// reads each command the program writes and sends lines back. The program opening and closing
    /// the port shows among the commands as "(open)" and "(closed)".
    /// </summary>
    public sealed class Pty : IDisposable
    {
        private readonly int _master;
        private readonly List<string> _commands = new List<string>();
        private readonly Thread _reader;
        private volatile bool _disposed;

        public Pty()
        {
            if (openpty(out _master, out var slave, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) != 0)
            {
                throw new InvalidOperationException("openpty failed: " + Marshal.GetLastWin32Error());
            }

            var termios = new byte[256];
            tcgetattr(slave, termios);
            cfmakeraw(termios);
            tcsetattr(slave, 0, termios);
            SlavePath = Marshal.PtrToStringAnsi(ttyname(slave));
            close(slave);
            _reader = new Thread(Read) { IsBackground = true };
            _reader.Start();
        }

        public string SlavePath { get; }

        /// <summary>
        /// What the program wrote, one entry per burst (commands come half a second apart).
        /// </summary>
        public IReadOnlyList<string> Commands
        {
            get { lock (_commands) return _commands.ToList(); }
        }

        public void Send(string line)
        {
            var bytes = Encoding.ASCII.GetBytes(line + "\r\n");
            write(_master, bytes, (IntPtr)bytes.Length);
        }

        /// <summary>
        /// Waits until the program has written these commands in this order, others between them
        /// allowed, and returns all it wrote.
        /// </summary>
        public IReadOnlyList<string> WaitFor(params string[] expected)
        {
            return Wait.Until(() => Commands, c => IsSubsequence(expected, c), $"commands {string.Join(" ", expected)}");
        }

        /// <summary>
        /// Waits until the program has opened the port and, a moment later, is reading it (it
        /// drops what came before).
        /// </summary>
        public void WaitUntilOpen()
        {
            WaitFor("(open)");
            Thread.Sleep(1000);
        }

        public static bool IsSubsequence(IEnumerable<string> expected, IEnumerable<string> actual)
        {
            using var a = actual.GetEnumerator();
            return expected.All(e =>
            {
                while (a.MoveNext())
                {
                    if (a.Current == e) return true;
                }
                return false;
            });
        }

        private void Read()
        {
            var buffer = new byte[4096];
            var pollFd = new PollFd { Fd = _master, Events = 1 };
            var open = false;
            while (!_disposed)
            {
                if (poll(ref pollFd, 1, 100) < 0) continue;
                var hungUp = (pollFd.Revents & PollHangUp) != 0;
                if (hungUp == open)
                {
                    open = !hungUp;
                    lock (_commands) _commands.Add(open ? "(open)" : "(closed)");
                }

                if ((pollFd.Revents & 1) == 0 || hungUp)
                {
                    Thread.Sleep(hungUp ? 50 : 0);
                    continue;
                }

                var count = read(_master, buffer, (IntPtr)buffer.Length);
                if (count > 0) lock (_commands) _commands.Add(Encoding.ASCII.GetString(buffer, 0, count));
            }
        }

        /// <summary>
        /// Stops reading but keeps the pty, so no later test gets its number while a stopped host
        /// may still be writing to it.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            _reader.Join();
        }

        /// <summary>
        /// Closes the pty as a board unplugged: the program's next write to its port fails.
        /// </summary>
        public void Unplug()
        {
            Dispose();
            close(_master);
        }

        private const short PollHangUp = 0x10;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        [DllImport("libc", SetLastError = true)] private static extern int openpty(out int master, out int slave, IntPtr name, IntPtr termp, IntPtr winp);
        [DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] private static extern int tcsetattr(int fd, int actions, byte[] termios);
        [DllImport("libc")] private static extern IntPtr ttyname(int fd);
        [DllImport("libc")] private static extern int poll(ref PollFd fd, uint count, int timeout);
        [DllImport("libc")] private static extern int read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern int write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern int close(int fd);
    }
}
