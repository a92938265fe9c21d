// Stand-in for Windows Explorer (%windir%\explorer.exe), through which the update tool starts the server:
// it starts the program named by its argument and ends. The start command sets windir to this folder.
using System.Diagnostics;

namespace Explorer
{
  static class Program
  {
    static void Main(string[] args)
    {
      if (args.Length > 0)
      {
        Process.Start(args[0]);
      }
    }
  }
}
