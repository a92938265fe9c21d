using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Cyrolor.Update.UserControls;
using NUnit.Framework;

namespace Cyrolor.Update.Tests
{
  static class TestSupport
  {
    public static readonly string WorkRoot = Path.Combine(Path.GetTempPath(), "cyrolor-tests");
    public static readonly string SettingsRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Cyrolor", "Update");
    public static string TestDirectory => TestContext.CurrentContext.TestDirectory;

    // FormMain skips every folder whose path holds "backup": test names must not
    public static string NewFolder(params string[] parts)
    {
      var path = Path.Combine(new[] { WorkRoot, TestContext.CurrentContext.Test.MethodName }.Concat(parts).ToArray());
      Directory.CreateDirectory(path);
      return path;
    }

    // an exe that ends at once when started without an argument: the Explorer stand-in
    public static void CopyExe(string folder, string name)
    {
      Directory.CreateDirectory(folder);
      File.Copy(Path.Combine(TestDirectory, "explorer.exe"), Path.Combine(folder, name), true);
    }

    // the appSettings that FormMain reads, written into this test assembly's config file
    public static void SetSettings(string root, string backup = "", bool beta = false, string host = "http://localhost:1")
    {
      var file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
      var doc = XDocument.Load(file);
      doc.Root.Element("appSettings")?.Remove();
      XElement Add(string key, string value) => new XElement("add", new XAttribute("key", key), new XAttribute("value", value));
      doc.Root.AddFirst(new XElement("appSettings", Add("Main.CyrolorRoot", root), Add("Main.Backup", backup), Add("Main.DownloadBeta", beta.ToString()), Add("Main.UpdateHost", host)));
      doc.Save(file);
      ConfigurationManager.RefreshSection("appSettings");
      // Mono keeps the configuration that it read first whatever RefreshSection says: drop it
      var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
      system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(system, null);
    }

    // shows FormMain and pumps messages until its work has ended and the Close button is enabled
    public static FormMain ShowFormMain()
    {
      var form = new FormMain();
      form.Show();
      var button = form.Controls.Find("buttonXOK", true)[0];
      var stopwatch = Stopwatch.StartNew();
      while (!button.Enabled && stopwatch.Elapsed < TimeSpan.FromSeconds(60))
      {
        Application.DoEvents();
        Thread.Sleep(10);
      }
      Assert.That(button.Enabled, Is.True, "FormMain did not end its work");
      return form;
    }

    // chattr: a file or folder that even root can neither change nor delete, as one in use or without rights
    public static void Lock(string path, bool locked)
    {
      using (var process = Process.Start(new ProcessStartInfo("chattr", (locked ? "+i \"" : "-i \"") + path + "\"") { UseShellExecute = false }))
      {
        process.WaitForExit();
        Assert.That(process.ExitCode, Is.Zero, "chattr " + path);
      }
    }

    public static string Step(Form form, string name)
    {
      return ((UCStatus)form.Controls.Find(name, true)[0]).TaskInfo;
    }

    // a release of the update server: per module folder its exe and a file of random bytes of the given size
    public static string NewRelease(string releases, string channel, int id, int size)
    {
      var release = Path.Combine(releases, channel, id.ToString());
      foreach (var module in new[] { "Server/CyrolorServer.exe", "CommunicationServices/CyrolorCommunicationService.exe" })
      {
        var folder = Path.Combine(release, Path.GetDirectoryName(module));
        CopyExe(folder, Path.GetFileName(module));
        var bytes = new byte[size];
        new Random(id).NextBytes(bytes);
        File.WriteAllBytes(Path.Combine(folder, "Data.bin"), bytes);
      }
      return release;
    }
  }

  // the update-server stand-in, started on a free localhost port
  sealed class UpdateServerStandIn : IDisposable
  {
    readonly Process _process;
    public readonly string Host;

    public UpdateServerStandIn(string releases)
    {
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      Host = $"http://localhost:{port}";
      _process = Process.Start(new ProcessStartInfo(Path.Combine(TestSupport.TestDirectory, "UpdateServer.exe"), $"{Host} \"{releases}\"") { UseShellExecute = false });
      var stopwatch = Stopwatch.StartNew();
      while (true)
      {
        try
        {
          using (new TcpClient("localhost", port))
          {
            return;
          }
        }
        catch (SocketException) when (stopwatch.Elapsed < TimeSpan.FromSeconds(30))
        {
          Thread.Sleep(100);
        }
      }
    }

    public void Dispose()
    {
      _process.Kill();
      _process.Dispose();
    }
  }
}
