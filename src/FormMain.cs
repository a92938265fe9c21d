/*
 * Runs a one-shot update of an installed application from a WinForms window. It finds the
 * installed modules and a license key on disk, asks an update server for the current release,
 * downloads and unpacks it, backs up the module folders, replaces the program files and restarts
 * the parts the user selected. Start runs once from OnLoad on the UI thread and calls
 * CheckModules, ReadServerRelease, DownloadRelease and Updaten in that order, stopping at the
 * first that returns false. Later steps read fields set by earlier ones, such as _modules,
 * _newReleaseData and _unzippath. Slow work runs on tasks while the UI thread spins
 * Application.DoEvents, so the status controls keep painting and worker threads can Invoke
 * dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Threading;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using Cyrolor.Update.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyrolor.Update
{
  public class FormMain : MetroForm
  {
    /// <summary>
    /// Ini file name looked up in a module's first folder, and again in the folder that file's
    /// Path= line points to.
    /// </summary>
    const string CmInifile = "cm.dll.cm.ini";
    const string CyrolorCommunicationServiceName = "Cyrolor Communication Service";
    const string ConfigurationFilesFolder = "ConfigurationFiles";
    const string ThemesFilesFolder = "Themes";

    /// <summary>
    /// Module catalogue filled step by step: SearchForModules adds folders and versions,
    /// DownloadRelease sets ReleaseFolder, and Updaten works on the modules that are present.
    /// </summary>
    readonly List<ModuleData> _modules;
    ReleaseDataApiModel _newReleaseData;
    /// <summary>
    /// Common application data folder holding Release.zip, the Release extraction folder and
    /// Current.json.
    /// </summary>
    readonly string _settingsroot;

    /// <summary>
    /// Release date of the installed release, or the current UTC time when no Current.json exists.
    /// </summary>
    DateTime _currentreleasetimestamp;

    /// <summary>
    /// Install root from config; CheckModules replaces it with a user-picked folder when the
    /// configured one is missing.
    /// </summary>
    string _cyrolorroot;
    /// <summary>
    /// Backup root from config, replaced by the choice made in FormUpdateInfo; when null or empty,
    /// Updaten skips the whole backup step.
    /// </summary>
    string _backuproot;
    /// <summary>
    /// Stays null when no ProductKey line is found, and is then sent to the server as an empty
    /// string.
    /// </summary>
    string _licensekey;
    /// <summary>
    /// Set only in DownloadRelease and read by Updaten to find CustomUpdate.exe, so Updaten depends
    /// on a prior successful download.
    /// </summary>
    string _unzippath; // zip release wordt hier tijdelijk uitgepakt
    /// <summary>
    /// Sent with both the release query and the download URL, so the server answers for the same
    /// channel each time.
    /// </summary>
    readonly bool _beta;

    IContainer components;
    UserControls.UCStatus ucStatus1CheckModules;
    UserControls.UCStatus ucStatus2DownloadCyrolor;
    UserControls.UCStatus ucStatusUpdaten;
    FlowLayoutPanel flowLayoutPanel1;
    CheckBoxX checkBoxXStartServer;
    ButtonX buttonXOK;
    LabelX labelX1;
    UserControls.UCStatus ucStatusDownloadInfo;
    CheckBoxX checkBoxXStopStartCommSrv;

    public FormMain()
    {
      InitializeComponent();
      _modules = ModuleData.CreateListOfModule();
      // The folder is created here because the download, extraction and Current.json writes all
      // assume it exists.
      _settingsroot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Cyrolor", "Update");
      if (!Directory.Exists(_settingsroot))
      {
        Directory.CreateDirectory(_settingsroot);
      }
      _cyrolorroot = ConfigurationManager.AppSettings["Main.CyrolorRoot"];
      _backuproot = ConfigurationManager.AppSettings["Main.Backup"];
      // Convert.ToBoolean accepts "true" or "false" in any case and throws FormatException for
      // other text.
      if (ConfigurationManager.AppSettings["Main.DownloadBeta"] != null)
        _beta = Convert.ToBoolean(ConfigurationManager.AppSettings["Main.DownloadBeta"]);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Marked running before the one-second delay, so the first step shows activity as soon as
      // the form appears.
      ucStatus1CheckModules.SetStatus(UserControls.UCStatus.StatusEnum.Running);

      // Get message pump
      SynchronizationContext context = SynchronizationContext.Current;

      // Simulate an operation on a different thread
      System.Threading.Timer timer = null;
      // One-shot timer: a due time of one second and an infinite period make it fire once. It
      // disposes itself and posts Start back to the captured UI context, so Start runs on the UI
      // thread after the form is shown.
      timer = new System.Threading.Timer(ignore =>
      {
        timer.Dispose();
        // Run code in original thread
        context.Post(ignore2 => Start(), null);
      }, null, TimeSpan.FromSeconds(1), Timeout.InfiniteTimeSpan);
    }

    private void Start()
    {
      // Each step sets its own status control on failure; Start only re-enables the close button.
      if (CheckModules() == false)
      {
        buttonXOK.Enabled = true;
        return;
      }
      if (ReadServerRelease() == false)
      {
        buttonXOK.Enabled = true;
        return;
      }
      // For an inactive release, the server's BlockedReason is shown, or a fixed Dutch text when
      // that reason is empty.
      if (_newReleaseData.Active == false)
      {
        var message = _newReleaseData.BlockedReason;
        if (string.IsNullOrEmpty(message))
        {
          message = "Er mag geen update worden uitgevoerd voor deze machine. ";
        }
        MessageBoxEx.Show(this, message, "Cyrolor update tool", MessageBoxButtons.OK, MessageBoxIcon.Stop);
        ucStatusDownloadInfo.TaskInfo = "Cyrolor updaten is niet toegestaan.";
        ucStatusDownloadInfo.SetStatus(UserControls.UCStatus.StatusEnum.Idle);
        buttonXOK.Enabled = true;
        return;
      }

      // Defaulting to "now" means that without a recorded release the comparison below will
      // practically never match, so an update is offered.
      _currentreleasetimestamp = DateTime.Now.ToUniversalTime();
      var releasefilename = Path.Combine(_settingsroot, "Current.json");
      if (File.Exists(releasefilename))
      {
        JObject objmetadata = JObject.Parse(File.ReadAllText(releasefilename));
        // Reads ReleaseDate from the serialized release data written after the last successful
        // update.
        _currentreleasetimestamp = objmetadata.Root.SelectToken("ReleaseDate").Value<DateTime>();
      }
      ucStatusDownloadInfo.SetStatus(UserControls.UCStatus.StatusEnum.Success);
      // Exact DateTime equality: the same release date as the recorded one counts as up to date
      // and nothing is changed.
      if (_currentreleasetimestamp == _newReleaseData.ReleaseDate)
      {
        ucStatusDownloadInfo.TaskInfo = "Cyrolor is up-to-date.";
        MessageBoxEx.Show(this, "De installatie van Cyrolor is up-to-date.", "Cyrolor update tool", MessageBoxButtons.OK, MessageBoxIcon.Information);
        buttonXOK.Enabled = true;
        return;
      }
      // The dialog receives the release data, whether a Server module was found, the install root
      // and the backup root; any result but OK stops here.
      using (var frm = new FormUpdateInfo(_newReleaseData, _modules.Any(a => a.Module == CyrolorModulesEnum.Server && a.AvailableOnSystem == true), _cyrolorroot, _backuproot) { StartPosition = FormStartPosition.CenterParent })
      {
        if (frm.ShowDialog(this) != DialogResult.OK)
        {
          ucStatusDownloadInfo.TaskInfo = "Update is niet uitgevoerd.";
          buttonXOK.Enabled = true;
          return;
        }
        // The user's backup folder choice overrides the configured value for Updaten.
        _backuproot = frm.BackupFolder;
      }

      if (!DownloadRelease())
      {
        // Both steps also return false when the form was closed during their DoEvents loops;
        // touching the button of a disposed form would then fail.
        if (this.IsDisposed || this.Disposing)
          return;
        buttonXOK.Enabled = true;
        return;
      }
      if (!Updaten())
      {
        if (this.IsDisposed || this.Disposing)
          return;
        buttonXOK.Enabled = true;
        return;
      }
      // Recorded only after the download and update succeed, so a failed or cancelled update is
      // offered again on the next run.
      File.WriteAllText(releasefilename, JsonConvert.SerializeObject(_newReleaseData));

      buttonXOK.Enabled = true;
      // auto close
      int secondstowait = 30;
      var stopwatch = new Stopwatch();
      stopwatch.Start();
      // Countdown before auto-close, for example 12.4 seconds elapsed gives Elapsed.Seconds 12 and
      // the text "Sluit over 18 sec.".
      while (stopwatch.Elapsed.TotalSeconds < secondstowait)
      {
        // Closing through the button hides the form, which ends the countdown early.
        if (Visible == false)
          break;
        buttonXOK.Text = $"Sluit over {secondstowait - stopwatch.Elapsed.Seconds} sec. ";
        Application.DoEvents();
      }
      Close();
    }

    /// <summary>
    /// Ensures an install root exists, finds the modules beneath it, then looks for a license key;
    /// it returns false with a Failed status when the folder dialog is cancelled or no module is
    /// found.
    /// </summary>
    bool CheckModules()
    {
      if (!Directory.Exists(_cyrolorroot))
      {
        using (var dlg = new FolderBrowserDialog())
        {
          dlg.Description = "Selecteer de map met Cyrolor programmatuur.";
          if (dlg.ShowDialog(this) == DialogResult.OK)
          {
            _cyrolorroot = dlg.SelectedPath;
          }
          else
          {
            ucStatus1CheckModules.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
            return false;
          }
        }
      }
      if (!Directory.Exists(_cyrolorroot))
      {
        ucStatus1CheckModules.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
        return false;
      }
      if (!SearchForModules(_cyrolorroot))
      {
        ucStatus1CheckModules.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
        return false;
      }

      // License key chain: a module folder's ini has a line like "Path=D:\Lic", and
      // D:\Lic\cm.dll.cm.ini then supplies the "ProductKey=" line.
      foreach (var module in _modules.Where(a => a.AvailableOnSystem))
      {
        var fileInfo = new FileInfo(Path.Combine(module.Folders[0].FolderFull, CmInifile));
        if (fileInfo.Exists)
        {
          string cmroot = File.ReadAllLines(fileInfo.FullName).FirstOrDefault(a => a.StartsWith(@"Path="));
          if (cmroot != null)
          {
            FileInfo cmfile = new FileInfo(Path.Combine(cmroot.Replace(@"Path=", ""), CmInifile));
            if (cmfile.Exists)
            {
              var productkey = File.ReadAllLines(cmfile.FullName).FirstOrDefault(a => a.StartsWith(@"ProductKey="));
              if (productkey != null)
              {
                _licensekey = productkey.Replace(@"ProductKey=", "");
                if (!string.IsNullOrEmpty(_licensekey))
                {
                  // The first module that yields a non-empty key wins; an empty ProductKey value
                  // leaves the loop running over the remaining modules.
                  break;
                }
              }
            }
          }
        }
      }

      // The restart options can only be used when the matching module was found on this machine.
      checkBoxXStartServer.Enabled = _modules.First(a => a.Module == CyrolorModulesEnum.Server).AvailableOnSystem;
      checkBoxXStopStartCommSrv.Enabled = _modules.First(a => a.Module == CyrolorModulesEnum.CommunicationServices).AvailableOnSystem;

      ucStatus1CheckModules.SetStatus(UserControls.UCStatus.StatusEnum.Success);
      return true;
    }

    // recursive zoekfunctie voor exe's
    bool SearchForModules(string startDirectory)
    {
      // Collects every .exe under the root, then matches each one to a module whose Executable
      // text contains the file name, ignoring case.
      var files = new List<string>();
      DirSearchOnExe(ref files, startDirectory);
      foreach (string file in files)
      {
        string filename = Path.GetFileName(file);
        if (filename != null)
        {
          var modu = _modules.FirstOrDefault(a => a.Executable.IndexOf(filename, StringComparison.CurrentCultureIgnoreCase) > -1);
          if (modu != null)
          {
            try
            {
              // GetAssemblyName throws for an executable that is not a .NET assembly; the empty
              // catch then skips the rest, so such files never register a folder.
              modu.ExecutableVersion = AssemblyName.GetAssemblyName(file).Version;
              modu.ExecutableTimestamp = new FileInfo(file).CreationTimeUtc;
              if (modu.Folders == null)
              {
                modu.Folders = new List<ModuleData.FolderData>();
              }
              var folderdat = new ModuleData.FolderData();
              folderdat.FolderFull = Path.GetDirectoryName(file);
              // Folder is the path relative to the root, for example "D:\Root\Server" under root
              // "D:\Root" gives "\Server"; SelectedDirectoryCopy uses it to lay out the backup.
              folderdat.Folder = folderdat.FolderFull?.Replace(_cyrolorroot, string.Empty);
              modu.Folders.Add(folderdat);
            }
            catch
            {
            }
          }
        }
      }

      var count = _modules.Count(a => a.AvailableOnSystem);
      if (count == 0)
      {
        ucStatus1CheckModules.TaskInfo = "Er zijn geen Cyrolor modules gevonden.";
      }
      else
      {
        ucStatus1CheckModules.TaskInfo = "Aantal modules gevonden: " + _modules.Count(a => a.AvailableOnSystem);
      }
      // The step succeeds only when at least one module is present on the system.
      return count > 0;
    }

    /// <summary>
    /// Posts the form-encoded LicenseKey and Beta values to the release endpoint under
    /// Main.UpdateHost, blocking on the result, and stores the returned release data in
    /// _newReleaseData.
    /// </summary>
    public bool ReadServerRelease()
    {
      ucStatusDownloadInfo.SetStatus(UserControls.UCStatus.StatusEnum.Running);
      using (var client = new HttpClient())
      {
        client.BaseAddress = new Uri(ConfigurationManager.AppSettings["Main.UpdateHost"]);
        client.DefaultRequestHeaders.TryAddWithoutValidation("content-type", "application/x-www-form-urlencoded");
        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        var req = new HttpRequestMessage(HttpMethod.Post, ConfigurationManager.AppSettings["Main.UpdateHost"] + "/api/cyrolor");
        var kvp = new List<KeyValuePair<string, string>>();
        kvp.Add(new KeyValuePair<string, string>("LicenseKey", _licensekey??string.Empty));
        kvp.Add(new KeyValuePair<string, string>("Beta", _beta.ToString()));
        req.Content = new FormUrlEncodedContent(kvp);
        HttpResponseMessage res;
        try
        {
          // Blocking with .Result wraps network failures in AggregateException; the base
          // exception's message is shown to the user.
          res = client.SendAsync(req).Result;
        }
        catch (AggregateException ex)
        {
          ucStatusDownloadInfo.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
          ucStatusDownloadInfo.TaskInfo = ex.GetBaseException().Message;
          return false;
        }
        if (!res.IsSuccessStatusCode)
        {
          ucStatusDownloadInfo.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
          ucStatusDownloadInfo.TaskInfo = $"Foutbericht van server: {res.StatusCode}";
          return false;
        }
        // Deserializes the JSON body into the release model that the dialog, the download URL and
        // Current.json use later.
        _newReleaseData = res.Content.ReadAsAsync<ReleaseDataApiModel>().Result;
        // An inactive release is reported as Success with "no update available", but false is
        // returned so Start goes no further.
        if (_newReleaseData.Active == false)
        {
          ucStatusDownloadInfo.SetStatus(UserControls.UCStatus.StatusEnum.Success);
          ucStatusDownloadInfo.TaskInfo = "Er is geen update beschikbaar.";
          return false;
        }
      }
      ucStatusDownloadInfo.TaskInfo = "Gereed";
      return true;
    }

    /// <summary>
    /// Downloads the release zip to the settings folder, checks its size and extracts it on a
    /// background task. It maps each top-level release folder to a module and returns false on any
    /// failure or when the form closes.
    /// </summary>
    public bool DownloadRelease()
    {
      ucStatus2DownloadCyrolor.SetStatus(UserControls.UCStatus.StatusEnum.Running);
      bool error = false;
      using (var client = new WebClient())
      {
        // WebClient raises these events through the context captured at DownloadFileAsync, here
        // the UI thread, so the handlers may update controls while DoEvents pumps messages.
        client.DownloadProgressChanged += (s, e) =>
                                          {
                                            ucStatus2DownloadCyrolor.TaskInfo = $"Downloaden: {e.ProgressPercentage}%";
                                          };
        client.DownloadFileCompleted += (s, e) =>
                                        {
                                          if (e.Error == null)
                                          {
                                            return;
                                          }
                                          // The flag is read after the wait loop, because the
                                          // download finishes asynchronously.
                                          error = true;
                                          ucStatus2DownloadCyrolor.TaskInfo = e.Error.Message;
                                          ucStatus2DownloadCyrolor.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
                                        };
        var destinationfile = Path.Combine(_settingsroot, "Release.zip");
        // Uses the release ID returned by ReadServerRelease and the same Beta flag.
        var url = new Uri($"{ConfigurationManager.AppSettings["Main.UpdateHost"]}/api/cyrolor/download?id={_newReleaseData.ID}&Beta={_beta}");
        client.DownloadFileAsync(url, destinationfile);

        // Pumps messages until the download ends; closing the form cancels the download and
        // abandons the step.
        while (client.IsBusy)
        {
          Application.DoEvents();
          if (this.IsDisposed || this.Disposing)
          {
            client.CancelAsync();
            return false;
          }
        }
        if (string.IsNullOrEmpty(destinationfile))
        {
          ucStatus2DownloadCyrolor.TaskInfo = @"Update bestand niet gevonden.";
          ucStatus2DownloadCyrolor.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
          return false;
        }
        var fi = new FileInfo(destinationfile);
        // A file smaller than 10000 bytes is treated the same as a missing file.
        if (!fi.Exists || fi.Length < 10000)
        {
          ucStatus2DownloadCyrolor.TaskInfo = @"Update bestand niet gevonden.";
          ucStatus2DownloadCyrolor.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
          return false;
        }

        ucStatus2DownloadCyrolor.TaskInfo = "Update gereed maken...";
        // The previous extraction folder is deleted first, so files from an older release do not
        // mix with the new one, and ExtractToDirectory does not hit existing files.
        var t = Task.Factory.StartNew(() =>
                                      {
                                        _unzippath = Path.Combine(_settingsroot, @"Release");
                                        if (Directory.Exists(_unzippath))
                                          Directory.Delete(_unzippath, true);
                                        Directory.CreateDirectory(_unzippath);
                                        ZipFile.ExtractToDirectory(destinationfile, _unzippath);
                                        // mapnamen toekennen aan _modules[].ReleaseFolder
                                        var releasefolders = new DirectoryInfo(_unzippath).GetDirectories();
                                        foreach (var folder in releasefolders)
                                        {
                                          // Exact, case-sensitive name match; a present module
                                          // without a matching folder keeps ReleaseFolder null,
                                          // and Updaten stops on that before changing anything.
                                          var module = _modules.FirstOrDefault(a => a.ReleaseFoldername == folder.Name);
                                          if (module != null)
                                          {
                                            module.ReleaseFolder = folder.FullName;
                                          }
                                        }
                                      }).ContinueWith(t1 =>
                                                      {
                                                        if (t1.IsFaulted)
                                                        {
                                                          Exception ex = t1.Exception;
                                                          // Unwraps nested AggregateExceptions so the user
                                                          // sees the real extraction error.
                                                          while (ex is AggregateException && ex.InnerException != null)
                                                            ex = ex.InnerException;
                                                          ucStatus2DownloadCyrolor.TaskInfo = ex.Message;
                                                          ucStatus2DownloadCyrolor.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
                                                          error = true;
                                                          return;
                                                        }
                                                        ucStatus2DownloadCyrolor.TaskInfo = "Gereed.";
                                                        ucStatus2DownloadCyrolor.SetStatus(UserControls.UCStatus.StatusEnum.Success);

                                                      }, TaskScheduler.FromCurrentSynchronizationContext()
                                                );
        // t is the continuation, so the loop ends only after the status has been set.
        while (!t.IsCompleted)
        {
          Application.DoEvents();
        }
        return !error;
      }
    }

    /// <summary>
    /// Stops the communication service and waits for module processes to close, then backs up the
    /// module, configuration and theme folders. It replaces the program files, patches the config
    /// files, runs an optional custom updater and restarts the selected parts.
    /// </summary>
    public bool Updaten()
    {
      // Shared by the worker task and the UI-thread dialog: Cancel in the file-lock dialog sets
      // it, and the copy loops read it to stop.
      bool stopprocess = false;

      ucStatusUpdaten.SetStatus(UserControls.UCStatus.StatusEnum.Running);
      ucStatusUpdaten.TaskInfo = "Controleer lopende processen...";
      var processenlist = new List<string>();
      // Each pass asks the service to stop and rescans processes; Retry repeats the pass and
      // Cancel aborts the update.
      do
      {
        processenlist.Clear();
        // communicatie service stoppen
        if (_modules.First(a => a.Module == CyrolorModulesEnum.CommunicationServices).AvailableOnSystem)
        {
          if (ServiceController.GetServices().Any(s => s.DisplayName == CyrolorCommunicationServiceName))
          {
            using (var serv = new ServiceController(CyrolorCommunicationServiceName))
            {
              // Stop is only requested, not awaited; a service process that is still running from
              // a module folder is caught by the scan and triggers the dialog.
              if (serv != null && serv.Status == ServiceControllerStatus.Running)
              {
                serv.Stop();
              }
            }
          }
        }

        // processen controleren
        foreach (var process in Process.GetProcesses())
        {
          // Reading MainModule throws for processes this user cannot inspect; those are skipped.
          try
          {
            var pfile = Path.GetDirectoryName(process.MainModule.FileName);
            var file = Path.GetFileName(process.MainModule.FileName);
            // kijk bij welke module deze draait
            if (_modules.Any(a => a.AvailableOnSystem && a.Folders.Any(b => b.FolderFull.IndexOf(pfile, StringComparison.OrdinalIgnoreCase) > -1) && a.Executable.Equals(file, StringComparison.OrdinalIgnoreCase)))
            {
              processenlist.Add(process.ProcessName);
            }
          }
          catch (Exception)
          {
          }
        }
        if (processenlist.Count > 0)
        {
          if (MessageBoxEx.Show(this, "De volgende modules zijn nog actief en moeten eerst worden afgesloten:" + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, processenlist.ToArray()), "Cyrolor Update Tool", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
          {
            ucStatusUpdaten.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
            ucStatusUpdaten.TaskInfo = "Afgebroken.";
            return false;
          }
        }
      } while (processenlist.Count > 0);

      // backup doen
      if (!String.IsNullOrEmpty(_backuproot))
      {
        // Backs up only modules found on this system, one destination folder per run.
        var folderstobackup = _modules.Where(a => a.AvailableOnSystem);
        ucStatusUpdaten.TaskInfo = @"Backup maken...0%";
        // The folder name has minute resolution, so a second run within the same minute reuses it
        // and keeps files already copied there.
        var backupdestination = Path.Combine(_backuproot, DateTime.Now.ToString("dd-MM-yyyy HH_mm"));
        try
        {
          if (!Directory.Exists(backupdestination))
            Directory.CreateDirectory(backupdestination);
        }
        catch (Exception ex)
        {
          ucStatusUpdaten.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
          ucStatusUpdaten.TaskInfo = ex.Message;
          return false;
        }
        // The progress callback runs on the worker thread and marshals to the UI through Invoke.
        // This only returns because the UI thread keeps pumping below; for example, 45 of 300
        // files shows 15%.
        var t = Task.Factory.StartNew(() => { SelectedDirectoryCopy(folderstobackup, backupdestination, (counter, totalfiles) => { Invoke(new Action(() => { ucStatusUpdaten.TaskInfo = string.Format(@"Backup maken...{0}%", counter * 100 / totalfiles); })); }); });
        while (!t.IsCompleted)
        {
          Application.DoEvents();
        }
        if (t.IsFaulted)
        {
          ucStatusUpdaten.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
          ucStatusUpdaten.TaskInfo = t.Exception.GetBaseException().Message;
          return false;
        }

        // configuratiefiles backup (cyrolor root folder)
        var folderconfigfiles = Path.Combine(_cyrolorroot, ConfigurationFilesFolder);
        if (Directory.Exists(folderconfigfiles))
        {
          // backup map maken
          var backupFolderConfigFiles = Path.Combine(backupdestination, ConfigurationFilesFolder);
          if (!Directory.Exists(backupFolderConfigFiles))
            Directory.CreateDirectory(backupFolderConfigFiles);

          ucStatusUpdaten.TaskInfo = "Backup maken configuratiefiles...";
          // Discarded counter: a null filter copies every file and a null callback reports no
          // progress.
          int _ = 0;
          t = Task.Factory.StartNew(() => { DirectoryCopy(folderconfigfiles, backupFolderConfigFiles,null, ref _, 0, null); });
          while (!t.IsCompleted)
          {
            Application.DoEvents();
          }
          if (t.IsFaulted)
          {
            ucStatusUpdaten.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
            ucStatusUpdaten.TaskInfo = t.Exception.GetBaseException().Message;
            return false;
          }
        }

        // themes backup (cyrolor root folder)
        var folderthemesfiles = Path.Combine(_cyrolorroot, ThemesFilesFolder);
        if (Directory.Exists(folderthemesfiles))
        {
          // backup map maken
          var backupFolderThemesFiles = Path.Combine(backupdestination, ThemesFilesFolder);
          if (!Directory.Exists(backupFolderThemesFiles))
            Directory.CreateDirectory(backupFolderThemesFiles);

          ucStatusUpdaten.TaskInfo = "Backup maken themes...";
          int _ = 0;
          t = Task.Factory.StartNew(() => { DirectoryCopy(folderthemesfiles, backupFolderThemesFiles, null, ref _, 0, null); });
          while (!t.IsCompleted)
          {
            Application.DoEvents();
          }
          if (t.IsFaulted)
          {
            ucStatusUpdaten.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
            ucStatusUpdaten.TaskInfo = t.Exception.GetBaseException().Message;
            return false;
          }
        }

        // The form may have closed while the backup loops pumped messages.
        if (this.Disposing || this.IsDisposed)
          return false;
      }

      // update
      // bepaal aantal te copieren bestanden
      var totalfilesrelease = 0;
      // Counting pass; it also fails before any file is touched when the release lacks a folder
      // for a present module.
      foreach (var sourcefolder in _modules.Where(a => a.AvailableOnSystem))
      {
        var count = 0;
        if (sourcefolder.ReleaseFolder == null)
        {
          ucStatusUpdaten.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
          ucStatusUpdaten.TaskInfo = $"De release bevat geen map {sourcefolder.ReleaseFoldername}.";
          return false;
        }
        var diSource = new DirectoryInfo(sourcefolder.ReleaseFolder);
        foreach (var fi in diSource.GetFiles())
        {
          if (FileForCopy(fi))
          {
            count++;
          }
        }
        // Only top-level release files are counted, once per installed copy; for example, 40
        // copyable files and 2 install folders give 80.
        totalfilesrelease += count * sourcefolder.Folders.Count;
      }

      // update uitvoeren
      var t1 = Task.Factory.StartNew(() =>
                                     {
                                       var filecounter = 0;
                                       // For each installed folder: delete replaceable top-level
                                       // files, delete every subfolder, then copy the release
                                       // folder through FileForCopy. Files excluded by the filter
                                       // keep their installed version.
                                       foreach (var module in _modules.Where(a => a.AvailableOnSystem))
                                       {
                                         if (stopprocess)
                                         {
                                           return;
                                         }
                                         foreach (var moduleFolderItem in module.Folders)
                                         {
                                           if (stopprocess)
                                           {
                                             break;
                                           }
                                           var diDest = new DirectoryInfo(moduleFolderItem.FolderFull);
                                           foreach (var file in diDest.GetFiles())
                                           {
                                             if (stopprocess)
                                             {
                                               break;
                                             }
                                             if (FileForCopy(file))
                                             {
                                               // Invoke blocks the worker until the user answers:
                                               // Retry tries the delete again, and Cancel sets
                                               // stopprocess, which ends this and all outer loops.
                                               for (var deleted = false; !deleted && !stopprocess;)
                                               {
                                                 try
                                                 {
                                                   file.Delete();
                                                   deleted = true;
                                                 }
                                                 catch
                                                 {
                                                   Invoke(new MethodInvoker(() => { if (MessageBoxEx.Show(this, "Het volgende bestand kan niet worden vervangen:" + Environment.NewLine + Environment.NewLine + file.FullName + Environment.NewLine + Environment.NewLine + "Controleer of dit bestand in gebruik is.", "Cyrolor Update Tool", MessageBoxButtons.RetryCancel,
                                                                                                      MessageBoxIcon.Warning) == DialogResult.Cancel) stopprocess = true; }));
                                                 }
                                               }
                                             }
                                           }
                                           // delete recursive directorys in this directory
                                           var subdirs = diDest.GetDirectories();
                                           foreach (var subdir in subdirs)
                                           {
                                             subdir.Delete(true);
                                           }
                                           // filecounter is shared across all folders, so the
                                           // percentage covers the whole update.
                                           DirectoryCopy(module.ReleaseFolder, moduleFolderItem.FolderFull, FileForCopy, ref filecounter, totalfilesrelease, (counter, totalfiles) =>
                                                                                                                                                            {
                                                                                                                                                              Invoke(new Action(() =>
                                                                                                                                                                                {
                                                                                                                                                                                  var totalprocent = (counter * 100) / totalfiles;
                                                                                                                                                                                  // The counter also includes files in release
                                                                                                                                                                                  // subfolders, which the total leaves out, so the
                                                                                                                                                                                  // percentage is capped at 100.
                                                                                                                                                                                  if (totalprocent > 100) { totalprocent = 100; }
                                                                                                                                                                                  ucStatusUpdaten.TaskInfo = string.Format(@"Updaten...{0}%", totalprocent);
                                                                                                                                                                                })); });
                                         }
                                       }
                                     });
      while (!t1.IsCompleted)
      {
        Application.DoEvents();
      }
      // A worker exception, such as a failed subfolder delete, fails the step; files already
      // replaced are not restored.
      if (t1.IsFaulted)
      {
        ucStatusUpdaten.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
        ucStatusUpdaten.TaskInfo = t1.Exception.GetBaseException().Message;
        return false;
      }

      // aanpassing dot Net 4.8 (bij Release Date = 21-06-2020)
      if (stopprocess)
      {
        ucStatusUpdaten.SetStatus(UserControls.UCStatus.StatusEnum.Failed);
        ucStatusUpdaten.TaskInfo = "Afgebroken.";
        return false;
      }
      // Rewrites every top-level *.config file in each install folder. The version text is
      // replaced only when the release date is after the fixed cutoff; otherwise the same text is
      // written back. Write errors are ignored.
      ucStatusUpdaten.TaskInfo = "Even geduld...";
      foreach (var module in _modules.Where(a => a.AvailableOnSystem))
      {
        if (stopprocess)
          break;
        foreach (var moduleFolderItem in module.Folders)
        {
          if (stopprocess)
            break;
          var diDest = new DirectoryInfo(moduleFolderItem.FolderFull);
          foreach (var configFile in diDest.GetFiles("*.config"))
          {
            var filetext = File.ReadAllText(configFile.FullName);
            if (_newReleaseData.ReleaseDate.Date > new DateTime(2020, 6, 21))
            {
              filetext = filetext.Replace("Version=v4.5", "Version=v4.8");
            }
            try
            {
              File.WriteAllText(configFile.FullName, filetext);
            }
            catch
            {
            }
          }
        }
      }

      // start custom update als die bestaat
      var customupdatefile = Path.Combine(_unzippath, @"CustomUpdate.exe");
      // An optional updater at the release root runs hidden, with the install root as its
      // argument, and is waited for while messages are pumped.
      if (File.Exists(customupdatefile))
      {
        using (Process myProcess = new Process())
        {
          myProcess.StartInfo.WorkingDirectory = _unzippath;
          myProcess.StartInfo.Arguments = _cyrolorroot;
          myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
          myProcess.StartInfo.FileName = customupdatefile;
          myProcess.Start();
          while (!myProcess.HasExited)
          {
            Application.DoEvents();
          }
        }
      }

      bool startedCommSrv = false;
      bool startedServer = false;
      // The service is started only when the option is checked, the module is present, the service
      // is installed and not disabled; the start is not awaited.
      if (checkBoxXStopStartCommSrv.Checked)
      {
        if (_modules.First(a => a.Module == CyrolorModulesEnum.CommunicationServices).AvailableOnSystem)
        {
          // communicatie service starten
          if (ServiceController.GetServices().Any(s => s.DisplayName == CyrolorCommunicationServiceName))
          {
            using (var scommserv = new ServiceController(CyrolorCommunicationServiceName))
            {
              if (scommserv.StartType != ServiceStartMode.Disabled)
              {
                scommserv.Start();
                startedCommSrv = true;
              }
            }
          }
        }
      }
      // server starten na updaten
      if (checkBoxXStartServer.Checked)
      {
        if (_modules.First(a => a.Module == CyrolorModulesEnum.Server).AvailableOnSystem)
        {
          var modu = _modules.First(a => a.Module == CyrolorModulesEnum.Server);
          using (Process myProcess = new Process())
          {
            // The server executable is launched through explorer.exe with its full path from the
            // module's first folder, and is not tracked afterwards.
            myProcess.StartInfo.FileName = Path.Combine(Environment.GetEnvironmentVariable("windir"), "explorer.exe");
            myProcess.StartInfo.WorkingDirectory = Environment.GetEnvironmentVariable("windir");
            myProcess.StartInfo.Arguments = Path.Combine(modu.Folders[0].FolderFull, modu.Executable);
            myProcess.Start();
            startedServer = true;
          }
        }
      }
      
      // The status text names whichever of the two parts was started.
      var  releasetext = "Gereed.";
      if (startedCommSrv && startedServer)
        releasetext += " Server en communicatie service gestart.";
      else if (startedCommSrv)
        releasetext += " Communicatie service gestart.";
      else if (startedServer)
        releasetext += " Server gestart.";
      ucStatusUpdaten.TaskInfo = releasetext;
      ucStatusUpdaten.SetStatus(UserControls.UCStatus.StatusEnum.Success);
      return true;
    }

    /// <summary>
    /// Decides which files count as program files: these are deleted, counted and copied during the
    /// update. The .config, .ini and .txt extensions (exact, case-sensitive compare) and four named
    /// files are excluded, so their installed copies survive.
    /// </summary>
    static bool FileForCopy(FileInfo file)
    {
      string extension = file.Extension;
      if (extension == ".config" || extension == ".ini" || extension == ".txt")
        return false;
      string name = file.Name;
      if (name == "cm.dll" || name == "cm.dll.cm" || name == "CMInstall.exe" || name == "K8061.dll")
        return false;
      return true;
    }

    /// <summary>
    /// Recursively adds every *.exe path, shows the current directory in the status line and skips
    /// any subdirectory whose full path contains "backup", ignoring case. An exception abandons
    /// that directory's remaining subtree, while the caller continues with the next sibling.
    /// </summary>
    public void DirSearchOnExe(ref List<string> files, string startDirectory)
    {
      try
      {
        ucStatus1CheckModules.TaskInfo = startDirectory;

        foreach (string file in Directory.GetFiles(startDirectory, "*.exe"))
        {
          if (Path.GetExtension(file) != null)
          {
            files.Add(file);
          }
        }

        foreach (string subdirectory in Directory.GetDirectories(startDirectory))
        {
          if (subdirectory.IndexOf("backup", StringComparison.CurrentCultureIgnoreCase) > -1)
            continue;
          DirSearchOnExe(ref files, subdirectory);
        }
      }
      catch (Exception)
      {
      }
    }


    /// <summary>
    /// Counts all files under every module folder first, then copies each folder to the backup root
    /// under its relative path, sharing one counter so the percentage spans the whole backup.
    /// </summary>
    static void SelectedDirectoryCopy(IEnumerable<ModuleData> sourceFolder, string backupRootFolder, Action<int, int> action)
    {
      var totalfiles = 0;
      foreach (var modu in sourceFolder)
      {
        foreach (var modufolder in modu.Folders)
        {
          totalfiles += CountFilesinDirectory(modufolder.FolderFull);
        }
      }
      var filecounter = 0;
      foreach (var modu in sourceFolder)
      {
        foreach (var modufolder in modu.Folders)
        {
          var targetdir = Path.Combine(backupRootFolder, modufolder.Folder.TrimStart(Path.DirectorySeparatorChar));
          DirectoryCopy(modufolder.FolderFull, targetdir, null, ref filecounter, totalfiles, action);
        }
      }
    }

    /// <summary>
    /// Recursive count of files in the folder and all its subfolders; an inaccessible folder
    /// throws, which faults the backup task.
    /// </summary>
    static int CountFilesinDirectory(string directory)
    {
      var totalfiles = 0;

      void Sum(string currentdir)
      {
        var dirinfo = new DirectoryInfo(currentdir);
        totalfiles += dirinfo.GetFiles().Count();
        foreach (var d in dirinfo.GetDirectories())
          Sum(d.FullName);
      }

      Sum(directory);

      return totalfiles;
    }


    /// <summary>
    /// Values that stay fixed for one copy run, passed by ref through the recursion instead of as
    /// separate arguments.
    /// </summary>
    struct DirectoryCopyParameters
    {
      internal Func<FileInfo, bool> checkFileForCopy;
      internal Action<int, int> action;
      internal int totalfilestocopy;
    }
    /// <summary>
    /// filecounter is by ref, so it keeps accumulating when a caller makes several copies in a row.
    /// </summary>
    static void DirectoryCopy(string sourceDirName, string destDirName, Func<FileInfo, bool> checkFileForCopy, ref int filecounter, int totalfilestocopy, Action<int, int> action)
    {
      var param = new DirectoryCopyParameters
                  {
                    checkFileForCopy = checkFileForCopy,
                    action = action,
                    totalfilestocopy = totalfilestocopy
                  };
      DirectoryCopyRecursive(sourceDirName, destDirName, ref filecounter, ref param);
    }


    /// <summary>
    /// Creates the destination first, so empty source folders are reproduced. Matching files are
    /// counted before the copy, including ones skipped because they already exist.
    /// </summary>
    static void DirectoryCopyRecursive(string source, string dest, ref int counter, ref DirectoryCopyParameters param)
    {
      if (!Directory.Exists(dest))
      {
        Directory.CreateDirectory(dest);
      }
      var dirinfo = new DirectoryInfo(source);
      foreach (var file in dirinfo.GetFiles())
      {
        if (param.checkFileForCopy == null || param.checkFileForCopy(file))
        {
          counter++;
          string temppath = Path.Combine(dest, file.Name);
          try
          {
            // With overwrite false, an existing target raises IOException; the filter below
            // silences only that case and lets other IO errors propagate.
            file.CopyTo(temppath, false);
          }
          catch (IOException) when (File.Exists(temppath))
          {
            // bestaand bestand blijft staan (backup van dezelfde minuut)
          }
        }
      }
      // Progress is reported once per directory after its files, not once per file.
      param.action?.Invoke(counter, param.totalfilestocopy);
      // recursief voor subdir's
      foreach (var subdir in dirinfo.GetDirectories())
      {
        string dirname = Path.Combine(dest, subdir.Name);
        DirectoryCopyRecursive(subdir.FullName, dirname, ref counter, ref param);
      }
    }


    /// <summary>
    /// Closing the form also ends the auto-close countdown and the DoEvents loops, which check
    /// IsDisposed.
    /// </summary>
    void buttonXOK_Click(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Designer layout: the close button starts disabled until Start finishes a path, and both
    /// restart options start checked; CheckModules disables the options for modules that are
    /// absent.
    /// </summary>
    void InitializeComponent()
    {
      flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      ucStatus1CheckModules = new Cyrolor.Update.UserControls.UCStatus();
      ucStatusDownloadInfo = new Cyrolor.Update.UserControls.UCStatus();
      ucStatus2DownloadCyrolor = new Cyrolor.Update.UserControls.UCStatus();
      ucStatusUpdaten = new Cyrolor.Update.UserControls.UCStatus();
      checkBoxXStartServer = new DevComponents.DotNetBar.Controls.CheckBoxX();
      buttonXOK = new DevComponents.DotNetBar.ButtonX();
      labelX1 = new DevComponents.DotNetBar.LabelX();
      checkBoxXStopStartCommSrv = new DevComponents.DotNetBar.Controls.CheckBoxX();
      flowLayoutPanel1.SuspendLayout();
      SuspendLayout();
      // 
      // flowLayoutPanel1
      // 
      flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
      flowLayoutPanel1.Controls.Add(ucStatus1CheckModules);
      flowLayoutPanel1.Controls.Add(ucStatusDownloadInfo);
      flowLayoutPanel1.Controls.Add(ucStatus2DownloadCyrolor);
      flowLayoutPanel1.Controls.Add(ucStatusUpdaten);
      flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
      flowLayoutPanel1.ForeColor = System.Drawing.Color.Black;
      flowLayoutPanel1.Location = new System.Drawing.Point(12, 39);
      flowLayoutPanel1.Name = "flowLayoutPanel1";
      flowLayoutPanel1.Size = new System.Drawing.Size(492, 355);
      flowLayoutPanel1.TabIndex = 4;
      // 
      // ucStatus1CheckModules
      // 
      ucStatus1CheckModules.BackColor = System.Drawing.Color.Transparent;
      ucStatus1CheckModules.DescriptionTask = "Controleer Cyrolor modules....";
      ucStatus1CheckModules.ForeColor = System.Drawing.Color.Black;
      ucStatus1CheckModules.Location = new System.Drawing.Point(3, 3);
      ucStatus1CheckModules.Name = "ucStatus1CheckModules";
      ucStatus1CheckModules.Size = new System.Drawing.Size(485, 56);
      ucStatus1CheckModules.TabIndex = 0;
      ucStatus1CheckModules.TaskInfo = "";
      // 
      // ucStatusDownloadInfo
      // 
      ucStatusDownloadInfo.BackColor = System.Drawing.Color.Transparent;
      ucStatusDownloadInfo.DescriptionTask = "Controleer op updates...";
      ucStatusDownloadInfo.ForeColor = System.Drawing.Color.Black;
      ucStatusDownloadInfo.Location = new System.Drawing.Point(3, 65);
      ucStatusDownloadInfo.Name = "ucStatusDownloadInfo";
      ucStatusDownloadInfo.Size = new System.Drawing.Size(484, 64);
      ucStatusDownloadInfo.TabIndex = 4;
      ucStatusDownloadInfo.TaskInfo = "";
      // 
      // ucStatus2DownloadCyrolor
      // 
      ucStatus2DownloadCyrolor.BackColor = System.Drawing.Color.Transparent;
      ucStatus2DownloadCyrolor.DescriptionTask = "Downloaden Cyrolor....";
      ucStatus2DownloadCyrolor.ForeColor = System.Drawing.Color.Black;
      ucStatus2DownloadCyrolor.Location = new System.Drawing.Point(3, 135);
      ucStatus2DownloadCyrolor.Name = "ucStatus2DownloadCyrolor";
      ucStatus2DownloadCyrolor.Size = new System.Drawing.Size(485, 65);
      ucStatus2DownloadCyrolor.TabIndex = 1;
      ucStatus2DownloadCyrolor.TaskInfo = "";
      // 
      // ucStatusUpdaten
      // 
      ucStatusUpdaten.BackColor = System.Drawing.Color.Transparent;
      ucStatusUpdaten.DescriptionTask = "Updaten....";
      ucStatusUpdaten.ForeColor = System.Drawing.Color.Black;
      ucStatusUpdaten.Location = new System.Drawing.Point(3, 206);
      ucStatusUpdaten.Name = "ucStatusUpdaten";
      ucStatusUpdaten.Size = new System.Drawing.Size(484, 64);
      ucStatusUpdaten.TabIndex = 3;
      ucStatusUpdaten.TaskInfo = "";
      // 
      // checkBoxXStartServer
      // 
      checkBoxXStartServer.BackColor = System.Drawing.Color.Transparent;
      // 
      // 
      // 
      checkBoxXStartServer.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      checkBoxXStartServer.Checked = true;
      checkBoxXStartServer.CheckState = System.Windows.Forms.CheckState.Checked;
      checkBoxXStartServer.CheckValue = "Y";
      checkBoxXStartServer.ForeColor = System.Drawing.Color.Black;
      checkBoxXStartServer.Location = new System.Drawing.Point(12, 400);
      checkBoxXStartServer.Name = "checkBoxXStartServer";
      checkBoxXStartServer.Size = new System.Drawing.Size(331, 23);
      checkBoxXStartServer.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      checkBoxXStartServer.TabIndex = 5;
      checkBoxXStartServer.Text = "Start Server na updaten (handmatig stoppen is nodig)";
      // 
      // buttonXOK
      // 
      buttonXOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      buttonXOK.BackColor = System.Drawing.Color.Blue;
      buttonXOK.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
      buttonXOK.Enabled = false;
      buttonXOK.Location = new System.Drawing.Point(366, 418);
      buttonXOK.Name = "buttonXOK";
      buttonXOK.Size = new System.Drawing.Size(134, 23);
      buttonXOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      buttonXOK.TabIndex = 6;
      buttonXOK.Text = "Sluiten";
      buttonXOK.Click += new System.EventHandler(buttonXOK_Click);
      // 
      // labelX1
      // 
      labelX1.BackColor = System.Drawing.Color.Transparent;
      // 
      // 
      // 
      labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      labelX1.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      labelX1.Location = new System.Drawing.Point(278, -6);
      labelX1.Name = "labelX1";
      labelX1.Size = new System.Drawing.Size(229, 37);
      labelX1.TabIndex = 7;
      labelX1.Text = "Cyrolor Update Tool";
      // 
      // checkBoxXStopStartCommSrv
      // 
      checkBoxXStopStartCommSrv.BackColor = System.Drawing.Color.Transparent;
      // 
      // 
      // 
      checkBoxXStopStartCommSrv.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      checkBoxXStopStartCommSrv.Checked = true;
      checkBoxXStopStartCommSrv.CheckState = System.Windows.Forms.CheckState.Checked;
      checkBoxXStopStartCommSrv.CheckValue = "Y";
      checkBoxXStopStartCommSrv.ForeColor = System.Drawing.Color.Black;
      checkBoxXStopStartCommSrv.Location = new System.Drawing.Point(12, 427);
      checkBoxXStopStartCommSrv.Name = "checkBoxXStopStartCommSrv";
      checkBoxXStopStartCommSrv.Size = new System.Drawing.Size(331, 23);
      checkBoxXStopStartCommSrv.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      checkBoxXStopStartCommSrv.TabIndex = 8;
      checkBoxXStopStartCommSrv.Text = "Stop en start communicatie services automatisch ";
      // 
      // FormMain
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      BackColor = System.Drawing.Color.Azure;
      BackgroundImage = Cyrolor.Update.Properties.Resources.Cyrolor_Logo2;
      BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      BackgroundImageUnderCaption = true;
      ClientSize = new System.Drawing.Size(534, 453);
      Controls.Add(checkBoxXStopStartCommSrv);
      Controls.Add(labelX1);
      Controls.Add(buttonXOK);
      Controls.Add(checkBoxXStartServer);
      Controls.Add(flowLayoutPanel1);
      DoubleBuffered = true;
      FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      MaximizeBox = false;
      Name = "FormMain";
      RenderFormIcon = false;
      flowLayoutPanel1.ResumeLayout(false);
      ResumeLayout(false);
    }
    #endregion

  }

}
