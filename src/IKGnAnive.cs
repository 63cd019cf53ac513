/*
 * Declares the COM-visible contract that KGnAnive implements by forwarding each call to a WCF
 * channel, reconnecting and retrying once on communication errors.
 */
using System;
using System.Runtime.InteropServices;

namespace KGnAniveBD
{
    /// <summary>
    /// Interface for the COM exporting
    /// </summary>
    [ComVisible(true)]
    [Guid("89D54CB1-0485-4F3C-B8DA-93516D08B231")]
    public interface IKGnAnive
    {
        /// <summary>
        /// Call this first: it builds the channel that every other member uses and keeps both
        /// strings for reconnecting.
        /// </summary>
        void Set_Appserver(String valueA, String valueB);
        /// <summary>
        /// Its input is kept and replayed on reconnect; a nonzero result means failure.
        /// </summary>
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        Int32 Generic(Object pDataIN, out Object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma
                                              , string pStParams
                                              , string pStTipUsua
                                              , string pStCodUsua
                                              , out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
