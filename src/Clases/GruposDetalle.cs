/*
 * Builds Params._GruposDetalle, the list of company groups, from a source chosen by
 * Params._TipoAplicacionActualizacion. One branch reads a group table in a system database and
 * keeps the groups sharing the current group's codpripal. The other reads GRUPS.XML, or falls back
 * to CFGCLISRV.XML files in the server root and its GRUPOS subfolders, sets _pripal to "Si" on the
 * first group when none has it, and may copy the most complete CFGCLISRV.XML into the first
 * group's folder. Every source keeps a group only when its COMU database exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;

namespace Instalador.Clases
{
  public class GruposDetalle
  {
    private const string FICHEROCFGCLISRV = "CFGCLISRV.XML";    

    /// <summary>
    /// Starts from a new empty list, so groups from an earlier call never remain.
    /// </summary>
    public void _ObtenerGruposDetalle()
    {
      Params._GruposDetalle = new List<GrupoDetalle>();

      if (Params._TipoAplicacionActualizacion == TipoAplicacionActualizacion.Privolia)
      {
        ObtenerGruposEmpresa();
        return;
      }

      // Carga de grupos para EW.
      ObtenerGruposEmpresaEW();
      VerificarFicheroXML();
    }

    private void ObtenerGruposEmpresa()
    {
      // Drops the first four characters of [COMUNES], so COMU0001 gives 0001; a value shorter than
      // four characters makes Substring throw.
      string lcCodigo = Functions.LeerConfigIni("[COMUNES]", Params._Rutaterminal, "config.ini").Substring(4).Trim();
      DataTable Dt = new DataTable();


      string lcSql = "SELECT codigo, nombre, pripal, codpripal " + Environment.NewLine +
                     " FROM " + DB.SQLDatabase("ZALLAVIASYS", "GRUPOSEMP") + Environment.NewLine +
                     " ORDER BY codigo";

      DB.SQLExec(lcSql, ref Dt);
      if (Dt != null && Dt.Rows.Count > 0)
      {
        Params._GruposDetalle = GruposExistentes(Dt, lcCodigo);
      }      
    }

    private void ObtenerGruposEmpresaEW()
    {
      ObtenerGruposEmpresaXML();
      if (Params._GruposDetalle.Count == 0)
      {
        ObtenerGruposEmpresaCfg();
      }

      if (Params._GruposDetalle.Count == 0)
      {
        return;
      }

      if (Params._GruposDetalle.Where(x => x._pripal == "Si").AsEnumerable().Count() == 0)
      {
        // Si en fichero de GRUPS.XML no contiene grupos principales 
        // se pone el primer como grupo principal.
        Params._GruposDetalle[0]._pripal = "Si"; 
      }
    }

    /// <summary>
    /// Each row needs codigo, nombre and carpeta columns. pripal is optional and defaults to false.
    /// </summary>
    private void ObtenerGruposEmpresaXML()
    {
      string lcFileGrups = Path.Combine(Params._Rutaservidor, "Multiempresa", "GRUPS.XML");
      DataTable oDtGrupos = new DataTable();
      Functions._Xml2Datatable(lcFileGrups, ref oDtGrupos);

      if (oDtGrupos == null)
      {
        Functions._DisposeDatatable(oDtGrupos);
        return;
      }

      if (oDtGrupos.Rows.Count == 0)
      {
        Functions._DisposeDatatable(oDtGrupos);
        return;
      }

      foreach (DataRow loRow in oDtGrupos.Rows)
      {
        string lcCodigo = Convert.ToString(loRow["codigo"]).Trim();
        string lcNombre = Convert.ToString(loRow["nombre"]).Trim();
        string lcFolder = Convert.ToString(loRow["carpeta"]).Trim();
        bool lcPripal = (oDtGrupos.Columns.Contains("pripal") ? Convert.ToBoolean(loRow["pripal"]) : false);

        ConexionComunes(lcCodigo);
        if (ExisteDatabase(lcCodigo))
        {          
          Params._GruposDetalle.Add(new GrupoDetalle(lcCodigo, lcNombre, lcPripal, lcFolder));
        }
      }
      Functions._DisposeDatatable(oDtGrupos);
    }

    /// <summary>
    /// The server root is scanned first, then each GRUPOS subfolder whose name is exactly ten
    /// characters long and starts with grupo_ in any case, such as GRUPO_0002.
    /// </summary>
    private void ObtenerGruposEmpresaCfg()
    {
      string lcRuta = string.Empty;
      string lcFileCfgRoot = Path.Combine(Params._Rutaservidor, FICHEROCFGCLISRV);
      string lcRutaGrupo = Path.Combine(Params._Rutaservidor, "GRUPOS");
      AddGrupos(Params._Rutaservidor);

      if (!Directory.Exists(lcRutaGrupo))
      {
        return;
      }

      string[] oGroupDirectory = Directory.GetDirectories(lcRutaGrupo);
      if(oGroupDirectory.Count() == 0)
      {
        return;
      } 

      foreach (string lcGrupoCarpeta in oGroupDirectory)
      {
        lcRuta = lcGrupoCarpeta.Trim();
        string lcCarpeta = new DirectoryInfo(lcRuta).Name;
        if (lcCarpeta.Length == 10 && lcCarpeta.ToLower().StartsWith("grupo_"))
        {
          AddGrupos(lcRuta);
        }
      }
    }

    /// <summary>
    /// An eight-character comunes value such as COMU0003 yields code 0003; any other length gives
    /// an empty code. A group is added once per comunes value, and only if its database exists.
    /// </summary>
    private void AddGrupos(string tcRutaGrupo)
    {
      if (!File.Exists(Path.Combine(tcRutaGrupo, FICHEROCFGCLISRV)))
      {
        return;
      }

      string lcComunes;
      string lcCodigoComunes = string.Empty;
      string lcCodComunesSrv = string.Empty;
      XmlNodeList NodeList = _XmlNodeListCFGCLISRV(tcRutaGrupo); 
      
      foreach (XmlElement Node in NodeList)
      {
        lcComunes = Convert.ToString(Node["comunes"].InnerText).ToUpper();
        lcCodigoComunes = string.Empty;
        lcCodigoComunes = (lcComunes.Length == 8 ? lcComunes.Substring(4, 4).Trim() : "");

        if (ExisteDatabase(lcCodigoComunes))
        {
          if (Params._GruposDetalle.Where(gru => gru._comunes == lcComunes).Count() == 0)
          {
            Params._GruposDetalle.Add(new GrupoDetalle(lcCodigoComunes, "Grupo " + lcCodigoComunes, false, RutaGrupo(lcComunes)));
          }
        }
      }
    }

    /// <summary>
    /// XmlDocument.Load throws when the file is missing or malformed, which is why AddGrupos checks
    /// that the file exists first.
    /// </summary>
    protected internal XmlNodeList _XmlNodeListCFGCLISRV(string tcRutaServidor)
    {
      XmlNodeList NodeList = null;
      string lcFileDetalle = Path.Combine(tcRutaServidor, FICHEROCFGCLISRV);
      XmlDocument doc = new XmlDocument();
      doc.Load(lcFileDetalle);

      if (doc != null)
      {
        NodeList = doc.SelectNodes("VFPData/" + "cfgclisrv");
      }
      return NodeList;
    }

    /// <summary>
    /// COMU0003 maps to GRUPOS\GRUPO_0003 under Params._Rutaservidor when that folder exists.
    /// Otherwise, or for a value that is not eight characters long, the server root is used.
    /// </summary>
    private string RutaGrupo(string tcComunes)
    {
      string lcRuta = string.Empty;
      if (tcComunes.Length == 8)
      {
        lcRuta = Path.Combine(Path.Combine(Params._Rutaservidor, "GRUPOS"), "GRUPO_" + tcComunes.Substring(4, 4));
      }

      if (!Directory.Exists(lcRuta))
      {
        lcRuta = Params._Rutaservidor;
      }
      return lcRuta;
    }

    /// <summary>
    /// Takes the codpripal of the row whose codigo equals lcGrupo in a case-sensitive comparison,
    /// then returns every row sharing it whose database exists. For example, current 0002 with
    /// codpripal 0001 brings in all groups under 0001. No match or a blank codpripal gives an empty
    /// list.
    /// </summary>
    private List<GrupoDetalle> GruposExistentes(DataTable tdtGruposEmp, string lcGrupo)
    {
      List<GrupoDetalle> lstGrupos = new List<GrupoDetalle>();

      if (tdtGruposEmp != null)
      {
        var lcGrupoPripal = (from row in tdtGruposEmp.AsEnumerable() where string.Compare(Convert.ToString(row["codigo"]), lcGrupo) == 0 select Convert.ToString(row["codpripal"])).FirstOrDefault();
        if (!string.IsNullOrWhiteSpace(lcGrupoPripal))
        {
          (from row in tdtGruposEmp.AsEnumerable() where Convert.ToString(row["codpripal"]) == lcGrupoPripal && ExisteDatabase(Convert.ToString(row["codigo"])) select row).ToList().ForEach(row =>
            lstGrupos.Add(new GrupoDetalle(Convert.ToString(row["codigo"]), Convert.ToString(row["nombre"]), Convert.ToBoolean(row["pripal"])))
          );
        }
      }
      return lstGrupos;
    }

    private bool ExisteDatabase(string tcCodigoComunes)
    {
      return DB._SQLDatabaseExist(ConexionComunes(tcCodigoComunes));
    }
    private string ConexionComunes(string tcCodigoComunes)
    {
      return "COMU" + tcCodigoComunes;
    }

    /// <summary>
    /// Only runs with two or more groups. Finds the first group whose CFGCLISRV.XML text contains
    /// an upper-cased &lt;COMUNES&gt; tag for every group's database, copies that file over the one
    /// in the first group's folder, and stops. For example, with COMU0001 and COMU0002, a file
    /// listing both replaces a root file listing only COMU0001.
    /// </summary>
    private void VerificarFicheroXML()
    {
      if (Params._GruposDetalle == null || Params._GruposDetalle.Count <= 1)
      {
        return;
      }

      string lcRutaEmpresa = Params._GruposDetalle[0]._ruta;
      List<string> lstComunes = (from y in Params._GruposDetalle.AsEnumerable() where !string.IsNullOrWhiteSpace(y._comunes) select y._comunes).ToList();

      foreach (var Grupo in Params._GruposDetalle)
      {
        if (string.IsNullOrWhiteSpace(Grupo._ruta))
        {
          continue;
        }

        string contenidoCFGCLISRV = Functions._ReadFile(Path.Combine(Grupo._ruta, FICHEROCFGCLISRV));
        bool contieneTodosComunes = true;

        foreach (var comunes in lstComunes)
        {
          string buscarTagComunes = "<COMUNES>" + comunes.Trim().ToUpper() + "</COMUNES>";
          contenidoCFGCLISRV.ToUpper().IndexOf(buscarTagComunes);
          if (contenidoCFGCLISRV.ToUpper().IndexOf(buscarTagComunes) < 0)
          {
            contieneTodosComunes = false;
            break;
          }
        }
        if (contieneTodosComunes)
        {
          Functions._CopyFile(Path.Combine(Grupo._ruta, FICHEROCFGCLISRV), Path.Combine(lcRutaEmpresa, FICHEROCFGCLISRV), true, false);
          return;
        }
      }
    }
  }
}
