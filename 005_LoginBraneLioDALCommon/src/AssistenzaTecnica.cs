/*
 * Maps rows of DbDataReader result sets into the technical-assistance entities: service calls,
 * interventions, a single machine, time details, material rows, cost rows, work-centre totals and
 * expense tariffs. Each method looks up every needed column's ordinal by name once, before reading
 * any row. It then reads rows, converts each raw value through a SQLUtility helper into an entity
 * property, disposes the reader it was handed and returns the result. The caller's reader is
 * therefore consumed and closed by the call. The class keeps no state, so the methods can run in
 * any order, each on its own reader.
 */
using Login.SQL.Utility;
using Login.BraneLio.Entity;
using System.Collections.Generic;
using System.Data.Common;

namespace Login.BraneLio.DAL.Common
{
    /// <summary>
    /// Has no fields, so each method works only on the reader and arguments it receives, and no
    /// result depends on an earlier call.
    /// </summary>
    public static class AssistenzaTecnica
    {
        /// <summary>
        /// Returns one ChiamataAssTec per row, in the reader's row order, or an empty list when the
        /// result set has no rows. The result set must carry every column named below, including
        /// the "_F" set. A missing name makes GetOrdinal throw before any row is read.
        /// </summary>
        public static List<ChiamataAssTec> GetListaChiamateFromDataReader(DbDataReader dr)
        {
            List<ChiamataAssTec> l = new List<ChiamataAssTec>();

            // Ordinals are resolved once here rather than per row, so the loop indexes by integer.
            // Because this runs before Read, a mismatched column list fails even when the result
            // is empty.
            int OChia = dr.GetOrdinal("OCHIA");
            int CCausSdocu = dr.GetOrdinal("CCAUS_SDOCU");
            int Ycale = dr.GetOrdinal("YCALE");
            int Nprot = dr.GetOrdinal("NPROT_DDOCU");
            int Tnota = dr.GetOrdinal("TNOTA_DCHIA");
            int Dregi = dr.GetOrdinal("DREGI_DCHIA");
            int Omacc = dr.GetOrdinal("OMACC");
            int Cmacc = dr.GetOrdinal("CMACC");
            int Tmacc = dr.GetOrdinal("TMACC");
            int CTipoDlott = dr.GetOrdinal("CTIPO_DLOTT");
            int Clott = dr.GetOrdinal("CLOTT");
            int DinizSgara = dr.GetOrdinal("DINIZ_SGARA");
            int DfineSgara = dr.GetOrdinal("DFINE_SGARA");
            int Canag = dr.GetOrdinal("CANAG_SCLIE");
            int Ncocg = dr.GetOrdinal("NCOCG");
            int Bpefi = dr.GetOrdinal("BPEFI_OPEGI");
            int Rcogn = dr.GetOrdinal("RCOGN");
            int Rnome = dr.GetOrdinal("RNOME");
            int Traso = dr.GetOrdinal("TRASO");
            int Tindi = dr.GetOrdinal("TINDI");
            int Rindi = dr.GetOrdinal("RINDI");
            int Rcitt = dr.GetOrdinal("RCITT");
            int Rcomu = dr.GetOrdinal("RCOMU");
            int Ccapp = dr.GetOrdinal("CCAPP");
            int Cprov = dr.GetOrdinal("CPROV");
            int Cregi = dr.GetOrdinal("CREGI");
            int Cnazi = dr.GetOrdinal("CNAZI");
            // The "_F" columns repeat the customer and address columns above. They are mapped onto
            // ClienteDislocazioneMacchina and IndirizzoDislocazioneMacchina, while the unsuffixed
            // ones go to ClienteMacchina and IndirizzoMacchina.
            int CangF = dr.GetOrdinal("CANAG_SCLIE_F");
            int NcocgF = dr.GetOrdinal("NCOCG_F");
            int BpefiF = dr.GetOrdinal("BPEFI_OPEGI_F");
            int RcognF = dr.GetOrdinal("RCOGN_F");
            int RnomeF = dr.GetOrdinal("RNOME_F");
            int TrasoF = dr.GetOrdinal("TRASO_F");
            int TindiF = dr.GetOrdinal("TINDI_F");
            int RindiF = dr.GetOrdinal("RINDI_F");
            int RcittF = dr.GetOrdinal("RCITT_F");
            int RcomuF = dr.GetOrdinal("RCOMU_F");
            int CcappF = dr.GetOrdinal("CCAPP_F");
            int CprovF = dr.GetOrdinal("CPROV_F");
            int CregiF = dr.GetOrdinal("CREGI_F");
            int CnaziF = dr.GetOrdinal("CNAZI_F");
            int DpianSiniz = dr.GetOrdinal("DPIAN_SINIZ");
            int DpianSfine = dr.GetOrdinal("DPIAN_SFINE");
            int DpianSinizM = dr.GetOrdinal("DPIAN_SINIZ_M");
            int DpianSfineM = dr.GetOrdinal("DPIAN_SFINE_M");
            int BstatDchia = dr.GetOrdinal("BSTAT_DCHIA");
            // There are two cost-centre pairs. CTIPO_DCDCX_Z with CCDCX_SMANU is assigned to
            // CommessaManuale, and CTIPO_DCDCX_M with CCDCX_SMATE to Commessa, as the assignments
            // further down show.
            int ComProdTipo = dr.GetOrdinal("CTIPO_DCDCX_Z");
            int ComProdCod = dr.GetOrdinal("CCDCX_SMANU");
            int ComTipo = dr.GetOrdinal("CTIPO_DCDCX_M");
            int ComCod = dr.GetOrdinal("CCDCX_SMATE");
            int BGaraDchia = dr.GetOrdinal("BGARA_DCHIA");
            int CrisoSprod = dr.GetOrdinal("CRISO_SPROD");
            int TrisoSprod = dr.GetOrdinal("TRISO_SPROD");
            int TnotMacc = dr.GetOrdinal("TNOTA_DMACC");
            // The variable names here are crossed with the assignments. TchiaCauw holds
            // TTIPO_DCHIA and feeds DescrizioneTipoChiamata, and BtipoDChiaCauw holds BTIPO_DCHIA
            // and feeds CodiceTipoChiamata.
            int TchiaCauw = dr.GetOrdinal("TTIPO_DCHIA");
            int BtipoDChiaCauw = dr.GetOrdinal("BTIPO_DCHIA");

            // Read advances to the next row and returns false after the last one. An empty result
            // skips straight to Dispose and an empty list.
            while (dr.Read())
            {
                // Every nested object is created fresh for each row before any field is written
                // through it, so no two calls in the list share a machine, customer, address or
                // lot object. The two Cliente and the two Indirizzo instances are distinct, so
                // writing the "_F" values never touches the unsuffixed ones.
                ChiamataAssTec a = new ChiamataAssTec();
                a.PkChiamata = new PKEntity();
                a.MacchinaChiamata = new Macchina();
                a.MacchinaChiamata.LottoMacchina = new Lotto();
                a.MacchinaChiamata.ClienteMacchina = new Cliente();
                a.MacchinaChiamata.IndirizzoMacchina = new Indirizzo();
                a.MacchinaChiamata.ClienteDislocazioneMacchina = new Cliente();
                a.MacchinaChiamata.IndirizzoDislocazioneMacchina = new Indirizzo();

                // The call's own id comes from OCHIA, while the document key (causale, year,
                // number) goes into PkChiamata. PkChiamata.Id is not set by this mapper, unlike
                // the intervention mapper, which copies IdChiamata into it.
                a.Id = SQLUtility.GetString(dr[OChia], false);
                a.PkChiamata.Causale = SQLUtility.GetString(dr[CCausSdocu], false);
                // Year and number go through GetInt here. The intervention mapper reads the same
                // YCALE and NPROT_DDOCU columns through GetIntWithNulleq0 instead.
                a.PkChiamata.Anno = SQLUtility.GetInt(dr[Ycale]);
                a.PkChiamata.Numero = SQLUtility.GetInt(dr[Nprot]);
                // The registration date and the planned start and end use GetDateTime. The
                // guarantee window and the modified planning pair use GetDateTimeOrNull, so the
                // two groups go through different helpers.
                a.DataRegistrazione = SQLUtility.GetDateTime(dr[Dregi]);
                a.NotaChiamata = SQLUtility.GetString(dr[Tnota], false);
                a.MacchinaChiamata.Id = SQLUtility.GetString(dr[Omacc], false);
                a.MacchinaChiamata.Codice = SQLUtility.GetString(dr[Cmacc], false);
                a.MacchinaChiamata.Descrizione = SQLUtility.GetString(dr[Tmacc], false);
                a.MacchinaChiamata.LottoMacchina.TipoLotto = SQLUtility.GetString(dr[CTipoDlott], false);
                a.MacchinaChiamata.LottoMacchina.CodiceLotto = SQLUtility.GetString(dr[Clott], false);
                a.MacchinaChiamata.InizioGaranzia = SQLUtility.GetDateTimeOrNull(dr[DinizSgara]);
                a.MacchinaChiamata.FineGaranzia = SQLUtility.GetDateTimeOrNull(dr[DfineSgara]);
                a.MacchinaChiamata.ClienteMacchina.CodiceInterno = SQLUtility.GetString(dr[Canag], false);
                a.MacchinaChiamata.ClienteMacchina.Codice = SQLUtility.GetString(dr[Ncocg], false);
                // The person-or-company flag is read with GetBoolean and both extra arguments
                // false, the same call used for every flag column in this class.
                a.MacchinaChiamata.ClienteMacchina.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(dr[Bpefi], false, false);
                a.MacchinaChiamata.ClienteMacchina.Cognome = SQLUtility.GetString(dr[Rcogn], false);
                a.MacchinaChiamata.ClienteMacchina.Nome = SQLUtility.GetString(dr[Rnome], false);
                a.MacchinaChiamata.ClienteMacchina.RagioneSociale = SQLUtility.GetString(dr[Traso], false);
                a.MacchinaChiamata.IndirizzoMacchina.Descrizione = SQLUtility.GetString(dr[Tindi], false);
                a.MacchinaChiamata.IndirizzoMacchina.IndirizzoEsteso = SQLUtility.GetString(dr[Rindi], false);
                a.MacchinaChiamata.IndirizzoMacchina.Citta = SQLUtility.GetString(dr[Rcitt], false);
                a.MacchinaChiamata.IndirizzoMacchina.Comune = SQLUtility.GetString(dr[Rcomu], false);
                a.MacchinaChiamata.IndirizzoMacchina.CAP = SQLUtility.GetString(dr[Ccapp], false);
                a.MacchinaChiamata.IndirizzoMacchina.Provincia = SQLUtility.GetString(dr[Cprov], false);
                a.MacchinaChiamata.IndirizzoMacchina.Regione = SQLUtility.GetString(dr[Cregi], false);
                a.MacchinaChiamata.IndirizzoMacchina.Nazione = SQLUtility.GetString(dr[Cnazi], false);
                // This repeats the field-by-field mapping of the block above, but reads the "_F"
                // columns into the Dislocazione customer and address. When a field is added to one
                // block, the other block and GetMacchinaFromDataReader need the same line.
                a.MacchinaChiamata.ClienteDislocazioneMacchina.CodiceInterno = SQLUtility.GetString(dr[CangF], false);
                a.MacchinaChiamata.ClienteDislocazioneMacchina.Codice = SQLUtility.GetString(dr[NcocgF], false);
                a.MacchinaChiamata.ClienteDislocazioneMacchina.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(dr[BpefiF], false, false);
                a.MacchinaChiamata.ClienteDislocazioneMacchina.Cognome = SQLUtility.GetString(dr[RcognF], false);
                a.MacchinaChiamata.ClienteDislocazioneMacchina.Nome = SQLUtility.GetString(dr[RnomeF], false);
                a.MacchinaChiamata.ClienteDislocazioneMacchina.RagioneSociale = SQLUtility.GetString(dr[TrasoF], false);
                a.MacchinaChiamata.IndirizzoDislocazioneMacchina.Descrizione = SQLUtility.GetString(dr[TindiF], false);
                a.MacchinaChiamata.IndirizzoDislocazioneMacchina.IndirizzoEsteso = SQLUtility.GetString(dr[RindiF], false);
                a.MacchinaChiamata.IndirizzoDislocazioneMacchina.Citta = SQLUtility.GetString(dr[RcittF], false);
                a.MacchinaChiamata.IndirizzoDislocazioneMacchina.Comune = SQLUtility.GetString(dr[RcomuF], false);
                a.MacchinaChiamata.IndirizzoDislocazioneMacchina.CAP = SQLUtility.GetString(dr[CcappF], false);
                a.MacchinaChiamata.IndirizzoDislocazioneMacchina.Provincia = SQLUtility.GetString(dr[CprovF], false);
                a.MacchinaChiamata.IndirizzoDislocazioneMacchina.Regione = SQLUtility.GetString(dr[CregiF], false);
                a.MacchinaChiamata.IndirizzoDislocazioneMacchina.Nazione = SQLUtility.GetString(dr[CnaziF], false);
                // The planned dates (DPIAN_SINIZ, DPIAN_SFINE) and their "_M" counterparts are
                // kept in separate properties and neither overwrites the other. The intervention
                // notes, by contrast, fall back from one column to another.
                a.DataInizioPianificazionePrevista = SQLUtility.GetDateTime(dr[DpianSiniz]);
                a.DataFinePianificazionePrevista = SQLUtility.GetDateTime(dr[DpianSfine]);
                a.DataInizioPianificazioneModificata = SQLUtility.GetDateTimeOrNull(dr[DpianSinizM]);
                a.DataFinePianificazioneModificata = SQLUtility.GetDateTimeOrNull(dr[DpianSfineM]);
                a.StatoChiamata = SQLUtility.GetString(dr[BstatDchia], false);
                // A new CentroDiCosto is created for each of the two cost centres on every row, so
                // rows never share a cost-centre object.
                a.Commessa = new CentroDiCosto();
                a.Commessa.Tipo = SQLUtility.GetString(dr[ComTipo], false);
                a.Commessa.Codice = SQLUtility.GetString(dr[ComCod], false);
                a.CommessaManuale = new CentroDiCosto();
                a.CommessaManuale.Tipo = SQLUtility.GetString(dr[ComProdTipo], false);
                a.CommessaManuale.Codice = SQLUtility.GetString(dr[ComProdCod], false);
                a.IsChiamataInGaranzia = SQLUtility.GetBoolean(dr[BGaraDchia], false, false);
                a.CodiceRisorsaUtenteInserimento = SQLUtility.GetString(dr[CrisoSprod], false);
                a.DescrizioneRisorsaUtenteInserimento = SQLUtility.GetString(dr[TrisoSprod], false);
                a.NotaMacchina = SQLUtility.GetString(dr[TnotMacc], false);
                // The code comes from BTIPO_DCHIA and the description from TTIPO_DCHIA, through
                // the crossed variable names declared above.
                a.CodiceTipoChiamata = SQLUtility.GetString(dr[BtipoDChiaCauw], false);
                a.DescrizioneTipoChiamata = SQLUtility.GetString(dr[TchiaCauw], false);                
                    
                // The row is added only after all its fields are filled. There is no filtering or
                // de-duplication, so two rows with the same OCHIA give two entries.
                l.Add(a);

            }
            // Disposing here closes the caller's reader. The returned list is fully built by this
            // point, so nothing in it refers back to the reader.
            dr.Dispose();

            return l;

        }

