/*
 * Contracts for the installer's pluggable work: IProcesoAdicional is the shape of an additional
 * process and is implemented by ProcesoAdicionalBase, while IUpdateTable creates one table and
 * exposes an error message.
 */
using System;
using System.Collections.Generic;
using Instalador.Clases;
using static Instalador.Clases.VerificarGrupos;

namespace Instalador.Interfaces
{
    public interface IProcesoAdicional
    {
        List<Grupo> _Grupos { get; set; }

        TipoProcesoAdicional _TipoProceso { get; }
        List<AccionProcesoAdicional> _AccionProcesoAdicional { get; }

        string _Nombre { get; set; }
        string _Descripcion { get; }
        string _Version { get; set; }
        string _CheckSum { get; set; }

        /// <summary>
        /// Runs the process for one group at the stage named by the action.
        /// </summary>
        bool _Execute(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction);

        bool _MostrarInfoProceso { get; set; }

        bool _EjecutarSiempre { get; }

        short _Orden { get; set; }

        bool _ProcesoFinal { get; }

        bool _ExecuteProcesFinal(InfoGrupo toInfoGrupo, AccionProcesoAdicional toAction);
    }

    public interface IUpdateTable
    {
        String _TableName { get; }
        String _ErrorMessage { get; }
        Boolean _CreateTable();
    }
}
