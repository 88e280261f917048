// Start helper for this machine, no part of the product: writes a setting into <root>/Config with the project's own
// ConfigHelper.SaveConfig (DES-encrypted, as the programs read it). Run it from a folder under <root>/Services.
// Usage: SaveConfig.exe FILE VALUE
using QueuingSystem.Common.Utils;

namespace SaveConfig
{
    static class Program
    {
        static void Main(string[] args)
        {
            ConfigHelper.SaveConfig(args[0], args[1]);
        }
    }
}
