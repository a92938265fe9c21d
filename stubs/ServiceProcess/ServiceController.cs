// Stand-in for Windows' service control manager, which Mono lacks (its ServiceController throws
// NotImplementedException): the members of System.ServiceProcess.ServiceController that the update tool calls.
// The services live in the plain text file that the environment variable SERVICES_FILE names, one a line:
//   display name;status;start type        e.g.  Cyrolor Communication Service;Running;Automatic
// Stop() and Start() rewrite the status in that file. Without the variable or the file there are no services.
using System.IO;
using System.Linq;

namespace System.ServiceProcess
{
  public enum ServiceControllerStatus
  {
    Stopped = 1,
    Running = 4
  }

  public enum ServiceStartMode
  {
    Automatic = 2,
    Manual = 3,
    Disabled = 4
  }

  public class ServiceController : IDisposable
  {
    ServiceController(string[] fields)
    {
      DisplayName = fields[0];
      Status = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), fields[1]);
      StartType = (ServiceStartMode)Enum.Parse(typeof(ServiceStartMode), fields[2]);
    }

    public ServiceController(string name)
      : this(ReadServices().FirstOrDefault(a => a[0] == name) ?? throw new InvalidOperationException($"Service {name} was not found on computer '.'."))
    {
    }

    public string DisplayName { get; }
    public ServiceControllerStatus Status { get; private set; }
    public ServiceStartMode StartType { get; }

    public static ServiceController[] GetServices()
    {
      return ReadServices().Select(a => new ServiceController(a)).ToArray();
    }

    public void Start()
    {
      WriteStatus(ServiceControllerStatus.Running);
    }

    public void Stop()
    {
      WriteStatus(ServiceControllerStatus.Stopped);
    }

    public void Dispose()
    {
    }

    static string ServicesFile => Environment.GetEnvironmentVariable("SERVICES_FILE");

    static string[][] ReadServices()
    {
      if (string.IsNullOrEmpty(ServicesFile) || !File.Exists(ServicesFile))
        return new string[0][];
      return File.ReadAllLines(ServicesFile).Where(a => a.Trim().Length > 0).Select(a => a.Split(';')).ToArray();
    }

    void WriteStatus(ServiceControllerStatus status)
    {
      var services = ReadServices();
      foreach (var service in services.Where(a => a[0] == DisplayName))
      {
        service[1] = status.ToString();
      }
      File.WriteAllLines(ServicesFile, services.Select(a => string.Join(";", a)));
      Status = status;
    }
  }
}