        /// <summary>
        /// Returns one InterventoAssTec per row. Besides the intervention's own fields, each row
        /// carries the parent call's key (CCAUS_SDOCU, YCALE, NPROT_DDOCU, OCHIA) and the dispatch
        /// status in InfoIntoltro. It also carries three notes, each resolved from a pair of
        /// columns.
        /// </summary>
        public static List<InterventoAssTec> GetListaInterventiFromDataReader(DbDataReader dr)
        {
            List<InterventoAssTec> l = new List<InterventoAssTec>();

            int Ointe = dr.GetOrdinal("OINTE");
            int BstatDinte = dr.GetOrdinal("BSTAT_DINTE");
            int Dreg = dr.GetOrdinal("DREGI_DINTE");
            int CcatDinte = dr.GetOrdinal("CCATE_DINTE");
            int TcatDinte = dr.GetOrdinal("TCATE_DINTE");
            int DpianSiniz = dr.GetOrdinal("DPIAN_SINIZ");
            int DpianSfine = dr.GetOrdinal("DPIAN_SFINE");
            int DpianSinizM = dr.GetOrdinal("DPIAN_SINIZ_M");
            int DpianSfineM = dr.GetOrdinal("DPIAN_SFINE_M");
            int OelenDinte = dr.GetOrdinal("OELEN");
            int NprogIElen = dr.GetOrdinal("NPROG_IELEN");
            // OCHIA is read once but used twice: as IdChiamata and, further down, as
            // PkChiamata.Id.
            int Ochia = dr.GetOrdinal("OCHIA");
            int Tnot = dr.GetOrdinal("TNOTA_SINTE");
            int Tnotx = dr.GetOrdinal("TNOTA_XINTE");
            int Tnotl = dr.GetOrdinal("TNOTA_SLAVO");
            int TnotSinte = dr.GetOrdinal("TNOTA_SINTE_M");
            int TnotXinte = dr.GetOrdinal("TNOTA_XINTE_M");
            int TnotSlavo = dr.GetOrdinal("TNOTA_SLAVO_M");
            // The DINOL columns feed InfoIntoltro with its state, error flag and message, start
            // and end times, and cancelled flag.
            int NstatDinol = dr.GetOrdinal("NSTAT_DINOL");
            int BerroDinol = dr.GetOrdinal("BERRO_DINOL");
            int TerroDinol = dr.GetOrdinal("TERRO_DINOL");
            // OELEN_DBMSX and NPROG_IELEN_B go to InfoIntoltro's IdElaborazioneBMS and
            // ProgressivoElaborazioneBMS. OELEN and NPROG_IELEN above go to the intervention's own
            // IdElaborazione and ProgressivoElaborazione, so the two pairs must not be swapped.
            int Oelen = dr.GetOrdinal("OELEN_DBMSX");
            int NprogIElenB = dr.GetOrdinal("NPROG_IELEN_B");
            int DinizDinol = dr.GetOrdinal("DINIZ_DINOL");
            int DfineDinol = dr.GetOrdinal("DFINE_DINOL");
            int BannuDinol = dr.GetOrdinal("BANNU_DINOL");
            int BfineDedit = dr.GetOrdinal("BFINE_DEDIT");
            int CcausSdocu = dr.GetOrdinal("CCAUS_SDOCU");
            int Ycale = dr.GetOrdinal("YCALE");
            int Nprot = dr.GetOrdinal("NPROT_DDOCU");
            int TnotaSamm = dr.GetOrdinal("TNOTA_SAMMI");
            int BfermMacc = dr.GetOrdinal("BFERM_DMACC");
            int CalleM = dr.GetOrdinal("CALLE_M");
            int Cauto = dr.GetOrdinal("CAUTO");
            int Tauto = dr.GetOrdinal("TAUTO");

            while (dr.Read())
            {
                // Four nested objects are created per row before any assignment writes through
                // them, so every intervention in the list has its own key, category and status
                // objects.
                InterventoAssTec a = new InterventoAssTec();
                a.PKRecord = new PKEntity();
                a.Categoria = new CoppiaValori();
                a.InfoIntoltro = new InfoInoltroRecord();
                a.PkChiamata = new PKEntity();

                // PKRecord receives only its Id. The call's causale, year and number go to
                // PkChiamata, not to PKRecord.
                a.PKRecord.Id = SQLUtility.GetString(dr[Ointe], false);
                a.FlagStato = SQLUtility.GetString(dr[BstatDinte], false);
                a.DataRegistrazione = SQLUtility.GetDateTime(dr[Dreg]);
                a.Categoria.Codice = SQLUtility.GetString(dr[CcatDinte], false);
                a.Categoria.Descrizione = SQLUtility.GetString(dr[TcatDinte], false);
                // Every integer in this method, including these two, goes through
                // GetIntWithNulleq0.
                a.IdElaborazione = SQLUtility.GetIntWithNulleq0(dr[OelenDinte], false);
                a.ProgressivoElaborazione = SQLUtility.GetIntWithNulleq0(dr[NprogIElen], false);
                a.DataInizioPianificazionePrevista = SQLUtility.GetDateTime(dr[DpianSiniz]);
                a.DataFinePianificazionePrevista = SQLUtility.GetDateTime(dr[DpianSfine]);
                a.DataInizioPianificazioneModificata = SQLUtility.GetDateTimeOrNull(dr[DpianSinizM]);
                a.DataFinePianificazioneModificata = SQLUtility.GetDateTimeOrNull(dr[DpianSfineM]);
                a.IdChiamata = SQLUtility.GetString(dr[Ochia], false);
                a.IsEditazioneTerminata = SQLUtility.GetBoolean(dr[BfineDedit], false, false);

                // Each of the three notes is read first from the local draft's "_M" column, where
                // the device saves what was typed. Only when that value is null or empty is it
                // taken from the server's column.
                a.NotaInterna = SQLUtility.GetString(dr[TnotSinte], false);
                // As a worked case, TNOTA_SINTE_M empty and TNOTA_SINTE "abc" gives NotaInterna
                // "abc". A TNOTA_SINTE_M of " " is neither null nor empty, so it is kept and
                // TNOTA_SINTE is ignored.
                if (string.IsNullOrEmpty(a.NotaInterna))
                {
                    a.NotaInterna = SQLUtility.GetString(dr[Tnot], false);
                }

                a.NotaXIntervento = SQLUtility.GetString(dr[TnotXinte], false);
                if (string.IsNullOrEmpty(a.NotaXIntervento))
                {
                    a.NotaXIntervento = SQLUtility.GetString(dr[Tnotx], false);
                }

                a.NotaXLavorazione = SQLUtility.GetString(dr[TnotSlavo], false);
                if (string.IsNullOrEmpty(a.NotaXLavorazione))
                {
                    a.NotaXLavorazione = SQLUtility.GetString(dr[Tnotl], false);
                }

                // The administrative note has no "_M" pair and is taken straight from TNOTA_SAMMI.
                a.NotaAmministrativa = SQLUtility.GetString(dr[TnotaSamm], false);
                a.InfoIntoltro.Stato = SQLUtility.GetIntWithNulleq0(dr[NstatDinol], false);
                a.InfoIntoltro.IsErrore = SQLUtility.GetBoolean(dr[BerroDinol], false, false);
                a.InfoIntoltro.MessaggioErrore = SQLUtility.GetString(dr[TerroDinol], false);
                a.InfoIntoltro.IdElaborazioneBMS = SQLUtility.GetIntWithNulleq0(dr[Oelen], false);
                a.InfoIntoltro.ProgressivoElaborazioneBMS = SQLUtility.GetIntWithNulleq0(dr[NprogIElenB], false);
                a.InfoIntoltro.Inizio = SQLUtility.GetDateTimeOrNull(dr[DinizDinol]);
                a.InfoIntoltro.Fine = SQLUtility.GetDateTimeOrNull(dr[DfineDinol]);
                a.InfoIntoltro.IsAnnullato = SQLUtility.GetBoolean(dr[BannuDinol], false, false);
                a.PkChiamata.Causale = SQLUtility.GetString(dr[CcausSdocu], false);
                a.PkChiamata.Anno = SQLUtility.GetIntWithNulleq0(dr[Ycale], false);
                a.PkChiamata.Numero = SQLUtility.GetIntWithNulleq0(dr[Nprot], false);
                // PkChiamata.Id is copied from IdChiamata rather than read again, so both always
                // hold the same string for a row.
                a.PkChiamata.Id = a.IdChiamata;
                a.TipoFermoMacchina = SQLUtility.GetString(dr[BfermMacc], false);
                // The attachment code here comes from CALLE_M. The detail, material and cost
                // mappers read a plain CALLE column instead.
                a.CodiceAllegato = SQLUtility.GetIntWithNulleq0(dr[CalleM], false);
                a.CodiceAutomezzo = SQLUtility.GetString(dr[Cauto], false);
                a.DescrizioneAutomezzo = SQLUtility.GetString(dr[Tauto], false);

                l.Add(a);

            }
            // The reader is closed once every row is in the list.
            dr.Dispose();

            return l;

        }

