/*
 * Asks the user to confirm an update and to choose a backup folder. The constructor fills the
 * labels from the release data and the install path, and pre-fills the backup box; after the
 * dialog closes with OK, the caller reads BackupFolder.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using Cyrolor.Update.Models;

namespace Cyrolor.Update
{
  // vraagt de gebruiker of de update uitgevoerd mag worden en naar welke map de backup gaat
  public class FormUpdateInfo : MetroForm
  {
    LabelX labelXInfo;
    LabelX labelXServer;
    LabelX labelXBackup;
    TextBox textBoxBackup;
    ButtonX buttonXBrowse;
    ButtonX buttonXOK;
    ButtonX buttonXCancel;

    public FormUpdateInfo(ReleaseDataApiModel releaseData, bool serverAvailable, string cyrolorRoot, string backupRoot)
    {
      InitializeComponent();
      // ReleaseDate is shown in local time as day-month-year hour:minute.
      labelXInfo.Text = $"Er is een nieuwe versie van Cyrolor beschikbaar (release {releaseData.ReleaseDate.ToLocalTime():dd-MM-yyyy HH:mm})." + Environment.NewLine + $"Installatiemap: {cyrolorRoot}";
      // The red warning about stopping the server by hand appears only when serverAvailable is
      // true.
      labelXServer.Visible = serverAvailable;
      textBoxBackup.Text = backupRoot;
    }

    // leeg betekent geen backup
    public string BackupFolder => textBoxBackup.Text;

    void buttonXBrowse_Click(object sender, EventArgs e)
    {
      using (var dlg = new FolderBrowserDialog())
      {
        dlg.Description = "Selecteer de map voor de backup.";
        dlg.SelectedPath = textBoxBackup.Text;
        // If the folder dialog is cancelled, the typed path stays as it was.
        if (dlg.ShowDialog(this) == DialogResult.OK)
        {
          textBoxBackup.Text = dlg.SelectedPath;
        }
      }
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// OK and Cancel carry a DialogResult, so either one closes the modal dialog with that result.
    /// Enter and Escape are mapped to them through AcceptButton and CancelButton.
    /// </summary>
    void InitializeComponent()
    {
      labelXInfo = new DevComponents.DotNetBar.LabelX();
      labelXServer = new DevComponents.DotNetBar.LabelX();
      labelXBackup = new DevComponents.DotNetBar.LabelX();
      textBoxBackup = new System.Windows.Forms.TextBox();
      buttonXBrowse = new DevComponents.DotNetBar.ButtonX();
      buttonXOK = new DevComponents.DotNetBar.ButtonX();
      buttonXCancel = new DevComponents.DotNetBar.ButtonX();
      SuspendLayout();
      // 
      // labelXInfo
      // 
      labelXInfo.BackColor = System.Drawing.Color.Transparent;
      labelXInfo.Location = new System.Drawing.Point(12, 12);
      labelXInfo.Name = "labelXInfo";
      labelXInfo.Size = new System.Drawing.Size(456, 40);
      labelXInfo.TabIndex = 0;
      // 
      // labelXServer
      // 
      labelXServer.BackColor = System.Drawing.Color.Transparent;
      labelXServer.ForeColor = System.Drawing.Color.Red;
      labelXServer.Location = new System.Drawing.Point(12, 56);
      labelXServer.Name = "labelXServer";
      labelXServer.Size = new System.Drawing.Size(456, 40);
      labelXServer.TabIndex = 1;
      labelXServer.Text = "Let op: de Cyrolor Server staat op deze machine. Stop de server handmatig voordat de update start.";
      // 
      // labelXBackup
      // 
      labelXBackup.BackColor = System.Drawing.Color.Transparent;
      labelXBackup.Location = new System.Drawing.Point(12, 100);
      labelXBackup.Name = "labelXBackup";
      labelXBackup.Size = new System.Drawing.Size(456, 20);
      labelXBackup.TabIndex = 2;
      labelXBackup.Text = "Backupmap (leeg laten voor geen backup):";
      // 
      // textBoxBackup
      // 
      textBoxBackup.Location = new System.Drawing.Point(12, 123);
      textBoxBackup.Name = "textBoxBackup";
      textBoxBackup.Size = new System.Drawing.Size(410, 20);
      textBoxBackup.TabIndex = 3;
      // 
      // buttonXBrowse
      // 
      buttonXBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      buttonXBrowse.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
      buttonXBrowse.Location = new System.Drawing.Point(428, 122);
      buttonXBrowse.Name = "buttonXBrowse";
      buttonXBrowse.Size = new System.Drawing.Size(40, 23);
      buttonXBrowse.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      buttonXBrowse.TabIndex = 4;
      buttonXBrowse.Text = "...";
      buttonXBrowse.Click += new System.EventHandler(buttonXBrowse_Click);
      // 
      // buttonXOK
      // 
      buttonXOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      buttonXOK.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
      buttonXOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      buttonXOK.Location = new System.Drawing.Point(248, 160);
      buttonXOK.Name = "buttonXOK";
      buttonXOK.Size = new System.Drawing.Size(107, 23);
      buttonXOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      buttonXOK.TabIndex = 5;
      buttonXOK.Text = "Updaten";
      // 
      // buttonXCancel
      // 
      buttonXCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      buttonXCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
      buttonXCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      buttonXCancel.Location = new System.Drawing.Point(361, 160);
      buttonXCancel.Name = "buttonXCancel";
      buttonXCancel.Size = new System.Drawing.Size(107, 23);
      buttonXCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      buttonXCancel.TabIndex = 6;
      buttonXCancel.Text = "Annuleren";
      // 
      // FormUpdateInfo
      // 
      AcceptButton = buttonXOK;
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      BackColor = System.Drawing.Color.Azure;
      CancelButton = buttonXCancel;
      ClientSize = new System.Drawing.Size(480, 195);
      Controls.Add(labelXInfo);
      Controls.Add(labelXServer);
      Controls.Add(labelXBackup);
      Controls.Add(textBoxBackup);
      Controls.Add(buttonXBrowse);
      Controls.Add(buttonXOK);
      Controls.Add(buttonXCancel);
      FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "FormUpdateInfo";
      RenderFormIcon = false;
      ShowInTaskbar = false;
      Text = "Cyrolor update";
      ResumeLayout(false);
      PerformLayout();
    }
    #endregion
  }
}
