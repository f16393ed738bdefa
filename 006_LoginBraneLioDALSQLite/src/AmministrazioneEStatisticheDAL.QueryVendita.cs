/*
 * Builds the SQL text for a sales statistics query. PerTotali extraction is rejected up front.
 * Otherwise the request goes to one of two SQL builders on this class, chosen by whether
 * alternative unit-of-measure information is wanted. Every filter, agent list and option is passed
 * through to the chosen builder without change.
 */
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity;
using Mono.Data.Sqlite;
using Login.BraneLio.Interface;
using System.Data.Common;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Login.BraneLio.DAL.Common;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {
        /// <summary>
        /// Chooses and returns the query text without checking or changing any filter itself. The
        /// ParametroRicercaStringa filters, the agent list, the article code list and the plain
        /// string geographic and category codes all go straight to the chosen builder.
        /// </summary>
        internal string GetSQLStringPerStatisticaVendita(ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa codiceIndirizzoCliente, ParametroRicercaStringa codiceArticoloCliente, ParametroRicercaStringa descrizioneArticoloCliente, ParametroRicercaStringa codice, ParametroRicercaStringa codiceArticoloFornitore, ParametroRicercaStringa barcode, ParametroRicercaStringa codiceInterno, ParametroRicercaStringa descrizione,ParametroRicercaStringa codiceStatoArticolo, ParametroRicercaStringa codiceCategoriaGestione, ParametroRicercaStringa codiceTipoTipologiaArticolo , ParametroRicercaStringa codiceTipoArticolo, ParametroRicercaStringa codiceEsteso, ParametroRicercaStringa codiceGruppo, ParametroRicercaStringa codiceMarca, int tipoEstrazione, List<Agente> agentiCoinvolti, ParametroRicercaStringa codicePuntoVendita, bool isRecuperaCostoEMargine, bool isMeseFinaleAnniPrecedentiAlMontante, List<string> listaCodiciInterniArticolo, bool IsGetInfoXUMAlternativa, string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita)
        {
            // This check runs before either builder is called, so neither builder ever sees
            // PerTotali. Callers get a plain Exception, not a more specific type, so a handler
            // cannot tell this case apart by exception type.
            if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerTotali)
            {
                throw new Exception("Tipo Estrazione 2 non più previsto");
            }
            string sqlString;
            // The flag decides which builder runs; every other parameter has no part in the
            // choice.
            if (IsGetInfoXUMAlternativa)
            {
                // Both branches pass the same arguments in the same order, so a new filter must be
                // added to both calls.
                sqlString = this.GetSQLStringPerStatisticaVenditaConInfoXUMAlternativa(codiceInternoCliente, codiceIndirizzoCliente, codiceArticoloCliente, descrizioneArticoloCliente, codice, codiceArticoloFornitore, barcode, codiceInterno, descrizione, codiceStatoArticolo, codiceCategoriaGestione, codiceTipoTipologiaArticolo, codiceTipoArticolo, codiceEsteso, codiceGruppo, codiceMarca, tipoEstrazione, agentiCoinvolti, codicePuntoVendita, isRecuperaCostoEMargine, isMeseFinaleAnniPrecedentiAlMontante, listaCodiciInterniArticolo,codiceNazione,codiceRegione,codiceProvincia,codiceZona,codiceCategoriaStatistica, codiceCategoriaAttivita);
            }
            else
            {
                sqlString = this.GetSQLStringPerStatisticaVenditaSenzaInfoXUMAlternativa(codiceInternoCliente, codiceIndirizzoCliente, codiceArticoloCliente, descrizioneArticoloCliente, codice, codiceArticoloFornitore, barcode, codiceInterno, descrizione,codiceStatoArticolo, codiceCategoriaGestione, codiceTipoTipologiaArticolo , codiceTipoArticolo, codiceEsteso, codiceGruppo, codiceMarca, tipoEstrazione, agentiCoinvolti, codicePuntoVendita, isRecuperaCostoEMargine, isMeseFinaleAnniPrecedentiAlMontante,listaCodiciInterniArticolo, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita);              
            }
            // The builder's SQL is returned as built, without any further editing here.
            return sqlString;
        }
    }
}
