// Members of the shared DAL interfaces for StatisticheDAL: those the device DAL lacks throw NotSupportedException.
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class StatisticheDAL
    {
        /// <summary>
        /// The one explicit IStatisticheDAL member here always throws NotSupportedException. The
        /// sales-totals statistic, with its client, item, agent and date filters, therefore cannot
        /// be computed on this DAL, and callers holding an IStatisticheDAL must not call it.
        /// </summary>
        List<Tuple<Articolo, CoppiaQuantitaValore>> IStatisticheDAL.GetStatisticaVenditaTotaliPeriodo(string codiceInternoCliente, string codiceIndirizzoCliente, string codiceNazioneIndirizzoCliente, string codiceRegioneIndirizzoCliente, string codiceProvinciaIndirizzoCliente, string codiceZonaIndirizzoCliente, string codiceCategoriaStatisticaCliente, string codiceCategoriaAttivitaCliente, string codiceInternoArticolo, string codiceStatoArticolo, string codiceGruppoArticolo, string codiceMarcaArticolo, string codiceTipoTipologiaArticolo, string codiceTipoArticolo, string codicePuntoVendita, List<Agente> listaAgenti, DateTime dataIniziale, DateTime dataFinale, bool isGetInfoXUmAlternativa, bool? isOrdinaXValoreOQuantita, int? nrArticoli) => throw new NotSupportedException();
    }
}
