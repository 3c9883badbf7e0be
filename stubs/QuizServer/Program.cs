// Stand-in for the quiz server and the quiz player / quiz center behind it, run by hand:
//   dotnet run --project stubs/QuizServer -- SESSION.json [URL]
// Prints its URL and the session's QR text, then one line per call received; standard input lines play the
// people at the quiz (lockout K NAME QUESTION, tick MS POINTS, endquestion C I N, message TEXT, close, quizcenterclose).
using System;
using System.Threading;
using System.Threading.Tasks;
using QuizServer;

if (args.Length < 1)
{
    Console.WriteLine("usage: QuizServer SESSION.json [URL]");
    return 1;
}

Session session = Session.Load(args[0]);
QuizServerHost host = await QuizServerHost.StartAsync(session, args.Length > 1 ? args[1] : "http://127.0.0.1:5000");
Console.WriteLine($"Quiz server stand-in ({session.Kind}) at {host.Url}");
Console.WriteLine($"QR: {host.QrText}");

string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length > 0)
    {
        await host.CommandAsync(line);
    }
}

// Without standard input it serves on until it is stopped (Ctrl+C).
await Task.Delay(Timeout.Infinite);
return 0;
