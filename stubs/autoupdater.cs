// Stand-in for the chat client's autoupdater.exe, which is outside this project:
// it only records in autoupdater.log, in its working folder, that it was started.
class AutoUpdater
{
    static void Main()
    {
        System.IO.File.AppendAllText("autoupdater.log", "started\n");
    }
}