        /// <summary>
        /// Maps at most one row. With rows present, only the first is mapped and later rows are
        /// ignored. With none, the freshly constructed Macchina is returned with none of the fields
        /// below assigned, and this method creates no lot, customer or address objects for it.
        /// </summary>
        public static Macchina GetMacchinaFromDataReader(DbDataReader dr)
        {
            Macchina a = new Macchina();


            // These are the same columns as the machine part of GetListaChiamateFromDataReader.
            // They are resolved before HasRows is checked, so even an empty result must carry
            // every one of them.
            int Omacc = dr.GetOrdinal("OMACC");
            int Cmacc = dr.GetOrdinal("CMACC");
            int Tmacc = dr.GetOrdinal("TMACC");
            int CTipoDlott = dr.GetOrdinal("CTIPO_DLOTT");
            int Clott = dr.GetOrdinal("CLOTT");
            int DinizSgara = dr.GetOrdinal("DINIZ_SGARA");
            int DfineSgara = dr.GetOrdinal("DFINE_SGARA");
            int Canag = dr.GetOrdinal("CANAG_SCLIE");
            int Ncocg = dr.GetOrdinal("NCOCG");
            int Bpefi = dr.GetOrdinal("BPEFI_OPEGI");
            int Rcogn = dr.GetOrdinal("RCOGN");
            int Rnome = dr.GetOrdinal("RNOME");
            int Traso = dr.GetOrdinal("TRASO");
            int Tindi = dr.GetOrdinal("TINDI");
            int Rindi = dr.GetOrdinal("RINDI");
            int Rcitt = dr.GetOrdinal("RCITT");
            int Rcomu = dr.GetOrdinal("RCOMU");
            int Ccapp = dr.GetOrdinal("CCAPP");
            int Cprov = dr.GetOrdinal("CPROV");
            int Cregi = dr.GetOrdinal("CREGI");
            int Cnazi = dr.GetOrdinal("CNAZI");
            int CangF = dr.GetOrdinal("CANAG_SCLIE_F");
            int NcocgF = dr.GetOrdinal("NCOCG_F");
            int BpefiF = dr.GetOrdinal("BPEFI_OPEGI_F");
            int RcognF = dr.GetOrdinal("RCOGN_F");
            int RnomeF = dr.GetOrdinal("RNOME_F");
            int TrasoF = dr.GetOrdinal("TRASO_F");
            int TindiF = dr.GetOrdinal("TINDI_F");
            int RindiF = dr.GetOrdinal("RINDI_F");
            int RcittF = dr.GetOrdinal("RCITT_F");
            int RcomuF = dr.GetOrdinal("RCOMU_F");
            int CcappF = dr.GetOrdinal("CCAPP_F");
            int CprovF = dr.GetOrdinal("CPROV_F");
            int CregiF = dr.GetOrdinal("CREGI_F");
            int CnaziF = dr.GetOrdinal("CNAZI_F");

            // HasRows decides whether anything is mapped. Read is then called once inside the
            // branch.
            if (dr.HasRows)
            {
                // The result of Read is not checked. HasRows being true is what ensures a first
                // row is there.
                dr.Read();
                // The nested objects are created only inside this branch, so an empty result
                // leaves them as the Macchina constructor left them.
                a.LottoMacchina = new Lotto();
                a.ClienteMacchina = new Cliente();
                a.IndirizzoMacchina = new Indirizzo();
                a.ClienteDislocazioneMacchina = new Cliente();
                a.IndirizzoDislocazioneMacchina = new Indirizzo();

                // The mapping matches the machine block in the call mapper line for line, with a
                // in place of a.MacchinaChiamata. A column change has to be made in both places.
                a.Id = SQLUtility.GetString(dr[Omacc], false);
                a.Codice = SQLUtility.GetString(dr[Cmacc], false);
                a.Descrizione = SQLUtility.GetString(dr[Tmacc], false);
                a.LottoMacchina.TipoLotto = SQLUtility.GetString(dr[CTipoDlott], false);
                a.LottoMacchina.CodiceLotto = SQLUtility.GetString(dr[Clott], false);
                a.InizioGaranzia = SQLUtility.GetDateTimeOrNull(dr[DinizSgara]);
                a.FineGaranzia = SQLUtility.GetDateTimeOrNull(dr[DfineSgara]);
                a.ClienteMacchina.CodiceInterno = SQLUtility.GetString(dr[Canag], false);
                a.ClienteMacchina.Codice = SQLUtility.GetString(dr[Ncocg], false);
                a.ClienteMacchina.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(dr[Bpefi], false, false);
                a.ClienteMacchina.Cognome = SQLUtility.GetString(dr[Rcogn], false);
                a.ClienteMacchina.Nome = SQLUtility.GetString(dr[Rnome], false);
                a.ClienteMacchina.RagioneSociale = SQLUtility.GetString(dr[Traso], false);
                a.IndirizzoMacchina.Descrizione = SQLUtility.GetString(dr[Tindi], false);
                a.IndirizzoMacchina.IndirizzoEsteso = SQLUtility.GetString(dr[Rindi], false);
                a.IndirizzoMacchina.Citta = SQLUtility.GetString(dr[Rcitt], false);
                a.IndirizzoMacchina.Comune = SQLUtility.GetString(dr[Rcomu], false);
                a.IndirizzoMacchina.CAP = SQLUtility.GetString(dr[Ccapp], false);
                a.IndirizzoMacchina.Provincia = SQLUtility.GetString(dr[Cprov], false);
                a.IndirizzoMacchina.Regione = SQLUtility.GetString(dr[Cregi], false);
                a.IndirizzoMacchina.Nazione = SQLUtility.GetString(dr[Cnazi], false);
                a.ClienteDislocazioneMacchina.CodiceInterno = SQLUtility.GetString(dr[CangF], false);
                a.ClienteDislocazioneMacchina.Codice = SQLUtility.GetString(dr[NcocgF], false);
                a.ClienteDislocazioneMacchina.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(dr[BpefiF], false, false);
                a.ClienteDislocazioneMacchina.Cognome = SQLUtility.GetString(dr[RcognF], false);
                a.ClienteDislocazioneMacchina.Nome = SQLUtility.GetString(dr[RnomeF], false);
                a.ClienteDislocazioneMacchina.RagioneSociale = SQLUtility.GetString(dr[TrasoF], false);
                a.IndirizzoDislocazioneMacchina.Descrizione = SQLUtility.GetString(dr[TindiF], false);
                a.IndirizzoDislocazioneMacchina.IndirizzoEsteso = SQLUtility.GetString(dr[RindiF], false);
                a.IndirizzoDislocazioneMacchina.Citta = SQLUtility.GetString(dr[RcittF], false);
                a.IndirizzoDislocazioneMacchina.Comune = SQLUtility.GetString(dr[RcomuF], false);
                a.IndirizzoDislocazioneMacchina.CAP = SQLUtility.GetString(dr[CcappF], false);
                a.IndirizzoDislocazioneMacchina.Provincia = SQLUtility.GetString(dr[CprovF], false);
                a.IndirizzoDislocazioneMacchina.Regione = SQLUtility.GetString(dr[CregiF], false);
                a.IndirizzoDislocazioneMacchina.Nazione = SQLUtility.GetString(dr[CnaziF], false);

                
            }
            // The reader is disposed whether or not a row was found.
            dr.Dispose();

            return a;
        }

