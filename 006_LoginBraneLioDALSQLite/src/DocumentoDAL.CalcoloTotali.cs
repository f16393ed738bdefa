/*
 * Reads and writes order rows and headers in SQLite so that document totals can be calculated.
 * InsertRiga takes the fields of a RigaOrdine apart and passes them to the positional InsertRiga
 * overload. Each query gets its connection from SQLiteSingleConnection using
 * Ambiente.SQLiteConnectionString. Each query also filters on the company code of
 * Ambiente.UtenteCorrente. The row and header readers pick their tables from one flag: the
 * definitive MYORCL tables are keyed by causale, year and number, while the A_MY tables are keyed
 * by elaboration id and progressive. Two further queries follow links in MYTRRIDO from a source
 * document to the documents generated from it.
 */
using System.Collections.Generic;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Data;
using Login.SQLite.Utility;
using Login.BraneLio.DAL.Common;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL:IDocumentoDAL
    {
        /// <summary>
        /// Inserisco la riga di ordine con all'interno tutte le info relative
        /// al calcolo delle promozioni prodotto, e alla popolazione standard/imputata
        /// della riga.
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="IdNuovaRigaInserita">Id della riga inserita</param>
        public void InsertRiga(RigaOrdine riga, ref int IdNuovaRigaInserita)
        {
            // PercentualeProvvigioneAgente is read from Provvigione in the call below, so a null
            // Provvigione is replaced with an empty object instead of throwing. The replacement is
            // written back into the caller's riga. No other nested object is defaulted. art,
            // PrezzaturaImputata and its ValutaListino, ScontiORicariche and IVAdiRiga,
            // PrezzaturaStandard with ListinoUtilizzato, and LottoSelezionato must all be non-null
            // before this call.
            if (riga.Provvigione == null)
            {
                riga.Provvigione = new RigaProvvigioneXRigaOrdine();
            }
            // Arguments are positional, so their order must match the overload's parameter list
            // exactly. Moving one line shifts every value after it into the wrong column. The ref
            // id is passed straight through, so the caller receives the id of the newly inserted
            // row.
            InsertRiga(
                riga.IDElaborazione
                , riga.ProgressivoElaborazione
                , ref IdNuovaRigaInserita
                , riga.StatoElaborazione
                , riga.art.Codice
                , riga.art.CodiceInterno
                , riga.art.UM
                , riga.art.UM

                , riga.QuantitaImputata
                , riga.QuantitaImputata

                , riga.PrezzaturaImputata.ValutaListino.Codice
                , riga.PrezzaturaImputata.Prezzo
                , riga.PrezzaturaImputata.PrezzoInValuta
                , riga.PrezzaturaImputata.PrezzoInEuro
                , riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1
                , riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2
                , riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3
                , riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4
                , riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5
                , riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6

                , riga.PrezzaturaStandard.ListinoUtilizzato.Tipo
                , riga.PrezzaturaStandard.ListinoUtilizzato.Codice
                , riga.PrezzaturaStandard.Prezzo
                , riga.PrezzaturaStandard.PrezzoInValuta
                , riga.PrezzaturaStandard.PrezzoInEuro
                , riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1
                , riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2
                , riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3
                , riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4
                , riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5
                , riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6

                , riga.DataConsegna
                , riga.DataConsegna

                , riga.PrezzaturaImputata.IVAdiRiga.Codice

                , riga.CodiceImballo
                , riga.QuantitaColli

                , riga.LottoSelezionato.TipoLotto
                , riga.LottoSelezionato.CodiceLotto

                , riga.TipoRiga
                , riga.FlagTipoRiga
                , riga.StatoRiga
                , riga.KodiceDiRaggruppamento

                , riga.Nota
                , riga.NotaLunga
                
                , riga.IdImballo
                , riga.QtaXImballo
                , riga.NrImballi
                , riga.IsNonImpegnaDisponibilita
                , riga.CodiceInternoArticoloDiRiferimento

                , riga.CodicePromozione
                , riga.IdRigaPromozione
                    
                , riga.CodiceColore
                , riga.CodiceTaglia
                , riga.CodiceFondo
                , riga.CodiceForma

                , riga.IdRigaDiRiferimento
                    
                , riga.Provvigione.PercentualeProvvigioneAgente

                , riga.PrezzaturaStandard.IsPrezzoNetto
                , riga.PrezzaturaImputata.IsPrezzoNettoForzato
                );
        }

        #region Variabili private


        #endregion

        #region Metodi Pubblici

        /// <summary>
        /// Builds one RigaAppoggio per merchandise row of the order for the totals calculation. The
        /// source tables depend on to.IsDefinitivoOProvvisorio. If no row matches, the method
        /// returns an empty list rather than null.
        /// </summary>
        public List<RigaAppoggio> GetListaRigheXCalcoloTotali(TestataOrdine to)
        {
            List<RigaAppoggio> Lista = new List<RigaAppoggio>();

            #region Comando

            string query = string.Empty;

            // When true, the rows come from the definitive document tables and are keyed by the
            // document's causale, year and protocol number. When false, they come from the
            // A_MYRIGDOC elaboration rows and are keyed by elaboration id and progressive.
            if (to.IsDefinitivoOProvvisorio)
            {
                // The comma joins are inner joins. A row is returned only if its row type in
                // MYTPRIGD has BTIPO_DRIGD 'M' and BTIPO_DMERC in O, S or C. It also needs an IVA
                // code in MYCODIVA with BDELE 'S'. A row with a missing or unmatched CAIVA is
                // therefore left out of the totals. IFNULL turns null quantities, price and
                // discounts into 0. APREZ_DDOCU is aliased to APREZ so the mapping reads a single
                // column name in both branches.
                query =
                    @"  SELECT
                                         RIG.OARTI
                                        ,IFNULL(RIG.QMOMA_DDOCU,0)     AS QMOMA
                                        ,IFNULL(RIG.QSALD,0)           AS QSALD
                                        ,IFNULL(RIG.QBOLL,0)           AS QBOLL
                                        ,IFNULL(RIG.QPREL_NOSPE,0)     AS QPREL_NOSPE
                                        ,IFNULL(RIG.QRESI_DAPRE,0)     AS QRESI_DAPRE
                                        ,IFNULL(RIG.QASSE,0)           AS QASSE
                                        ,IFNULL(RIG.APREZ_DDOCU,0)     AS APREZ
                                        ,IFNULL(RIG.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                        ,IFNULL(RIG.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                        ,IFNULL(RIG.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                        ,IFNULL(RIG.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                        ,IFNULL(RIG.PSCON_ORICA_5,0)   AS PSCON_ORICA_5
                                        ,IFNULL(RIG.PSCON_ORICA_6,0)   AS PSCON_ORICA_6               
                                        ,RIG.CAIVA
                                        ,IFNULL(IVA.PAIVA,0)           AS PAIVA
                                        ,TPR.CTIPO_DRIGD
                                        ,TPR.BTIPO_DMERC
                                        ,TPR.BTIPO_DRIGD               
                                        ,RIG.NRIGA_DDOCU           
                                        ,RIG.NRIGA_DDOCU_R
                                        ,RIG.CCOLO
                                        ,RIG.CTAGL
                                        ,RIG.CUNMI_SPESO
                                        ,RIG.QPESO
                                    FROM
                                         MYORCLRI   RIG
                                        ,MYTPRIGD   TPR
                                        ,MYCODIVA   IVA
                                    WHERE
                                        RIG.CSOCI = @csoci
                                    AND RIG.CCAUS_SDOCU = @ccaus_sdocu
                                    AND RIG.YCALE = @ycale
                                    AND RIG.NPROT_DDOCU = @nprot_ddocu
                                    AND TPR.CSOCI = RIG.CSOCI
                                    AND TPR.CTIPO_DRIGD = RIG.CTIPO_DRIGD
                                    AND TPR.BTIPO_DMERC IN ('O','S','C') 
                                    AND TPR.BTIPO_DRIGD = 'M'
                                    AND IVA.CSOCI = RIG.CSOCI
                                    AND IVA.CAIVA = RIG.CAIVA
                                    AND IVA.BDELE = 'S'";
            }
            else
            {
                // This branch takes the price from APREZ_IVALU under the same APREZ alias. It also
                // accepts BTIPO_DMERC 'I' in addition to O, S and C. Of the quantities it selects
                // only QMOMA, so a row from this branch has no QSALD, QBOLL, QPREL_NOSPE,
                // QRESI_DAPRE or QASSE columns.
                query =
                   @"   SELECT
                                            RIG.OARTI
                                           ,IFNULL(RIG.QMOMA_DDOCU,0)     AS QMOMA
                                           ,IFNULL(RIG.APREZ_IVALU,0)     AS APREZ
                                           ,IFNULL(RIG.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                           ,IFNULL(RIG.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                           ,IFNULL(RIG.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                           ,IFNULL(RIG.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                           ,IFNULL(RIG.PSCON_ORICA_5,0)   AS PSCON_ORICA_5
                                           ,IFNULL(RIG.PSCON_ORICA_6,0)   AS PSCON_ORICA_6               
                                           ,RIG.CAIVA
                                           ,IFNULL(IVA.PAIVA,0)           AS PAIVA
                                           ,TPR.CTIPO_DRIGD
                                           ,TPR.BTIPO_DMERC
                                           ,TPR.BTIPO_DRIGD                
                                           ,RIG.NRIGA_DDOCU           
                                           ,RIG.NRIGA_DDOCU_R
                                           ,RIG.CCOLO
                                           ,RIG.CTAGL
                                           ,RIG.CUNMI_SPESO
                                           ,RIG.QPESO
                                        FROM
                                            A_MYRIGDOC RIG
                                           ,MYTPRIGD   TPR
                                           ,MYCODIVA   IVA
                                        WHERE
                                            RIG.CSOCI = @csoci
                                        AND RIG.OELEN = @oelen
                                        AND RIG.NPROG_IELEN = @nprog_ielen
                                        AND TPR.CSOCI = RIG.CSOCI
                                        AND TPR.CTIPO_DRIGD = RIG.CTIPO_DRIGD
                                        AND TPR.BTIPO_DMERC IN ('O','S','C','I') 
                                        AND TPR.BTIPO_DRIGD = 'M'
                                        AND IVA.CSOCI = RIG.CSOCI
                                        AND IVA.CAIVA = RIG.CAIVA
                                        AND IVA.BDELE = 'S'";
            }

            #endregion

            // The using block disposes the command only. The connection comes from
            // SQLiteSingleConnection and is not disposed here.
            using (var command = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                // The same flag that chose the query chooses the parameters. The two must stay in
                // step, because each query names only its own key parameters.
                if (to.IsDefinitivoOProvvisorio)
                {
                    // PkDocDefinitivo must be set on the header when the flag is true. Its three
                    // fields fill the causale, year and number placeholders.
                    SupportDAL.AddParameter(command, "ccaus_sdocu", to.PkDocDefinitivo.CausaleDocumento);
                    SupportDAL.AddParameter(command, "ycale", to.PkDocDefinitivo.AnnoDocumento);
                    SupportDAL.AddParameter(command, "nprot_ddocu", to.PkDocDefinitivo.NumeroDocumento);
                }
                else
                {
                    // In the elaboration case, the header's IDElaborazione and
                    // ProgressivoElaborazione identify the document.
                    SupportDAL.AddParameter(command, "oelen", to.IDElaborazione);
                    SupportDAL.AddParameter(command, "nprog_ielen", to.ProgressivoElaborazione);
                }

                // Each row is mapped by DAL.Common.Documento.GetRigaAppoggioFromReader. The header
                // `to` is passed along with the reader, so the mapping can use header data as well
                // as the row's columns.
                var reader = SupportDAL.GetDataReader(command);
                while (reader.Read())
                {
                    RigaAppoggio ra = DAL.Common.Documento.GetRigaAppoggioFromReader(reader, to);
                    Lista.Add(ra);
                }
            }

            return Lista;
        }

        public string GetCausaleDocumento(bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc)
        {
            string Query = "";

            #region Comando

            using (var command = SQLiteUtility.SQLiteCommand(Query, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
            }

            #endregion

            string Causale = string.Empty;

            return Causale;
        }

        /// <summary>
        /// Verifica se dal documento indicato sono state generate righe in altri documenti
        /// </summary>
        /// <param name="pkOrdine"></param>
        public bool IsEsistonoRigheOrdineFromPreventivo(ChiaveDocumento pkOrdine)
        {
            // Stays false unless the query finds at least one link row.
            bool Trasformato = false;

            #region Comando

            // MYTRRIDO links a source document (the _1 columns) to a destination document (the _2
            // columns). A link counts only when the destination year and number are both non-zero.
            // IFNULL makes a null count as 0. For example, a link row with YCALE_XXXXX_2 null is
            // ignored, so that document is reported as not transformed.
            const string query = @" SELECT
                                         1
                                    FROM
                                         MYTRRIDO TRA
                                    WHERE
                                        TRA.CSOCI = @csoci
                                    AND TRA.CCAUS_SDOCU_1 = @ccaus_sdocu
                                    AND TRA.YCALE_XXXXX_1 = @ycale
                                    AND TRA.NPROT_DDOCU_1 = @nprot_ddocu
                                    AND NOT IFNULL(YCALE_XXXXX_2,0) = 0
                                    AND NOT IFNULL(NPROT_DDOCU_2,0) = 0";

            using (var command = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // pkOrdine identifies the source side of the link, the one matched against the _1
                // columns.
                SupportDAL.AddParameter(command, "ccaus_sdocu", pkOrdine.CausaleDocumento);
                SupportDAL.AddParameter(command, "ycale", pkOrdine.AnnoDocumento);
                SupportDAL.AddParameter(command, "nprot_ddocu", pkOrdine.NumeroDocumento);

                // Only HasRows is checked and no row is read. The reader is disposed when the if
                // statement ends, before the command.
                using (var reader = SupportDAL.GetDataReader(command))
                if (reader.HasRows)
                {
                    Trasformato = true;
                }
            }

            #endregion

            return Trasformato;
        }

        /// <summary>
        /// Prende la lista delle chiavi ordine da quella del preventivo
        /// </summary>
        /// <param name="pkPreventivo"></param>
        public List<ChiaveDocumento> GetListaOrdiniDaPreventivo(ChiaveDocumento pkPreventivo)
        {
            // Stays empty when the preventivo has no valid links.
            List<ChiaveDocumento> Lista = new List<ChiaveDocumento>();

            #region Comando

            // Uses the same link filter as IsEsistonoRigheOrdineFromPreventivo. GROUP BY on the
            // three destination columns collapses the links into one key per generated document.
            // For example, five rows of one preventivo that were all moved into the same order
            // produce a single ChiaveDocumento.
            const string query = @" SELECT
                                        TRA.CCAUS_SDOCU_2
                                       ,TRA.YCALE_XXXXX_2
                                       ,TRA.NPROT_DDOCU_2
                                    FROM
                                         MYTRRIDO TRA
                                    WHERE
                                        TRA.CSOCI = @csoci
                                    AND TRA.CCAUS_SDOCU_1 = @ccaus_sdocu
                                    AND TRA.YCALE_XXXXX_1 = @ycale
                                    AND TRA.NPROT_DDOCU_1 = @nprot_ddocu
                                    AND NOT IFNULL(YCALE_XXXXX_2,0) = 0
                                    AND NOT IFNULL(NPROT_DDOCU_2,0) = 0
                                    GROUP BY
                                        TRA.CCAUS_SDOCU_2
                                       ,TRA.YCALE_XXXXX_2
                                       ,TRA.NPROT_DDOCU_2";

            using (var command = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(command, "ccaus_sdocu", pkPreventivo.CausaleDocumento);
                SupportDAL.AddParameter(command, "ycale", pkPreventivo.AnnoDocumento);
                SupportDAL.AddParameter(command, "nprot_ddocu", pkPreventivo.NumeroDocumento);


                IDataReader reader = SupportDAL.GetDataReader(command);
                while (reader.Read())
                {
                    // A new ChiaveDocumento is created for every row, so each key in the list is a
                    // separate object.
                    ChiaveDocumento chiaveOrdine = new ChiaveDocumento();
                    chiaveOrdine.CausaleDocumento = Login.SQL.Utility.SQLUtility.GetString(reader["CCAUS_SDOCU_2"], false);
                    // The WHERE clause already excludes rows whose destination year or number is
                    // null or zero. So every key returned here has a non-zero year and number.
                    chiaveOrdine.AnnoDocumento = Login.SQL.Utility.SQLUtility.GetIntWithNulleq0(reader["YCALE_XXXXX_2"], false);
                    chiaveOrdine.NumeroDocumento = Login.SQL.Utility.SQLUtility.GetIntWithNulleq0(reader["NPROT_DDOCU_2"], false);
                    Lista.Add(chiaveOrdine);
                }
            }

            #endregion

            return Lista;
        }

        /// <summary>
        /// Returns its results through four ref parameters. Each is overwritten first, so the
        /// caller gets an empty GrigliaSconti, a new Valuta and zero transport costs when no header
        /// row is found. Any value the caller passed in is discarded.
        /// </summary>
        public void GetInfoTestatXCalcoloTotali(bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, ref GrigliaSconti ScontiTestata, ref Valuta ValutaTestata, ref decimal SpeseDiTrasporto, ref decimal PercentualeSpeseDiTrasporto)
        {
            ScontiTestata = new GrigliaSconti();
            ValutaTestata = new Valuta();
            SpeseDiTrasporto = 0;
            PercentualeSpeseDiTrasporto = 0;

            #region Comando

            string query = string.Empty;

            // This is the same split as in GetListaRigheXCalcoloTotali. True reads the definitive
            // header MYORCLTE by causale, year and number. False reads A_MYTESDOC by elaboration
            // id and progressive.
            if (IsDefinitivoOProvvisorio)
            {
                // MYVALUTE is inner-joined on the header's currency with BDELE 'S'. A header whose
                // currency has no such row returns nothing, and the defaults set above remain. The
                // join condition also guarantees that TES.CVALU is non-null in any returned row.
                query = @"SELECT
                                            IFNULL(TES.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                           ,IFNULL(TES.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                           ,IFNULL(TES.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                           ,IFNULL(TES.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                           ,IFNULL(TES.PSCON_ORICA_5,0)   AS PSCON_ORICA_5
                                           ,IFNULL(TES.PSCON_ORICA_6,0)   AS PSCON_ORICA_6               
                                           ,TES.CVALU
                                           ,IFNULL(VAL.NDECI,0)           AS NDECI
                                           ,IFNULL(VAL.NDECI_XCOST,0)     AS NDECI_XCOST
                                           ,IFNULL(TES.ASPES_XTRAS,0)     AS ASPES_XTRAS
                                           ,IFNULL(TES.PSPES_XTRAS,0)     AS PSPES_XTRAS  
                                        FROM
                                            MYORCLTE TES
                                           ,MYVALUTE VAL
                                        WHERE
                                            TES.CSOCI = @csoci
                                        AND TES.CCAUS_SDOCU = @ccaus_sdocu
                                        AND TES.YCALE = @ycale
                                        AND TES.NPROT_DDOCU = @nprot_ddocu
                                        AND VAL.CSOCI = TES.CSOCI
                                        AND VAL.CVALU = TES.CVALU
                                        AND VAL.BDELE = 'S'";
            }
            else
            {
                // The elaboration query selects the same columns under the same aliases, so the
                // single read loop below serves both branches.
                query = @" SELECT
                                            IFNULL(TES.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                           ,IFNULL(TES.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                           ,IFNULL(TES.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                           ,IFNULL(TES.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                           ,IFNULL(TES.PSCON_ORICA_5,0)   AS PSCON_ORICA_5
                                           ,IFNULL(TES.PSCON_ORICA_6,0)   AS PSCON_ORICA_6               
                                           ,TES.CVALU
                                           ,IFNULL(VAL.NDECI,0)           AS NDECI
                                           ,IFNULL(VAL.NDECI_XCOST,0)     AS NDECI_XCOST
                                           ,IFNULL(TES.ASPES_XTRAS,0)     AS ASPES_XTRAS
                                           ,IFNULL(TES.PSPES_XTRAS,0)     AS PSPES_XTRAS  
                                        FROM
                                            A_MYTESDOC TES
                                           ,MYVALUTE   VAL
                                        WHERE
                                            TES.CSOCI = @csoci
                                        AND TES.OELEN = @oelen
                                        AND TES.NPROG_IELEN = @nprog_ielen
                                        AND VAL.CSOCI = TES.CSOCI
                                        AND VAL.CVALU = TES.CVALU
                                        AND VAL.BDELE = 'S'";
            }

            #endregion

            using (var command = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                if (IsDefinitivoOProvvisorio)
                {
                    SupportDAL.AddParameter(command, "ccaus_sdocu", PkDoc.CausaleDocumento);
                    SupportDAL.AddParameter(command, "ycale", PkDoc.AnnoDocumento);
                    SupportDAL.AddParameter(command, "nprot_ddocu", PkDoc.NumeroDocumento);
                }
                else
                {
                    SupportDAL.AddParameter(command, "oelen", IdElaborazione);
                    SupportDAL.AddParameter(command, "nprog_ielen", ProgressivoElaborazione);
                }

                // The reader fills the ref values that were reset at the top of the method.
                IDataReader reader = SupportDAL.GetDataReader(command);
                // Every returned row overwrites the outputs. If the key ever matched more than one
                // header, the last row read would win.
                while (reader.Read())
                {
                    // A DBNull value gives an empty string from ToString, and that case becomes 0
                    // here. Since the query already applies IFNULL, the Convert.ToDecimal branch
                    // is the one normally taken.
                    ScontiTestata.ScontoORicarica1 = string.IsNullOrEmpty(reader["PSCON_ORICA_1"].ToString()) == true ? 0 : System.Convert.ToDecimal(reader["PSCON_ORICA_1"]);
                    ScontiTestata.ScontoORicarica2 = string.IsNullOrEmpty(reader["PSCON_ORICA_2"].ToString()) == true ? 0 : System.Convert.ToDecimal(reader["PSCON_ORICA_2"]);
                    ScontiTestata.ScontoORicarica3 = string.IsNullOrEmpty(reader["PSCON_ORICA_3"].ToString()) == true ? 0 : System.Convert.ToDecimal(reader["PSCON_ORICA_3"]);
                    ScontiTestata.ScontoORicarica4 = string.IsNullOrEmpty(reader["PSCON_ORICA_4"].ToString()) == true ? 0 : System.Convert.ToDecimal(reader["PSCON_ORICA_4"]);
                    ScontiTestata.ScontoORicarica5 = string.IsNullOrEmpty(reader["PSCON_ORICA_5"].ToString()) == true ? 0 : System.Convert.ToDecimal(reader["PSCON_ORICA_5"]);
                    ScontiTestata.ScontoORicarica6 = string.IsNullOrEmpty(reader["PSCON_ORICA_6"].ToString()) == true ? 0 : System.Convert.ToDecimal(reader["PSCON_ORICA_6"]);

                    // Only the code of the currency is set here. The other currency fields come
                    // from the decimal counts below.
                    ValutaTestata.Codice = System.Convert.ToString(reader["CVALU"]);
                    // ASPES_XTRAS is the transport cost amount and PSPES_XTRAS its percentage.
                    // Both already pass through IFNULL in the query before GetDecimalWithNulleq0
                    // reads them.
                    SpeseDiTrasporto = Login.SQL.Utility.SQLUtility.GetDecimalWithNulleq0(reader["ASPES_XTRAS"]);
                    PercentualeSpeseDiTrasporto = Login.SQL.Utility.SQLUtility.GetDecimalWithNulleq0(reader["PSPES_XTRAS"]);

                    // NDECI_XCOST feeds the price decimals and NDECI feeds the value decimals.
                    // Both are wrapped in IFNULL in the query, so Convert.ToInt32 never receives
                    // DBNull here; a null count arrives as 0.
                    ValutaTestata.NumeroDecimaliXPrezzo = System.Convert.ToInt32(reader["NDECI_XCOST"]);
                    ValutaTestata.NumeroDecimaliXValore = System.Convert.ToInt32(reader["NDECI"]);
                }
            }
        }

        #endregion
    }
}
