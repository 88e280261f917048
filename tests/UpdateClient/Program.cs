// A client program for the tests. Usage: UpdateClient.exe RESPONSE_FILE ACTION
using System.IO;
using QueuingSystem.Common.Utils;

namespace UpdateClient
{
    static class Program
    {
        static void Main(string[] args)
        {
            UpdateHelper.StartUpdate(UpdateHelper.GetUpdateInfo(File.ReadAllText(args[0])), args[1]);
        }
    }
}
