/*
 * Carries out the installer's download steps on top of one Download instance. These are fetching a
 * library, downloading and size-checking an archive, unpacking it with a progress estimate, and
 * refreshing an auxiliary program only when its remote version.ini differs from the local one. The
 * library and archive steps report failures through the inherited NotificarError and progress
 * through NotificarProgreso, while the program refresh only writes to the log. DownloadProgramFile
 * sets the shared _FolderTmp that DownloadProgram and NewVersion then read.
 */
using Newtonsoft.Json;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Timers;

namespace Instalador.Clases
{
  public class DownloadFiles : VerificarBase
  {
    private Download _oDownload;
    /// <summary>
    /// Expected number of subfolders once unpacking ends; EventoIntervalo scales its percentage
    /// against it.
    /// </summary>
    private int _TotalFolders = 170;
    private string _FolderCd = string.Empty;
    private readonly string _FicheroVersion = "version.ini";
    private string _FolderTmp = string.Empty;

    public DownloadFiles()
    {
      _oDownload = new Download();
    }

    public bool _DownloadZip(string tcFolderTmp)
    {
      string lcFile = "ICSharpCode.SharpZipLib.dll";
      string lcFileDownload = "";

      if (!_oDownload._DownloadFile("Librerias", lcFile, tcFolderTmp, ref lcFileDownload))
      {
        NotificarError(_oDownload._MsgError);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Downloads asynchronously from the folder that Functions._GetFolderFtp gives for
    /// [ftpcarpeta], then compares the result with the server size. tcFileCd holds the local path,
    /// and either failure is passed to NotificarError.
    /// </summary>
    public bool _DownloadCd(string lcFile, string tcFolderTmp, ref string tcFileCd)
    {
      _oDownload._Download_Progress_Even_Async += new Download._Donwload_Progress_Handler(this._oDownload__Download_Progress_Even_Async);
      string lcRuta = Functions._GetFolderFtp("[ftpcarpeta]");
      tcFileCd = "";

      if (!_oDownload._DownloadFileAsync(lcRuta, lcFile, tcFolderTmp, ref tcFileCd))
      {
        NotificarError(_oDownload._MsgError);
        return false;
      }

      if (!_oDownload._CheckFileSize(lcRuta, lcFile, tcFileCd))
      {
        NotificarError(_oDownload._MsgError);
        return false;
      }    
      return true;
    }

    /// <summary>
    /// Unpacking runs synchronously while a one-second timer polls the target folder for progress.
    /// _FolderCd is set first because the timer callback reads it, and the timer is disabled on
    /// both exits.
    /// </summary>
    public bool _DecompressCd(string tcFolderCd, string tcFileCd, string tcFolderTmp)
    {
      _FolderCd = tcFolderCd;
      System.Timers.Timer oTimer = new System.Timers.Timer();
      oTimer.Interval = 1000;
      oTimer.Elapsed += EventoIntervalo;
      oTimer.Enabled = true;

      if (!Functions._Decompress_IC(tcFolderTmp, tcFileCd, tcFolderCd))
      {
        NotificarError(Functions._MsgError);
        oTimer.Enabled = false;
        return false;
      }

      oTimer.Enabled = false;
      NotificarProgreso("Descomprimiendo ficheros de " + Params._AssemblyTipoTexto + " (100 %)");
      return true;
    }

    public bool _DownloadPrograms()
    {
      DownloadProgramFile("/librerias/webview", @"VISORES\Webview2", "WebView2 Runtime", "MicrosoftEdgeWebview2Setup.exe");
      return true;
    }

    /// <summary>
    /// Subfolders found so far are capped at _TotalFolders and scaled in integer arithmetic: 85
    /// folders give 50 %, and 200 are capped to 170 and give 100 %. A folder that cannot be listed
    /// yet counts as 0 %.
    /// </summary>
    private void EventoIntervalo(Object source, ElapsedEventArgs evento)
    {
      int mnFolders = 0;

      try
      {
        mnFolders = System.IO.Directory.GetDirectories(_FolderCd, "*", SearchOption.AllDirectories).Length;
      }
      catch (Exception)
      {
        mnFolders = 0;
      }

      mnFolders = (mnFolders > _TotalFolders ? _TotalFolders : mnFolders);
      int mnTpc = (mnFolders*100) / _TotalFolders;
      NotificarProgresoBarra("Descomprimiendo ficheros de " + Params._AssemblyTipoTexto + " (" + mnTpc.ToString() + " %)", false, mnTpc);

    }

    private void _oDownload__Download_Progress_Even_Async(System.Net.DownloadProgressChangedEventArgs evento)
    {
      NotificarProgresoBarra("Descargando ficheros de " + Params._AssemblyTipoTexto + " (" + evento.ProgressPercentage + " %)", false, evento.ProgressPercentage);
    }

    private void NotificarProgresoBarra(string tcMsg, bool tlError, int tnTpc)
    {
      NotificarProgreso(tcMsg, tlError, tnTpc, true, 0, true);
    }

    /// <summary>
    /// NewVersion must run first because it leaves the remote version.ini in _FolderTmp, which is
    /// then copied next to the program. Download errors are only logged; false comes back only from
    /// an exception.
    /// </summary>
    private bool DownloadProgram(string tcPrograma, string tcRutaFtp, string tcFileFtp, string tcFolderDestino)
    {
      bool lcOk = true;

      Functions._SaveLog(Params._LogFile, "Descargar " + tcPrograma, false, true, eTiposAviso.SinAviso);
      try
      {
        if (NewVersion(tcRutaFtp, tcFileFtp, tcFolderDestino))
        {
          Functions._SaveLog(Params._LogFile, "Descargar versión nueva de " + tcPrograma, false, true, eTiposAviso.SinAviso);
          string lcFileDownload = string.Empty;
          if (_oDownload._DownloadFile(tcRutaFtp, tcFileFtp, _FolderTmp, ref lcFileDownload))
          {
            Functions._CopyFile(Path.Combine(_FolderTmp, _FicheroVersion), Path.Combine(tcFolderDestino, _FicheroVersion), true, false);
            Functions._CopyFile(lcFileDownload, Path.Combine(tcFolderDestino, tcFileFtp), true, false);
            Functions._EliminarFichero(Path.Combine(_FolderTmp, _FicheroVersion));
            Functions._EliminarFichero(Path.Combine(_FolderTmp, tcFileFtp));
          }
          else
          {
            Functions._SaveLog(Params._LogFile, "Se ha producido un error al descargar " + tcPrograma + "(" + _oDownload._MsgError + ")", false, true, eTiposAviso.Aviso);
          }
        }
        else
        {
          Functions._SaveLog(Params._LogFile, "No existe una versión nueva de " + tcPrograma, false, true, eTiposAviso.SinAviso);
        }
      }
      catch (Exception ex)
      {
        Functions._SaveLog(Params._LogFile, "Se ha producido un error en la descarga " + ex.Message, false, true, eTiposAviso.Aviso);
        lcOk = false;
      }
      return lcOk;
    }

    /// <summary>
    /// Downloads the remote version.ini and reports an update when the local program or local
    /// version.ini is missing, or when the remote file did not arrive (its path stays empty). It
    /// also reports one when the [VERSION] values differ after trimming and upper-casing, for
    /// example 2.1 against 2.0.
    /// </summary>
    private bool NewVersion(string tcRutaFtp, string tcFileFtp, string tcFolderDestino)
    {
      string lcFileDownload = string.Empty;
      _oDownload._DownloadFile(tcRutaFtp, _FicheroVersion, _FolderTmp, ref lcFileDownload);

      string lcLocalNewVersionFile = Path.Combine(tcFolderDestino, _FicheroVersion);
      string lcLocalNewFile = Path.Combine(tcFolderDestino, tcFileFtp);
      string lcFtpNumVersion = Functions.LeerConfigIni("[VERSION]", _FolderTmp, _FicheroVersion);
      string lcLocalNumVersion = Functions.LeerConfigIni("[VERSION]", tcFolderDestino, _FicheroVersion);

      if (!File.Exists(lcLocalNewFile) || !File.Exists(lcLocalNewVersionFile) || 
          !File.Exists(lcFileDownload) || lcFtpNumVersion.ToUpper().Trim() != lcLocalNumVersion.ToUpper().Trim())
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Appends tcCarpetaFTP to the configured remote folder, targets a folder under
    /// Params._Rutaservidor and removes the temporary folder afterwards. It returns true whatever
    /// happened.
    /// </summary>
    private bool DownloadProgramFile(string tcCarpetaFTP, string tcCarpetaDestino, string tcNombre, string tcFileFtp)
    {
      _FolderTmp = Functions._CreateFolderTemp("");
      string lcFolderFtp = Functions._GetFolderFtp("[ftpcarpeta]");
      lcFolderFtp = lcFolderFtp + tcCarpetaFTP;
      string lcFolderDestino = Path.Combine(Params._Rutaservidor, tcCarpetaDestino);
      DownloadProgram(tcNombre, lcFolderFtp, tcFileFtp, lcFolderDestino);
      Functions._EliminarCarpeta(_FolderTmp);
    
      return true;
    }
  }
}
