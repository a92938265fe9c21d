/*
 * Describes the modules the updater knows about. Each entry pairs a module with its executable
 * name and its folder name inside a release; the folder list, version, timestamp and ReleaseFolder
 * stay unset by CreateListOfModule.
 */
using System;
using System.Collections.Generic;

namespace Cyrolor.Update.Models
{
  public enum CyrolorModulesEnum
  {
    Server,
    CommunicationServices
  }

  public class ModuleData
  {
    public CyrolorModulesEnum Module { get; set; }
    public string Executable { get; set; }
    public string ReleaseFoldername { get; set; }
    public List<FolderData> Folders { get; set; }
    /// <summary>
    /// A null folder list and an empty one both mean the module is absent.
    /// </summary>
    public bool AvailableOnSystem => Folders != null && Folders.Count > 0;
    public Version ExecutableVersion { get; set; }
    public DateTime ExecutableTimestamp { get; set; }
    public string ReleaseFolder { get; set; }

    public class FolderData
    {
      public string Folder { get; set; }
      public string FolderFull { get; set; }
    }

    /// <summary>
    /// Builds a new list on every call, so filling one list's fields never touches another's.
    /// </summary>
    public static List<ModuleData> CreateListOfModule()
    {
      return new List<ModuleData>
             {
               new ModuleData { Module = CyrolorModulesEnum.Server, Executable = "CyrolorServer.exe", ReleaseFoldername = "Server" },
               new ModuleData { Module = CyrolorModulesEnum.CommunicationServices, Executable = "CyrolorCommunicationService.exe", ReleaseFoldername = "CommunicationServices" }
             };
    }
  }
}