        /// <summary>
        /// Returns one DettaglioOrario per row. The intervention id, elaboration id and progressive
        /// come from the arguments and are stamped onto every row, so all rows in the list share
        /// them whatever the reader holds. Only NRIGA_DINTE gives each row its own IdRiga.
        /// </summary>
        public static List<DettaglioOrario> GetListaDettagliOrariFromDataReader(bool IsDefinitivoOProvvisorio, string IdIntervento, int? IdElaborazione, int? ProgressivoElaborazione, DbDataReader dr)
        {
            List<DettaglioOrario> l = new List<DettaglioOrario>();

            int NrigaDinte = dr.GetOrdinal("NRIGA_DINTE");
            int CtipoDcdcx = dr.GetOrdinal("CTIPO_DCDCX");
            int Ccdcx = dr.GetOrdinal("CCDCX");
            int FinteTragitto = dr.GetOrdinal("FINTE");
            int SinteTragitto = dr.GetOrdinal("SINTE");
            int HviagXanda = dr.GetOrdinal("HVIAG_XANDA");
            int HviagXrito = dr.GetOrdinal("HVIAG_XRITO");
            int TviagXpart = dr.GetOrdinal("TVIAG_XPART");
            int TviagXarri = dr.GetOrdinal("TVIAG_XARRI");
            int NchilDviag = dr.GetOrdinal("NCHIL_DVIAG");
            int ApreChil = dr.GetOrdinal("APREZ_DCHIL");
            int AviagXauto = dr.GetOrdinal("AVIAG_XAUTO");
            int AviagXmate = dr.GetOrdinal("AVIAG_XMATE");
            int AviagXvari = dr.GetOrdinal("AVIAG_XVARI");

            // The attachment column here is plain CALLE, mapped through GetIntWithNulleq0 to
            // IdAllegato.
            int Calle = dr.GetOrdinal("CALLE");

            //FlagDettSenzaIntervento
            int BinteSnasc = dr.GetOrdinal("BINTE_SNASC");

            //Livello lavoro sull'intervento
            int HinteHlavo = dr.GetOrdinal("HINTE");

            // ora viaggio andare
            int SviagXanda = dr.GetOrdinal("SVIAG_XANDA");

            // data viaggio andata
            int FviagXanda = dr.GetOrdinal("FVIAG_XANDA");

            // ora viaggio ritorno
            int SviagXrito = dr.GetOrdinal("SVIAG_XRITO");

            // data viaggio ritorno
            int FviagXrito = dr.GetOrdinal("FVIAG_XRITO");

            // nota Tragitto
            int TnotXinor = dr.GetOrdinal("TNOTA_XINOR");

            // ore pausa
            int HpaUs = dr.GetOrdinal("HPAUS");

            // flag escluso
            int BinteSescl = dr.GetOrdinal("BINTE_SESCL");

            // flag forfait
            int BforF = dr.GetOrdinal("BFORF");
                        
            // The "_XCOST" hour columns are read separately from HINTE and the travel hours and go
            // to QtaOreInterventoXFatturazione and QtaOreViaggioXFatturazione. The billed
            // quantities are therefore held apart from the recorded ones and are not derived from
            // them here.
            int HinteXcost = dr.GetOrdinal("HINTE_XCOST");
            int HviagXcost = dr.GetOrdinal("HVIAG_XCOST");

            while (dr.Read())
            {
                // No nested object is created here, yet CdC.Tipo and CdC.Codice are written
                // through it. The loop therefore depends on a new DettaglioOrario already holding
                // a CdC instance.
                DettaglioOrario a = new DettaglioOrario();
                a.IdIntervento = IdIntervento;
                a.IdRiga = SQLUtility.GetInt(dr[NrigaDinte]);
                a.IdElaborazione = IdElaborazione;
                a.ProgressivoElaborazione = ProgressivoElaborazione;
                a.CdC.Tipo = SQLUtility.GetString(dr[CtipoDcdcx], false);
                a.CdC.Codice = SQLUtility.GetString(dr[Ccdcx], false);

                // FINTE goes to DataFine and SINTE to DataInizio. The travel columns below follow
                // the same split: SVIAG columns feed the DataInzio properties and FVIAG columns
                // the DataFine ones.
                a.DataFine = SQLUtility.GetDateTimeOrNull(dr[FinteTragitto]);
                a.DataInizio = SQLUtility.GetDateTimeOrNull(dr[SinteTragitto]);                
                // Hours, amounts and prices use GetDecimalOrNull and the kilometre count uses
                // GetIntOrNull. The attachment id alone goes through GetIntWithNulleq0.
                a.QtaOreViaggioAndata = SQLUtility.GetDecimalOrNull(dr[HviagXanda]);
                a.QtaOreViaggioRitorno = SQLUtility.GetDecimalOrNull(dr[HviagXrito]);
                a.NotaDiViaggioAndata = SQLUtility.GetString(dr[TviagXpart], false);
                a.NotaDiViaggioRitorno = SQLUtility.GetString(dr[TviagXarri], false);
                a.NrKm = SQLUtility.GetIntOrNull(dr[NchilDviag]);
                a.PrezzoXKm = SQLUtility.GetDecimalOrNull(dr[ApreChil]);
                a.ImportoAutostrada = SQLUtility.GetDecimalOrNull(dr[AviagXauto]);
                a.ImportoMateriali = SQLUtility.GetDecimalOrNull(dr[AviagXmate]);
                a.ImportoVari = SQLUtility.GetDecimalOrNull(dr[AviagXvari]);
                
                a.IdAllegato = SQLUtility.GetIntWithNulleq0(dr[Calle], false);                
                // The hidden, excluded and forfait flags all go through GetBoolean with both extra
                // arguments false.
                a.IsNascosto = SQLUtility.GetBoolean(dr[BinteSnasc], false, false);
                
                a.QtaOreIntervento = SQLUtility.GetDecimalOrNull(dr[HinteHlavo]);
                a.DataInzioViaggioAndata = SQLUtility.GetDateTimeOrNull(dr[SviagXanda]);
                a.DataFineViaggioAndata = SQLUtility.GetDateTimeOrNull(dr[FviagXanda]);
                a.DataInzioViaggioRitorno = SQLUtility.GetDateTimeOrNull(dr[SviagXrito]);
                a.DataFineViaggioRitorno = SQLUtility.GetDateTimeOrNull(dr[FviagXrito]);
                a.NotaXIntervento = SQLUtility.GetString(dr[TnotXinor], false);
                a.QtaOrePausa = SQLUtility.GetDecimalOrNull(dr[HpaUs]);
                a.IsEscluso = SQLUtility.GetBoolean(dr[BinteSescl], false, false);
                a.IsForfait = SQLUtility.GetBoolean(dr[BforF], false, false);
                a.QtaOreInterventoXFatturazione = SQLUtility.GetDecimalOrNull(dr[HinteXcost]);
                a.QtaOreViaggioXFatturazione = SQLUtility.GetDecimalOrNull(dr[HviagXcost]);
                l.Add(a);
            }

            // The reader is closed once every row is in the list.
            dr.Dispose();

            return l;
        }

