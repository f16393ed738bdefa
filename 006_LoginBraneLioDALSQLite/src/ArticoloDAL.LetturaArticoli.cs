/*
 * Turns SQLite query results into article data for the article data-access class. The row mapper
 * looks up each column position once, then converts every row of a reader into an Articolo. It
 * also enforces a configured ceiling on how many rows a search may return, unless the caller
 * waives it. A separate query reads the ten group codes stored per article into tree-structure
 * items, either for one article or for every article of the current company. The short
 * GetListaArticolo overload passes its limit switch and fourteen string criteria to a wider
 * overload, with null for every other criterion and fixed boolean switches.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL : IArticoloDAL
    {
        /// <summary>
        /// Maps each remaining row of an already-executed reader to an Articolo and returns them in
        /// read order; the reader is neither closed nor disposed here. When
        /// IsEvitaControlloLimiteMax is false, reading stops with MyMbTooManyRowsException once the
        /// list grows past the configured search maximum, so no partial list reaches the caller in
        /// that case.
        /// </summary>
        internal List<Articolo> GetListaArticoliFromDataReader(SqliteDataReader dr, bool IsEvitaControlloLimiteMax)
        {
            List<Articolo> ret = new List<Articolo>();
            Articolo MioArticolo;
            // Ordinals are resolved once, before the loop, so each row is read by position instead
            // of by name; the query feeding this reader must select every one of these column
            // names, otherwise GetOrdinal fails before any row is mapped.
            int ordCodiceInterno = dr.GetOrdinal("OARTI");
            int ordCodice = dr.GetOrdinal("CARTI");
            int ordDescrizione = dr.GetOrdinal("TARTI");
            int ordCodiceMarca = dr.GetOrdinal("CPREC_DARTI");
            int ordUM = dr.GetOrdinal("CUNMI_DMAGA");
            int ordNrDecimaliXUM = dr.GetOrdinal("NDECI_XUNMI");
            int ordCategoriaScontoVendita = dr.GetOrdinal("CCATE_SSCVE");
            int ordCodiceIVA = dr.GetOrdinal("CAIVA");
            int ordAgevolazioneIVA = dr.GetOrdinal("BAGEV_SXIVA");
            int ordStatoArticolo = dr.GetOrdinal("CSTAT_DARTI");
            int ordLottoCommerciale = dr.GetOrdinal("QLOTT_SCOMM");
            int ordCodiceEsterno = dr.GetOrdinal("CARTI_SESTE");
            int ordCategoriaGestione = dr.GetOrdinal("CCATE_SGESA");
            int ordCategoriaCriticita = dr.GetOrdinal("CCATE_SCRTA");
            int ordScortaMinima = dr.GetOrdinal("QSCOR_SMINX");
            int ordArticoloEffettivo = dr.GetOrdinal("BARTI_SEFFE");
            int ordArticoloPrototipo = dr.GetOrdinal("BARTI_SPROT");
            int ordTipoArticolo = dr.GetOrdinal("CTIPO_DARTI");
            int ordControPartitaAcquisto = dr.GetOrdinal("CCATE_SCPAC");
            int ordNumeratoreAcquisto = dr.GetOrdinal("CNUME_DCOCG_A");
            int ordContoAcquisto = dr.GetOrdinal("NCOCG_DCNTR_A");
            int ordControPartitaVendita = dr.GetOrdinal("CCATE_SCPVE");
            int ordNumeratoreVendita = dr.GetOrdinal("CNUME_DCOCG_V");
            int ordContoVendita = dr.GetOrdinal("NCOCG_DCNTR_V");
            int ordCategoriaProvvigionale = dr.GetOrdinal("CCATE_SPROV");
            int ordCategoriaScontoAcquisto = dr.GetOrdinal("CCATE_SSCAC");
            int ordRifDistintaBase = dr.GetOrdinal("OARTI_XRFDB");
            int ordRiferimento = dr.GetOrdinal("OARTI_XRIFE");
            int ordUMPeso = dr.GetOrdinal("CUNMI_SPESO");
            int ordPeso = dr.GetOrdinal("QPESO");
            int ordUMVolume = dr.GetOrdinal("CUNMI_SVOLU");
            int ordVolume = dr.GetOrdinal("QVOLU");
            int ordPesoSpecifico = dr.GetOrdinal("QPESO_SSPEC");
            int ordSostitutivo = dr.GetOrdinal("OARTI_XSOST");
            int ordDataSostituzione = dr.GetOrdinal("DSOST_DARTI");
            int ordPuntoDiRiordino = dr.GetOrdinal("QPUNT_DRIOR");
            int ordScortaMassima = dr.GetOrdinal("QSCOR_SMAXX");
            int ordLottoMinimo = dr.GetOrdinal("QLOTT_SMINX");
            int ordLottoMassimo = dr.GetOrdinal("QLOTT_SMAXX");
            int ordLottoStandard = dr.GetOrdinal("QLOTT_SSTND");
            int ordLottoSecondario = dr.GetOrdinal("QLOTT_SECON");
            int ordLottoProduzione = dr.GetOrdinal("QLOTT_SPROD");
            int ordApprossimazioneLotto = dr.GetOrdinal("QAPPR_XLOTT");
            int ordLeadTime = dr.GetOrdinal("QGGGG_DLTIM");
            int ordTipoMagazzino = dr.GetOrdinal("CTIPO_DMAGA");
            int ordMagazzino = dr.GetOrdinal("CMAGA");
            int ordDataCreazione = dr.GetOrdinal("DINSE_IANAG");
            int ordUMDimensioni = dr.GetOrdinal("CUNMI_SDIME");
            int ordAltezza = dr.GetOrdinal("QDIME_SALTZ");
            int ordMaxBase = dr.GetOrdinal("QDIME_SMAXB");
            int ordMinBase = dr.GetOrdinal("QDIME_SMINB");
            int ordTipoLotto = dr.GetOrdinal("CTIPO_DLOTT");
            int ordNumeratoreLotto = dr.GetOrdinal("CNUME_DLOTT");
            int ordCategoriaStatistica = dr.GetOrdinal("CCATE_SSTAT");
            int ordDataCambioCategoriaGestione = dr.GetOrdinal("DCAMB_SGESA");
            int ordCategoriaScontoAcquistoRif = dr.GetOrdinal("CCATE_SSCAC_R");
            int ordCodiceEsteso = dr.GetOrdinal("CARTI_SLUNG");
            int ordTipoCentroDiCosto = dr.GetOrdinal("CTIPO_DCDCX");
            int ordCentroDiCosto = dr.GetOrdinal("CCDCX");
            int ordPrezzoModificabile = dr.GetOrdinal("BMAGA_SOBBL");
            int ordInEsaurimento = dr.GetOrdinal("BESAU");
            int ordEsclusoInRicerca = dr.GetOrdinal("BINSE_INOCL");
            int ordArticoloXGruppo = dr.GetOrdinal("OARTI_XGRUP");
            int ordPathFoto = dr.GetOrdinal("TPATH_DFOTO");
            int ordUsatoXCodifica = dr.GetOrdinal("BUSAT_XCODI");
            int ordNuovo = dr.GetOrdinal("BNUOV");
            int ordStagionale = dr.GetOrdinal("BSTAG");
            int ordSuPrenotazione = dr.GetOrdinal("BPREN");
            int ordBloccatoXCatalogo = dr.GetOrdinal("BBLOC_XCATA");
            int ordCatalogo = dr.GetOrdinal("CCATA");
            int ordNumeratoreTaglie = dr.GetOrdinal("CNUME_DTAGL");
            int ordGestitoATaglie = dr.GetOrdinal("BATTI_STAGL");
            int ordGestitoAColori = dr.GetOrdinal("BATTI_SCOLO");
            int ordDescrizioneEsterna = dr.GetOrdinal("TARTI_SESTE");
            // Despite its ord prefix this holds a row count, not a column position; it is read
            // once per call from the environment parameters.
            int ordNumeroMaxRows = Ambiente.ParametriDAL.NumeroMassimoArticoliInRicerca;
            while (dr.Read())
            {
                // The check runs before the current row is added, so the list can hold one article
                // more than the limit: with a limit of 100, rows 1 to 101 are added and the
                // exception is thrown only if a 102nd row is read. A result of exactly 101 rows
                // comes back without error.
                if (ret.Count > ordNumeroMaxRows && !IsEvitaControlloLimiteMax)
                {
                    throw new MyMbTooManyRowsException(ordNumeroMaxRows);
                }
                // A new Articolo is created for every row, so each list entry is a separate
                // object; the variable declared before the loop only holds the current one.
                MioArticolo = new Articolo();
                // Text columns go through Convert.ToString, which turns a database null into an
                // empty string, so a null column never leaves these string properties null.
                MioArticolo.CodiceInterno = Convert.ToString(dr[ordCodiceInterno]);
                MioArticolo.Codice = Convert.ToString(dr[ordCodice]);
                MioArticolo.Descrizione = Convert.ToString(dr[ordDescrizione]);
                MioArticolo.CodiceMarca = Convert.ToString(dr[ordCodiceMarca]);
                MioArticolo.UM = Convert.ToString(dr[ordUM]);
                // Only the decimal-places count gets an explicit null guard, defaulting to 0;
                // Convert.ToInt32 on DBNull would throw.
                MioArticolo.NrDecimaliXUM = dr[ordNrDecimaliXUM] == DBNull.Value ? 0 : Convert.ToInt32(dr[ordNrDecimaliXUM]);
                MioArticolo.CodiceCategoriaScontoVendita = Convert.ToString(dr[ordCategoriaScontoVendita]);
                MioArticolo.CodiceIVA = Convert.ToString(dr[ordCodiceIVA]);
                MioArticolo.FlagAgevolazioneIVA = Convert.ToString(dr[ordAgevolazioneIVA]);
                MioArticolo.CodiceStatoArticolo = Convert.ToString(dr[ordStatoArticolo]);
                // Convert.ToDecimal throws InvalidCastException on DBNull, so this and the other
                // unguarded quantity columns must never be null in the query result, or the whole
                // read fails on that row.
                MioArticolo.QtaLottoCommerciale = Convert.ToDecimal(dr[ordLottoCommerciale]);
                MioArticolo.CodiceEsterno = Convert.ToString(dr[ordCodiceEsterno]);
                MioArticolo.CodiceCategoriaGestione = Convert.ToString(dr[ordCategoriaGestione]);
                MioArticolo.CodiceCategoriaCriticita = Convert.ToString(dr[ordCategoriaCriticita]);
                MioArticolo.QtaScortaMinima = Convert.ToDecimal(dr[ordScortaMinima]);
                MioArticolo.FlagArticoloEffettivo = Convert.ToString(dr[ordArticoloEffettivo]);
                MioArticolo.FlagArticoloPrototipo = Convert.ToString(dr[ordArticoloPrototipo]);
                MioArticolo.CodiceTipoArticolo = Convert.ToString(dr[ordTipoArticolo]);
                MioArticolo.CodiceCategoriaControPartitaAcquisto = Convert.ToString(dr[ordControPartitaAcquisto]);
                MioArticolo.CodiceNumeratoreContabilitaAcquisto = Convert.ToString(dr[ordNumeratoreAcquisto]);
                MioArticolo.ContoContabilitaAcquisto = Convert.ToString(dr[ordContoAcquisto]);
                MioArticolo.CodiceCategoriaControPartitaVendita = Convert.ToString(dr[ordControPartitaVendita]);
                MioArticolo.CodiceNumeratoreContabilitaVendita = Convert.ToString(dr[ordNumeratoreVendita]);
                MioArticolo.ContoContabilitaVendita = Convert.ToString(dr[ordContoVendita]);
                MioArticolo.CodiceCategoriaProvvigionale = Convert.ToString(dr[ordCategoriaProvvigionale]);
                MioArticolo.CodiceCategoriaScontoAcquisto = Convert.ToString(dr[ordCategoriaScontoAcquisto]);
                MioArticolo.CodiceArticoloInternoRifDistintaBase = Convert.ToString(dr[ordRifDistintaBase]);
                MioArticolo.CodiceArticoloInternoRiferimento = Convert.ToString(dr[ordRiferimento]);
                MioArticolo.UMPeso = Convert.ToString(dr[ordUMPeso]);
                MioArticolo.QtaPeso = Convert.ToDecimal(dr[ordPeso]);
                MioArticolo.UMVolume = Convert.ToString(dr[ordUMVolume]);
                MioArticolo.QtaVolume = Convert.ToDecimal(dr[ordVolume]);
                MioArticolo.QtaPesoSpecifico = Convert.ToDecimal(dr[ordPesoSpecifico]);
                MioArticolo.CodiceArticoloInternoSostitutivo = Convert.ToString(dr[ordSostitutivo]);
                // The as cast yields null both for a database null and for any stored value that
                // is not a boxed DateTime, such as a date kept as text, instead of throwing.
                MioArticolo.DataSostituzione = dr[ordDataSostituzione] as DateTime?;
                MioArticolo.QtaPuntoDiRiordino = Convert.ToDecimal(dr[ordPuntoDiRiordino]);
                MioArticolo.QtaScortaMassima = Convert.ToDecimal(dr[ordScortaMassima]);
                MioArticolo.QtaLottoMinimo = Convert.ToDecimal(dr[ordLottoMinimo]);
                MioArticolo.QtaLottoMassimo = Convert.ToDecimal(dr[ordLottoMassimo]);
                MioArticolo.QtaLottoStandard = Convert.ToDecimal(dr[ordLottoStandard]);
                MioArticolo.QtaLottoSecondario = Convert.ToDecimal(dr[ordLottoSecondario]);
                MioArticolo.QtaLottoProduzione = Convert.ToDecimal(dr[ordLottoProduzione]);
                MioArticolo.QtaApprossimazioneLotto = Convert.ToDecimal(dr[ordApprossimazioneLotto]);
                MioArticolo.QtaLeadTime = Convert.ToDecimal(dr[ordLeadTime]);
                MioArticolo.CodiceTipoMagazzino = Convert.ToString(dr[ordTipoMagazzino]);
                MioArticolo.CodiceMagazzino = Convert.ToString(dr[ordMagazzino]);
                MioArticolo.DataCreazione = dr[ordDataCreazione] as DateTime?;
                MioArticolo.UMDimensioni = Convert.ToString(dr[ordUMDimensioni]);
                // The three dimension columns go through the GetDecimalWithNulleq0 extension
                // rather than Convert.ToDecimal like the other quantities.
                MioArticolo.QtaDimensioneAltezza = dr[ordAltezza].GetDecimalWithNulleq0();
                MioArticolo.QtaDimensioneMaxBase = dr[ordMaxBase].GetDecimalWithNulleq0();
                MioArticolo.QtaDimensioneMinBase = dr[ordMinBase].GetDecimalWithNulleq0();
                MioArticolo.CodiceTipoLotto = Convert.ToString(dr[ordTipoLotto]);
                MioArticolo.CodiceNumeratoreLotto = Convert.ToString(dr[ordNumeratoreLotto]);
                MioArticolo.CodiceCategoriaStatistica = Convert.ToString(dr[ordCategoriaStatistica]);
                MioArticolo.DataCambioCategoriaGestione = dr[ordDataCambioCategoriaGestione] as DateTime?;
                MioArticolo.CodiceCategoriaScontoAcquistoRiferimento = Convert.ToString(dr[ordCategoriaScontoAcquistoRif]);
                MioArticolo.CodiceEsteso = Convert.ToString(dr[ordCodiceEsteso]);
                MioArticolo.CodiceTipoCentroDiCosto = Convert.ToString(dr[ordTipoCentroDiCosto]);
                MioArticolo.CodiceCentroDiCosto = Convert.ToString(dr[ordCentroDiCosto]);
                // Yes/no columns are stored as text: only an exact uppercase S gives true, while a
                // null (an empty string after conversion), a lowercase s or any other value gives
                // false.
                MioArticolo.IsPrezzoModificabile = Convert.ToString(dr[ordPrezzoModificabile]) == "S";

                // The explicit DBNull branch gives the same result as the one-line flags around
                // it, since a null would convert to an empty string and compare false anyway.
                if (dr[ordInEsaurimento] == DBNull.Value)
                {
                    MioArticolo.IsInEsaurimento = false;
                }
                else
                {
                    MioArticolo.IsInEsaurimento = Convert.ToString(dr[ordInEsaurimento]) == "S";
                }
                if (dr[ordEsclusoInRicerca] == DBNull.Value)
                {
                    MioArticolo.IsEsclusoDaRicerca = false;
                }
                else
                {
                    // This flag reads the opposite way from the others: the article counts as
                    // excluded from searches only when the column holds N, while S, null or any
                    // other value leaves it searchable.
                    MioArticolo.IsEsclusoDaRicerca = Convert.ToString(dr[ordEsclusoInRicerca]) == "N";
                }
                MioArticolo.CodiceInternoArticoloXgruppo = Convert.ToString(dr[ordArticoloXGruppo]);
                MioArticolo.PathFoto = Convert.ToString(dr[ordPathFoto]);
                MioArticolo.IsUsatoXCodificaNuoviArticoli = Convert.ToString(dr[ordUsatoXCodifica]) == "S";
                MioArticolo.IsNuovo = Convert.ToString(dr[ordNuovo]) == "S";
                MioArticolo.IsStagionale = Convert.ToString(dr[ordStagionale]) == "S";
                MioArticolo.IsSuPrenotazione = Convert.ToString(dr[ordSuPrenotazione]) == "S";
                MioArticolo.IsBloccatoXUsoCatalogo = Convert.ToString(dr[ordBloccatoXCatalogo]) == "S";
                MioArticolo.CodiceCatalogo = Convert.ToString(dr[ordCatalogo]);
                MioArticolo.CodiceNumeratoreTaglie = Convert.ToString(dr[ordNumeratoreTaglie]);
                MioArticolo.IsGestitoATaglie = Convert.ToString(dr[ordGestitoATaglie]) == "S";
                MioArticolo.IsGestitoAColori = Convert.ToString(dr[ordGestitoAColori]) == "S";
                // Unlike the other text fields, the external description is read through the
                // GetString extension with false as its argument.
                MioArticolo.DescrizioneEsterna = dr[ordDescrizioneEsterna].GetString(false);
                ret.Add(MioArticolo);
            }
            // A reader with no rows yields an empty list, not null.
            return ret;
        }

        /// <summary>
        /// Returns one item per matching row of MYSGRXAR for the current user's company, each
        /// holding the article's internal code and its ten group codes. With a null or empty code
        /// every article of the company is returned; otherwise only rows for that internal code are
        /// returned.
        /// </summary>
        public List<StrutturaAlberoGruppiXArticolo> GetStrutturaAlberoGruppiXArticolo(string CodiceInternoArticolo)
        {
            List<StrutturaAlberoGruppiXArticolo> ret = new List<StrutturaAlberoGruppiXArticolo>();
            // The company filter is always present, so the WHERE clause always exists and the
            // optional article filter can simply be appended with AND.
            string SQL = @" SELECT
									    ANA.OARTI
									   ,ANA.CGRUP_DARTI_0
									   ,ANA.CGRUP_DARTI_1
									   ,ANA.CGRUP_DARTI_2
									   ,ANA.CGRUP_DARTI_3
									   ,ANA.CGRUP_DARTI_4
									   ,ANA.CGRUP_DARTI_5
									   ,ANA.CGRUP_DARTI_6
									   ,ANA.CGRUP_DARTI_7
									   ,ANA.CGRUP_DARTI_8
									   ,ANA.CGRUP_DARTI_9
									FROM
									    MYSGRXAR ANA
									WHERE
									    ANA.CSOCI = @csoci";
            // The same test guards both the appended condition and the parameter added below,
            // keeping the @oarti placeholder and its value in step; changing one without the other
            // would leave a placeholder without a value or a parameter the statement never uses.
            if (!string.IsNullOrEmpty(CodiceInternoArticolo))
            {
                SQLUtility.AccodaSQLStatement(ref SQL, "AND ANA.OARTI = @oarti");
            }
            // The using blocks dispose only the command and the reader; the connection comes from
            // SQLiteSingleConnection and is not closed or disposed here.
            using (var CMD = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(CMD, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                if (!string.IsNullOrEmpty(CodiceInternoArticolo))
                {
                    SupportDAL.AddParameter(CMD, "oarti", CodiceInternoArticolo);
                }
                using (SqliteDataReader DataReader = SupportDAL.GetDataReader(CMD))
                {
                // Rows are read in the order SQLite returns them; no ORDER BY is given, so callers
                // should not rely on any particular order.
                while (DataReader.Read())
                {
                    StrutturaAlberoGruppiXArticolo MyItem = new StrutturaAlberoGruppiXArticolo();
                    MyItem.CodiceInternoArticolo = DataReader["OARTI"].GetString(false);
                    // Group codes fill positions 0 to 9 in column order, so GruppiArticolo must
                    // already have at least ten slots when a new item is created. The second value
                    // of each pair is left empty because no group description is read here.
                    MyItem.GruppiArticolo[0] = new CoppiaValori(DataReader["CGRUP_DARTI_0"].GetString(false), string.Empty);
                    MyItem.GruppiArticolo[1] = new CoppiaValori(DataReader["CGRUP_DARTI_1"].GetString(false), string.Empty);
                    MyItem.GruppiArticolo[2] = new CoppiaValori(DataReader["CGRUP_DARTI_2"].GetString(false), string.Empty);
                    MyItem.GruppiArticolo[3] = new CoppiaValori(DataReader["CGRUP_DARTI_3"].GetString(false), string.Empty);
                    MyItem.GruppiArticolo[4] = new CoppiaValori(DataReader["CGRUP_DARTI_4"].GetString(false), string.Empty);
                    MyItem.GruppiArticolo[5] = new CoppiaValori(DataReader["CGRUP_DARTI_5"].GetString(false), string.Empty);
                    MyItem.GruppiArticolo[6] = new CoppiaValori(DataReader["CGRUP_DARTI_6"].GetString(false), string.Empty);
                    MyItem.GruppiArticolo[7] = new CoppiaValori(DataReader["CGRUP_DARTI_7"].GetString(false), string.Empty);
                    MyItem.GruppiArticolo[8] = new CoppiaValori(DataReader["CGRUP_DARTI_8"].GetString(false), string.Empty);
                    MyItem.GruppiArticolo[9] = new CoppiaValori(DataReader["CGRUP_DARTI_9"].GetString(false), string.Empty);
                    ret.Add(MyItem);
                }
                }
            }
            return ret;
        }

        /// <summary>
        /// Convenience overload for the common search: the limit switch and the fourteen string
        /// criteria are passed on unchanged and in the same order, and the wider overload receives
        /// null for every further criterion, plus fixed boolean values.
        /// </summary>
        public List<Articolo> GetListaArticolo(bool IsEvitaControlloLimiteMax,
                                               ParametroRicercaStringa codice,
                                               ParametroRicercaStringa codiceArticoloCliente,
                                               ParametroRicercaStringa descrizioneArticoloCliente,
                                               ParametroRicercaStringa codiceInternoCliente,
                                               ParametroRicercaStringa codiceArticoloFornitore,
                                               ParametroRicercaStringa barcode,
                                               ParametroRicercaStringa codiceInterno,
                                               ParametroRicercaStringa descrizione,
                                               ParametroRicercaStringa codiceStatoArticolo,
                                               ParametroRicercaStringa codiceCategoriaGestione,
                                               ParametroRicercaStringa codiceTipoArticolo,
                                               ParametroRicercaStringa CodiceEsteso,
                                               ParametroRicercaStringa codiceGruppo,
                                               ParametroRicercaStringa codiceMarca)
        {
            // These positional arguments must line up exactly with the wider overload's parameter
            // list. Inserting a parameter there shifts every null and boolean after it, so the
            // literals false, true, false, false have to be checked again whenever that signature
            // changes.
            return GetListaArticolo(IsEvitaControlloLimiteMax, codice, codiceArticoloCliente, descrizioneArticoloCliente, codiceInternoCliente, codiceArticoloFornitore, barcode, codiceInterno, descrizione, codiceStatoArticolo, codiceCategoriaGestione, codiceTipoArticolo, CodiceEsteso, codiceGruppo, codiceMarca, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, false, null, null, true, false, false, null, null, null);
        }
    }
}
