/*
 * Blocks the upgrade when modified screen files remain in a PRGS_MOD folder, either under the
 * server path or under an add-on's folder inside MODULOS. Each location that still holds files
 * adds its own error. Every location is checked even after a failure, so all of them get reported.
 */
using System.IO;
using System.Linq;

namespace Instalador.Clases
{
    public class ProcesoDTSPrgs_Mod : ProcesoDTSValidacionBase
    {

        #region Constructor
        public ProcesoDTSPrgs_Mod(ProcesosActuaDTSController toProcesosActuaDTS)
        : base(toProcesosActuaDTS)
        { }
        #endregion

        #region Propertys
        public override string _Proceso
        {
            get { return "Validación de modificaciones (PRGS_MOD)"; }
        }

        public override TiposCategoriaDTS _TipoCategoria
        {
            get { return TiposCategoriaDTS.Modificaciones ; }
        }
        #endregion

        #region Overrides
        public override bool _Validate()
        {
            bool lValido = true;
            lValido = ValidatePrgs_Mod();
            // The module check is called before the && so that it always runs, even when the
            // server folder has already failed.
            lValido = ValidatePrgs_ModModulos() && lValido;

            return lValido;
        }


        #endregion

        #region Funciones auxiliares         
        private bool ValidatePrgs_Mod()
        {
            bool lValido = ValidateFiles(_oProcesosActuaDTS._cRutaservidor);
            if (!lValido)
            {
                _oProcesosActuaDTS._AddEstadoProceso(
                    new EstadoProcesoDTS(this, EstadoValidacion.Error, "Se han detectado pantallas modificadas en la carpeta PRGS_MOD. Estos ficheros se deben eliminar manualmente en " + Params._NombreProducto + " y volver a ejecutar el proceso."));
            }
            return lValido;
        }

        private bool ValidatePrgs_ModModulos()
        {
            bool lValido = true;
            // A null add-on list means no module folders are checked, and the module part passes.
            var addoms = _oProcesosActuaDTS._DeserializeAddons();

            if (addoms != null)
            {
                var addomsToList = addoms.AsEnumerable().ToList();
                // Every module is checked and reported; any problem makes the result false.
                addomsToList.ForEach(add => lValido = ValidateFilesModulo(add) && lValido);
            }

            return lValido;
        }

        private bool ValidateFilesModulo(ClassAddon toClassAddon)
        {
            // Builds the path server/MODULOS/Nombre/PRGS_MOD: Nombre names the folder, while
            // Nombre2 is only used in the message.
            string lcRutaModulos = Path.Combine(_oProcesosActuaDTS._cRutaservidor, "MODULOS");
            lcRutaModulos = Path.Combine(lcRutaModulos, toClassAddon.Nombre);

            bool lValido = ValidateFiles(lcRutaModulos);
            if (!lValido)
            {
                _oProcesosActuaDTS._AddEstadoProceso(
                    new EstadoProcesoDTS(this, EstadoValidacion.Error, "Se han detectado pantallas modificadas en la carpeta PRGS_MOD en el módulo de " + toClassAddon.Nombre2 + ". Estos ficheros se deben eliminar manualmente en " + Params._NombreProducto + " y volver a ejecutar el proceso."));
            }
            return lValido;
        }

        private bool ValidateFiles(string tcRuta)
        {
            bool lValido = true;
            string lcPrgsMod = Path.Combine(tcRuta, "PRGS_MOD");

            // A missing PRGS_MOD folder passes; an existing one passes only when it has no files
            // at its top level, since GetFiles without options doesn't look into subfolders.
            if (Directory.Exists(lcPrgsMod))
            {
                DirectoryInfo ldInfiles = new DirectoryInfo(lcPrgsMod);
                lValido = ldInfiles.GetFiles("*.*").Count() == 0;
            }
            

            return lValido;


        }
        #endregion
    }
}
