// Stand-in for the update server behind Main.UpdateHost, which is not to be had here.
//   UpdateServer.exe http://localhost:PORT RELEASESFOLDER
// RELEASESFOLDER holds stable/ID/ and beta/ID/ (ID an integer); a release holds one folder per module
// (Server, CommunicationServices) and may hold CustomUpdate.exe. The newest ID of a channel answers.
// The server is also the licence check. This stand-in holds no licence keys, so it refuses every key:
// its answer is always Active false with a BlockedReason.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace Cyrolor.UpdateServer
{
  static class Program
  {
    static string _releasesroot;

    static void Main(string[] args)
    {
      _releasesroot = args[1];
      var listener = new HttpListener();
      listener.Prefixes.Add(args[0].TrimEnd('/') + "/");
      listener.Start();
      Console.WriteLine($"Update server (stand-in) op {args[0]}, releases uit {_releasesroot}");
      while (true)
      {
        var context = listener.GetContext();
        try
        {
          Answer(context.Request, context.Response);
        }
        catch (Exception ex)
        {
          Console.WriteLine(ex);
          context.Response.StatusCode = 500;
        }
        context.Response.Close();
      }
    }

    static void Answer(HttpListenerRequest request, HttpListenerResponse response)
    {
      Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery}");
      if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/api/cyrolor")
      {
        string body;
        using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
        {
          body = reader.ReadToEnd();
        }
        var newest = Releases(HttpUtility.ParseQueryString(body)["Beta"]).OrderByDescending(a => int.Parse(a.Name)).FirstOrDefault();
        if (newest == null)
        {
          response.StatusCode = 404;
          return;
        }
        var date = newest.LastWriteTimeUtc;
        var release = new
                      {
                        ID = int.Parse(newest.Name),
                        ReleaseDate = date.AddTicks(-(date.Ticks % TimeSpan.TicksPerSecond)),
                        Active = false,
                        BlockedReason = "De licentiesleutel is niet bekend bij de update server."
                      };
        Send(response, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(release)));
      }
      else if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/api/cyrolor/download")
      {
        var folder = Releases(request.QueryString["Beta"]).FirstOrDefault(a => a.Name == request.QueryString["id"]);
        if (folder == null)
        {
          response.StatusCode = 404;
          return;
        }
        var zipfile = Path.GetTempFileName();
        File.Delete(zipfile);
        ZipFile.CreateFromDirectory(folder.FullName, zipfile);
        Send(response, "application/zip", File.ReadAllBytes(zipfile));
        File.Delete(zipfile);
      }
      else
      {
        response.StatusCode = 404;
      }
    }

    // de releases van het kanaal, elk een map met een geheel getal als naam
    static DirectoryInfo[] Releases(string beta)
    {
      var channel = new DirectoryInfo(Path.Combine(_releasesroot, bool.TryParse(beta, out var isbeta) && isbeta ? "beta" : "stable"));
      if (!channel.Exists)
        return new DirectoryInfo[0];
      return channel.GetDirectories().Where(a => int.TryParse(a.Name, out _)).ToArray();
    }

    static void Send(HttpListenerResponse response, string contentType, byte[] body)
    {
      response.ContentType = contentType;
      response.ContentLength64 = body.Length;
      response.OutputStream.Write(body, 0, body.Length);
    }
  }
}
