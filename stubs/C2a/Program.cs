// Stand-in for the C2A planetarium program (c2aw.exe), which the C2A add-in starts with a
// "/ow key=value;..." command line, or, when a process named c2aw runs, reaches on 127.0.0.1:5876.
// It writes its process id, then each command it gets (from the command line and from every
// TCP connection, read to its end) as one line to c2aw.log beside the exe.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

class Program
{
    static string s_Dir = AppDomain.CurrentDomain.BaseDirectory;

    static void Log(string line)
    {
        File.AppendAllText(Path.Combine(s_Dir, "c2aw.log"), line + "\n");
    }

    static void Main(string[] args)
    {
        // Mono names a process after its runtime binary, so the stub runs itself again through a
        // copy of the runtime named c2aw.
        if (Type.GetType("Mono.Runtime") != null && Environment.GetEnvironmentVariable("C2AW_RUNTIME") == null)
        {
            string runtime = Path.Combine(s_Dir, "c2aw");
            if (!File.Exists(runtime))
                File.Copy("/proc/self/exe", runtime);
            ProcessStartInfo again = new ProcessStartInfo(runtime, "\"" + Path.Combine(s_Dir, "c2aw.exe") + "\" " + string.Join(" ", args));
            again.UseShellExecute = false;
            again.EnvironmentVariables["C2AW_RUNTIME"] = runtime;
            Process.Start(again);
            return;
        }

        TcpListener listener = new TcpListener(IPAddress.Loopback, 5876);
        listener.Start();
        Log("pid " + Process.GetCurrentProcess().Id);
        Log("args " + string.Join(" ", args));
        while (true)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.Default))
            {
                Log("tcp " + reader.ReadToEnd());
            }
        }
    }
}
