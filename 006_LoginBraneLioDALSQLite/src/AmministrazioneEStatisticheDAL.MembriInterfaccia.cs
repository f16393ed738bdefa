// Members of the shared DAL interfaces for AmministrazioneEStatisticheDAL: those the device DAL lacks throw NotSupportedException.
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL
    {
        /// <summary>
        /// Every member here is an explicit interface implementation, so it can only be reached
        /// through an IAmministrazioneEStatisticheDAL reference. Any call throws
        /// NotSupportedException at once, before any argument is read, so callers on this DAL must
        /// not call these members or must catch the exception.
        /// </summary>
        void IAmministrazioneEStatisticheDAL.EliminaIndicatoreStatistico(IndicatoriFunzioniItemType instatTipoIndicatore, string codiceInternoUtente) => throw new NotSupportedException();
        /// <summary>
        /// No table is looked up here: nomeTabella is never read and no identifier is ever
        /// returned.
        /// </summary>
        int IAmministrazioneEStatisticheDAL.GetIdRecordMaxStatistica(string nomeTabella) => throw new NotSupportedException();
        /// <summary>
        /// The date range and the flag are ignored, and no list is returned, not even an empty one.
        /// </summary>
        List<MovimentoXStatisticheOrdinato> IAmministrazioneEStatisticheDAL.GetMovimentiXStatisticheOrdinato(DateTime? dataInizio, DateTime? dataFine, bool isDataRegistrazioneODataDiConsegna) => throw new NotSupportedException();
        List<MovimentoXStatisticheVendita> IAmministrazioneEStatisticheDAL.GetMovimentiXStatisticheVendita(DateTime? dataInizio,DateTime? dataFine) => throw new NotSupportedException();
        IndicatoreStatistico IAmministrazioneEStatisticheDAL.IndicatoreStatisticoArticoliInPromozione(AgenteEsternoMyMB agenteEsternoMyMb, bool? isEstraiSoloCapoAreaOAncheAgenti, DateTime dataValidita) => throw new NotSupportedException();
        IndicatoreStatistico IAmministrazioneEStatisticheDAL.IndicatoreStatisticoClientiSenzaAcquisti(AgenteEsternoMyMB agenteEsternoMyMb, bool? isEstraiSoloCapoAreaOAncheAgenti, DateTime dataLimiteInferiore) => throw new NotSupportedException();
        List<IndicatoreStatistico> IAmministrazioneEStatisticheDAL.IndicatoriStatisticiDaDatiAmministrativiCliente(AgenteEsternoMyMB agenteEsternoMyMb,bool? isEstraiSoloCapoareaOAncheAgenti) => throw new NotSupportedException();
        List<IndicatoreStatistico> IAmministrazioneEStatisticheDAL.IndicatoriStatisticiDaStatisticheCliente(AgenteEsternoMyMB agenteEsternoMyMb, bool? isEstraiSoloCapoareaOAncheAgenti) => throw new NotSupportedException();
        /// <summary>
        /// Nothing is written. An insert on this DAL fails with NotSupportedException instead of
        /// returning normally.
        /// </summary>
        void IAmministrazioneEStatisticheDAL.InsertIndicatoreStatistico(IndicatoreStatistico instat) => throw new NotSupportedException();
        int IAmministrazioneEStatisticheDAL.InsertNuoveScadenzeInTabellaDiInterfaccia() => throw new NotSupportedException();
        void IAmministrazioneEStatisticheDAL.InsertRecordsStatisticaOrdinato(List<RecordStatisticaOrdinatoXCalcolo> lrsxc, bool isDataRegistrazioneODataDiConsegna) => throw new NotSupportedException();
        void IAmministrazioneEStatisticheDAL.InsertRecordsStatisticaVendita(List<RecordStatisticaXCalcolo> lrsxc) => throw new NotSupportedException();
        /// <summary>
        /// No table is filled here. A caller that runs these population steps one after another
        /// stops at the first of them.
        /// </summary>
        void IAmministrazioneEStatisticheDAL.PopolaTabellaDatiAmministrativiCliente() => throw new NotSupportedException();
        void IAmministrazioneEStatisticheDAL.PopolaTabellaTotaliFatturatiXClienteAgente(DateTime dataCalcolo,bool isVersioneStatistiche2) => throw new NotSupportedException();
        void IAmministrazioneEStatisticheDAL.UpdateRecordEsposizioneCliente(List<EsposizioneEstesa> lee) => throw new NotSupportedException();
    }
}
