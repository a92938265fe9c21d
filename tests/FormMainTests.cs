/*
 * Drives the main update form against real folders. Each test builds an install tree, and where
 * needed a releases tree served over local HTTP, then checks the step rows' texts and the files
 * left on disk. Every call to Updaten comes after a DownloadRelease. Service state is read back
 * from the file that SERVICES_FILE names.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Cyrolor.Update.UserControls;
using DevComponents.DotNetBar.Controls;
using NUnit.Framework;
using static Cyrolor.Update.Tests.TestSupport;

namespace Cyrolor.Update.Tests
{
  /// <summary>
  /// Windows Forms message loops and modal dialogs need a single-threaded apartment.
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public class FormMainTests
  {
    [OneTimeSetUp]
    public void RemoveEarlierRuns()
    {
      // Work folders left from an earlier run would add to what the tests count, such as the
      // single backup folder the update test expects.
      if (Directory.Exists(WorkRoot))
        Directory.Delete(WorkRoot, true);
    }

    [Test]
    public void Start_ProgramMainShowsTheStepsAndTheCloseButtonCloses()
    {
      SetSettings(NewFolder("install"));
      FormMain shown = null;
      int steps = 0, checkBoxes = 0;
      var stopwatch = Stopwatch.StartNew();
      // Application.Run blocks this thread, so a timer on the same message loop does the checking
      // every 100 ms.
      var timer = new System.Windows.Forms.Timer { Interval = 100 };
      timer.Tick += (s, e) =>
                    {
                      shown = Application.OpenForms.OfType<FormMain>().FirstOrDefault();
                      var button = (Button)shown?.Controls.Find("buttonXOK", false)[0];
                      // Waits for the form to enable OK. After 60 seconds it goes on anyway, so a
                      // stuck check fails the asserts instead of hanging the test.
                      if (button == null || (!button.Enabled && stopwatch.Elapsed < TimeSpan.FromSeconds(60)))
                        return;
                      timer.Stop();
                      steps = shown.Controls.Find("flowLayoutPanel1", false)[0].Controls.OfType<UCStatus>().Count();
                      checkBoxes = shown.Controls.OfType<CheckBoxX>().Count();
                      // Clicking OK must end Application.Run, and the form is expected to be
                      // disposed afterwards.
                      button.PerformClick();
                    };
      timer.Start();
      typeof(FormMain).Assembly.EntryPoint.Invoke(null, null);
      timer.Dispose();
      Assert.That(steps, Is.EqualTo(4));
      Assert.That(checkBoxes, Is.EqualTo(2));
      Assert.That(shown.IsDisposed, Is.True);
    }

    [Test]
    public void ModuleCheck_FolderWithoutModuleExe_ReportsNoModules()
    {
      var root = NewFolder("install");
      // An exe with another name must not count as a module. With no modules found, the
      // update-check row stays empty.
      CopyExe(Path.Combine(root, "Tools"), "Other.exe");
      SetSettings(root);
      using (var form = ShowFormMain())
      {
        Assert.That(Step(form, "ucStatus1CheckModules"), Is.EqualTo("Er zijn geen Cyrolor modules gevonden."));
        Assert.That(Step(form, "ucStatusDownloadInfo"), Is.Empty);
      }
    }

    [Test]
    public void UpdateCheck_CountsTheModulesAndShowsTheServersAnswer()
    {
      var root = NewFolder("install");
      CopyExe(Path.Combine(root, "Server"), "CyrolorServer.exe");
      // A second copy of the server exe under Backup still gives a module count of 1.
      CopyExe(Path.Combine(root, "Backup", "Server"), "CyrolorServer.exe");
      var releases = NewFolder("releases");
      // Release 1 exists only in the stable channel. The server marks its answer inactive, and the
      // form reports that as no update.
      NewRelease(releases, "stable", 1, 100);
      using (var server = new UpdateServerStandIn(releases))
      {
        SetSettings(root, host: server.Host);
        using (var form = ShowFormMain())
        {
          Assert.That(Step(form, "ucStatus1CheckModules"), Is.EqualTo("Aantal modules gevonden: 1"));
          // Each check box follows its module: the server box is enabled, while the communication
          // service box stays off until that module's exe is added.
          Assert.That(form.Controls.Find("checkBoxXStartServer", false)[0].Enabled, Is.True);
          Assert.That(form.Controls.Find("checkBoxXStopStartCommSrv", false)[0].Enabled, Is.False);
          Assert.That(Step(form, "ucStatusDownloadInfo"), Is.EqualTo("Er is geen update beschikbaar."));
        }
        CopyExe(Path.Combine(root, "CommunicationServices"), "CyrolorCommunicationService.exe");
        // The beta channel has no releases, so the server answers 404 and the form shows the
        // status name.
        SetSettings(root, beta: true, host: server.Host);
        using (var form = ShowFormMain())
        {
          Assert.That(Step(form, "ucStatus1CheckModules"), Is.EqualTo("Aantal modules gevonden: 2"));
          Assert.That(form.Controls.Find("checkBoxXStopStartCommSrv", false)[0].Enabled, Is.True);
          Assert.That(Step(form, "ucStatusDownloadInfo"), Is.EqualTo("Foutbericht van server: NotFound"));
        }
      }
      // Outside the using block the server is gone, so the request fails with a refused
      // connection.
      SetSettings(root);
      using (var form = ShowFormMain())
      {
        Assert.That(Step(form, "ucStatusDownloadInfo"), Does.Contain("refused"));
      }
    }

    [Test]
    public void Download_UnpacksTheReleaseAndRefusesASmallFile()
    {
      var root = NewFolder("install");
      CopyExe(Path.Combine(root, "Server"), "CyrolorServer.exe");
      var releases = NewFolder("releases");
      NewRelease(releases, "stable", 1, 20000);
      using (var server = new UpdateServerStandIn(releases))
      {
        SetSettings(root, host: server.Host);
        using (var form = ShowFormMain())
        {
          Assert.That(form.DownloadRelease(), Is.True);
          Assert.That(Step(form, "ucStatus2DownloadCyrolor"), Is.EqualTo("Gereed."));
          Assert.That(File.ReadAllBytes(Path.Combine(SettingsRoot, "Release", "Server", "Data.bin")), Has.Length.EqualTo(20000));
          // The release brings the communication service module too, although the install holds
          // only the server.
          Assert.That(File.Exists(Path.Combine(SettingsRoot, "Release", "CommunicationServices", "CyrolorCommunicationService.exe")), Is.True);
        }
        // Release 2 becomes the newest and is built with 100 instead of 20000. Its download is
        // refused with the not-found message.
        NewRelease(releases, "stable", 2, 100);
        using (var form = ShowFormMain())
        {
          Assert.That(form.DownloadRelease(), Is.False);
          Assert.That(Step(form, "ucStatus2DownloadCyrolor"), Is.EqualTo("Update bestand niet gevonden."));
        }
      }
    }

    [Test]
    public void Update_SavesAndReplacesTheModulesFilesAndStartsServiceAndServer()
    {
      var root = NewFolder("install");
      // Comm2 holds a second communication service exe, so one module spans two folders and both
      // must be saved and replaced.
      var folders = new[] { "Server", "CommunicationServices", "Comm2" }.Select(a => Path.Combine(root, a)).ToArray();
      CopyExe(folders[0], "CyrolorServer.exe");
      CopyExe(folders[1], "CyrolorCommunicationService.exe");
      CopyExe(folders[2], "CyrolorCommunicationService.exe");
      // These local files must survive the update, even where the release ships its own copies, as
      // it does for Server.
      var keep = new[] { "Cyrolor.ini", "Notes.txt" };
      foreach (var folder in folders)
      {
        File.WriteAllText(Path.Combine(folder, "Old.dll"), "old");
        // The config targets framework 4.5; after the update it must name 4.8.
        File.WriteAllText(Path.Combine(folder, "App.exe.config"), "<supportedRuntime version=\"v4.0\" sku=\".NETFramework,Version=v4.5\" />");
        foreach (var file in keep)
          File.WriteAllText(Path.Combine(folder, file), "local");
      }
      // Folders without a module exe, such as the configuration and theme folders, are still
      // expected in the backup.
      File.WriteAllText(Path.Combine(NewFolder("install", "ConfigurationFiles"), "Settings.xml"), "config");
      File.WriteAllText(Path.Combine(NewFolder("install", "Themes"), "Dark.theme"), "theme");
      var backup = NewFolder("saved");
      var releases = NewFolder("releases");
      var release = NewRelease(releases, "stable", 1, 20000);
      foreach (var file in keep)
        File.WriteAllText(Path.Combine(release, "Server", file), "release");
      var services = Path.Combine(NewFolder(), "services.txt");
      File.WriteAllText(services, "Cyrolor Communication Service;Running;Automatic");
      Environment.SetEnvironmentVariable("SERVICES_FILE", services);
      Environment.SetEnvironmentVariable("windir", TestDirectory);
      using (var server = new UpdateServerStandIn(releases))
      {
        SetSettings(root, backup, host: server.Host);
        using (var form = ShowFormMain())
        {
          Assert.That(form.DownloadRelease(), Is.True);
          Assert.That(form.Updaten(), Is.True);
          Assert.That(Step(form, "ucStatusUpdaten"), Is.EqualTo("Gereed. Server en communicatie service gestart."));
          foreach (var folder in folders)
          {
            Assert.That(File.ReadAllBytes(Path.Combine(folder, "Data.bin")), Has.Length.EqualTo(20000));
            Assert.That(File.Exists(Path.Combine(folder, "Old.dll")), Is.False);
            Assert.That(keep.Select(a => File.ReadAllText(Path.Combine(folder, a))), Is.All.EqualTo("local"));
            Assert.That(File.ReadAllText(Path.Combine(folder, "App.exe.config")), Does.Contain("Version=v4.8"));
          }
          // Exactly one dated backup folder is expected. It holds the old files of every module
          // folder and the extra folders.
          var saved = Directory.GetDirectories(backup).Single();
          Assert.That(File.ReadAllText(Path.Combine(saved, "Comm2", "Old.dll")), Is.EqualTo("old"));
          Assert.That(File.Exists(Path.Combine(saved, "ConfigurationFiles", "Settings.xml")), Is.True);
          Assert.That(File.Exists(Path.Combine(saved, "Themes", "Dark.theme")), Is.True);
          // With the service option on, the service ends Running again.
          Assert.That(File.ReadAllText(services).Trim(), Is.EqualTo("Cyrolor Communication Service;Running;Automatic"));

          ((CheckBoxX)form.Controls.Find("checkBoxXStopStartCommSrv", false)[0]).Checked = false;
          Assert.That(form.Updaten(), Is.True);
          Assert.That(Step(form, "ucStatusUpdaten"), Is.EqualTo("Gereed. Server gestart."));
          Assert.That(File.ReadAllText(services).Trim(), Is.EqualTo("Cyrolor Communication Service;Stopped;Automatic"));
        }
      }
    }

    [Test]
    public void Update_RetriesALockedFileAndStopsWhenTheReleaseOrTheFilesFailIt()
    {
      var root = NewFolder("install");
      CopyExe(Path.Combine(root, "Server"), "CyrolorServer.exe");
      var data = Path.Combine(root, "Server", "Data.bin");
      var inSubfolder = Path.Combine(root, "Server", "Sub", "Sub.dll");
      File.WriteAllText(data, "old");
      var saved = NewFolder("saved");
      var releases = NewFolder("releases");
      // Release 1 loses its Server folder, so the update must stop with that message.
      Directory.Delete(Path.Combine(NewRelease(releases, "stable", 1, 20000), "Server"), true);
      Environment.SetEnvironmentVariable("windir", TestDirectory);
      var stamps = new string[0];
      using (var server = new UpdateServerStandIn(releases))
      {
        try
        {
          SetSettings(root, host: server.Host);
          using (var form = ShowFormMain())
          {
            Assert.That(form.DownloadRelease(), Is.True);
            Assert.That(form.Updaten(), Is.False);
            Assert.That(Step(form, "ucStatusUpdaten"), Is.EqualTo("De release bevat geen map Server."));
          }
          NewRelease(releases, "stable", 2, 20000);
          SetSettings(root, saved, host: server.Host);
          using (var form = ShowFormMain())
          {
            Assert.That(form.DownloadRelease(), Is.True);
            // the saved copies' folder, then the folder of this minute's copy, cannot be written
            Lock(saved, true);
            Assert.That(form.Updaten(), Is.False);
            Lock(saved, false);
            // Backup folder names follow day-month-year hour_minute. Both this minute and the next
            // are locked, so a minute change during the call cannot escape the lock.
            stamps = new[] { DateTime.Now, DateTime.Now.AddMinutes(1) }.Select(a => NewFolder("saved", a.ToString("dd-MM-yyyy HH_mm"))).ToArray();
            foreach (var stamp in stamps)
              Lock(stamp, true);
            Assert.That(form.Updaten(), Is.False);
            // A failed backup must leave the installed file untouched.
            Assert.That(File.ReadAllText(data), Is.EqualTo("old"));
            foreach (var stamp in stamps)
              Lock(stamp, false);

            // a file in use: Retry once it is free
            var answered = 0;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
                          {
                            // Any open form other than the main one is taken as the retry prompt.
                            // Unlocking the file before answering Retry lets the second attempt
                            // succeed.
                            var box = Application.OpenForms.Cast<Form>().FirstOrDefault(a => !(a is FormMain));
                            if (box == null)
                              return;
                            Lock(data, false);
                            answered++;
                            box.DialogResult = DialogResult.Retry;
                          };
            Lock(data, true);
            timer.Start();
            Assert.That(form.Updaten(), Is.True);
            timer.Dispose();
            Assert.That(answered, Is.EqualTo(1));
            Assert.That(File.ReadAllBytes(data), Has.Length.EqualTo(20000));

            // a subfolder that cannot be deleted
            NewFolder("install", "Server", "Sub");
            File.WriteAllText(inSubfolder, "old");
            // A locked file inside a subfolder must make the update fail.
            Lock(inSubfolder, true);
            Assert.That(form.Updaten(), Is.False);
          }
        }
        finally
        {
          // Locks are undone whatever happened, so the next run's cleanup can delete the work
          // folders.
          foreach (var path in stamps.Concat(new[] { saved, data, inSubfolder }).Where(a => File.Exists(a) || Directory.Exists(a)))
            Lock(path, false);
        }
      }
    }
  }
}
