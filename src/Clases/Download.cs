/*
 * Downloads installer files over HTTPS, checks their size, and asks a web service whether a
 * grace-period licence is valid. _GetFileFTP builds both the remote URL and the local target path,
 * and the blocking download, the asynchronous download and the size query all start from it. The
 * asynchronous download shares webClient, FileDownload, MbDownload and ErrorDescarga with a
 * repeating timer and a completion handler, and both of these can set ErrorDescarga while the
 * caller waits. _MsgError holds the text of the most recent failure for callers to read.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Timers;

namespace Instalador.Clases
{
  public class Download
  {
    /// <summary>
    /// Replaced on each asynchronous call, and the timer cancels whichever instance is current.
    /// </summary>
    private WebClient webClient = new WebClient();
    private string FileDownload = "";
    /// <summary>
    /// Size seen at the previous timer tick. It starts at 0 and is not reset between downloads.
    /// </summary>
    private double MbDownload;
    private System.Timers.Timer aTimer;
    private bool ErrorDescarga;
    public string _FtpServer = "descargas.example//instalador";
    public string _MsgError = "";

    /// <summary>
    /// Returns true only if the file exists after the download, and then sets tcFileDownload to its
    /// local path. On a failure _MsgError explains the cause.
    /// </summary>
    public bool _DownloadFile(string tcRuta, string tcFile, string tcCarpetaLocal, ref string tcFileDownload)
    {
      string tcFileFTP = "";
      string tcFileLocal = "";
      _MsgError = "";
      tcFileDownload = "";

      _GetFileFTP(tcRuta,tcFile,tcCarpetaLocal,ref tcFileFTP, ref tcFileLocal);

      try
      {
        WebClient Client = new WebClient();
        Client.DownloadFile(tcFileFTP,tcFileLocal);
        Client.Dispose();
      }
      catch (Exception e)
      {
        tcFileDownload = "";
        _MsgError = "Se ha producido un error en la descarga de " + tcFile + " (" + e.Message + ")";
        return false;
      }

      // Catches a download that raises no exception but leaves no file behind.
      if (!System.IO.File.Exists(tcFileLocal))
      {
        tcFileLocal = "";
        _MsgError = "No se ha podido descargar el fichero " + tcFile;
        return false;
      }
      
      tcFileDownload = tcFileLocal;
      return true;
    }

    /// <summary>
    /// Reports progress and completion through the events at the end of the class. It returns only
    /// once the client is no longer busy. On success, tcFileDownload keeps the local path.
    /// </summary>
    public bool _DownloadFileAsync(string tcRuta, string tcFile, string tcCarpetaLocal, ref string tcFileDownload)
    {
      string tcFileFTP = "";

      tcFileDownload = "";
      _GetFileFTP(tcRuta, tcFile, tcCarpetaLocal, ref tcFileFTP, ref tcFileDownload);
      FileDownload = tcFileDownload;
      ErrorDescarga = false;
      // Started before the transfer so stall checks cover all of it. Each exit path below stops
      // it.
      SetTimer();

      this._MsgError = "";

      try
      {
        webClient = new WebClient();
        webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(this.DownloadFileCompleted);
        webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.DownloadProgressCallback);
        webClient.DownloadFileAsync(new Uri(tcFileFTP), tcFileDownload);
        // Ends when the completion handler runs, including after the timer's CancelAsync.
        while (webClient.IsBusy)
        { }
      }
      catch (Exception e)
      {
        _MsgError = "Error en la descarga del fichero " + tcFileFTP + " ( " + e.Message +")";
        tcFileDownload = "";
        CloseTimer();
        return false;
      }

      // Set by the completion handler on an error or cancel, or by the timer when the download
      // stalls.
      if (ErrorDescarga)
      {
        _MsgError = "Se ha detectado un problema en el proceso de descarga, por favor, revisa la conexión.";
        tcFileDownload = "";
        CloseTimer();
        return false;
      }

      CloseTimer();
      return true;
    }

    /// <summary>
    /// Sends a HEAD request and converts ContentLength to megabytes rounded to two decimals, e.g.
    /// 5,242,880 bytes gives 5. Returns -1 on failure. The local path it also builds is discarded.
    /// </summary>
    public double _FileFtpSize(string tcRuta, string tcFile)
    {
      string tcFileFTP = "";
      string tcFileLocal = "";
      string tcCarpetaLocal = "";
      double mnSize = 0;

      _GetFileFTP(tcRuta, tcFile, tcCarpetaLocal, ref tcFileFTP, ref tcFileLocal);
      try
      {
        System.Net.WebRequest req = System.Net.WebRequest.Create(tcFileFTP);
        req.Method = "HEAD";
        using (System.Net.HttpWebResponse resp = (System.Net.HttpWebResponse)req.GetResponse())
        {
          mnSize = Math.Round(Convert.ToDouble(resp.ContentLength) / 1024 / 1024, 2);
        }
      }
      catch (Exception e)
      {
        _MsgError = "Error en la obtención del tamaño del fichero " + tcFileFTP + " ( " + e.Message + ")";
        mnSize = -1;

      }
      return mnSize;
    }

    public void _GetFileFTP(string tcRuta, string tcFile, string tcCarpetaLocal, ref string tcFileFTP, ref string tcFileLocal)
    {
      string lcCarpetaLocal = "";
      string lcFtpServer = String.Format("https://{0}",_FtpServer);

      tcRuta = (string.IsNullOrEmpty(tcRuta) ? "//" : ("//" + tcRuta + "//"));
      string lcFile = (string.IsNullOrEmpty(tcFile) ? Params._NombreSage50Zip:tcFile);
      tcFileFTP = lcFtpServer + tcRuta + lcFile;

      if (string.IsNullOrEmpty(tcCarpetaLocal))
	    {
        lcCarpetaLocal = Functions._CreateFolderTemp("");	 
	    }
      else
      {
        lcCarpetaLocal = tcCarpetaLocal;
      }

      tcFileLocal = Path.Combine(lcCarpetaLocal,lcFile);
    }    

    /// <summary>
    /// Fails only when both sizes are positive and differ. A size that can't be read, or is zero,
    /// counts as a pass.
    /// </summary>
    public bool _CheckFileSize(string tcRuta, string tcFile, string tcFileDownload)
    {
      double mnSize = 0;
      double mnSizeFtp = 0;
      mnSizeFtp = _FileFtpSize(tcRuta, tcFile);

      if (mnSizeFtp <= 0)
      {
        return true;
      }

      mnSize = Functions._GetFileSize(tcFileDownload);
      if (mnSize <= 0)
      {
        return true;
      }

      if (mnSizeFtp != mnSize)
      {
        _MsgError = "El fichero no se ha descargado correctamente, el tamaño es incorrecto (" + mnSizeFtp.ToString() + " -> " + mnSize.ToString() + ").";
        return false;
      }
      return true;       
    }

    /// <summary>
    /// The URL holds the id, the licence and a lowercase MD5 of the licence plus a fixed suffix.
    /// The reply is valid when resultado equals the lowercase MD5 of "SI", the licence and the same
    /// suffix.
    /// </summary>
    public bool _CheckLicenciaCarencia(string tcId, string tcLicencia)
    {      
      string lcMsgStatus = string.Empty;

      if (string.IsNullOrEmpty(tcId))
      {
        _MsgError = "No existe código de empresa.";
        return false;
      }

      string lcUrlWebService = String.Format(Params._GetValueGlobal("wc_ServicesPrivolia_WS").ToString() +
                                             "alliances/empresas/{0}/{1}/{2}", tcId, tcLicencia, (Functions._Md5(tcLicencia + "LICENCIA_SALT_PLACEHOLDER").ToLower().Trim()));

      string lcJson = Functions.Realizar_Peticion_Web(lcUrlWebService, ref lcMsgStatus, true);

      if (string.IsNullOrEmpty(lcJson.Trim()) || (lcJson.Trim().ToLower() == "error"))
      {        
        _MsgError = (string.IsNullOrWhiteSpace(lcMsgStatus) ? "Error en la comprobación de la licencia:" : lcMsgStatus);
        return false;
      }

      bool lcOk = true;
      // Preset so that the false returns below carry this message. It stays set even when the
      // method returns true.
      _MsgError = "Se ha superado el periodo máximo de vigencia para activar una licencia de carencia.";
      Carencia carencia = new Carencia();


      try
      {
        var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
        carencia = serializer.Deserialize<Carencia>(lcJson);
      }
      catch(Exception ex)
      {
        _MsgError = _MsgError + ex.Message;
        lcOk = false;
      }


      if(!lcOk)
        return false;

      // tcLicencia is passed by value, so reusing it for the expected hash leaves the caller's
      // string unchanged.
      tcLicencia = Functions._Md5("SI" + tcLicencia + "LICENCIA_SALT_PLACEHOLDER").ToLower().Trim();

      if (carencia.resultado.ToLower() == tcLicencia)
      {
        return true;
      }

      return false;
    }

    private void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
    {
      if (_Download_Progress_Even_Async != null)
      {
        _Download_Progress_Even_Async(e);
      }
    }

    /// <summary>
    /// Marks cancelled or failed transfers so _DownloadFileAsync can return false.
    /// </summary>
    private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
      if (e.Error != null || e.Cancelled)
      {
        ErrorDescarga = true;
      }
      if (this._Download_Complete_Even_Async != null)
      {
        _Download_Complete_Even_Async(e);
      }
    }

    private void SetTimer()
    {
      // Elapsed fires every 45 seconds until CloseTimer disables it.
      aTimer = new System.Timers.Timer(45000);
      aTimer.Elapsed += ATimer_Elapsed;
      aTimer.Enabled = true;      
    }

    private void CloseTimer()
    {
      aTimer.Enabled = false;
    }

    /// <summary>
    /// Treats an unchanged file size between two ticks as a stall, e.g. 12.3 at one tick and 12.3
    /// at the next cancels the download.
    /// </summary>
    private void ATimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      double mbSize = Functions._GetFileSize(FileDownload);

      if (MbDownload == mbSize)
      {
        CloseTimer();
        webClient.CancelAsync();
        ErrorDescarga = true;
      }
      else
      { 
        MbDownload = mbSize;
      }     
    }

    /// <summary>
    /// Raised from WebClient callbacks, which may run off the caller's thread.
    /// </summary>
    protected internal delegate void _Donwload_Progress_Handler(DownloadProgressChangedEventArgs evento);
    protected internal event _Donwload_Progress_Handler _Download_Progress_Even_Async;


    protected internal delegate void _Donwload_Complete_Handler(AsyncCompletedEventArgs evento);
    protected internal event _Donwload_Complete_Handler _Download_Complete_Even_Async;

  }

  /// <summary>
  /// Shape of the licence service's JSON reply. Only resultado is read.
  /// </summary>
  public class Carencia
  {
    public string resultado = "";
  }

}