        /// <summary>
        /// Returns one RigaMateriale per row, stamping the intervention and elaboration arguments
        /// onto every row as the time-detail mapper does. Each row fills the cost centre, picked
        /// article, lot, store and two document keys.
        /// </summary>
        public static List<RigaMateriale> GetListaMaterialeFromDataReader(bool IsDefinitivoOProvvisorio, string IdIntervento, int? IdElaborazione, int? ProgressivoElaborazione, DbDataReader dr)
        {
            List<RigaMateriale> l = new List<RigaMateriale>();

            // OARTI feeds ArtPrelevato.CodiceInterno and CARTI feeds ArtPrelevato.Codice. TARTI
            // and CUNMI_DMAGA complete that article with its description and unit.
            int NrigaDinte = dr.GetOrdinal("NRIGA_DINTE");
            int Orti = dr.GetOrdinal("OARTI");
            int CtipoDmaga = dr.GetOrdinal("CTIPO_DMAGA");
            int Cmaga = dr.GetOrdinal("CMAGA");
            int Qmoma = dr.GetOrdinal("QMOMA");
            int BtipoDmate = dr.GetOrdinal("BTIPO_DMATE");
            int Avalo = dr.GetOrdinal("AVALO_DMATE");
            int CtipoDcdcx = dr.GetOrdinal("CTIPO_DCDCX");
            int Ccdcx = dr.GetOrdinal("CCDCX");
            int Calle = dr.GetOrdinal("CALLE");
            int CtipoDlott = dr.GetOrdinal("CTIPO_DLOTT");
            int Clott = dr.GetOrdinal("CLOTT");
            int Cmatr = dr.GetOrdinal("CMATR");
            int BgaraDmate = dr.GetOrdinal("BGARA_DMATE");
            int BinteSescl = dr.GetOrdinal("BINTE_SESCL");
            int BforF = dr.GetOrdinal("BFORF");
            int Tmate = dr.GetOrdinal("TMATE");
            // There are two document keys. The SCAR trio goes to PkDocScarico, and the BOCL trio
            // plus NRIGA_DBOCL goes to PkRigaDDTDiRiferimento, the only one of the two with a row
            // number.
            int CcausSscar = dr.GetOrdinal("CCAUS_SSCAR");
            int YcaleDscar = dr.GetOrdinal("YCALE_DSCAR");
            int NprotDscar = dr.GetOrdinal("NPROT_DSCAR");
            int Carti = dr.GetOrdinal("CARTI");
            int Tarti = dr.GetOrdinal("TARTI");
            int CunmDmaga = dr.GetOrdinal("CUNMI_DMAGA");
            int CcausSbocl = dr.GetOrdinal("CCAUS_SBOCL");
            int YcaleDbocl = dr.GetOrdinal("YCALE_DBOCL");
            int NprotDbocl = dr.GetOrdinal("NPROT_DBOCL");            
            int NriDbocl = dr.GetOrdinal("NRIGA_DBOCL");

            while (dr.Read())
            {
                // CdC, ArtPrelevato, LottoPrelevato, MagDiPrelievo, PkDocScarico and
                // PkRigaDDTDiRiferimento are written through without being created here. A new
                // RigaMateriale must therefore already hold all six.
                RigaMateriale a = new RigaMateriale();
                a.IdIntervento = IdIntervento;
                a.IdRiga = SQLUtility.GetInt(dr[NrigaDinte]);
                a.IdElaborazione = IdElaborazione;
                a.ProgressivoElaborazione = ProgressivoElaborazione;
                a.CdC.Tipo = SQLUtility.GetString(dr[CtipoDcdcx], false);
                a.CdC.Codice = SQLUtility.GetString(dr[Ccdcx], false);
                a.ArtPrelevato.Codice = SQLUtility.GetString(dr[Carti], false);
                a.ArtPrelevato.CodiceInterno = SQLUtility.GetString(dr[Orti], false);
                a.ArtPrelevato.Descrizione= SQLUtility.GetString(dr[Tarti], false);
                a.ArtPrelevato.UM = SQLUtility.GetString(dr[CunmDmaga], false);
                a.CodiceMatricola = SQLUtility.GetString(dr[Cmatr], false);
                // The row's Descrizione comes from TMATE, apart from ArtPrelevato.Descrizione from
                // TARTI, so the two texts can differ.
                a.Descrizione= SQLUtility.GetString(dr[Tmate], false);
                a.IdAllegato = SQLUtility.GetIntWithNulleq0(dr[Calle], false);
                a.IsEsclusoDaIntervento = SQLUtility.GetBoolean(dr[BinteSescl], false, false);
                a.IsForfait = SQLUtility.GetBoolean(dr[BforF], false, false);
                a.IsInGaranzia = SQLUtility.GetBoolean(dr[BgaraDmate], false, false);
                a.LottoPrelevato.CodiceLotto = SQLUtility.GetString(dr[Clott], false);
                a.LottoPrelevato.TipoLotto = SQLUtility.GetString(dr[CtipoDlott], false);
                a.MagDiPrelievo.TipoMagazzino = SQLUtility.GetString(dr[CtipoDmaga], false);
                a.MagDiPrelievo.CodiceMagazzino = SQLUtility.GetString(dr[Cmaga], false);
                a.PkDocScarico.CausaleDocumento = SQLUtility.GetString(dr[CcausSscar], false);
                // Year and number of both document keys go through GetIntWithNulleq0, while
                // quantity and value below are nullable decimals.
                a.PkDocScarico.AnnoDocumento = SQLUtility.GetIntWithNulleq0(dr[YcaleDscar], false);
                a.PkDocScarico.NumeroDocumento = SQLUtility.GetIntWithNulleq0(dr[NprotDscar], false);
                a.Qta = SQLUtility.GetDecimalOrNull(dr[Qmoma]);
                a.Tipo = SQLUtility.GetString(dr[BtipoDmate], false);
                a.Valore = SQLUtility.GetDecimalOrNull(dr[Avalo]);
                a.PkRigaDDTDiRiferimento.CausaleDocumento = SQLUtility.GetString(dr[CcausSbocl], false);
                a.PkRigaDDTDiRiferimento.AnnoDocumento = SQLUtility.GetIntWithNulleq0(dr[YcaleDbocl], false);
                a.PkRigaDDTDiRiferimento.NumeroDocumento = SQLUtility.GetIntWithNulleq0(dr[NprotDbocl], false);
                a.PkRigaDDTDiRiferimento.NumeroRiga = SQLUtility.GetIntWithNulleq0(dr[NriDbocl], false);
                l.Add(a);
            }

            // The reader is closed once every row is in the list.
            dr.Dispose();

            return l;
        }

