// Stand-in for the hardware watchdog board the video server (045_AppClient, WatchdogService /
// WatchdogClient / WatchdogPort) talks to over a serial port. It opens a pseudo-terminal, links it
// under a serial-port name (default /dev/ttyUSB90, so SerialPort.GetPortNames lists it) and answers
// the board's packets: command byte, data length, data, two checksum bytes (16-bit sum, high byte
// first). Alive arms the board for the given minutes; if no Alive follows in time the board
// "resets the computer": it only logs and remembers the reset, which GetResetStatus reports once.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace WatchdogBoard
{
    public static class Program
    {
        private const byte Alive = 1, Stop = 2, Reset = 3, GetInfo = 4, GetResetStatus = 5, Error = 0xFF;
        private const byte InfoCode = 0x10;

        private static readonly object Sync = new object();
        private static DateTime? _deadline;
        private static bool _wasReset;

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int tcsetattr(int fd, int action, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int symlink(string target, string link);
        [DllImport("libc", SetLastError = true)] private static extern int unlink(string path);

        private const int O_RDWR = 2, O_NOCTTY = 0x100;

        public static int Main(string[] args)
        {
            var link = args.Length > 0 ? args[0] : "/dev/ttyUSB90";
            var master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
            {
                Console.Error.WriteLine("Cannot open a pseudo-terminal (errno " + Marshal.GetLastWin32Error() + ")");
                return 1;
            }
            var slavePath = Marshal.PtrToStringAnsi(ptsname(master));
            // The board keeps the terminal's other side open in raw mode, so the server's opens and
            // closes neither hang it up nor bring back line editing.
            var slave = open(slavePath, O_RDWR | O_NOCTTY);
            var termios = new byte[256];
            if (slave >= 0 && tcgetattr(slave, termios) == 0)
            {
                cfmakeraw(termios);
                tcsetattr(slave, 0, termios);
            }

            // A link left by an earlier run is replaced.
            unlink(link);
            if (symlink(slavePath, link) != 0)
            {
                Console.Error.WriteLine("Cannot link " + link + " to " + slavePath + " (errno " + Marshal.GetLastWin32Error() + ")");
                return 1;
            }
            Console.WriteLine("Watchdog board on " + link + " -> " + slavePath);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => unlink(link);

            new Thread(CheckDeadline) { IsBackground = true }.Start();
            var packet = new byte[260];
            var length = 0;
            var buffer = new byte[256];
            while (true)
            {
                var count = (long)read(master, buffer, (IntPtr)buffer.Length);
                if (count <= 0)
                {
                    Thread.Sleep(50);
                    continue;
                }
                for (var i = 0; i < count; i++)
                {
                    if (length < packet.Length)
                        packet[length++] = buffer[i];
                    if (length >= 4 && length == 2 + packet[1] + 2)
                    {
                        var answer = Answer(packet, length);
                        write(master, answer, (IntPtr)answer.Length);
                        length = 0;
                    }
                }
            }
        }

        private static byte[] Answer(byte[] packet, int length)
        {
            var body = new byte[length - 2];
            Array.Copy(packet, body, body.Length);
            var checksum = Checksum(body);
            if (checksum[0] != packet[length - 2] || checksum[1] != packet[length - 1])
            {
                Console.WriteLine("Bad checksum: " + BitConverter.ToString(packet, 0, length));
                return new[] { Error };
            }

            var command = packet[0];
            byte result;
            lock (Sync)
            {
                switch (command)
                {
                    case Alive:
                        var minutes = packet[1] > 0 ? packet[2] : (byte)1;
                        _deadline = DateTime.UtcNow.AddMinutes(minutes);
                        result = 0;
                        Console.WriteLine("Alive, reset in " + minutes + " min without the next one");
                        break;
                    case Stop:
                        _deadline = null;
                        result = 0;
                        Console.WriteLine("Stopped");
                        break;
                    case Reset:
                        _deadline = null;
                        _wasReset = true;
                        result = 0;
                        Console.WriteLine("Reset requested: the computer would be restarted now");
                        break;
                    case GetInfo:
                        result = InfoCode;
                        Console.WriteLine("Info requested");
                        break;
                    case GetResetStatus:
                        result = _wasReset ? (byte)0 : (byte)1;
                        _wasReset = false;
                        Console.WriteLine("Reset status requested: " + (result == 0 ? "was reset" : "not reset"));
                        break;
                    default:
                        Console.WriteLine("Unknown command " + command);
                        return new[] { Error };
                }
            }

            var answer = new byte[] { command, 1, result, 0, 0 };
            Checksum(new[] { command, (byte)1, result }).CopyTo(answer, 3);
            return answer;
        }

        private static void CheckDeadline()
        {
            while (true)
            {
                Thread.Sleep(1000);
                lock (Sync)
                {
                    if (_deadline.HasValue && DateTime.UtcNow > _deadline.Value)
                    {
                        _deadline = null;
                        _wasReset = true;
                        Console.WriteLine("No Alive in time: the computer would be restarted now");
                    }
                }
            }
        }

        private static byte[] Checksum(byte[] bytes)
        {
            var sum = 0;
            foreach (var b in bytes)
                sum = (sum + b) & 0xFFFF;
            return new[] { (byte)(sum >> 8), (byte)sum };
        }
    }
}
