/*
 * Shows one update step as a row of three labels: a status glyph, a bold description and a detail
 * line. Callers set the texts through DescriptionTask and TaskInfo and switch the glyph and colour
 * with SetStatus.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Cyrolor.Update.UserControls
{
  // een stap van de update: omschrijving, status (teken en kleur) en detailregel
  public class UCStatus : UserControl
  {
    public enum StatusEnum
    {
      Idle,
      Running,
      Success,
      Failed
    }

    Label labelStatus;
    Label labelDescriptionTask;
    Label labelTaskInfo;

    public UCStatus()
    {
      InitializeComponent();
      // SetStatus writes to the labels, so it must run after InitializeComponent. A new row
      // therefore starts Idle.
      SetStatus(StatusEnum.Idle);
    }

    public string DescriptionTask
    {
      get { return labelDescriptionTask.Text; }
      set { labelDescriptionTask.Text = value; }
    }

    public string TaskInfo
    {
      get { return labelTaskInfo.Text; }
      set { labelTaskInfo.Text = value; }
    }

    public void SetStatus(StatusEnum status)
    {
      switch (status)
      {
        case StatusEnum.Running:
          labelStatus.Text = "►";
          labelStatus.ForeColor = Color.DarkOrange;
          break;
        case StatusEnum.Success:
          labelStatus.Text = "✔";
          labelStatus.ForeColor = Color.Green;
          break;
        case StatusEnum.Failed:
          labelStatus.Text = "✖";
          labelStatus.ForeColor = Color.Red;
          break;
        // Idle and any number outside the enum both show a grey circle.
        default:
          labelStatus.Text = "○";
          labelStatus.ForeColor = Color.Gray;
          break;
      }
    }

    #region Windows Form Designer generated code

    void InitializeComponent()
    {
      labelStatus = new System.Windows.Forms.Label();
      labelDescriptionTask = new System.Windows.Forms.Label();
      labelTaskInfo = new System.Windows.Forms.Label();
      SuspendLayout();
      // 
      // labelStatus
      // 
      labelStatus.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
      labelStatus.Location = new System.Drawing.Point(3, 3);
      labelStatus.Name = "labelStatus";
      labelStatus.Size = new System.Drawing.Size(30, 30);
      labelStatus.TabIndex = 0;
      labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // labelDescriptionTask
      // 
      labelDescriptionTask.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
      labelDescriptionTask.Location = new System.Drawing.Point(39, 3);
      labelDescriptionTask.Name = "labelDescriptionTask";
      labelDescriptionTask.Size = new System.Drawing.Size(440, 26);
      labelDescriptionTask.TabIndex = 1;
      // 
      // labelTaskInfo
      // 
      labelTaskInfo.Location = new System.Drawing.Point(39, 31);
      labelTaskInfo.Name = "labelTaskInfo";
      labelTaskInfo.Size = new System.Drawing.Size(440, 20);
      labelTaskInfo.TabIndex = 2;
      // 
      // UCStatus
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      Controls.Add(labelStatus);
      Controls.Add(labelDescriptionTask);
      Controls.Add(labelTaskInfo);
      Name = "UCStatus";
      Size = new System.Drawing.Size(485, 56);
      ResumeLayout(false);
    }
    #endregion
  }
}
