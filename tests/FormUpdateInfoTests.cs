/*
 * Checks the update confirmation dialog: OK returns the backup path the user typed, and Cancel
 * returns Cancel.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Cyrolor.Update.Models;
using NUnit.Framework;

namespace Cyrolor.Update.Tests
{
  [TestFixture, Apartment(ApartmentState.STA)]
  public class FormUpdateInfoTests
  {
    /// <summary>
    /// The Shown handler runs once the modal loop is up. It types the folder and clicks the button,
    /// whose DialogResult closes the dialog and becomes ShowDialog's return value.
    /// </summary>
    static DialogResult Answer(FormUpdateInfo frm, string button, string backupFolder)
    {
      frm.Shown += (s, e) =>
                   {
                     frm.Controls.Find("textBoxBackup", false)[0].Text = backupFolder;
                     ((Button)frm.Controls.Find(button, false)[0]).PerformClick();
                   };
      return frm.ShowDialog();
    }

    [Test]
    public void Confirmation_OkHandsBackTheEditedBackupFolder_CancelRefuses()
    {
      var release = new ReleaseDataApiModel { ID = 3, ReleaseDate = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc) };
      using (var frm = new FormUpdateInfo(release, true, "/opt/Cyrolor", "/var/backups/cyrolor"))
      {
        Assert.That(Answer(frm, "buttonXOK", "/srv/elders"), Is.EqualTo(DialogResult.OK));
        Assert.That(frm.BackupFolder, Is.EqualTo("/srv/elders"));
      }
      // Even with an empty default folder and the server warning hidden, Cancel still closes with
      // Cancel.
      using (var frm = new FormUpdateInfo(release, false, "/opt/Cyrolor", ""))
      {
        Assert.That(Answer(frm, "buttonXCancel", "/srv/elders"), Is.EqualTo(DialogResult.Cancel));
      }
    }
  }
}