        /// <summary>
        /// Returns one RigaCosto per row. Each row carries the line's own quantity, price and
        /// value, plus a second set for billing from the "_DFATT" columns. It also holds travel and
        /// work time slots and a copy of its expense tariff.
        /// </summary>
        public static List<RigaCosto> GetListaCostiFromDataReader(bool IsDefinitivoOProvvisorio, string IdIntervento, int? IdElaborazione, int? ProgressivoElaborazione, DbDataReader dr)
        {
            List<RigaCosto> l = new List<RigaCosto>();

            // For cost rows, IdRiga comes from NPROG_DSPES, not from NRIGA_DINTE as in the detail
            // and material mappers.
            int NprogDspes = dr.GetOrdinal("NPROG_DSPES");
            int CtipoDspes = dr.GetOrdinal("CTIPO_DSPES");
            int Qspes = dr.GetOrdinal("QSPES");
            int CtariDspes = dr.GetOrdinal("CTARI_DSPES");
            int Aprez = dr.GetOrdinal("APREZ");
            int Avalo = dr.GetOrdinal("AVALO");
            int QspesDfatt = dr.GetOrdinal("QSPES_DFATT");
            int ApreDfatt = dr.GetOrdinal("APREZ_DFATT");
            int AvaloDfatt = dr.GetOrdinal("AVALO_DFATT");
            int Tnota = dr.GetOrdinal("TNOTA");
            int Calle = dr.GetOrdinal("CALLE");
            int TtariDspes = dr.GetOrdinal("TTARI_DSPES");
            int BforF = dr.GetOrdinal("BFORF");
            int BescL = dr.GetOrdinal("BESCL");
            int DinizDinte = dr.GetOrdinal("DINIZ_DINTE");
            int DfineDinte = dr.GetOrdinal("DFINE_DINTE");
            int Bgrat = dr.GetOrdinal("BGRAT");
            // AVALO_DFORF fills ValoreForfait, which is kept apart from the plain AVALO value.
            int AvaloTdforf = dr.GetOrdinal("AVALO_DFORF");
            int Orti = dr.GetOrdinal("OARTI");
            // There are eight hour columns, a start ("_I") and an end ("_F") for outbound travel,
            // morning work, afternoon work and return travel. Each is read as a nullable DateTime.
            int HhviaXandaI = dr.GetOrdinal("HHVIA_XANDA_I");
            int HhviaXandaF = dr.GetOrdinal("HHVIA_XANDA_F");
            int HhlavXmattI = dr.GetOrdinal("HHLAV_DMATT_I");
            int HhlavXmattF = dr.GetOrdinal("HHLAV_DMATT_F");
            int HhlavXpomeI = dr.GetOrdinal("HHLAV_DPOME_I");
            int HhlavXpomeF = dr.GetOrdinal("HHLAV_DPOME_F");
            int HhviaXritoI = dr.GetOrdinal("HHVIA_XRITO_I");
            int HhviaXritoF = dr.GetOrdinal("HHVIA_XRITO_F");
            int TnotTtrag = dr.GetOrdinal("TNOTA_DTRAG");
            int TtipDspes = dr.GetOrdinal("TTIPO_DSPES");
            int Sutil = dr.GetOrdinal("SUTIL");
            int Futil = dr.GetOrdinal("FUTIL");
            // The "_T" suffix separates the tariff's own values from the line's. APREZ_T, TNOTA_T
            // and OARTI_T go into TariffaDiSpesa, while APREZ, TNOTA and OARTI go onto the
            // RigaCosto itself.
            int ApreT = dr.GetOrdinal("APREZ_T");
            int QspeDdefa = dr.GetOrdinal("QSPES_DDEFA");
            int BmodiDspes = dr.GetOrdinal("BMODI_DSPES");
            int AimpDdefa = dr.GetOrdinal("AIMPO_DDEFA");
            int BmodiDimpo = dr.GetOrdinal("BMODI_DIMPO");
            int BtipoDcost = dr.GetOrdinal("BTIPO_DCOST");
            int BtipoDatti = dr.GetOrdinal("BTIPO_DATTI");
            int TnotaT = dr.GetOrdinal("TNOTA_T");
            int ArtT = dr.GetOrdinal("OARTI_T");
            int ImporSpes = dr.GetOrdinal("AIMPO_DSPES");
            int BrecoDatte = dr.GetOrdinal("BRECO_DATTE");
            while (dr.Read())
            {
                // TipoSpesa and TariffaDiSpesa are written through without being created here, so
                // a new RigaCosto must already hold both.
                RigaCosto a = new RigaCosto();
                a.IdIntervento = IdIntervento;
                a.IdRiga = SQLUtility.GetInt(dr[NprogDspes]);
                a.IdElaborazione = IdElaborazione;
                a.ProgressivoElaborazione = ProgressivoElaborazione;
                a.TipoSpesa.Codice = SQLUtility.GetString(dr[CtipoDspes], false);
                a.TipoSpesa.Descrizione = SQLUtility.GetString(dr[TtipDspes], false);
                a.IdAllegato = SQLUtility.GetIntWithNulleq0(dr[Calle], false);
                a.Nota = SQLUtility.GetString(dr[Tnota], false);
                a.Prezzo = SQLUtility.GetDecimalOrNull(dr[Aprez]);
                // QSPES and APREZ give Qta and Prezzo, while QSPES_DFATT and APREZ_DFATT give
                // QtaXFatturazione and PrezzoXFatturazione. AVALO and AVALO_DFATT do the same for
                // the two values. None of these is computed from another here.
                a.PrezzoXFatturazione = SQLUtility.GetDecimalOrNull(dr[ApreDfatt]);
                a.Qta = SQLUtility.GetDecimalOrNull(dr[Qspes]);
                a.QtaXFatturazione = SQLUtility.GetDecimalOrNull(dr[QspesDfatt]);
                a.TariffaDiSpesa.CodiceTariffaDiSpesa = SQLUtility.GetString(dr[CtariDspes], false);
                // CodiceTipoSpesa is copied from TipoSpesa.Codice, so this line must stay after
                // the CTIPO_DSPES assignment above. Moved earlier, it would copy whatever
                // TipoSpesa.Codice held before.
                a.TariffaDiSpesa.CodiceTipoSpesa = a.TipoSpesa.Codice;
                a.TariffaDiSpesa.Descrizione = SQLUtility.GetString(dr[TtariDspes], false);
                a.Valore = SQLUtility.GetDecimalOrNull(dr[Avalo]);
                a.ValoreXFatturazione = SQLUtility.GetDecimalOrNull(dr[AvaloDfatt]);
                a.IsForfait = SQLUtility.GetBoolean(dr[BforF], false, false);
                a.IsEscluso = SQLUtility.GetBoolean(dr[BescL], false, false);
                a.DataInizio = SQLUtility.GetDateTimeOrNull(dr[DinizDinte]);
                a.DataFine = SQLUtility.GetDateTimeOrNull(dr[DfineDinte]);
                a.IsGratis = SQLUtility.GetBoolean(dr[Bgrat], false, false);
                a.ValoreForfait = SQLUtility.GetDecimalOrNull(dr[AvaloTdforf]);
                a.CodiceInternoArticolo = SQLUtility.GetString(dr[Orti], false);
                a.OraViaggioAndataInizio = SQLUtility.GetDateTimeOrNull(dr[HhviaXandaI]);
                a.OraViaggioAndataFine = SQLUtility.GetDateTimeOrNull(dr[HhviaXandaF]);
                a.OraLavoroMattinaInizio = SQLUtility.GetDateTimeOrNull(dr[HhlavXmattI]);
                a.OraLavoroMattinaFine = SQLUtility.GetDateTimeOrNull(dr[HhlavXmattF]);
                a.OraLavoroPomeriggioInizio = SQLUtility.GetDateTimeOrNull(dr[HhlavXpomeI]);
                a.OraLavoroPomeriggioFine = SQLUtility.GetDateTimeOrNull(dr[HhlavXpomeF]);
                a.OraViaggioRitornoInizio = SQLUtility.GetDateTimeOrNull(dr[HhviaXritoI]);
                a.OraViaggioRitornoFine = SQLUtility.GetDateTimeOrNull(dr[HhviaXritoF]);
                a.NotaTragitto= SQLUtility.GetString(dr[TnotTtrag], false);
                a.TariffaDiSpesa.CodiceInternoArticolo = SQLUtility.GetString(dr[ArtT], false);
                a.TariffaDiSpesa.DataFineUtilizzo = SQLUtility.GetDateTimeOrNull(dr[Futil]);
                // SUTIL maps to DataInizioUtilizzo and FUTIL to DataFineUtilizzo, the same pairing
                // GetListaTariffe uses.
                a.TariffaDiSpesa.DataInizioUtilizzo = SQLUtility.GetDateTimeOrNull(dr[Sutil]);
                a.TariffaDiSpesa.FlagTipoAttivita = SQLUtility.GetString(dr[BtipoDatti], false);
                a.TariffaDiSpesa.FlagTipoCosto = SQLUtility.GetString(dr[BtipoDcost], false);
                a.TariffaDiSpesa.ImportoDiDefault= SQLUtility.GetDecimalOrNull(dr[AimpDdefa]);
                a.TariffaDiSpesa.IsImportoModificabile = SQLUtility.GetBoolean(dr[BmodiDimpo], false, false);
                a.TariffaDiSpesa.IsQtaModificabile = SQLUtility.GetBoolean(dr[BmodiDspes], false, false);
                a.TariffaDiSpesa.Nota = SQLUtility.GetString(dr[TnotaT], false);
                a.TariffaDiSpesa.Prezzo = SQLUtility.GetDecimalOrNull(dr[ApreT]);
                a.TariffaDiSpesa.QtaDiDefault = SQLUtility.GetDecimalOrNull(dr[QspeDdefa]);
                // ImportoSpesa is the only value in this class read through GetDecimalWithNulleq0.
                // Every other decimal uses GetDecimalOrNull.
                a.ImportoSpesa = SQLUtility.GetDecimalWithNulleq0(dr[ImporSpes]);
                a.IsCostoDiAttesa = SQLUtility.GetBoolean(dr[BrecoDatte], false, false);
                l.Add(a);
            }
            // The reader is closed once every row is in the list.
            dr.Dispose();

            return l;

        }

