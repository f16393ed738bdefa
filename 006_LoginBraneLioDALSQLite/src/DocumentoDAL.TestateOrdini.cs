using Login.BraneLio.DAL.Common;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.Common;
using Soggetto = Login.BraneLio.Entity.Soggetto;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Implementation of <see cref="IDocumentoDAL"/> for SQLite
    /// </summary>
    public partial class DocumentoDAL : IDocumentoDAL
    {
        /// <summary>
        /// Retrieve the order header, managing the id filed to return it. If no information is sotored in the datasource, it returns the Entity object created setting all its properties to theirs default value
        /// </summary>
        /// <param name="IsDefinitivoOProvvisorio">Indica se ricercare il documento in tabella definitiva o provvisoria</param>
        /// <param name="IdElaborazione">Id of a order document. Set to 0 for default</param>
        /// <param name="ProgressivoElaborazione">Progressivo dell'ordine, a partire da 0 per il primo ordine inserito</param>
        /// <param name="PkDoc">Chiave del documento</param>
        /// <param name="IsEvitaPopolamentoSottoEntita">Indica se il metodo prima ritorna l'entita base e poi se popolare le sotto entita</param>
        /// <returns>The requested <see cref="TestataOrdine"/>. If no information is sotored in the datasource, it returns the Entity object created setting all its properties to theirs default value</returns>
        public TestataOrdine GetTestata(bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, bool IsEvitaPopolamentoSottoEntita)
        {
            // object to be returned
            TestataOrdine ordine = new TestataOrdine();

            // This column list is shared by both tables. Each branch below appends the rest of the
            // column list plus FROM and WHERE. GetTestataOrdineFromReader gets the same
            // IsDefinitivoOProvvisorio flag, so the extra columns in each branch must stay in step
            // with what the reader expects for that table.
            string SQLstatement = @"   SELECT
                                                TES.CSOCI
                                               ,TES.OELEN
                                               ,TES.NPROG_IELEN
                                               ,TES.CSTAT_DELAB
                                               ,TES.CTIPO_DDOCU
                                               ,TES.CCAUS_SDOCU
                                               ,TES.YCALE
                                               ,TES.NPROT_DDOCU
                                               ,TES.DREGI_DDOCU
                                               ,TES.CANAG_SCLIE
                                               ,TES.CINDI_DCLIE
                                               ,TES.TDOCU
                                               ,TES.TNOTA_DDOCU
                                               ,TES.CPVEN
                                               ,TES.CTIPO_DMAGA
                                               ,TES.CMAGA
                                               ,TES.CVALU
                                               ,TES.CTIPO_DLIST
                                               ,TES.CLIST
                                               ,TES.CTIPO_DLIST_P
                                               ,TES.CLIST_SPERS
                                               ,TES.CTIPO_DLIST_Z
                                               ,TES.CLIST_SPROM
                                               ,TES.DPRZC_DDOCU
                                               ,TES.PSCON_ORICA_1
                                               ,TES.PSCON_ORICA_2
                                               ,TES.PSCON_ORICA_3
                                               ,TES.PSCON_ORICA_4
                                               ,TES.PSCON_ORICA_5
                                               ,TES.PSCON_ORICA_6
                                               ,TES.CAIVA
                                               ,TES.CMPAG
                                               ,TES.CPORT
                                               ,TES.CANAG_SVETT
                                               ,TES.CANAG_SSPED
                                               ,TES.TNOTA_XVETT
                                               ,TES.CTRAS
                                               ,TES.BTIPO_DSAOR
                                               ,TES.CSTAT_DTESD
                                               ,TES.DSCAD_DRIGD
                                               ,TES.CUSER
                                               ,TES.DAGGI
                                               ,TES.BBLOC_DPREL
                                               ,TES.TNOTA_SLUNG
                                               ,TES.CRIAZ_PINDI
                                               ,TES.CGIRO_DCONS
                                               ,TES.CANAG_SAGEN
                                               ,TES.DDOCU
                                               ,TES.NDOCU
                                               ,TES.NDOCU_SSUFF 
                                               ,TES.CCONT_SCOMM 
                                               ,TES.ASPES_XTRAS
                                               ,TES.CCANA_DPROV";

            // wraps everything to avoid locking of datasource
            #region chiusura oggetto
            string strAddStat = String.Empty;
            if (IsDefinitivoOProvvisorio)
            {
                // The definitive table (MYORCLTE) has no CTIPO_DRIGD_D or BCHIU_DTESD, so
                // constants stand in for them. An empty row type is used, and the header always
                // reads as closed ('S'). Here the header is found by causale, year and protocol
                // number, not by elaboration id.
                strAddStat = @"      ,''  AS CTIPO_DRIGD_D
                                               ,'S' AS BCHIU_DTESD 
                                               ,TES.KDOCU_SESTE
                                            FROM  MYORCLTE TES
                                            WHERE
                                                TES.CSOCI = @csoci
                                            AND TES.CCAUS_SDOCU = @ccaus_sdocu
                                            AND TES.YCALE = @ycale
                                            AND TES.NPROT_DDOCU = @nprot_ddocu";
            }
            else
            {
                // For the draft table (A_MYTESDOC), IFNULL turns missing flags into 'N' and
                // missing counters into 0, so the reader never sees null for them. KDOCU_SESTE
                // exists only in the definitive table, so it is returned as an empty string to
                // keep the column present.
                strAddStat = @"              ,TES.CTIPO_DRIGD_D
                                               ,IFNULL(TES.BCHIU_DTESD,'N')     AS BCHIU_DTESD
                                               ,IFNULL(BSOSP,'N')               AS BSOSP    
                                               ,IFNULL(TES.BUSAT_XMODE,'N')     AS BUSAT_XMODE     
                                               ,KTITO_DMODE
                                               ,TES.TNOTA_SRIGD
                                               ,IFNULL(TES.NSTAT_DINOL,0)       AS NSTAT_DINOL
                                               ,IFNULL(TES.BERRO_DINOL,'N')     AS BERRO_DINOL
                                               ,IFNULL(TES.OELEN_DBMSX,0)       AS OELEN_DBMSX
                                               ,IFNULL(TES.NPROG_IELEN_B,0)     AS NPROG_IELEN_B
                                               ,DINIZ_DINOL
											   ,TES.CANOM_DDOCU
											   ,TES.TANOM_DDOCU
                                               ,TES.TNOTA_DPAGA
                                               ,''                              AS KDOCU_SESTE
                                            FROM
                                                A_MYTESDOC TES
                                            WHERE
                                                TES.CSOCI = @csoci
                                            AND TES.OELEN = @oelen
                                            AND TES.NPROG_IELEN = @nprog_ielen";

            }
            // The tail has to come after the shared column list, because it carries the last
            // columns and the FROM/WHERE clause. Swapping the two would produce invalid SQL.
            SupportDAL.AccodaSQLStatement(ref SQLstatement, strAddStat);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLstatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // Both branches filter on CSOCI, so the company code is always bound. The other
                // parameters must match the placeholders of the branch chosen above.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                // Definitive headers are keyed by PkDoc, and IdElaborazione and
                // ProgressivoElaborazione are ignored. Draft headers are keyed the other way
                // round, and PkDoc is not read at all.
                if (IsDefinitivoOProvvisorio)
                {
                    SupportDAL.AddParameter(cmd, "ccaus_sdocu", PkDoc.CausaleDocumento);
                    SupportDAL.AddParameter(cmd, "ycale", PkDoc.AnnoDocumento);
                    SupportDAL.AddParameter(cmd, "nprot_ddocu", PkDoc.NumeroDocumento);
                }
                else
                {
                    SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                    SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
                }

                // When the key matches nothing, the reader has no rows and the default
                // TestataOrdine built at the start is returned unchanged.
                using (SqliteDataReader reader = SupportDAL.GetDataReader(cmd))

                // if there's something available read it and extract data
                if (reader.HasRows)
                {
                    // Only the first row is read, because the key is expected to identify a single
                    // header. Any further rows are ignored.
                    reader.Read();
                    ordine = Documento.GetTestataOrdineFromReader(reader, IsDefinitivoOProvvisorio);

                    // When IsEvitaPopolamentoSottoEntita is true, the sub-entities keep only the
                    // codes set by GetTestataOrdineFromReader and no further queries run.
                    if (!IsEvitaPopolamentoSottoEntita)
                    {
                        // wrap data type
                        SoggettoDAL soggettoDAL = (SoggettoDAL)this.Ambiente.SoggettoDAL;
                        // These are direct casts to the concrete SQLite DAL types. They throw
                        // InvalidCastException if Ambiente holds another implementation of the
                        // interfaces.
                        ListinoDAL listinoDAL = (ListinoDAL)this.Ambiente.ListinoDAL;
                        LogisticaDAL logisticaDAL = (LogisticaDAL)this.Ambiente.LogisticaDAL;

                        // Caricamento del tipo di Agente
                        try
                        {
                            // Any exception from the agent lookup is swallowed. AgenteDoc then
                            // keeps whatever the reader set, and the remaining lookups still run.
                            ordine.AgenteDoc = soggettoDAL.GetAgenteFromCodiceInterno(ordine.CodiceInternoAgente);
                        }
                        catch (Exception)
                        {
                        }

                        // Cliente
                        ordine.ClienteDoc = soggettoDAL.GetClienteFromCodiceInterno(ordine.ClienteDoc.CodiceInterno, false);

                        // Indirizzo
                        ordine.IndirizzoDoc = soggettoDAL.GetIndirizzoCliente(ordine.ClienteDoc.CodiceInterno, ordine.IndirizzoDoc.Codice, false);

                        // Caricamento valuta
                        ordine.PagamentoDoc.ValutaModalitaDiPagamento = listinoDAL.GetValutaFromCodiceValuta(ordine.PagamentoDoc.ValutaModalitaDiPagamento.Codice);

                        // Caricamento codice IVA testata
                        ordine.IVATestata = listinoDAL.GetIVAFromCodiceIVA(ordine.IVATestata.Codice);

                        // Caricamento modalitą di pagamento
                        ordine.PagamentoDoc.InfoModalitaPagamento = listinoDAL.GetModalitaPagamentoFromCodice(ordine.PagamentoDoc.InfoModalitaPagamento.Codice);
                        
                        // Riferimento aziendale
                        if (ordine.RiferimentoAziendaleDoc.CodiceRiferimentoAziendale != String.Empty)
                        {
                            // This lookup uses the customer and address loaded just above, so it
                            // must stay after them. The first matching reference replaces the
                            // placeholder. A null or empty result leaves the placeholder holding
                            // only its code.
                            List<RiferimentoAziendale> lrif = soggettoDAL.GetRiferimentiAziendaliFromIndirizzoCliente(ordine.ClienteDoc.CodiceInterno, ordine.IndirizzoDoc.Codice, ordine.RiferimentoAziendaleDoc.CodiceRiferimentoAziendale);
                            if (lrif != null && lrif.Count > 0)
                            {
                                ordine.RiferimentoAziendaleDoc = lrif[0];
                            }
                        }

                        // Caricamento Giri di Consegna
                        List<CoppiaValori> giriGconsegna = logisticaDAL.GetGiriDiConsegna(ordine.GiroDiConsegna.Codice);
                        // Only the first delivery route returned is used. With no match,
                        // GiroDiConsegna keeps the code read from the header.
                        if (giriGconsegna != null && giriGconsegna.Count > 0)
                        {
                            ordine.GiroDiConsegna = giriGconsegna[0];
                        }

                        // Caricamento trasporto
                        List<CoppiaValori> trasporti = logisticaDAL.GetTrasporti(ordine.Trasporto.Codice);
                        // Same rule as the delivery route: the first transport found replaces the
                        // placeholder, otherwise the code-only value stays.
                        if (trasporti != null && trasporti.Count > 0)
                        {
                            ordine.Trasporto = trasporti[0];
                        }
                        
                        // Caricamento vettore
                        List<Vettore> vettori = logisticaDAL.GetVettori(ordine.VettoreDoc.CodiceInterno);
                        // The first carrier found replaces the placeholder. A null or empty list
                        // keeps the carrier read from the header.
                        if (vettori != null && vettori.Count > 0)
                        {
                            ordine.VettoreDoc = vettori[0];
                        }
                    }
                }
            }
            // This is a fresh default entity when no header was found, so callers cannot tell "not
            // found" apart from a header whose fields are all defaults.
            return ordine;
            #endregion
        }

        /// <summary>
        /// Restituisce true se esiste una testata di un documento di un ordine in base alla sua chiave. E' necessario per poter capire se sto riordinando e se creare o meno la chiave del nuovo ordine.
        /// </summary>
        public bool IsEsisteTestata(int IdElaborazione, int ProgressivoElaborazione)
        {
            // Only the draft table (A_MYTESDOC) is checked. A header that exists only in the
            // definitive table returns false.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT 1 
                                        FROM A_MYTESDOC 
                                        WHERE  CSOCI = @csoci
                                        AND OELEN = @oelen
                                        AND NPROG_IELEN = @nprog_ielen", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);

                // Existence is decided by HasRows alone, and the selected value is never read.
                if (cmd.ExecuteReader().HasRows)
                {
                    return true;
                }
                return false;
            }

        }

        /// <summary>
        /// Metodo per ottenere la lista delle testate che rispecchiano le condizioni di ricerca
        /// </summary>
        /// <param name="IsDefinitivoOProvvisorio">Indica se cercare le testate nella tabella definitiva o provvisoria</param>
        /// <param name="pTipoDocumento">Tipo documento</param>
        /// <param name="TipoRicercaAgente">Tipo di ricerca per il filtro per agenti 
        /// 
        /// C= CODICE INTERNO AGENTE IN CANAG_SAGEN
        /// T= CODICE INTERNO AGENTI ATTIVI PER L'UTENTE NELLA TABELLA MYAGXUTE
        /// RITORNA IL NUMERO DI DOCUMENTI PER OGNI AGENTE INDIPENDENTEMENTE DAI CLIENTI ASSOCIATI=T
        /// TUTTO ORDER BY CODICE INTERNO AGENTE
        /// 
        /// </param>
        /// <param name="CodiceInternoAgente">Codice interno dell'agente: se vuoto ricerca per tutti gli agenti dell'utente connesso al database della farmacia, altrimenti mostra gli ordini dell'agente settato</param>
        /// <param name="CausaleDocumento">Causale ordine</param>
        /// <param name="AnnoDocumento">Year</param>
        /// <param name="NumeroDocumento">Numero Documento</param>
        /// <param name="IdElaborazione">Id numerico Ordine: se 0 non ricercare per id</param>
        /// <param name="CodiceInternoCliente">Codice interno del cliente</param>
        /// <param name="DataRegistrazioneIniziale">Data registrazione ordine iniziale</param>
        /// <param name="DataRegistrazioneFinale">Data registrazione ordine finale</param>
        /// <param name="DataConsegnaIniziale">Data Consegna iniziale</param>
        /// <param name="DataConsegnaFinale">Data consegna finale</param>
        /// <param name="IsOrdiniConInoltroInterrotto">Indica se ricercare solo gli ordini che non sono usciti dalla trasnazione</param>
        /// <param name="IsOrdiniEvasi">Indica se ricercare solo gli ordini evasi, null indica di non filtrare in base a questo campo </param>
        /// <param name="IsOrdiniProvvisoriChiusi">Indica se ricercare solo ordini chiusi, null indica di non filtrare in base a questo campo </param>
        /// <param name="IsOrdiniSospesi">Indica se ricercare solo ordini sospesi, null indica di non filtrare in base a questo campo </param>
        /// <param name="IsOrdiniTemplate">Indica se ricercare solo ordini Templete, null indica di non filtrare in base a questo campo </param>
        /// <param name="IsNonEscludiInoltratiMaNonInErrore">Indica se escludere dalla lista gli ordini inoltrati a BI ma non andati in errore</param>
        /// <param name="CodicePuntoVendita">Codice Punto vendita farmacia dove sono posizionati gli articoli dell'ordine, vuoto indica di non filtrare in base a questo campo</param>
        /// <param name="DataDocumentoXCliente">Data del documento xcliente; per problemi di internazionalizzazione viene utilizzata la data del parametro e non quella di sistema</param>
        /// <param name="IdOrdineXCliente">Id ordine per il cliente</param>
        /// <param name="SuffissoOrdineXcliente">Suffisso dell'ordine per il cliente</param>
        /// <param name="NotaDocumento">Nota del documento</param>
        /// <param name="AgentiCoinvolti">Lista setta di <see cref="Agente"/> che si vuole filtrare </param>
        /// <param name="ListaClientiIndirizzo">Lista setta contenente la coppia cliente indicizzo che si vopole filtrare</param>
        /// <param name="CodiceNazione">Codice della nazione del cliente</param>
        /// <param name="CodiceRegione">Codice della regione del cliente</param>
        /// <param name="CodiceProvincia">Codice della provincia del cliente</param>
        /// <param name="codiceZona">Zona Codice della zona</param>
        /// <param name="codiceCategoriaStatistica">Categoria Statistica</param>
        /// <param name="codiceCatgoriaAttivita">Catgoria attivita</param>
        /// <param name="IsSoloXConteggioXAgenti">Se true ritorna solo i documenti per agente indipendentemente dai clienti</param>
        /// <param name="IsSoloXConteggioXClienti">Se true ritorna solo i documenti per cliente indipendentemente dagli agenti</param>
        /// <param name="ListaCodiciInterniArticolo">Lista contenente i codici interni del'articolo su cui si intende effettuare il fiiltro</param>
        /// <param name="StatoElaborazione">Stato di elaborazione dell'ordine</param>
        public List<TestataOrdine> GetListaTestateOrdini(bool IsDefinitivoOProvvisorio, TipoDocumento pTipoDocumento, string TipoRicercaAgente, string CodiceInternoAgente, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, int IdElaborazione, string CodiceInternoCliente, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, DateTime? DataConsegnaIniziale, DateTime? DataConsegnaFinale, bool IsOrdiniConInoltroInterrotto, bool? IsOrdiniEvasi, bool? IsOrdiniProvvisoriChiusi, bool? IsOrdiniSospesi, bool? IsOrdiniTemplate, bool IsNonEscludiInoltratiMaNonInErrore, string CodicePuntoVendita, DateTime? DataDocumentoXCliente, long? IdOrdineXCliente, string SuffissoOrdineXcliente, string NotaDocumento, List<Agente> AgentiCoinvolti, List<CoppiaStringhe> ListaClientiIndirizzo, string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCatgoriaAttivita, bool IsSoloXConteggioXAgenti, bool IsSoloXConteggioXClienti, List<string> ListaCodiciInterniArticolo, string StatoElaborazione)
        {
            List<TestataOrdine> elenco = new List<TestataOrdine>();
            Dictionary<string, string> parametri = new Dictionary<string, string>();
            // The field list and the FROM/joins come from SQLGetElencoCampiTestate. The filters
            // below refer to its aliases DOC, CLI and INC, so those aliases must exist there.
            string SQLstatement = SQLGetElencoCampiTestate(IsDefinitivoOProvvisorio, IsSoloXConteggioXAgenti, IsSoloXConteggioXClienti);
            string statement = string.Empty;

            // statement is still empty at this point.
            SupportDAL.AccodaSQLStatement(ref SQLstatement, statement);

            // Filtro per tipo documento
            if (pTipoDocumento != TipoDocumento.Nessuno)
            {
                // The enum is filtered by its numeric value as text, not by its name.
                DALParametro dp = new DALParametro("CTIPO_DDOCU", ((int)pTipoDocumento).ToString(), TipoRicercaStringa.Uguale, "DOC");
                statement = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, statement);
            }

            // Filtro controllo utente, tiene conto della stampa template e degli agenti autorizzati
            if (this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.ClienteUtente)
            {
                #region Utente Cliente
                // A customer user is always limited to its own customer's documents, whatever the
                // filter parameters say. The agent filters below are skipped.
                DALParametro dp = new DALParametro("CANAG_SCLIE", (this.Ambiente.UtenteCorrente.Cliente as Soggetto).CodiceInterno, TipoRicercaStringa.Uguale, "CLI");
                statement = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, statement);
                #endregion
            }
            else
            {
                // This opens two parentheses that are closed where filtro gets "))". Template
                // orders (CLI.BUSAT_XMODE = 'S') stay visible whatever the agent filter. "1 = 1"
                // lets each branch append its own "AND ..." condition.
                string filtro = @"    AND (    CLI.BUSAT_XMODE = 'S'
                               OR ( 1 = 1 ";

                // Agente o impiegato, se cerca per codice agente forza la ricerca per il codice agente selezionato
                if (this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.AgenteUtente || this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
                {
                    // "C" forces the agent-code filter only for agent users. A back-office user
                    // asking for "C" falls through to the last branch, which applies the same
                    // CANAG_SAGEN condition.
                    if (TipoRicercaAgente == "C" && this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.AgenteUtente)
                    {
                        // ha fatto richeiesta per agente, lo fa per forza 2/5/2007
                        DALParametro dp = new DALParametro("CANAG_SAGEN", CodiceInternoAgente, TipoRicercaStringa.Uguale, "INC");
                        statement = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                        SupportDAL.AccodaSQLStatement(ref filtro, statement);
                    }
                    else if (TipoRicercaAgente == "T")
                    {
                        // filtro documenti che partono da impiegato 2/5/2007
                        string sqlInterno = @"AND INC.CANAG_SAGEN IN (SELECT
                                                                                 AGE.CANAG_SAGEN
                                                                             FROM
                                                                                 MYAGXUTE AGE
                                                                             WHERE
                                                                                 AGE.CSOCI = @csoci";
                        // The subquery limits agents to those linked to the current user in
                        // MYAGXUTE. It uses @csoci, which is bound for every query before it runs.
                        DALParametro dp = new DALParametro("CUSER", this.Ambiente.UtenteCorrente.CodiceInterno, TipoRicercaStringa.Uguale, "AGE");
                        string statementInterno = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                        SupportDAL.AccodaSQLStatement(ref sqlInterno, statementInterno);
                        // This closes the IN (SELECT ...) opened in sqlInterno. Without it the
                        // outer parentheses would not balance.
                        SupportDAL.AccodaSQLStatement(ref sqlInterno, ")");
                        SupportDAL.AccodaSQLStatement(ref filtro, sqlInterno);
                    }
                    else
                    {
                        // ha fatto richiesta di tutti gli ordini
                        DALParametro dp = new DALParametro("CANAG_SAGEN", CodiceInternoAgente, TipoRicercaStringa.Uguale, "INC");
                        statement = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                        SupportDAL.AccodaSQLStatement(ref filtro, statement);
                    }
                }
                else if (this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoAreaUtente)
                {
                    #region utente capo area
                    // ha fatto richiesta di tutti gli ordini
                    DALParametro dp = new DALParametro("CANAG_SAGEN", (this.Ambiente.UtenteCorrente.Agente as Soggetto).CodiceInterno, TipoRicercaStringa.Uguale, "INC");
                    // An area manager is always filtered by their own agent code.
                    // CodiceInternoAgente and TipoRicercaAgente are not used for this user type.
                    statement = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                    SupportDAL.AccodaSQLStatement(ref filtro, statement);
                    #endregion
                }

                // This closes "( 1 = 1" and the outer "AND (". For user types not handled above
                // the group stays "1 = 1", so no agent restriction applies.
                filtro += "))";

                SupportDAL.AccodaSQLStatement(ref SQLstatement, filtro);
            }

            // Filtro per causale documento
            if (!String.IsNullOrEmpty(CausaleDocumento))
            {
                // An empty or null causale adds no filter. Year, number and id below follow the
                // same rule with 0.
                DALParametro dp = new DALParametro("CCAUS_SDOCU", CausaleDocumento, TipoRicercaStringa.Uguale, "DOC");
                statement = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, statement);
            }

            // Filtro per anno documento
            if (AnnoDocumento != 0)
            {
                DALParametro dp = new DALParametro("YCALE", AnnoDocumento.ToString(), TipoRicercaStringa.Uguale, "DOC", true);
                statement = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, statement);
            }
            // Filtro per numero documento
            if (NumeroDocumento != 0)
            {
                DALParametro dp = new DALParametro("NPROT_DDOCU", NumeroDocumento.ToString(), TipoRicercaStringa.Uguale, "DOC", true);
                statement = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, statement);
            }
            // Filtro per Id Elaborazione
            if (IdElaborazione != 0)
            {
                DALParametro dp = new DALParametro("OELEN", IdElaborazione.ToString(), TipoRicercaStringa.Uguale, "DOC", true);
                statement = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, statement);
            }
            // filtro per cliente
            if (!string.IsNullOrEmpty(CodiceInternoCliente))
            {
                // Values collected in parametri are bound only when the command is built.
                // Dictionary.Add throws on a duplicate key, so each parameter name is added at
                // most once.
                string wherecliente = "AND DOC.CANAG_SCLIE = @f_canag_sclie";
                parametri.Add("f_canag_sclie", CodiceInternoCliente);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, wherecliente);
            }

            // filtro data registrazione iniziale
            if (DataRegistrazioneIniziale != null)
            {
                // Dates are written as yyyy-MM-dd text so SQLite's DATETIME can parse them. A
                // start bound at 00:00:00 and an end bound at 23:59:59 make both ends include the
                // whole day.
                string wheredtiniz = String.Format("AND DOC.DREGI_DDOCU >= DATETIME('{0} 00:00:00')", DataRegistrazioneIniziale.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref SQLstatement, wheredtiniz);
            }

            // filtro data registrazione finale
            if (DataRegistrazioneFinale != null)
            {
                string wheredtiniz = String.Format("AND DOC.DREGI_DDOCU <= DATETIME('{0} 23:59:59')", DataRegistrazioneFinale.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref SQLstatement, wheredtiniz);
            }

            // filtro data di consegna iniziale
            if (DataConsegnaIniziale != null)
            {
                string wheredtiniz = String.Format("AND DOC.DSCAD_DRIGD >= DATETIME('{0} 00:00:00')", DataConsegnaIniziale.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref SQLstatement, wheredtiniz);
            }

            // filtro data di consegna finale
            if (DataConsegnaFinale != null)
            {
                string wheredtiniz = String.Format("AND DOC.DSCAD_DRIGD <= DATETIME('{0} 23:59:59')", DataConsegnaFinale.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref SQLstatement, wheredtiniz);
            }

            // filtro inoltro interrotto
            if (IsOrdiniConInoltroInterrotto)
            {
                // Per the parameter description, status 10 marks orders whose transfer was
                // interrupted.
                SupportDAL.AccodaSQLStatement(ref SQLstatement, "AND DOC.NSTAT_DINOL = 10");
            }

            // filtro ordini evasi
            if (IsDefinitivoOProvvisorio && IsOrdiniEvasi.HasValue)
            {
                // The fulfilled/not-fulfilled filter is applied only for the definitive table. For
                // drafts, IsOrdiniEvasi is ignored here but is still passed to the reader.
                if (IsOrdiniEvasi.Value)
                {
                    SupportDAL.AccodaSQLStatement(ref SQLstatement, "AND DOC.BCONS_DTESD = 'S'");
                }
                else
                {
                    SupportDAL.AccodaSQLStatement(ref SQLstatement, "AND DOC.BCONS_DTESD = 'N'");
                }
            }

            // filtro punto vendita
            if (!string.IsNullOrEmpty(CodicePuntoVendita))
            {
                DALParametro dp = new DALParametro("CPVEN", CodicePuntoVendita, TipoRicercaStringa.Uguale, "DOC");
                statement = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, statement);
            }

            // Closed, suspended, template and transfer-state filters exist only for the draft
            // table. They are ignored for definitive headers.
            if (!IsDefinitivoOProvvisorio)
            {
                // filtro ordini chiusi
                if (IsOrdiniProvvisoriChiusi.HasValue)
                {
                    // In each of these nullable filters, null adds nothing, true matches 'S' and
                    // false matches 'N'.
                    if (IsOrdiniProvvisoriChiusi.Value)
                    {
                        SupportDAL.AccodaSQLStatement(ref SQLstatement, "AND DOC.BCHIU_DTESD = 'S'");
                    }
                    else
                    {
                        SupportDAL.AccodaSQLStatement(ref SQLstatement, "AND DOC.BCHIU_DTESD = 'N'");
                    }
                }

                // filtro ordini sospesi
                if (IsOrdiniSospesi.HasValue)
                {
                    if (IsOrdiniSospesi.Value)
                    {
                        SupportDAL.AccodaSQLStatement(ref SQLstatement, "AND DOC.BSOSP = 'S'");
                    }
                    else
                    {
                        SupportDAL.AccodaSQLStatement(ref SQLstatement, "AND DOC.BSOSP = 'N'");
                    }
                }

                // filtro ordini template
                if (IsOrdiniTemplate.HasValue)
                {
                    if (IsOrdiniTemplate.Value)
                    {
                        SupportDAL.AccodaSQLStatement(ref SQLstatement, "AND DOC.BUSAT_XMODE = 'S'");
                    }
                    else
                    {
                        SupportDAL.AccodaSQLStatement(ref SQLstatement, "AND DOC.BUSAT_XMODE = 'N'");
                    }
                }

                // filtro ordini inoltrati e non in errore
                if (!IsNonEscludiInoltratiMaNonInErrore)
                {
                    // esclude gli ordini inoltrati che non sono andati in errore
                    SupportDAL.AccodaSQLStatement(ref SQLstatement, "AND (IFNULL(DOC.NSTAT_DINOL,0) < 99 OR BERRO_DINOL = 'S')");
                }
            }

            // filtro per data documento per cliente (ignora globalizzazione par problemi di formato data)
            if (DataDocumentoXCliente.HasValue)
            {
                // DATETIME on a date-only string yields midnight, so this equality matches only
                // DDOCU values stored at 00:00:00.
                string filtro = "AND DOC.DDOCU = DATETIME('" + DataDocumentoXCliente.Value.ToString("yyyy-MM-dd") + "')";
                SupportDAL.AccodaSQLStatement(ref SQLstatement, filtro);
            }
            // filtro id documento per cliente
            if (IdOrdineXCliente.HasValue)
            {
                string filtro = "AND DOC.NDOCU = " + IdOrdineXCliente.Value;
                SupportDAL.AccodaSQLStatement(ref SQLstatement, filtro);
            }
            // filtro sul suffisso per il cliente
            if (!string.IsNullOrEmpty(SuffissoOrdineXcliente))
            {
                // Both sides are upper-cased and wrapped in '%', so this is a case-folded
                // substring match. For example, "ab" matches a suffix "XABY".
                string filtrodaconvertire = "AND UPPER(DOC.NDOCU_SSUFF) LIKE '%' || @f_ndocu_ssuff || '%'";
                parametri.Add("f_ndocu_ssuff", SuffissoOrdineXcliente.ToUpper());
                SupportDAL.AccodaSQLStatement(ref SQLstatement, filtrodaconvertire);
            }
            // filtro sulla nota del documento
            if (!string.IsNullOrEmpty(NotaDocumento))
            {
                string filtrodaconvertire = "AND UPPER(DOC.TNOTA_DDOCU) LIKE '%' || @f_tnota_ddocu || '%'";
                parametri.Add("f_tnota_ddocu", NotaDocumento.ToUpper());
                SupportDAL.AccodaSQLStatement(ref SQLstatement, filtrodaconvertire);
            }

            if (!string.IsNullOrEmpty(StatoElaborazione))
            {
                // The processing-state filter is applied only to draft headers. For the definitive
                // table it is silently ignored.
                if (!IsDefinitivoOProvvisorio)
                {
                    string filterString = "AND DOC.CSTAT_DELAB = @f_cstat_delab";
                    parametri.Add("f_cstat_delab", StatoElaborazione);
                    SupportDAL.AccodaSQLStatement(ref SQLstatement, filterString);
                }

            }

            // Filtro per Agente
            statement = SQLUtility.GetFiltroAgenti(AgentiCoinvolti, "DOC");
            // The agent and customer/address helper filters are appended whatever the list
            // contents are. What they produce for a null or empty list is decided by SQLUtility.
            SupportDAL.AccodaSQLStatement(ref SQLstatement, statement);

            // Filtro per codice cliente + codice indirizzo
            statement = SQLUtility.GetFiltroClientiIndirizzi(ListaClientiIndirizzo, "DOC");
            SupportDAL.AccodaSQLStatement(ref SQLstatement, statement);
            // filtro per CODICE NAZIONE DEL CLIENTE
            if (!string.IsNullOrEmpty(CodiceNazione))
            {
                // The geographic filters act on the address alias INC, not on the document, and
                // they combine with each other through AND.
                string fil = "AND INC.CNAZI = @f_cnazi";
                parametri.Add("f_cnazi", CodiceNazione);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, fil);
            }
            // filtro per CODICE REGIONE DEL CLIENTE
            if (!string.IsNullOrEmpty(CodiceRegione))
            {
                string fil = "AND INC.CREGI = @f_cregi";
                parametri.Add("f_cregi", CodiceRegione);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, fil);
            }
            // filtro per CODICE PROVINCIA CLIENTE
            if (!string.IsNullOrEmpty(CodiceProvincia))
            {
                string fil = "AND INC.CPROV = @f_cprov";
                parametri.Add("f_cprov", CodiceProvincia);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, fil);
            }
            // filtro per CODICE ZONA CLIENTE
            if (!string.IsNullOrEmpty(codiceZona))
            {
                string fil = "AND INC.CZONA = @f_czona";
                parametri.Add("f_czona", codiceZona);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, fil);
            }
            // filtro per CATEGORIA ATTIV DEL CLIENTE
            if (!string.IsNullOrEmpty(codiceCatgoriaAttivita))
            {
                // The activity category takes precedence. When both categories are given, the
                // statistical one is ignored.
                string stringa = "AND CLI.CCATE_SATTI = @f_ccate_satti";
                parametri.Add("f_ccate_satti", codiceCatgoriaAttivita);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, stringa);
            }
            else if (!string.IsNullOrEmpty(codiceCategoriaStatistica))
            {
                // This selects the activity categories belonging to the statistical category,
                // scoped to the same company through @csoci.
                string stringa = "AND CLI.CCATE_SATTI IN (" +
                                            @"
                                            SELECT 
                                                CAI.CCATE_SATTI
                                            FROM 
                                                MYCATATT CAI
                                            WHERE 
                                                CAI.CSOCI = @csoci" +
                                                " AND CAI.CCATE_SSTAT = @f_ccate_sstat)";
                parametri.Add("f_ccate_sstat", codiceCategoriaStatistica);
                SupportDAL.AccodaSQLStatement(ref SQLstatement, stringa);
            }

            #region Filtro per codici articolo

            // A null or empty list adds no item filter.
            if (ListaCodiciInterniArticolo != null && ListaCodiciInterniArticolo.Count > 0)
            {
                String WhereDetRiga = string.Empty;

                statement = @"AND EXISTS (SELECT
                                                     1
                                                 FROM
";
                // The row table is chosen to match the header table, and it is correlated on that
                // table's own key: causale, year and protocol for definitive headers, and
                // elaboration id and progressive for drafts.
                if (IsDefinitivoOProvvisorio)
                {
                    statement += @"            MYORCLRI RDO 
                                                 WHERE
                                                     RDO.CSOCI = DOC.CSOCI
                                                 AND RDO.CCAUS_SDOCU = DOC.CCAUS_SDOCU
                                                 AND RDO.YCALE = DOC.YCALE
                                                 AND RDO.NPROT_DDOCU = DOC.NPROT_DDOCU";
                }
                else
                {
                    statement += @"            A_MYRIGDOC RDO
                                                 WHERE
                                                     RDO.CSOCI = DOC.CSOCI
                                                 AND RDO.OELEN = DOC.OELEN
                                                 AND RDO.NPROG_IELEN = DOC.NPROG_IELEN";
                }

                statement +=
                    @"
             AND RDO.OARTI IN (
";

                #region Compongo lista articoli

                // Each item code gets its own numbered parameter, and a comma comes before every
                // one except the first. For example, three codes give "@f_oarti0 ,@f_oarti1
                // ,@f_oarti2". The names stay unique in parametri.
                Int32 express = 0;
                foreach (string tmpcodiceArticolo in ListaCodiciInterniArticolo)
                {
                    WhereDetRiga = "@f_oarti" + express;
                    parametri.Add("f_oarti" + express, tmpcodiceArticolo);
                    if (express > 0)
                    {
                        WhereDetRiga = "," + WhereDetRiga;
                    }
                    express++;
                    SupportDAL.AccodaSQLStatement(ref statement, WhereDetRiga);
                }

                #endregion

                // The two closing parentheses end the IN list and the EXISTS subquery, in that
                // order.
                statement =
                    string.Format(
                        @"{0}
)) ",
                        statement);

                SupportDAL.AccodaSQLStatement(ref SQLstatement, statement);
            }

            #endregion


            // Esecutore il comando 
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLstatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // @csoci is always bound because the user-agent and statistical-category
                // subqueries may use it, even when no other filter does.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                foreach (KeyValuePair<string, string> parametro in parametri)
                {
                    // Every value is bound as a string, including the item codes and the customer
                    // and geographic codes.
                    SupportDAL.AddParameter(cmd, parametro.Key, parametro.Value);
                }
                // leggo risultati
                elenco = Documento.GetListaTestateOrdiniFromReader(SupportDAL.GetDataReader(cmd), IsDefinitivoOProvvisorio, IsOrdiniEvasi, IsSoloXConteggioXAgenti, IsSoloXConteggioXClienti);

            }
            // ritorna elenco
            return elenco;
        }
    }
}
