/*
 * Stores the rows of an elaboration's order document in the SQLite table A_MYRIGDOC, as one part
 * of the partial DocumentoDAL class. InsertRiga writes a full row from separate arguments and
 * assigns a new row number when the caller has none. UpdateRiga rewrites every non-key column of
 * an existing row from a RigaOrdine entity, and UpdateDataConsegnaRiga rewrites only the two date
 * columns. All three find a row by the same four-part key: the current user's company code, the
 * elaboration id, its progressive number and the row number. Both updates first ask IsEsisteRiga
 * whether that key exists and return false, leaving the table unchanged, when it does not. Every
 * statement runs on the connection from SQLiteSingleConnection for the environment's connection
 * string, and each sets DAGGI to SQLite's local time.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.BraneLio.DAL.Common;
using System;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;


namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : Login.BraneLio.Interface.IDocumentoDAL
    { 
        #region InsertRiga

        /// <summary>
        /// Inserts one row. IdNuovaRigaInserita is passed by ref so the caller gets back the row
        /// number actually written. A value above zero is used as given for NRIGA_DDOCU, while zero
        /// or less means no number has been chosen yet. The method returns nothing and does not
        /// check how many rows were affected, so a failed insert shows up only as an exception from
        /// ExecuteNonQuery.
        /// </summary>
        public void InsertRiga(int IdElaborazione, int ProgressivoElaborazione, ref int IdNuovaRigaInserita
                            , string StatoElaborazione
                            , string CodiceArticolo, string CodiceArticoloInterno
                            , string UMMagazzino, string UMDocumento, decimal Quantita, decimal QuantitaDocumento
                            , string CodiceValuta
                            , decimal Prezzo, decimal PrezzoInValuta, decimal PrezzoInEuro
                            , decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6
                            , string CodiceTipoListinoUsatoXPrezzatura, string CodiceListinoUsatoXPrezzatura
                            , decimal PrezzoListino, decimal PrezzoInValutaListino, decimal PrezzoInEuroListino
                            , decimal ScontoORicarica1Listino, decimal ScontoORicarica2Listino, decimal ScontoORicarica3Listino, decimal ScontoORicarica4Listino, decimal ScontoORicarica5Listino, decimal ScontoORicarica6Listino
                            , DateTime DataScadenza, DateTime DataScadenzaConfermata
                            , string CodiceIVA, string CodiceImballo, decimal QuantitaColli
                            , string CodiceTipoLotto, string CodiceLotto
                            , string TipoRiga, string FlagTipoRiga, string StatoRiga
                            , string KodiceDiRaggruppamento
                            , string Nota, string NotaLunga
                            , int IdImballo, decimal QtaXImballo, decimal NrImballi
                            , bool IsNonImpegnaDisponibilita, string CodiceInternoArticoloDiRiferimento
                            , string CodicePromozione, int? IdRigaPromozone
                            , string CodiceColore, string CodiceTaglia, string CodiceFondo, string CodiceForma
                            , int? IdRigaDiRiferimento
	                        , decimal PercentualeProvvigioneAgente
                            , bool isPrezzoNetto, bool isPrezzoNettoForzato)
        {
            // Zero and negative values both mean "no row number yet". A caller passing 0 or -1
            // gets a number from GetIdNewRigaOrdine, while a caller passing 7 inserts row 7 with
            // no lookup.
            if (IdNuovaRigaInserita <= 0)
            {
                // GetIdNewRigaOrdine receives the elaboration id and progressive number. It runs
                // before the command is built, so the nriga_ddocu parameter below and the value
                // the caller reads back through ref are the same number.
                IdNuovaRigaInserita = GetIdNewRigaOrdine(IdElaborazione, ProgressivoElaborazione);
            }


            // The column list and the VALUES list match by position, so any column added, removed
            // or moved in one list must be changed at the same place in the other. DAGGI is not a
            // parameter: SQLite evaluates DATETIME('NOW', 'LOCALTIME') when the statement runs.
            // Only the command is declared in the using statement and disposed at the end of the
            // block; the connection from SQLiteSingleConnection.GetConnection is not disposed
            // here.
            using (var Command = SQLiteUtility.SQLiteCommand(@" INSERT INTO 
                                                A_MYRIGDOC
                                                ( CSOCI
                                                 ,OELEN
                                                 ,NPROG_IELEN
                                                 ,NRIGA_DDOCU
                                                 ,CSTAT_DELAB
                                                 ,CARTI
                                                 ,OARTI
                                                 ,CUNMI_DMAGA
                                                 ,CUNMI_DDOCU
                                                 ,QMOMA
                                                 ,QMOMA_DDOCU
                                                 ,CVALU
                                                 ,ACAMB
                                                 ,APREZ
                                                 ,APREZ_IVALU
                                                 ,APREZ_IEURO
                                                 ,PSCON_ORICA_1
                                                 ,PSCON_ORICA_2
                                                 ,PSCON_ORICA_3
                                                 ,PSCON_ORICA_4
                                                 ,PSCON_ORICA_5
                                                 ,PSCON_ORICA_6
                                                 ,CTIPO_DLIST
                                                 ,CLIST
                                                 ,APREZ_SLIST
                                                 ,APREZ_IVALU_L
                                                 ,APREZ_IEURO_L
                                                 ,PSCON_SLIST_1
                                                 ,PSCON_SLIST_2
                                                 ,PSCON_SLIST_3
                                                 ,PSCON_SLIST_4
                                                 ,PSCON_SLIST_5
                                                 ,PSCON_SLIST_6
                                                 ,DSCAD_DRIGD
                                                 ,DSCAD_DRIGD_C
                                                 ,CAIVA
                                                 ,CIMBA
                                                 ,QCOLL
                                                 ,CTIPO_DLOTT
                                                 ,CLOTT
                                                 ,CTIPO_DRIGD
                                                 ,BTIPO_DRIGD
                                                 ,CSTAT_DRIGD
                                                 ,KRAGG
                                                 ,TRIGA
                                                 ,TNOTA_SLUNG
                                                 ,CALLE
                                                 ,CDIVI
                                                 ,CUSER
                                                 ,DAGGI
                                                 ,NIMBA_DARTI
                                                 ,QARTI_NIMB1
                                                 ,QIMBA
                                                 ,BSTRN_DIMPE
                                                 ,OARTI_XRIFE
                                                 ,CPROM
                                                 ,NRIGA_DPROM      
                                                 ,CCOLO
                                                 ,CTAGL
                                                 ,CFOND
                                                 ,CFORM
                                                 ,NRIGA_DDOCU_R
                                                 ,PPROV_SAGEN
                                                 ,BFORZ_SNETT
                                                 ,BPREZ_SNETT_L
                                                )
                                                VALUES
                                                ( @csoci
                                                 ,@oelen
                                                 ,@nprog_ielen
                                                 ,@nriga_ddocu
                                                 ,@cstat_delab
                                                 ,@carti
                                                 ,@oarti
                                                 ,@cunmi_dmaga
                                                 ,@cunmi_ddocu
                                                 ,@qmoma
                                                 ,@qmoma_ddocu
                                                 ,@cvalu
                                                 ,@acamb
                                                 ,@aprez
                                                 ,@aprez_ivalu
                                                 ,@aprez_ieuro
                                                 ,@pscon_orica_1
                                                 ,@pscon_orica_2
                                                 ,@pscon_orica_3
                                                 ,@pscon_orica_4
                                                 ,@pscon_orica_5
                                                 ,@pscon_orica_6
                                                 ,@ctipo_dlist
                                                 ,@clist
                                                 ,@aprez_slist
                                                 ,@aprez_ivalu_l
                                                 ,@aprez_ieuro_l
                                                 ,@pscon_slist_1
                                                 ,@pscon_slist_2
                                                 ,@pscon_slist_3
                                                 ,@pscon_slist_4
                                                 ,@pscon_slist_5
                                                 ,@pscon_slist_6
                                                 ,@dscad_drigd
                                                 ,@dscad_drigd_c
                                                 ,@caiva
                                                 ,@cimba
                                                 ,@qcoll
                                                 ,@ctipo_dlott
                                                 ,@clott
                                                 ,@ctipo_drigd
                                                 ,@btipo_drigd
                                                 ,@cstat_drigd
                                                 ,@kragg
                                                 ,@triga
                                                 ,@tnota_slung
                                                 ,@calle
                                                 ,@cdivi
                                                 ,@cuser
                                                 ,DATETIME('NOW', 'LOCALTIME')
                                                 ,@nimba_darti
                                                 ,@qarti_nimb1
                                                 ,@qimba   
                                                 ,@bstrn_dimpe                                            
                                                 ,@oarti_xrife       
                                                 ,@cprom                                            
                                                 ,@nriga_dprom
                                                 ,@ccolo
                                                 ,@ctagl
                                                 ,@cfond
                                                 ,@cform
                                                 ,@nriga_ddocu_r
                                                 ,@pprov_sagen
                                                 ,@bforz_snett
                                                 ,@bprez_snett_l
                                                )    ", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // Fixed value written to CALLE. UpdateRiga uses the same literal zero, so inserted
                // and updated rows get the same CALLE.
                int NessunaAliquota = 0;

                // INPUT
                SupportDAL.AddParameter(Command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Each name here is a placeholder from the SQL text without its @. With named
                // placeholders, the order of these calls need not follow the column order; for
                // example, nriga_ddocu is added after cstat_delab even though its column comes
                // first in the INSERT.
                SupportDAL.AddParameter(Command, "oelen", IdElaborazione);
                SupportDAL.AddParameter(Command, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(Command, "cstat_delab", StatoElaborazione);
                // This row number is either the caller's own or the one just generated above, and
                // it is the same value the caller reads back through ref.
                SupportDAL.AddParameter(Command, "nriga_ddocu", IdNuovaRigaInserita);
                SupportDAL.AddParameter(Command, "carti", CodiceArticolo);
                SupportDAL.AddParameter(Command, "oarti", CodiceArticoloInterno);
                SupportDAL.AddParameter(Command, "cunmi_dmaga", UMMagazzino);
                SupportDAL.AddParameter(Command, "cunmi_ddocu", UMDocumento);
                // The warehouse quantity and the document quantity come from separate arguments
                // here. UpdateRiga writes one quantity to both columns.
                SupportDAL.AddParameter(Command, "qmoma", Quantita);
                SupportDAL.AddParameter(Command, "qmoma_ddocu", QuantitaDocumento);
                SupportDAL.AddParameter(Command, "cvalu", CodiceValuta);
                // ACAMB is always written as null on insert. The cast gives the null argument a
                // static type, so AddParameter receives a decimal? rather than an untyped null.
                SupportDAL.AddParameter(Command, "acamb", (decimal?)null);
                // The applied price in its three forms and the six applied discount-or-surcharge
                // values fill APREZ, APREZ_IVALU, APREZ_IEURO and PSCON_ORICA_1 to 6.
                SupportDAL.AddParameter(Command, "aprez", Prezzo);
                SupportDAL.AddParameter(Command, "aprez_ivalu", PrezzoInValuta);
                SupportDAL.AddParameter(Command, "aprez_ieuro", PrezzoInEuro);
                SupportDAL.AddParameter(Command, "pscon_orica_1", ScontoORicarica1);
                SupportDAL.AddParameter(Command, "pscon_orica_2", ScontoORicarica2);
                SupportDAL.AddParameter(Command, "pscon_orica_3", ScontoORicarica3);
                SupportDAL.AddParameter(Command, "pscon_orica_4", ScontoORicarica4);
                SupportDAL.AddParameter(Command, "pscon_orica_5", ScontoORicarica5);
                SupportDAL.AddParameter(Command, "pscon_orica_6", ScontoORicarica6);
                // The list type, list code and the following list prices and discounts come from
                // the Listino arguments. They are stored apart from the applied price and
                // discounts above, so a row keeps both the price it was given and the price-list
                // values it was compared with.
                SupportDAL.AddParameter(Command, "ctipo_dlist", CodiceTipoListinoUsatoXPrezzatura);
                SupportDAL.AddParameter(Command, "clist", CodiceListinoUsatoXPrezzatura);
                SupportDAL.AddParameter(Command, "aprez_slist", PrezzoListino);
                SupportDAL.AddParameter(Command, "aprez_ivalu_l", PrezzoInValutaListino);
                SupportDAL.AddParameter(Command, "aprez_ieuro_l", PrezzoInEuroListino);
                SupportDAL.AddParameter(Command, "pscon_slist_1", ScontoORicarica1Listino);
                SupportDAL.AddParameter(Command, "pscon_slist_2", ScontoORicarica2Listino);
                SupportDAL.AddParameter(Command, "pscon_slist_3", ScontoORicarica3Listino);
                SupportDAL.AddParameter(Command, "pscon_slist_4", ScontoORicarica4Listino);
                SupportDAL.AddParameter(Command, "pscon_slist_5", ScontoORicarica5Listino);
                SupportDAL.AddParameter(Command, "pscon_slist_6", ScontoORicarica6Listino);
                // Each of the two due-date columns gets its own argument here. UpdateRiga and
                // UpdateDataConsegnaRiga instead set both columns from one date.
                SupportDAL.AddParameter(Command, "dscad_drigd", DataScadenza);
                SupportDAL.AddParameter(Command, "dscad_drigd_c", DataScadenzaConfermata);
                // VAT, packaging, lot, row type, status, grouping and note columns are copied from
                // their arguments unchanged.
                SupportDAL.AddParameter(Command, "caiva", CodiceIVA);
                SupportDAL.AddParameter(Command, "cimba", CodiceImballo);
                SupportDAL.AddParameter(Command, "qcoll", QuantitaColli);
                SupportDAL.AddParameter(Command, "ctipo_dlott", CodiceTipoLotto);
                SupportDAL.AddParameter(Command, "clott", CodiceLotto);
                SupportDAL.AddParameter(Command, "ctipo_drigd", TipoRiga);
                SupportDAL.AddParameter(Command, "btipo_drigd", FlagTipoRiga);
                SupportDAL.AddParameter(Command, "cstat_drigd", StatoRiga);
                SupportDAL.AddParameter(Command, "kragg", KodiceDiRaggruppamento);
                SupportDAL.AddParameter(Command, "triga", Nota);
                SupportDAL.AddParameter(Command, "tnota_slung", NotaLunga);
                // CALLE and CDIVI get fixed values rather than arguments. CDIVI is the string "0",
                // not the integer zero used for CALLE, and UpdateRiga writes the same pair.
                SupportDAL.AddParameter(Command, "calle", NessunaAliquota);
                SupportDAL.AddParameter(Command, "cdivi", "0");
                // CUSER records the current user's internal code. CSOCI above uses the same user's
                // company code, which is the first part of the row key.
                SupportDAL.AddParameter(Command, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                // The packaging id, quantity per package and number of packages are written as
                // given.
                SupportDAL.AddParameter(Command, "nimba_darti", IdImballo);
                SupportDAL.AddParameter(Command, "qarti_nimb1", QtaXImballo);
                SupportDAL.AddParameter(Command, "qimba", NrImballi);
                // The flag is passed as bool?, like the two flags at the end, so all three reach
                // AddParameter in the same nullable form.
                SupportDAL.AddParameter(Command, "bstrn_dimpe", (bool?)IsNonImpegnaDisponibilita);
                SupportDAL.AddParameter(Command, "oarti_xrife", CodiceInternoArticoloDiRiferimento);
                SupportDAL.AddParameter(Command, "cprom", CodicePromozione);
                // IdRigaPromozone and IdRigaDiRiferimento are int?, so a row with no promotion row
                // or no reference row passes a null value for NRIGA_DPROM or NRIGA_DDOCU_R.
                SupportDAL.AddParameter(Command, "nriga_dprom", IdRigaPromozone);
                SupportDAL.AddParameter(Command, "ccolo", CodiceColore);
                SupportDAL.AddParameter(Command, "ctagl", CodiceTaglia);
                SupportDAL.AddParameter(Command, "cfond", CodiceFondo);
                SupportDAL.AddParameter(Command, "cform", CodiceForma);
                SupportDAL.AddParameter(Command, "nriga_ddocu_r", IdRigaDiRiferimento);
		        // The agent's commission percentage is written as given. UpdateRiga reads it from
		        // riga.Provvigione instead.
		        SupportDAL.AddParameter(Command, "pprov_sagen", PercentualeProvvigioneAgente);
                // bforz_snett takes isPrezzoNettoForzato and bprez_snett_l takes isPrezzoNetto.
                // UpdateRiga keeps the same pairing, taking the first from PrezzaturaImputata and
                // the second from PrezzaturaStandard.
                SupportDAL.AddParameter(Command, "bforz_snett", (bool?)isPrezzoNettoForzato);
                SupportDAL.AddParameter(Command, "bprez_snett_l", (bool?)isPrezzoNetto);

                // A_MYRIGDOC                

                Command.ExecuteNonQuery();
            }

        }

        #endregion 


        #region UpdateRiga

        /// <summary>
        /// Rewrites every non-key column of an existing row from riga. The key is
        /// riga.IDElaborazione, ProgressivoElaborazione and IdRiga plus the current user's company
        /// code. The method returns false when IsEsisteRiga finds no such row, and true once the
        /// UPDATE has run, without checking how many rows changed. The nested objects read below
        /// must not be null: art, PrezzaturaImputata with ValutaListino, ScontiORicariche and
        /// IVAdiRiga, PrezzaturaStandard with ListinoUtilizzato and ScontiORicariche, and
        /// LottoSelezionato are all used without checks.
        /// </summary>
        public bool UpdateRiga(RigaOrdine riga)
        {
            // Provvigione is read for PPROV_SAGEN below in every case, so a missing one is
            // replaced with a new RigaProvvigioneXRigaOrdine. This assignment changes the caller's
            // object and runs before the existence check, so it stays even when the method then
            // returns false.
            if (riga.Provvigione == null)
            {
                riga.Provvigione = new RigaProvvigioneXRigaOrdine();
            }

            // The existence check is a separate query that runs before the UPDATE. A key with no
            // matching row ends the method here, and no statement reaches the table.
            if (!IsEsisteRiga(riga.IDElaborazione, riga.ProgressivoElaborazione, riga.IdRiga))
            {
                // False tells the caller that nothing was written for this key.
                return false;
            }

            // The four key columns appear only in WHERE, never in SET, so an update cannot move a
            // row to another key. Every call sets DAGGI to SQLite's local time and overwrites
            // CUSER with the user running the update, even if no other value differs.
            using (var Command = SQLiteUtility.SQLiteCommand(@" UPDATE A_MYRIGDOC SET  
                                                     CSTAT_DELAB = @cstat_delab
                                                    ,CARTI = @carti
                                                    ,OARTI = @oarti
                                                    ,CUNMI_DMAGA = @cunmi_dmaga
                                                    ,CUNMI_DDOCU = @cunmi_ddocu
                                                    ,QMOMA = @qmoma
                                                    ,QMOMA_DDOCU = @qmoma_ddocu
                                                    ,CVALU = @cvalu
                                                    ,ACAMB = @acamb
                                                    ,APREZ = @aprez
                                                    ,APREZ_IVALU = @aprez_ivalu
                                                    ,APREZ_IEURO = @aprez_ieuro
                                                    ,PSCON_ORICA_1 = @pscon_orica_1
                                                    ,PSCON_ORICA_2 = @pscon_orica_2
                                                    ,PSCON_ORICA_3 = @pscon_orica_3
                                                    ,PSCON_ORICA_4 = @pscon_orica_4
                                                    ,PSCON_ORICA_5 = @pscon_orica_5
                                                    ,PSCON_ORICA_6 = @pscon_orica_6
                                                    ,CTIPO_DLIST = @ctipo_dlist
                                                    ,CLIST = @clist
                                                    ,APREZ_SLIST = @aprez_slist
                                                    ,APREZ_IVALU_L = @aprez_ivalu_l
                                                    ,APREZ_IEURO_L = @aprez_ieuro_l
                                                    ,PSCON_SLIST_1 = @pscon_slist_1
                                                    ,PSCON_SLIST_2 = @pscon_slist_2
                                                    ,PSCON_SLIST_3 = @pscon_slist_3
                                                    ,PSCON_SLIST_4 = @pscon_slist_4
                                                    ,PSCON_SLIST_5 = @pscon_slist_5
                                                    ,PSCON_SLIST_6 = @pscon_slist_6
                                                    ,DSCAD_DRIGD = @dscad_drigd
                                                    ,DSCAD_DRIGD_C = @dscad_drigd_c
                                                    ,CAIVA = @caiva
                                                    ,CIMBA = @cimba
                                                    ,QCOLL = @qcoll
                                                    ,CTIPO_DLOTT = @ctipo_dlott
                                                    ,CLOTT = @clott
                                                    ,CTIPO_DRIGD = @ctipo_drigd
                                                    ,BTIPO_DRIGD = @btipo_drigd
                                                    ,CSTAT_DRIGD = @cstat_drigd
                                                    ,KRAGG = @kragg
                                                    ,TRIGA = @triga
                                                    ,TNOTA_SLUNG = @tnota_slung
                                                    ,CALLE = @calle
                                                    ,CDIVI = @cdivi
                                                    ,CUSER = @cuser
                                                    ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                                    ,NIMBA_DARTI = @nimba_darti
                                                    ,QARTI_NIMB1 = @qarti_nimb1
                                                    ,QIMBA = @qimba       
                                                    ,BSTRN_DIMPE = @bstrn_dimpe    
                                                    ,OARTI_XRIFE = @oarti_xrife    
                                                    ,CPROM = @cprom    
                                                    ,NRIGA_DPROM = @nriga_dprom     
                                                    ,CCOLO = @ccolo
                                                    ,CTAGL = @ctagl
                                                    ,CFOND = @cfond
                                                    ,CFORM = @cform
                                                    ,NRIGA_DDOCU_R = @nriga_ddocu_r
                                                    ,PPROV_SAGEN = @pprov_sagen
                                                    ,BFORZ_SNETT = @bforz_snett
                                                    ,BPREZ_SNETT_L = @bprez_snett_l
                                                WHERE CSOCI = @csoci
                                                  AND OELEN = @oelen
                                                  AND NPROG_IELEN = @nprog_ielen
                                                  AND NRIGA_DDOCU = @nriga_ddocu                                    
                                                 ", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // Same fixed CALLE value as in InsertRiga.
                int NessunaAliquota = 0;

                // INPUT
                SupportDAL.AddParameter(Command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // These three values and the company code form the WHERE key, the same key
                // IsEsisteRiga just checked.
                SupportDAL.AddParameter(Command, "oelen", riga.IDElaborazione);
                SupportDAL.AddParameter(Command, "nprog_ielen", riga.ProgressivoElaborazione);
                SupportDAL.AddParameter(Command, "cstat_delab", riga.StatoElaborazione);
                SupportDAL.AddParameter(Command, "nriga_ddocu", riga.IdRiga);
                // The article code and internal code come from riga.art, which must be set.
                SupportDAL.AddParameter(Command, "carti", riga.art.Codice);
                SupportDAL.AddParameter(Command, "oarti", riga.art.CodiceInterno);
                // The article's single UM fills both the warehouse and the document unit columns.
                // After an update the two columns are equal, even if the row was inserted with
                // different units.
                SupportDAL.AddParameter(Command, "cunmi_dmaga", riga.art.UM);
                SupportDAL.AddParameter(Command, "cunmi_ddocu", riga.art.UM);
                // QuantitaImputata also fills both quantity columns. For example, a row inserted
                // with 12 in QMOMA and 1 in QMOMA_DDOCU ends up with the imputed quantity, such as
                // 12, in both.
                SupportDAL.AddParameter(Command, "qmoma", riga.QuantitaImputata);
                SupportDAL.AddParameter(Command, "qmoma_ddocu", riga.QuantitaImputata);
                // The currency, the applied prices and the six PSCON_ORICA discounts all come from
                // PrezzaturaImputata.
                SupportDAL.AddParameter(Command, "cvalu", riga.PrezzaturaImputata.ValutaListino.Codice);
                // ACAMB is set back to null on every update, whatever it held before.
                SupportDAL.AddParameter(Command, "acamb", (decimal?)null);
                SupportDAL.AddParameter(Command, "aprez", riga.PrezzaturaImputata.Prezzo);
                SupportDAL.AddParameter(Command, "aprez_ivalu", riga.PrezzaturaImputata.PrezzoInValuta);
                SupportDAL.AddParameter(Command, "aprez_ieuro", riga.PrezzaturaImputata.PrezzoInEuro);
                SupportDAL.AddParameter(Command, "pscon_orica_1", riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1);
                SupportDAL.AddParameter(Command, "pscon_orica_2", riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2);
                SupportDAL.AddParameter(Command, "pscon_orica_3", riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3);
                SupportDAL.AddParameter(Command, "pscon_orica_4", riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4);
                SupportDAL.AddParameter(Command, "pscon_orica_5", riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5);
                SupportDAL.AddParameter(Command, "pscon_orica_6", riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6);
                // The price-list columns come from PrezzaturaStandard instead, keeping applied and
                // standard pricing apart in the same way as InsertRiga.
                SupportDAL.AddParameter(Command, "ctipo_dlist", riga.PrezzaturaStandard.ListinoUtilizzato.Tipo);
                SupportDAL.AddParameter(Command, "clist", riga.PrezzaturaStandard.ListinoUtilizzato.Codice);
                SupportDAL.AddParameter(Command, "aprez_slist", riga.PrezzaturaStandard.Prezzo);
                SupportDAL.AddParameter(Command, "aprez_ivalu_l", riga.PrezzaturaStandard.PrezzoInValuta);
                SupportDAL.AddParameter(Command, "aprez_ieuro_l", riga.PrezzaturaStandard.PrezzoInEuro);
                SupportDAL.AddParameter(Command, "pscon_slist_1", riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1);
                SupportDAL.AddParameter(Command, "pscon_slist_2", riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2);
                SupportDAL.AddParameter(Command, "pscon_slist_3", riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3);
                SupportDAL.AddParameter(Command, "pscon_slist_4", riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4);
                SupportDAL.AddParameter(Command, "pscon_slist_5", riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5);
                SupportDAL.AddParameter(Command, "pscon_slist_6", riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6);
                // DataConsegna fills both the due date and the confirmed due date, so the two are
                // equal after every update.
                SupportDAL.AddParameter(Command, "dscad_drigd", riga.DataConsegna);
                SupportDAL.AddParameter(Command, "dscad_drigd_c", riga.DataConsegna);
                // The VAT code is taken from the applied pricing's IVAdiRiga, not from the
                // article.
                SupportDAL.AddParameter(Command, "caiva", riga.PrezzaturaImputata.IVAdiRiga.Codice);
                SupportDAL.AddParameter(Command, "cimba", riga.CodiceImballo);
                SupportDAL.AddParameter(Command, "qcoll", riga.QuantitaColli);
                // LottoSelezionato supplies both the lot type and the lot code.
                SupportDAL.AddParameter(Command, "ctipo_dlott", riga.LottoSelezionato.TipoLotto);
                SupportDAL.AddParameter(Command, "clott", riga.LottoSelezionato.CodiceLotto);
                SupportDAL.AddParameter(Command, "ctipo_drigd", riga.TipoRiga);
                SupportDAL.AddParameter(Command, "btipo_drigd", riga.FlagTipoRiga);
                SupportDAL.AddParameter(Command, "cstat_drigd", riga.StatoRiga);
                SupportDAL.AddParameter(Command, "kragg", riga.KodiceDiRaggruppamento);
                SupportDAL.AddParameter(Command, "triga", riga.Nota);
                SupportDAL.AddParameter(Command, "tnota_slung", riga.NotaLunga);
                // CALLE and CDIVI are reset to the same fixed values that InsertRiga writes.
                SupportDAL.AddParameter(Command, "calle", NessunaAliquota);
                SupportDAL.AddParameter(Command, "cdivi", "0");
                // The user running this update replaces whoever last wrote the row.
                SupportDAL.AddParameter(Command, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(Command, "nimba_darti", riga.IdImballo);
                SupportDAL.AddParameter(Command, "qarti_nimb1", riga.QtaXImballo);
                SupportDAL.AddParameter(Command, "qimba", riga.NrImballi);
                // The bool is cast to bool?, matching InsertRiga, so both methods pass this flag
                // in the same form.
                SupportDAL.AddParameter(Command, "bstrn_dimpe", (bool?)riga.IsNonImpegnaDisponibilita);
                SupportDAL.AddParameter(Command, "oarti_xrife", riga.CodiceInternoArticoloDiRiferimento);
                SupportDAL.AddParameter(Command, "cprom", riga.CodicePromozione);
                // The promotion row number and reference row number are nullable and pass through
                // as they are on the entity.
                SupportDAL.AddParameter(Command, "nriga_dprom", riga.IdRigaPromozione);
                SupportDAL.AddParameter(Command, "ccolo", riga.CodiceColore);
                SupportDAL.AddParameter(Command, "ctagl", riga.CodiceTaglia);
                SupportDAL.AddParameter(Command, "cfond", riga.CodiceFondo);
                SupportDAL.AddParameter(Command, "cform", riga.CodiceForma);
                SupportDAL.AddParameter(Command, "nriga_ddocu_r", riga.IdRigaDiRiferimento);
                // This line cannot fail on Provvigione because of the replacement at the top of
                // the method. A newly created RigaProvvigioneXRigaOrdine contributes whatever
                // percentage it holds after construction.
                SupportDAL.AddParameter(Command, "pprov_sagen", riga.Provvigione.PercentualeProvvigioneAgente);
                // Same pairing as InsertRiga: the forced-net flag comes from the applied pricing,
                // and the list net-price flag comes from the standard pricing.
                SupportDAL.AddParameter(Command, "bforz_snett", (bool?)riga.PrezzaturaImputata.IsPrezzoNettoForzato);
                SupportDAL.AddParameter(Command, "bprez_snett_l", (bool?)riga.PrezzaturaStandard.IsPrezzoNetto);

                // A_MYRIGDOC                

                Command.ExecuteNonQuery();

                // This line runs after ExecuteNonQuery without reading its affected-row count.
                // True means the row existed at the check and the statement ran, not that any
                // value actually changed.
                return true;
            }
        }

        #endregion


        #region UpdateDataConsegnaRiga

        /// <summary>
        /// Aggiorna la data consegna di una specifica riga di una elaborazione a card "api_elaborazione"
        /// </summary>
        /// <param name="IdElaborazione"></param>
        /// <param name="ProgressivoElaborazione"></param>
        /// <param name="NumeroRiga">DEVE essere la chiave reale della riga, non l'indice della riga nella lista</param>
        /// <param name="DataScadenza"></param>
        /// <returns></returns>
        public bool UpdateDataConsegnaRiga(int IdElaborazione, int ProgressivoElaborazione, int NumeroRiga, DateTime DataScadenza)
        {
            // As in UpdateRiga, a key that IsEsisteRiga cannot find returns false, and no UPDATE
            // runs.
            if (!IsEsisteRiga(IdElaborazione, ProgressivoElaborazione, NumeroRiga))
            {
                return false;
            }

            // Only the two due-date columns and DAGGI change. Unlike UpdateRiga, CUSER and every
            // other column keep their stored values.
            using (var Command = SQLiteUtility.SQLiteCommand(@" UPDATE A_MYRIGDOC SET 
                                                DSCAD_DRIGD = @dscad_drigd
                                               ,DSCAD_DRIGD_C = @dscad_drigd_c
                                               ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                            WHERE CSOCI = @csoci
                                                AND OELEN = @oelen
                                                AND NPROG_IELEN = @nprog_ielen
                                                AND NRIGA_DDOCU = @nriga_ddocu                                    
                                            ", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // INPUT
                SupportDAL.AddParameter(Command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // The elaboration id, progressive number, NumeroRiga and the company code above
                // form the same four-part WHERE key used by the other methods.
                SupportDAL.AddParameter(Command, "oelen", IdElaborazione);
                SupportDAL.AddParameter(Command, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(Command, "nriga_ddocu", NumeroRiga);
                // One date fills both the due date and the confirmed due date. For example,
                // passing a date of the 15th leaves both columns on the 15th, whatever they held
                // before.
                SupportDAL.AddParameter(Command, "dscad_drigd", DataScadenza);
                SupportDAL.AddParameter(Command, "dscad_drigd_c", DataScadenza);
                
                // A_MYRIGDOC                

                Command.ExecuteNonQuery();
                
                // Returned once the statement has run, without checking its affected-row count. As
                // in UpdateRiga, true reflects the existence check made beforehand.
                return true;
            }
        }


        #endregion
    }
}