        /// <summary>
        /// Returns a single CentriDiLavoro. The intervention and elaboration ids come from the
        /// arguments and are set before the reader is touched, so they are present even when the
        /// result is empty. The totals and the note are filled only from the first row, if there is
        /// one.
        /// </summary>
        public static CentriDiLavoro GetCentriDiLavoroFromDataReader(bool IsDefinitivoOProvvisorio, string IdIntervento, int? IdElaborazione, int? ProgressivoElaborazione, DbDataReader dr)
        {
            CentriDiLavoro c = new CentriDiLavoro();
            c.IdIntervento = IdIntervento;
            c.IdElaborazione = IdElaborazione;
            c.ProgressivoElaborazione = ProgressivoElaborazione;

            // Ten total columns numbered 1 to 10 map onto ValoreTotale indices 0 to 9, so
            // QVALO_STOTA_1 goes to [0] and QVALO_STOTA_10 to [9]. Nothing here allocates
            // ValoreTotale, so it must already exist with at least ten slots.
            int Val1 = dr.GetOrdinal("QVALO_STOTA_1");
            int Val2 = dr.GetOrdinal("QVALO_STOTA_2");
            int Val3 = dr.GetOrdinal("QVALO_STOTA_3");
            int Val4 = dr.GetOrdinal("QVALO_STOTA_4");
            int Val5 = dr.GetOrdinal("QVALO_STOTA_5");
            int Val6 = dr.GetOrdinal("QVALO_STOTA_6");
            int Val7 = dr.GetOrdinal("QVALO_STOTA_7");
            int Val8 = dr.GetOrdinal("QVALO_STOTA_8");
            int Val9 = dr.GetOrdinal("QVALO_STOTA_9");
            int Val10 = dr.GetOrdinal("QVALO_STOTA_10");

            int Tnota = dr.GetOrdinal("TNOTA");

            if (dr.HasRows)
            {
                // Only the first row is read, and any further rows are ignored.
                dr.Read();
                c.ValoreTotale[0] = SQLUtility.GetDecimalOrNull(dr[Val1]);
                c.ValoreTotale[1] = SQLUtility.GetDecimalOrNull(dr[Val2]);
                c.ValoreTotale[2] = SQLUtility.GetDecimalOrNull(dr[Val3]);
                c.ValoreTotale[3] = SQLUtility.GetDecimalOrNull(dr[Val4]);
                c.ValoreTotale[4] = SQLUtility.GetDecimalOrNull(dr[Val5]);
                c.ValoreTotale[5] = SQLUtility.GetDecimalOrNull(dr[Val6]);
                c.ValoreTotale[6] = SQLUtility.GetDecimalOrNull(dr[Val7]);
                c.ValoreTotale[7] = SQLUtility.GetDecimalOrNull(dr[Val8]);
                c.ValoreTotale[8] = SQLUtility.GetDecimalOrNull(dr[Val9]);
                c.ValoreTotale[9] = SQLUtility.GetDecimalOrNull(dr[Val10]);

                c.Nota = SQLUtility.GetString(dr[Tnota], false);
            }
            // The reader is disposed whether or not a row was present.
            dr.Dispose();

            return c;
        }

