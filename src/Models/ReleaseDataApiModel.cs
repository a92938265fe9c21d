using System;

namespace Cyrolor.Update.Models
{
  // antwoord van de update server op /api/cyrolor
  public class ReleaseDataApiModel
  {
    public int ID { get; set; }
    public DateTime ReleaseDate { get; set; }
    public bool Active { get; set; }
    public string BlockedReason { get; set; }
  }
}
