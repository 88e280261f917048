// A client program for the tests.
// Usage: Client.exe update RESPONSE_FILE ACTION   asks UpdateHelper for an update with a version answer read from a file
//        Client.exe log MARKER COUNT             writes COUNT lines through Logger and LogHelper
using System.IO;
using QueuingSystem.Common.Utils;

namespace Client
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (args[0] == "update")
            {
                UpdateHelper.StartUpdate(UpdateHelper.GetUpdateInfo(File.ReadAllText(args[1])), args[2]);
                return;
            }
            for (int i = 0; i < int.Parse(args[2]); i++)
            {
                Logger.Info("{0} {1}", args[1], i);
                LogHelper.Info("{0} {1}", args[1], i);
            }
        }
    }
}
