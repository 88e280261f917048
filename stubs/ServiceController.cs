// Stand-in for the Windows service control manager, which this machine lacks (Mono's ServiceController throws
// NotImplementedException on Linux). Compiled into the AutoUpdater only when not building on Windows, in place of
// System.ServiceProcess. A service's state is the last line of the file <temp>/service-control/<service name>, which
// holds every state it was put in, one a line; a service without a file is stopped.
using System.IO;
using System.Linq;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4,
    }

    public class ServiceController
    {
        private readonly string _stateFile;

        public ServiceController(string name)
        {
            _stateFile = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "service-control")).FullName, name);
        }

        public ServiceControllerStatus Status
        {
            get
            {
                string last = File.Exists(_stateFile) ? File.ReadAllLines(_stateFile).LastOrDefault(o => o.Length > 0) : null;
                return last == null ? ServiceControllerStatus.Stopped : (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), last);
            }
        }

        public void Start()
        {
            File.AppendAllText(_stateFile, ServiceControllerStatus.Running + Environment.NewLine);
        }

        public void Stop()
        {
            File.AppendAllText(_stateFile, ServiceControllerStatus.Stopped + Environment.NewLine);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            while (Status != desiredStatus)
            {
                Threading.Thread.Sleep(100);
            }
        }
    }
}