        /// <summary>
        /// Returns one TariffaDiSpesa per row, filling the same fields that
        /// GetListaCostiFromDataReader copies into RigaCosto.TariffaDiSpesa. Here they come from
        /// unsuffixed columns: APREZ, TNOTA and OARTI correspond to APREZ_T, TNOTA_T and OARTI_T
        /// there.
        /// </summary>
        public static List<TariffaDiSpesa> GetListaTariffe(DbDataReader dr)
        {
            List<TariffaDiSpesa> l = new List<TariffaDiSpesa>();
            int CtipoDspes = dr.GetOrdinal("CTIPO_DSPES");
            int CtariDspes = dr.GetOrdinal("CTARI_DSPES");
            int Sutil = dr.GetOrdinal("SUTIL");
            int TtariDspes = dr.GetOrdinal("TTARI_DSPES");
            int Futil = dr.GetOrdinal("FUTIL");
            int Aprez = dr.GetOrdinal("APREZ");
            int QspeDdefa = dr.GetOrdinal("QSPES_DDEFA");
            int BmodiDspes = dr.GetOrdinal("BMODI_DSPES");
            int AimpDdefa = dr.GetOrdinal("AIMPO_DDEFA");
            int BmodIDimpo = dr.GetOrdinal("BMODI_DIMPO");
            int BtipDcost = dr.GetOrdinal("BTIPO_DCOST");
            int BtipDatti = dr.GetOrdinal("BTIPO_DATTI");
            int Tnota = dr.GetOrdinal("TNOTA");
            int Orti = dr.GetOrdinal("OARTI");

            while (dr.Read())
            {
                // Every field is set directly on the new tariff, and no nested object is written
                // through in this loop.
                TariffaDiSpesa a = new TariffaDiSpesa();
                a.CodiceInternoArticolo = SQLUtility.GetString(dr[Orti], false);
                a.CodiceTariffaDiSpesa = SQLUtility.GetString(dr[CtariDspes], false);
                a.CodiceTipoSpesa = SQLUtility.GetString(dr[CtipoDspes], false);
                a.DataFineUtilizzo = SQLUtility.GetDateTimeOrNull(dr[Futil]);
                a.DataInizioUtilizzo = SQLUtility.GetDateTimeOrNull(dr[Sutil]);
                a.Descrizione = SQLUtility.GetString(dr[TtariDspes], false);
                a.FlagTipoAttivita = SQLUtility.GetString(dr[BtipDatti], false);
                a.FlagTipoCosto = SQLUtility.GetString(dr[BtipDcost], false);
                a.ImportoDiDefault = SQLUtility.GetDecimalOrNull(dr[AimpDdefa]);
                a.IsImportoModificabile = SQLUtility.GetBoolean(dr[BmodIDimpo], false, false);
                a.IsQtaModificabile = SQLUtility.GetBoolean(dr[BmodiDspes], false, false);
                a.Nota = SQLUtility.GetString(dr[Tnota], false);
                a.Prezzo = SQLUtility.GetDecimalOrNull(dr[Aprez]);
                a.QtaDiDefault = SQLUtility.GetDecimalOrNull(dr[QspeDdefa]);
                l.Add(a);

            }

            // The reader is closed after the last row has been added.
            dr.Dispose();


            return l;

        }


    }

}
