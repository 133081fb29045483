/*
 * Installs add-ons on every company group of a server that is already installed, after connecting
 * through the terminal path. For each group it reads the year connections from the group's COMU
 * database, replaces Params._Instalar with that group's names, and runs one InstalarAddons over
 * every chosen add-on. It collects each group's incidents and returns true only if this run added
 * none.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Instalador.Clases;

namespace Instalador.ClasesInstalar
{
    /// <summary>
    /// Instalación sólo de add-ons en un servidor ya instalado (argumento JSON {"Instalar":"ADDON",...}): los add-ons de
    /// Params._AddonsInstalar, o los de base si no se indican, en cada grupo de empresas del servidor.
    /// </summary>
    public class InstalarAddonsDirecto : InstalarBase
    {
        public bool _InstalarAddons()
        {
            NotificarProgreso("Instalando add-ons ...", false, 0, true, 100);
            if (!main_s50._Connect_Privolia(Params._Rutaterminal, "", ""))
            {
                NotificarError("No se ha podido conectar con el servidor (" + main_s50._ErrorString + ").");
                return false;
            }

            GestionAddon loDefiniciones = new GestionAddon();
            loDefiniciones._CargarAddons();
            // With no _AddonsInstalar list, only add-ons marked Base are chosen. Otherwise names
            // are matched without regard to case, and any name with no definition is skipped.
            List<ClassAddon> loAddons = loDefiniciones._Addons.Where(x => Params._AddonsInstalar == null ? x.Base : Params._AddonsInstalar.Contains(x.Nombre, System.StringComparer.OrdinalIgnoreCase)).ToList();

            DB._Obtener_Numero_Grupos(out string lcNombre, out string lcClave, out List<string> loGrupos);
            // This count is taken before the loop, so incidents that already existed do not make
            // this run fail.
            int lnIncidencias = _Incidencias.Count;
            foreach (string lcGrupo in loGrupos)
            {
                string lcComunes = "COMU" + lcGrupo;
                DataTable ldtEjercicios = new DataTable();
                DB.SQLExec("select conexion from " + DB.SQLDatabaseReal(lcComunes, "ejercici") + " order by [any]", ref ldtEjercicios);
                List<string> loEjercicios = ldtEjercicios.AsEnumerable().Select(x => System.Convert.ToString(x["conexion"]).Trim()).ToList();
                Functions._DisposeDatatable(ldtEjercicios);

                // _BdGestion is the connection of the last year in [any] order (rows for 2022 and
                // 2023 give 2023's connection), or empty if there are no rows.
                Params._Instalar = new Params.InstalarParams { _GrupoEmpresa = lcGrupo, _Sufijo = lcGrupo, _BdComunes = lcComunes, _BdGestion = loEjercicios.LastOrDefault() ?? "", _AddonsBase = loAddons };
                InstalarAddons loInstalar = new InstalarAddons();
                ReenviarEventos(loInstalar);
                for (int i = 0; i < loAddons.Count; i++)
                {
                    // Progress is given in whole percent: with three add-ons it reports 33, 66 and
                    // 100. With no add-ons the loop does not run, so there is no division by zero.
                    loInstalar._InstalarAddon(loAddons[i], (i + 1) * 100 / loAddons.Count, loEjercicios);
                }
                _Incidencias.AddRange(loInstalar._Incidencias);
            }
            NotificarProgreso("Finalizada la instalación de add-ons.", false, 100, true, 100);
            return _Incidencias.Count == lnIncidencias;
        }
    }
}
