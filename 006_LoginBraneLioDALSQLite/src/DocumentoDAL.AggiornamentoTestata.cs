/*
 * Overwrites, updates and deletes document header rows in the SQLite table A_MYTESDOC, and in one
 * delete case removes a row from MYORCLTE instead. Each method follows the same steps: build a
 * parameterized command on the connection from
 * SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString), bind the current user's
 * company code plus the row key, run ExecuteNonQuery, and let the using block dispose the command.
 * Rows are found by CSOCI, OELEN and NPROG_IELEN, except in the definitive branch of
 * DeleteTestata. Every UPDATE here also stamps DAGGI with SQLite's local current time. No method
 * reads the affected-row count, so a key that matches nothing finishes without any signal.
 */
using System;
using Mono.Data.Sqlite;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : IDocumentoDAL
    {
        /// <summary>
        /// Rewrites every column in the SET list of one header row. Columns that have no matching
        /// argument, such as the exchange, bank, carrier detail, delivery day and opening hour
        /// columns, get fixed empty strings or nulls, so each call clears whatever those columns
        /// held before. The row is chosen by the current user's company plus IdElaborazione and
        /// ProgressivoElaborazione. Parameters are bound by name, so the argument order does not
        /// need to match the column order in the SQL.
        /// </summary>
        public void UpdateTestata(int IdElaborazione, int ProgressivoElaborazione, string StatoElaborazione, string TipoDocumento, string CausaleDocumentoDefinitivo, int AnnoDocumentoDefinitivo, int NumeroDocumentoDefinitivo, DateTime DataRegistrazione, string CodiceSoggettoInterno, string CodiceIndirizzoInterno, string DescrizioneDocumento, string NotaDocumento, string CodicePuntoVendita, string CodiceTipoMagazzino, string CodiceMagazzino, string CodiceValuta, string TipoListinoBase, string CodiceListinoBase, string TipoListinoPersonalizzato, string CodiceListinoPersonalizzato, string TipoListinoPromozionale, string CodiceListinoPromozionale, DateTime DataPrezzatura, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string CodiceIVA, string CodiceModalitaPagamento, string CodicePorto, string CodiceInternoVettore, string CodiceTrasporto, string StatoTestata, DateTime DataConsegna, string TipoSaldoOrdine, string NotaXVettore, bool IsBloccoPrelievo, string NotaEstesa, long IdOrdineXCliente, string SuffissoOrdineXcliente, string CodiceRiferimentoAziendale, string CodiceGiroDiConsegna, string TipoRigaDefault, string CodiceAgenteInterno, DateTime? DataDocumentoXCliente, string NotaDiTestataXRighe, bool IsOrdineTemplate, string TitoloTemplate, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, bool IsOrdineChiuso, string canaleDiProvenienza, string notaDiPagamento)
        {
			// Each @name in this statement has a matching AddParameter call below. A column added
			// to or removed from the SET list needs its binding added or removed as well. DAGGI is
			// computed by SQLite itself, not passed in, so it takes the database clock in local
			// time.
			using (SqliteCommand AUpdTestata = SQLiteUtility.SQLiteCommand( @" UPDATE A_MYTESDOC SET 
                                                 CSTAT_DELAB = @cstat_delab
                                                ,CTIPO_DDOCU = @ctipo_ddocu
                                                ,CCAUS_SDOCU = @ccaus_sdocu
                                                ,YCALE = @ycale
                                                ,NPROT_DDOCU = @nprot_ddocu
                                                ,DREGI_DDOCU = @dregi_ddocu
                                                ,CANAG_SCLIE = @canag_sclie
                                                ,CINDI_DCLIE = @cindi_dclie
                                                ,DDOCU = @ddocu
                                                ,NDOCU = @ndocu
                                                ,NDOCU_SSUFF = @ndocu_ssuff
                                                ,TDOCU = @tdocu
                                                ,TNOTA_DDOCU = @tnota_ddocu
                                                ,CPVEN = @cpven
                                                ,CTIPO_DMAGA = @ctipo_dmaga
                                                ,CMAGA = @cmaga
                                                ,CVALU = @cvalu
                                                ,ACAMB = @acamb
                                                ,CVALU_SEURO = @cvalu_seuro
                                                ,ACAMB_SEURO = @acamb_seuro
                                                ,CTIPO_DLIST = @ctipo_dlist
                                                ,CLIST = @clist
                                                ,CTIPO_DLIST_P = @ctipo_dlist_p
                                                ,CLIST_SPERS = @clist_spers
                                                ,CTIPO_DLIST_Z = @ctipo_dlist_z
                                                ,CLIST_SPROM = @clist_sprom
                                                ,DPRZC_DDOCU = @dprzc_ddocu
                                                ,PSCON_ORICA_1 = @pscon_orica_1
                                                ,PSCON_ORICA_2 = @pscon_orica_2
                                                ,PSCON_ORICA_3 = @pscon_orica_3
                                                ,PSCON_ORICA_4 = @pscon_orica_4
                                                ,PSCON_ORICA_5 = @pscon_orica_5
                                                ,PSCON_ORICA_6 = @pscon_orica_6
                                                ,CAIVA = @caiva
                                                ,CMPAG = @cmpag
                                                ,CANAG_SBANC = @canag_sbanc
                                                ,CINDI_DBANC = @cindi_dbanc
                                                ,CABIX = @cabix
                                                ,CCABX = @ccabx
                                                ,TBANC_SNCOD = @tbanc_sncod
                                                ,CPORT = @cport
                                                ,CANAG_SVETT = @canag_svett
                                                ,CAUTI_DVETT = @cauti_dvett
                                                ,CMEZZ_DVETT = @cmezz_dvett
                                                ,CANAG_SSPED = @canag_ssped
                                                ,TNOTA_XVETT = @tnota_xvett
                                                ,CTRAS = @ctras
                                                ,CGIRO_DCONS = @cgiro_dcons
                                                ,ASPES_XTRAS = @aspes_xtras
                                                ,PSPES_XTRAS = @pspes_xtras
                                                ,BGIOR_DCONS_1 = @bgior_dcons_1
                                                ,BGIOR_DCONS_2 = @bgior_dcons_2
                                                ,BGIOR_DCONS_3 = @bgior_dcons_3
                                                ,BGIOR_DCONS_4 = @bgior_dcons_4
                                                ,BGIOR_DCONS_5 = @bgior_dcons_5
                                                ,BGIOR_DCONS_6 = @bgior_dcons_6
                                                ,BGIOR_DCONS_7 = @bgior_dcons_7
                                                ,HAPER_SMATT = @haper_smatt
                                                ,HCHIU_SMATT = @hchiu_smatt
                                                ,HAPER_SPOME = @haper_spome
                                                ,HCHIU_SPOME = @hchiu_spome
                                                ,BTIPO_DSAOR = @btipo_dsaor
                                                ,CSTAT_DTESD = @cstat_dtesd
                                                ,DSCAD_DRIGD = @dscad_drigd
                                                ,BBLOC_DPREL = @bbloc_dprel
                                                ,CALLE = @calle
                                                ,CDIVI = @cdivi
                                                ,CUSER = @cuser
                                                ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                                ,TNOTA_SLUNG = @tnota_slung
                                                ,CRIAZ_PINDI = @criaz_pindi
                                                ,CTIPO_DRIGD_D = @ctipo_drigd_d
                                                ,CANAG_SAGEN = @canag_sagen
                                                ,TNOTA_SRIGD = @tnota_srigd
                                                ,BUSAT_XMODE = @busat_xmode
                                                ,KTITO_DMODE = @ktito_dmode
                                                ,CCONT_SCOMM = @ccont_scomm
                                                ,CANOM_DDOCU = @canom_ddocu
                                                ,TANOM_DDOCU = @tanom_ddocu
                                                ,BCHIU_DTESD = @bchiu_dtesd
                                                ,CCANA_DPROV = @ccana_dprov
                                                ,TNOTA_DPAGA = @tnota_dpaga
                                              WHERE CSOCI = @csoci
                                                AND OELEN = @oelen
                                                AND NPROG_IELEN = @nprog_ielen ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Flag is never reassigned, so CALLE is written as 0 on every call to this method.
                int Flag = 0;

                // The company code comes from Ambiente.UtenteCorrente and not from an argument.
                // The same IdElaborazione and ProgressivoElaborazione therefore match a different
                // row, or no row, when another company's user is current.
                SupportDAL.AddParameter(AUpdTestata, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(AUpdTestata, "oelen", IdElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "cstat_delab", StatoElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "ctipo_ddocu", TipoDocumento);
                SupportDAL.AddParameter(AUpdTestata, "ccaus_sdocu", CausaleDocumentoDefinitivo);
                // Zero means "no definitive year" and is stored as NULL, not as 0. For example,
                // AnnoDocumentoDefinitivo = 0 binds ycale to a null int?, while any nonzero year
                // is bound as given.
                if (AnnoDocumentoDefinitivo == 0)
                    SupportDAL.AddParameter(AUpdTestata, "ycale", (int?)null);
                else
                    SupportDAL.AddParameter(AUpdTestata, "ycale", AnnoDocumentoDefinitivo);
                // Same zero-to-NULL rule for the definitive document number:
                // NumeroDocumentoDefinitivo = 0 gives NULL in NPROT_DDOCU, and any other value is
                // written unchanged.
                if (NumeroDocumentoDefinitivo == 0)
                    SupportDAL.AddParameter(AUpdTestata, "nprot_ddocu", (int?)null);
                else
                    SupportDAL.AddParameter(AUpdTestata, "nprot_ddocu", NumeroDocumentoDefinitivo);
                // No zero-to-null mapping is applied to DataRegistrazione. A default DateTime is
                // passed through as a value, unlike the nullable DataDocumentoXCliente handled
                // below.
                SupportDAL.AddParameter(AUpdTestata, "dregi_ddocu", DataRegistrazione);
                SupportDAL.AddParameter(AUpdTestata, "canag_sclie", CodiceSoggettoInterno);
                SupportDAL.AddParameter(AUpdTestata, "cindi_dclie", CodiceIndirizzoInterno);
                // When DataDocumentoXCliente has no value, an explicitly typed null DateTime? is
                // bound. Otherwise the nullable itself is passed to DDOCU.
                if (!DataDocumentoXCliente.HasValue)
                    SupportDAL.AddParameter(AUpdTestata, "ddocu", (DateTime?)null);
                else
                    SupportDAL.AddParameter(AUpdTestata, "ddocu", DataDocumentoXCliente);
                // IdOrdineXCliente is a long, so the null form here is long?. A value of 0 stores
                // NULL in NDOCU, and any other value is stored as is.
                if (IdOrdineXCliente == 0)
                    SupportDAL.AddParameter(AUpdTestata, "ndocu", (long?)null);
                else
                    SupportDAL.AddParameter(AUpdTestata, "ndocu", IdOrdineXCliente);
                SupportDAL.AddParameter(AUpdTestata, "ndocu_ssuff", SuffissoOrdineXcliente);
                SupportDAL.AddParameter(AUpdTestata, "tdocu", DescrizioneDocumento);
                SupportDAL.AddParameter(AUpdTestata, "tnota_ddocu", NotaDocumento);
                SupportDAL.AddParameter(AUpdTestata, "cpven", CodicePuntoVendita);
                SupportDAL.AddParameter(AUpdTestata, "ctipo_dmaga", CodiceTipoMagazzino);
                SupportDAL.AddParameter(AUpdTestata, "cmaga", CodiceMagazzino);
                SupportDAL.AddParameter(AUpdTestata, "cvalu", CodiceValuta);
                // The exchange-rate columns ACAMB and ACAMB_SEURO are set to null, and CVALU_SEURO
                // to an empty string, whatever currency CodiceValuta names.
                SupportDAL.AddParameter(AUpdTestata, "acamb", (decimal?)null);
                SupportDAL.AddParameter(AUpdTestata, "cvalu_seuro", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "acamb_seuro", (decimal?)null);
                SupportDAL.AddParameter(AUpdTestata, "ctipo_dlist", TipoListinoBase);
                SupportDAL.AddParameter(AUpdTestata, "clist", CodiceListinoBase);
                SupportDAL.AddParameter(AUpdTestata, "ctipo_dlist_p", TipoListinoPersonalizzato);
                SupportDAL.AddParameter(AUpdTestata, "clist_spers", CodiceListinoPersonalizzato);
                SupportDAL.AddParameter(AUpdTestata, "ctipo_dlist_z", TipoListinoPromozionale);
                SupportDAL.AddParameter(AUpdTestata, "clist_sprom", CodiceListinoPromozionale);
                SupportDAL.AddParameter(AUpdTestata, "dprzc_ddocu", DataPrezzatura);
                // The six discount-or-surcharge percentages are written one per column in order,
                // with no zero-to-null mapping, so 0 is stored as 0.
                SupportDAL.AddParameter(AUpdTestata, "pscon_orica_1", ScontoORicarica1);
                SupportDAL.AddParameter(AUpdTestata, "pscon_orica_2", ScontoORicarica2);
                SupportDAL.AddParameter(AUpdTestata, "pscon_orica_3", ScontoORicarica3);
                SupportDAL.AddParameter(AUpdTestata, "pscon_orica_4", ScontoORicarica4);
                SupportDAL.AddParameter(AUpdTestata, "pscon_orica_5", ScontoORicarica5);
                SupportDAL.AddParameter(AUpdTestata, "pscon_orica_6", ScontoORicarica6);
                SupportDAL.AddParameter(AUpdTestata, "caiva", CodiceIVA);
                SupportDAL.AddParameter(AUpdTestata, "cmpag", CodiceModalitaPagamento);
                // The five bank-related columns have no argument and are cleared to empty strings
                // on every full update.
                SupportDAL.AddParameter(AUpdTestata, "canag_sbanc", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "cindi_dbanc", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "cabix", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "ccabx", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "tbanc_sncod", string.Empty);
                // CodicePorto is written here as well as by UpdatePortoTestata. A later full
                // update overwrites a value set by that narrower method.
                SupportDAL.AddParameter(AUpdTestata, "cport", CodicePorto);
                SupportDAL.AddParameter(AUpdTestata, "canag_svett", CodiceInternoVettore);
                // Only the carrier code comes from an argument. The two carrier detail columns and
                // CANAG_SSPED are cleared to empty strings.
                SupportDAL.AddParameter(AUpdTestata, "cauti_dvett", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "cmezz_dvett", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "canag_ssped", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "tnota_xvett", NotaXVettore);
                SupportDAL.AddParameter(AUpdTestata, "ctras", CodiceTrasporto);
                SupportDAL.AddParameter(AUpdTestata, "cgiro_dcons", CodiceGiroDiConsegna);
                // The transport cost amount is taken from the argument, while the companion
                // PSPES_XTRAS column is set to null on every call.
                SupportDAL.AddParameter(AUpdTestata, "aspes_xtras", AmmontareSpeseDiTrasporto);
                SupportDAL.AddParameter(AUpdTestata, "pspes_xtras", (decimal?)null);
                // All seven delivery-day columns and the four opening and closing hour columns
                // that follow are cleared: the first group to empty strings, the second to null
                // ints.
                SupportDAL.AddParameter(AUpdTestata, "bgior_dcons_1", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "bgior_dcons_2", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "bgior_dcons_3", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "bgior_dcons_4", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "bgior_dcons_5", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "bgior_dcons_6", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "bgior_dcons_7", string.Empty);
                SupportDAL.AddParameter(AUpdTestata, "haper_smatt", (int?)null);
                SupportDAL.AddParameter(AUpdTestata, "hchiu_smatt", (int?)null);
                SupportDAL.AddParameter(AUpdTestata, "haper_spome", (int?)null);
                SupportDAL.AddParameter(AUpdTestata, "hchiu_spome", (int?)null);
                // TipoSaldoOrdine and StatoTestata are strings passed through unchanged.
                // StatoTestata goes to CSTAT_DTESD, which is a different column from the
                // CSTAT_DELAB filled from StatoElaborazione.
                SupportDAL.AddParameter(AUpdTestata, "btipo_dsaor", TipoSaldoOrdine);
                SupportDAL.AddParameter(AUpdTestata, "cstat_dtesd", StatoTestata);
                // DataConsegna is stored in DSCAD_DRIGD. Like DataRegistrazione, it is
                // non-nullable and is passed through without a null mapping.
                SupportDAL.AddParameter(AUpdTestata, "dscad_drigd", DataConsegna);
                // The bool is handed to AddParameter as a bool. The stored form depends on that
                // helper, while RendiRiporcessabileTestataInErrore writes literal 'N' into its own
                // flag columns.
                SupportDAL.AddParameter(AUpdTestata, "bbloc_dprel", IsBloccoPrelievo);
                SupportDAL.AddParameter(AUpdTestata, "calle", Flag);
                // CDIVI is set to the constant string "0" on every call, not to a number.
                SupportDAL.AddParameter(AUpdTestata, "cdivi", "0");
                // CUSER is taken from the current user's internal code. Together with DAGGI, it
                // records who last rewrote the row and when.
                SupportDAL.AddParameter(AUpdTestata, "cuser", Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(AUpdTestata, "tnota_slung", NotaEstesa);
                SupportDAL.AddParameter(AUpdTestata, "criaz_pindi", CodiceRiferimentoAziendale);
                SupportDAL.AddParameter(AUpdTestata, "ctipo_drigd_d", TipoRigaDefault);
                SupportDAL.AddParameter(AUpdTestata, "canag_sagen", CodiceAgenteInterno);
                SupportDAL.AddParameter(AUpdTestata, "tnota_srigd", NotaDiTestataXRighe);
                // IsOrdineTemplate and TitoloTemplate are written together. The title is stored
                // even when the flag is false.
                SupportDAL.AddParameter(AUpdTestata, "busat_xmode", IsOrdineTemplate);
                SupportDAL.AddParameter(AUpdTestata, "ktito_dmode", TitoloTemplate);
                SupportDAL.AddParameter(AUpdTestata, "ccont_scomm", ContrattoApplicato);
                SupportDAL.AddParameter(AUpdTestata, "canom_ddocu", CodiceAnomaliaDocumento);
                SupportDAL.AddParameter(AUpdTestata, "tanom_ddocu", DescrizioneAnomaliaDocumento);
                // BCHIU_DTESD is also written alone by UpdateChiusaTestata, so the two methods can
                // overwrite each other's value.
                SupportDAL.AddParameter(AUpdTestata, "bchiu_dtesd", IsOrdineChiuso);
                SupportDAL.AddParameter(AUpdTestata, "ccana_dprov", canaleDiProvenienza);
                SupportDAL.AddParameter(AUpdTestata, "tnota_dpaga", notaDiPagamento);

                // The returned row count is discarded. An unmatched key leaves the table unchanged
                // and raises no error here.
                AUpdTestata.ExecuteNonQuery();
			}
		}	

        /// <summary>
        /// Updates only the CPORT column and the DAGGI timestamp of one header row and leaves every
        /// other column as it was. This is unlike UpdateTestata, which rewrites all of them.
        /// </summary>
        public void UpdatePortoTestata(int IdElaborazione, int ProgressivoElaborazione, string CodicePorto)
        {
			using (SqliteCommand AUpdTestata = SQLiteUtility.SQLiteCommand( @" UPDATE A_MYTESDOC SET                                                  
                                                   CPORT = @cport
                                                  ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                              WHERE CSOCI = @csoci
                                                AND OELEN = @oelen
                                                AND NPROG_IELEN = @nprog_ielen ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The same three-part key as the full update is used: company from the current
                // user, plus the two elaboration numbers.
                SupportDAL.AddParameter(AUpdTestata, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(AUpdTestata, "oelen", IdElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "cport", CodicePorto);

                AUpdTestata.ExecuteNonQuery();
			}
		}		

        /// <summary>
        /// Despite its parameter name, StatoTestata is written to CSTAT_DELAB. That is the column
        /// UpdateTestata fills from StatoElaborazione, not CSTAT_DTESD.
        /// </summary>
        public void UpdateStatoElaborazioneTestata(int IdElaborazione, int ProgressivoElaborazione, string StatoTestata)
        {
			using (SqliteCommand AUpdTestata = SQLiteUtility.SQLiteCommand( @" UPDATE A_MYTESDOC SET                                                  
                                                   CSTAT_DELAB = @cstat_delab
                                                  ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                              WHERE CSOCI = @csoci
                                                AND OELEN = @oelen
                                                AND NPROG_IELEN = @nprog_ielen ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(AUpdTestata, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(AUpdTestata, "oelen", IdElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "nprog_ielen", ProgressivoElaborazione);
                // Only the status string and DAGGI change. The caller's value is bound as given.
                SupportDAL.AddParameter(AUpdTestata, "cstat_delab", StatoTestata);

                AUpdTestata.ExecuteNonQuery();
			}
		}		

        /// <summary>
        /// Sets only BCHIU_DTESD, the same column that UpdateTestata writes from IsOrdineChiuso,
        /// and refreshes DAGGI.
        /// </summary>
        public void UpdateChiusaTestata(int IdElaborazione, int ProgressivoElaborazione, bool IsOrdineChiuso)
        {
			using (SqliteCommand AUpdTestata = SQLiteUtility.SQLiteCommand( @" UPDATE A_MYTESDOC SET                                                  
                                                   BCHIU_DTESD = @bchiu_dtesd
                                                  ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                              WHERE CSOCI = @csoci
                                                AND OELEN = @oelen
                                                AND NPROG_IELEN = @nprog_ielen ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(AUpdTestata, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(AUpdTestata, "oelen", IdElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "bchiu_dtesd", IsOrdineChiuso);

                AUpdTestata.ExecuteNonQuery();
			}
		}		

        /// <summary>
        /// Writes only TNOTA_SRIGD, the column UpdateTestata fills from NotaDiTestataXRighe, so a
        /// later full update replaces a note set here.
        /// </summary>
        public void UpdateNotaDiTestataXRighe(int IdElaborazione, int ProgressivoElaborazione, string Nota)
        {
			using (SqliteCommand AUpdTestata = SQLiteUtility.SQLiteCommand( @" UPDATE A_MYTESDOC SET                                                  
                                                   TNOTA_SRIGD = @tnota_srigd
                                                  ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                              WHERE CSOCI = @csoci
                                                AND OELEN = @oelen
                                                AND NPROG_IELEN = @nprog_ielen ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(AUpdTestata, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(AUpdTestata, "oelen", IdElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "tnota_srigd", Nota);

                AUpdTestata.ExecuteNonQuery();
			}
		}		

        /// <summary>
        /// Writes only TNOTA_SLUNG, the column UpdateTestata fills from NotaEstesa, and refreshes
        /// DAGGI.
        /// </summary>
        public void UpdateNotaLunga(int IdElaborazione, int ProgressivoElaborazione, string Nota)
        {
			using (SqliteCommand AUpdTestata = SQLiteUtility.SQLiteCommand( @" UPDATE A_MYTESDOC SET                                                  
                                                   TNOTA_SLUNG = @tnota_slung
                                                  ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                              WHERE CSOCI = @csoci
                                                AND OELEN = @oelen
                                                AND NPROG_IELEN = @nprog_ielen ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(AUpdTestata, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(AUpdTestata, "oelen", IdElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(AUpdTestata, "tnota_slung", Nota);

                AUpdTestata.ExecuteNonQuery();
			}
		}			

        /// <summary>
        /// Resets the processing-state columns of one header row so it can be handled again. The
        /// error text, start and end timestamps are nulled, and both 'N' flags are reset, whatever
        /// the current state. Rows whose NSTAT_DINOL is 10 keep that value along with OELEN_DBMSX
        /// and NPROG_IELEN_B.
        /// </summary>
        public void RendiRiporcessabileTestataInErrore(int IdElaborazione, int ProgressivoElaborazione)
        {
			// In an SQL UPDATE, every CASE reads the row's values from before the update, so the
			// order of the SET clauses does not matter. For example, a row with NSTAT_DINOL = 10
			// keeps 10, OELEN_DBMSX and NPROG_IELEN_B. A row with NSTAT_DINOL = 3 goes to 0 and
			// has both of those columns set to NULL.
			using (SqliteCommand cmdDB = SQLiteUtility.SQLiteCommand(@"   UPDATE
                                             A_MYTESDOC
                                        SET
                                            NSTAT_DINOL = CASE 
                                                              WHEN NSTAT_DINOL = 10 THEN 10
                                                              ELSE 0
                                                          END
                                           ,DINIZ_DINOL = NULL
                                           ,DFINE_DINOL = NULL
                                           ,BANNU_DINOL = 'N'
                                           ,BERRO_DINOL = 'N'
                                           ,TERRO_DINOL = NULL
                                           ,OELEN_DBMSX = CASE 
                                                              WHEN NSTAT_DINOL = 10 THEN OELEN_DBMSX
                                                              ELSE NULL
                                                          END
                                           ,NPROG_IELEN_B = CASE 
                                                                WHEN NSTAT_DINOL = 10 THEN NPROG_IELEN_B
                                                                ELSE NULL
                                                            END
                                           ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                        WHERE CSOCI = @csoci
                                        AND OELEN = @oelen
                                        AND NPROG_IELEN = @nprog_ielen ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Only the key is bound. Every new value is a literal or expression inside the
                // SQL, so a change to the reset rules is made in the statement, not in parameters.
                SupportDAL.AddParameter(cmdDB, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmdDB, "oelen", IdElaborazione);
                SupportDAL.AddParameter(cmdDB, "nprog_ielen", ProgressivoElaborazione);
                cmdDB.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Sets only the BSOSP column, which UpdateTestata does not touch, so a full update leaves
        /// the suspension flag as it was.
        /// </summary>
        public void SetSospensioneTestata(int IdElaborazione, int ProgressivoElaborazione, bool IsSospeso)
        {
			using (SqliteCommand cmdDB = SQLiteUtility.SQLiteCommand(@" UPDATE A_MYTESDOC SET                                                  
                                                   BSOSP = @bsosp
                                                  ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                              WHERE CSOCI = @csoci
                                                AND OELEN = @oelen
                                                AND NPROG_IELEN = @nprog_ielen ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmdDB, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmdDB, "oelen", IdElaborazione);
                SupportDAL.AddParameter(cmdDB, "nprog_ielen", ProgressivoElaborazione);
                // The bool is passed straight to AddParameter, so BSOSP is stored in whatever form
                // that helper uses for bool.
                SupportDAL.AddParameter(cmdDB, "bsosp", IsSospeso);

                cmdDB.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes one header by one of two keys, chosen by IsDefinitivoOProvvisorio. When it is
        /// true, the row in MYORCLTE is matched by company, causale, year and number from PkDoc,
        /// and IdElaborazione and ProgressivoElaborazione are ignored. When it is false, the row in
        /// A_MYTESDOC is matched by company and the two elaboration numbers, and PkDoc is never
        /// read. PkDoc may therefore be null in the false case but must not be null in the true
        /// case.
        /// </summary>
        public void DeleteTestata(bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc)
        {
            // The empty initial value is replaced in both branches below. The string only needs a
            // definite value before it is used.
            string sql = string.Empty;
            if (IsDefinitivoOProvvisorio)
                sql = @"DELETE FROM
                                              MYORCLTE
                                          WHERE  
                                              CSOCI = @csoci
                                          AND CCAUS_SDOCU = @ccaus_sdocu
                                          AND YCALE = @ycale
                                          AND NPROT_DDOCU = @nprot_ddocu";
            else
                sql = @"DELETE FROM
                                              A_MYTESDOC
                                          WHERE  
                                              CSOCI = @csoci
                                          AND OELEN = @oelen
                                          AND NPROG_IELEN = @nprog_ielen";

			// The same IsDefinitivoOProvvisorio test picks the statement above and the bindings
			// below. The two branches must stay in step, or the chosen statement would run with
			// parameters it does not declare.
			using (SqliteCommand AUpdTestata = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The company code is the only binding shared by both delete statements, and it
                // again comes from the current user.
                SupportDAL.AddParameter(AUpdTestata, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                if (IsDefinitivoOProvvisorio)
                {
                    // The three PkDoc fields are bound directly, with none of the zero-to-null
                    // mapping that UpdateTestata applies to year and number.
                    SupportDAL.AddParameter(AUpdTestata, "ccaus_sdocu", PkDoc.CausaleDocumento);
                    SupportDAL.AddParameter(AUpdTestata, "ycale", PkDoc.AnnoDocumento);
                    SupportDAL.AddParameter(AUpdTestata, "nprot_ddocu", PkDoc.NumeroDocumento);
                }
                else
                {
                    SupportDAL.AddParameter(AUpdTestata, "oelen", IdElaborazione);
                    SupportDAL.AddParameter(AUpdTestata, "nprog_ielen", ProgressivoElaborazione);
                }
                // This is a hard delete with no check of the affected-row count, so a key that
                // matches nothing completes without any sign.
                AUpdTestata.ExecuteNonQuery();
			}
		}
    }
}
