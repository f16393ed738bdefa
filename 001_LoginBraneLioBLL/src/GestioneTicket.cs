/*
 * Builds, saves, queries and deletes ticket headers (TestataTicket) and their attachment sets,
 * using the data-access objects and the current user carried by the IAmbiente passed to every
 * method. The factory methods start from a header built out of a GUI field definition, overwrite a
 * fixed set of defaults, and most then save it through InsertTicket, which assigns the primary key
 * with SetPkNuovoTicket, fills blanks with NormalizzaTicket and only then inserts.
 * InsertOrUpdateTicket instead updates when a header with the same keys already exists. The notice
 * ("segnalazione") read path filters headers by validity, group and user, then adds group
 * descriptions and the on-device state of each attached catalogue file. The class keeps no state
 * of its own between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Reflection;
using Login.BraneLio.Entity;
using Login.BraneLio.Cerved.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public class GestioneTicket
    {
        #region Gestione TestataTicket
        /// <summary>
        /// Crea una nuova testata Ticket (facendo il set di alcuni campi pred) e, se valorizzato il parametro, lo fa seguire dall'inserimento su DB (InsertOrUpdateTicket).
        /// </summary>
        public static TestataTicket GetNewTicket_SCHEDACLIENTE(IAmbiente Ambiente, EntityProfile subject = null, ScoreImpresaCorporate subjectScore = null, bool isInserisciSuDatabase = false)
        {
            // The "SchedaCliente" field definitions drive which properties
            // GetEntityFromGenericData fills, so the header starts with the GUI defaults before
            // the fixed values below overwrite some of them.
            List<FieldGUI> campiMaschera = GestioneUtility.GetFieldsOfGUI(Ambiente, "SchedaCliente", true);
            TestataTicket testataTicket = GestioneUtility.GetEntityFromGenericData(null, typeof(TestataTicket), campiMaschera, true) as TestataTicket;

            // These assignments overwrite whatever the GUI defaults put in these fields.
            // PKRecord.Numero stays 0 here because this method never calls SetPkNuovoTicket
            // itself; a number is assigned only if the header later goes through
            // InsertOrUpdateTicket as a definitive ticket or through InsertTicket.
            testataTicket.AreaCompetenza = AreaTicket.SOPRALLUOGO;
            testataTicket.CodiceAllegato = 0;
            testataTicket.CodiceSocietario = Ambiente.CodiceSocietario;
            testataTicket.DataOraApertura = DateTime.Now;
            testataTicket.DataOraUltimaModifica = DateTime.Now;
            testataTicket.ProgressivoElaborazione = 1;
            testataTicket.InfoIntoltro.Stato = 0;
            testataTicket.PkDocDefinitivo.CausaleDocumento = "";
            testataTicket.PkDocDefinitivo.AnnoDocumento = 0;
            testataTicket.PkDocDefinitivo.NumeroDocumento = 0;
            testataTicket.PKRecord.Causale = "TICK";
            testataTicket.PKRecord.Anno = DateTime.Now.Year;
            testataTicket.PKRecord.Numero = 0;
            testataTicket.StatoTicket.Codice = "0";
            testataTicket.TipoTicket.Codice = "0";

            // Subject data is copied only when the company-search parameter is enabled and a
            // profile was given; otherwise the NoteAlfaNumeriche slots keep their GUI defaults.
            if (GestioneParametri.IsAbilitataRicercaSocietaSuCerved(Ambiente) && subject != null)
            {
                // Each value is written to a low slot and to a paired slot from 60 up (0↔60, 2↔61,
                // 1↔62, 3↔63, 4↔64, 5↔65, 6↔66, 16↔67). The ?. operators make a slot null when
                // Dati_anagrafici or the nested value is missing.
                testataTicket.NoteAlfaNumeriche[0] = testataTicket.NoteAlfaNumeriche[60] = subject.Dati_anagrafici?.Denominazione;

                testataTicket.NoteAlfaNumeriche[2] = testataTicket.NoteAlfaNumeriche[61] = subject.Dati_anagrafici?.Codice_fiscale;

                testataTicket.NoteAlfaNumeriche[1] = testataTicket.NoteAlfaNumeriche[62] = subject.Dati_anagrafici?.Partita_iva;

                // Concatenation turns null parts into empty strings, so a missing address still
                // yields a two-space string rather than null; e.g. parts "Via", null, "5" give
                // "Via  5".
                testataTicket.NoteAlfaNumeriche[3] = testataTicket.NoteAlfaNumeriche[63] = subject.Dati_anagrafici?.Indirizzo?.Toponimo + " " + subject.Dati_anagrafici?.Indirizzo?.Denominazione + " " + subject.Dati_anagrafici?.Indirizzo?.Civico;

                testataTicket.NoteAlfaNumeriche[4] = testataTicket.NoteAlfaNumeriche[64] = subject.Dati_anagrafici?.Indirizzo?.Comune;

                testataTicket.NoteAlfaNumeriche[5] = testataTicket.NoteAlfaNumeriche[65] = subject.Dati_anagrafici?.Indirizzo?.Provincia;
                testataTicket.NoteAlfaNumeriche[6] = testataTicket.NoteAlfaNumeriche[66] = subject.Dati_anagrafici?.Indirizzo?.Cap;

                // Only the first PEC address is kept, lowercased, and it is null when the list is
                // missing or empty.
                testataTicket.NoteAlfaNumeriche[16] = testataTicket.NoteAlfaNumeriche[67] = subject.Dati_anagrafici?.Pec?.Email?.FirstOrDefault()?.ToLower();

                // From here on there are no ?. operators, so Dati_anagrafici, Indirizzo,
                // Dati_attivita, Ateco_info and Codifica_ateco must all be non-null, or these
                // lines throw.
                testataTicket.NoteAlfaNumeriche[68] = subject.Dati_anagrafici.Id_soggetto.ToString();
                testataTicket.NoteAlfaNumeriche[69] = subject.Dati_anagrafici.Indirizzo.Latitudine.ToString();
                testataTicket.NoteAlfaNumeriche[70] = subject.Dati_anagrafici.Indirizzo.Longitudine.ToString();
                testataTicket.NoteAlfaNumeriche[71] = subject.Dati_attivita.Ateco_info.Codifica_ateco.Codice_ateco;
                testataTicket.NoteAlfaNumeriche[72] = subject.Dati_attivita.Ateco_info.Codifica_ateco.Ateco;
                // Only the first score entry is used; with no score object or an empty list, slots
                // 73–78 are left untouched.
                var e = subjectScore?.Scores?.FirstOrDefault();
                if (e != null)
                {
                    testataTicket.NoteAlfaNumeriche[73] = e.Codice_score;
                    testataTicket.NoteAlfaNumeriche[74] = e.Categoria_codice;
                    testataTicket.NoteAlfaNumeriche[75] = e.Categoria_descrizione;
                    testataTicket.NoteAlfaNumeriche[76] = e.Valore.ToString();
                    testataTicket.NoteAlfaNumeriche[77] = e.Trend_codice;
                    testataTicket.NoteAlfaNumeriche[78] = e.Trend_descrizione;
                }
            }

            // The save is optional. When it runs, InsertOrUpdateTicket looks the header up by its
            // current keys and assigns a PK number only if the header is definitive.
            if (isInserisciSuDatabase)
                GestioneTicket.InsertOrUpdateTicket(Ambiente, testataTicket);
            return testataTicket;
        }
        /// <summary>
        /// Prepares a new B2B customer form header from the "SchedaClienteB2B" fields and saves it
        /// right away.
        /// </summary>
        public static TestataTicket GetNewTicket_SchedaNuovoClienteB2B(IAmbiente Ambiente)
        {
            List<FieldGUI> campiMaschera = GestioneUtility.GetFieldsOfGUI(Ambiente, "SchedaClienteB2B", true);
            TestataTicket testataTicket = GestioneUtility.GetEntityFromGenericData(null, typeof(TestataTicket), campiMaschera, true) as TestataTicket;

            testataTicket.AreaCompetenza = AreaTicket.SOPRALLUOGO;
            testataTicket.CodiceAllegato = 0;
            testataTicket.CodiceSocietario = Ambiente.CodiceSocietario;
            testataTicket.DataOraApertura = DateTime.Now;
            testataTicket.DataOraUltimaModifica = DateTime.Now;
            testataTicket.ProgressivoElaborazione = 1;
            // This header is provisional, yet InsertTicket still calls SetPkNuovoTicket
            // unconditionally, so it gets a TICK number anyway, unlike the insert branch of
            // InsertOrUpdateTicket.
            testataTicket.IsDefinitivoOProvvisorio = false;
            // IdElaborazione must be set before InsertTicket, because it is part of the key that
            // later lookups and updates use to find this header again.
            testataTicket.IdElaborazione = Ambiente.TicketDAL.GetNewId(true);
            testataTicket.InfoIntoltro.Stato = 0;
            testataTicket.PkDocDefinitivo.CausaleDocumento = "";
            testataTicket.PkDocDefinitivo.AnnoDocumento = 0;
            testataTicket.PkDocDefinitivo.NumeroDocumento = 0;
            testataTicket.PKRecord.Causale = "TICK";
            testataTicket.PKRecord.Anno = DateTime.Now.Year;
            testataTicket.PKRecord.Numero = 0;
            testataTicket.StatoTicket.Codice = "0";
            testataTicket.TipoTicket.Codice = "0";

            // Passed by ref so that the PK, IdUnivocoTicket and normalised fields set during the
            // insert are visible on the returned object.
            InsertTicket(Ambiente, ref testataTicket);

            return testataTicket;
        }
        /// <summary>
        /// Same flow as the B2B form, but it uses the "SchedaClienteB2C" fields, marks the header
        /// definitive, and writes debug log entries around each step.
        /// </summary>
        public static TestataTicket GetNewTicket_SchedaNuovoClienteB2C(IAmbiente Ambiente)
        {
            Ambiente.Logger.LogEvent(LevelMessage.DEBUG, "INIZIO GetNewTicket_SchedaNuovoClienteB2C", "");
            List<FieldGUI> campiMaschera = GestioneUtility.GetFieldsOfGUI(Ambiente, "SchedaClienteB2C", true);

            // Count() on the field list throws if GetFieldsOfGUI returned null, so the log line
            // also assumes a non-null list.
            Ambiente.Logger.LogEvent(LevelMessage.DEBUG, "GetNewTicket_SchedaNuovoClienteB2C  ", "Numero di campi " + campiMaschera.Count().ToString());

            TestataTicket testataTicket = GestioneUtility.GetEntityFromGenericData(null, typeof(TestataTicket), campiMaschera, true) as TestataTicket;

            testataTicket.AreaCompetenza = AreaTicket.SOPRALLUOGO;
            testataTicket.CodiceAllegato = 0;
            testataTicket.CodiceSocietario = Ambiente.CodiceSocietario;
            testataTicket.DataOraApertura = DateTime.Now;
            testataTicket.DataOraUltimaModifica = DateTime.Now;
            testataTicket.ProgressivoElaborazione = 1;
            testataTicket.IsDefinitivoOProvvisorio = true;
            testataTicket.IdElaborazione = Ambiente.TicketDAL.GetNewId(true);
            testataTicket.InfoIntoltro.Stato = 0;
            testataTicket.PkDocDefinitivo.CausaleDocumento = "";
            testataTicket.PkDocDefinitivo.AnnoDocumento = 0;
            testataTicket.PkDocDefinitivo.NumeroDocumento = 0;
            testataTicket.PKRecord.Causale = "TICK";
            testataTicket.PKRecord.Anno = DateTime.Now.Year;
            testataTicket.PKRecord.Numero = 0;
            testataTicket.StatoTicket.Codice = "0";
            testataTicket.TipoTicket.Codice = "0";

            // The logged number is IdElaborazione, which is already known before the insert; the
            // PK number is only assigned inside InsertTicket.
            Ambiente.Logger.LogEvent(LevelMessage.DEBUG, "GetNewTicket_SchedaNuovoClienteB2C  ", "Inerimento Ticket numero " + testataTicket.IdElaborazione.ToString());
            InsertTicket(Ambiente, ref testataTicket);
            Ambiente.Logger.LogEvent(LevelMessage.DEBUG, "GetNewTicket_SchedaNuovoClienteB2C  ", "Inerito Ticket numero " + testataTicket.IdElaborazione.ToString());

            return testataTicket;
        }
        /// <summary>
        /// Prepares a definitive header for a new customer's address form ("SchedaIndirizzoB2B"),
        /// filed under SOPRALLUOGO_INDIRIZZO_SOGGETTO rather than SOPRALLUOGO, and saves it at
        /// once.
        /// </summary>
        public static TestataTicket GetNewTicket_SchedaIndirizzoNuovoClienteB2B(IAmbiente Ambiente)
        {
            List<FieldGUI> campiMaschera = GestioneUtility.GetFieldsOfGUI(Ambiente, "SchedaIndirizzoB2B", true);
            TestataTicket testataTicket = GestioneUtility.GetEntityFromGenericData(null, typeof(TestataTicket), campiMaschera, true) as TestataTicket;

            testataTicket.AreaCompetenza = AreaTicket.SOPRALLUOGO_INDIRIZZO_SOGGETTO;
            testataTicket.CodiceAllegato = 0;
            testataTicket.CodiceSocietario = Ambiente.CodiceSocietario;
            testataTicket.DataOraApertura = DateTime.Now;
            testataTicket.DataOraUltimaModifica = DateTime.Now;
            testataTicket.ProgressivoElaborazione = 1;
            testataTicket.IsDefinitivoOProvvisorio = true;
            testataTicket.IdElaborazione = Ambiente.TicketDAL.GetNewId(true);
            testataTicket.InfoIntoltro.Stato = 0;
            testataTicket.PkDocDefinitivo.CausaleDocumento = "";
            testataTicket.PkDocDefinitivo.AnnoDocumento = 0;
            testataTicket.PkDocDefinitivo.NumeroDocumento = 0;
            testataTicket.PKRecord.Causale = "TICK";
            testataTicket.PKRecord.Anno = DateTime.Now.Year;
            testataTicket.PKRecord.Numero = 0;
            testataTicket.StatoTicket.Codice = "0";
            testataTicket.TipoTicket.Codice = "0";

            InsertTicket(Ambiente, ref testataTicket);

            return testataTicket;
        }
        /// <summary>
        /// Chooses update or insert by searching for an existing header with the same definitive
        /// flag, IdElaborazione, area and PKRecord.
        /// </summary>
        public static void InsertOrUpdateTicket(IAmbiente Ambiente, TestataTicket testataTicket)
        {
            List<TestataTicket> ltt = Ambiente.TicketDAL.GetListaTestateTicket(testataTicket.IsDefinitivoOProvvisorio, testataTicket.IdElaborazione, testataTicket.AreaCompetenza, null, null, null, null, null, testataTicket.PKRecord, null, null, null, null, null, null, null, null);

            if (ltt != null && ltt.Count() > 0)
            {
                // Only the update path normalises. The insert path below writes the header as
                // given, apart from the PK that definitive tickets receive.
                GestioneTicket.NormalizzaTicket(Ambiente, ref testataTicket);
                Ambiente.TicketDAL.UpdateTestataTicket(testataTicket);
            }
            else
            {
                // Provisional headers are inserted with their PKRecord unchanged, so a header
                // built by a factory keeps Numero 0 on this path.
                if (testataTicket.IsDefinitivoOProvvisorio)
                    SetPkNuovoTicket(Ambiente, ref testataTicket);

                Ambiente.TicketDAL.InsertTestataTicket(testataTicket);
            }
        }
        /// <summary>
        /// Returns the IdElaborazione of the first provisional header linked to the order's
        /// IDElaborazione (passed in the twelfth filter slot), or 0 when none exists, so 0 means
        /// "no ticket yet".
        /// </summary>
        public static int GetIdElaborazioneTestataTicketClienteFromDocumento(IAmbiente Ambiente, TestataOrdine to)
        {
            int idElaborazione = 0;

            List<TestataTicket> ltt = Ambiente.TicketDAL.GetListaTestateTicket(false, null, AreaTicket.Generale, null, null, null, null, null, null, null, null, to.IDElaborazione, null, null, null, null, null);

            if (ltt != null && ltt.Count() > 0)
            {
                idElaborazione = ltt[0].IdElaborazione;
            }

            return idElaborazione;
        }
        /// <summary>
        /// Same lookup as GetIdElaborazioneTestataTicketClienteFromDocumento, but it returns the
        /// whole first header, or null when none matches.
        /// </summary>
        public static TestataTicket GetTestataTicketClienteFromDocumento(IAmbiente Ambiente, TestataOrdine to)
        {
            //controllo se genero il Ticket per la prima volta. Se ritrovo la Type.ReferEl
            List<TestataTicket> ltt = Ambiente.TicketDAL.GetListaTestateTicket(false, null, AreaTicket.Generale, null, null, null, null, null, null, null, null, to.IDElaborazione, null, null, null, null, null);

            if (ltt != null && ltt.Count() > 0)
            {
                return ltt[0];
            }

            return null;
        }
        /// <summary>
        /// Copies header property values into each GUI field whose RiferimentoCampo names a
        /// property. Fields with no reference, no matching property or a null value keep their
        /// current Value, and the FieldGUI objects are changed in place.
        /// </summary>
        public static void FillFieldGUIByTestataTicket(TestataTicket testataTicket, ref List<FieldGUI> lfg)
        {
            // Detects references that end with an index, e.g. "NoteAlfaNumeriche[16]".
            Regex regExArray = new Regex(@"\[[0-9]+\]$");
            Regex regExNr = new Regex(@"[0-9]+");
            Type t = testataTicket.GetType();

            foreach (FieldGUI fg in lfg)
            {
                if (!string.IsNullOrEmpty(fg.RiferimentoCampo))
                {
                    if (regExArray.IsMatch(fg.RiferimentoCampo))
                    {
                        // Cuts everything from the first "[" onward to get the property name. For
                        // "NoteAlfaNumeriche[16]" this gives "NoteAlfaNumeriche", and regExNr then
                        // yields 16.
                        string riferimentoCampoArray = fg.RiferimentoCampo.Remove(fg.RiferimentoCampo.IndexOf("["));
                        PropertyInfo pTestataGDA = GestioneUtility.GetPropertyInfoClever(t, riferimentoCampoArray);

                        Match match = regExNr.Match(fg.RiferimentoCampo);
                        if (match.Success && pTestataGDA != null)
                        {
                            int indice = int.Parse(match.Value);
                            Array a = (Array)pTestataGDA.GetValue(testataTicket, null);

                            Type tCell = pTestataGDA.PropertyType.GetElementType();
                            // An index beyond the array length, or a null array, leaves the field
                            // unchanged instead of throwing.
                            if (a != null && a.Length > indice)
                            {
                                // The cell is converted by the array's element type before
                                // ToString, so the GUI gets that type's textual form.
                                object valoreCella = GestioneUtility.ParseObjectStringByPropertyType(tCell, a.GetValue(indice));
                                if (valoreCella != null)
                                    fg.Value = valoreCella.ToString();
                            }
                        }
                    }
                    else
                    {
                        PropertyInfo pTestataGDA = GestioneUtility.GetPropertyInfoClever(t, fg.RiferimentoCampo);
                        if (pTestataGDA != null)
                        {
                            object valoreCampo = pTestataGDA.GetValue(testataTicket, null);
                            if (valoreCampo != null)
                            {
                                fg.Value = valoreCampo.ToString();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Records forwarding state and error details on the header and persists it at once with
        /// UpdateTestataTicket, so a caller needs no separate save.
        /// </summary>
        public static void SetStatoInoltroTicket(IAmbiente Ambiente, TestataTicket tt, int Stato, bool IsAnnullato, bool IsErrore,
            string MessaggioErrore, int IdElaborazioneBMS, int ProgressivoElaborazioneBMS)
        {
            tt.InfoIntoltro.Stato = Stato;
            tt.InfoIntoltro.IsAnnullato = IsAnnullato;
            tt.InfoIntoltro.IsErrore = IsErrore;
            tt.InfoIntoltro.MessaggioErrore = MessaggioErrore;
            tt.InfoIntoltro.IdElaborazioneBMS = IdElaborazioneBMS;
            tt.InfoIntoltro.ProgressivoElaborazioneBMS = ProgressivoElaborazioneBMS;

            // Only state 10 restarts Inizio; Fine changes only on 0 or 99.
            if (Stato == 0)
            {
                //RESET
                tt.InfoIntoltro.IdElaborazioneBMS = 0;
                tt.InfoIntoltro.ProgressivoElaborazioneBMS = 0;
                tt.InfoIntoltro.Inizio = null;
                tt.InfoIntoltro.Fine = null;
            }
            else
            {
                // A non-positive IdElaborazioneBMS still ends up stored, because it was already
                // copied at the top of the method.
                if (IdElaborazioneBMS > 0)
                {
                    tt.InfoIntoltro.IdElaborazioneBMS = IdElaborazioneBMS;
                    tt.InfoIntoltro.ProgressivoElaborazioneBMS = ProgressivoElaborazioneBMS;
                }
                if (Stato == 10)
                    tt.InfoIntoltro.Inizio = DateTime.Now;
                else if (Stato == 99)
                    tt.InfoIntoltro.Fine = DateTime.Now;
            }

            Ambiente.TicketDAL.UpdateTestataTicket(tt);
        }
        /// <summary>
        /// Copies the final document key of the order with this IdElaborazione onto every
        /// provisional VERIFICA_DA_SISTEMA header linked to it, saves each one, and returns the
        /// updated list.
        /// </summary>
        public static List<TestataTicket> AggiornaInfoDocDefinitivoInTicket(IAmbiente Ambiente, int IdElaborazione)
        {
            List<TestataTicket> ltt = Ambiente.TicketDAL.GetListaTestateTicket(false, null, AreaTicket.VERIFICA_DA_SISTEMA, null, null, null, null, null, null, null, null, IdElaborazione, null, null, null, null, null);
            // GetTestata is cast directly to TestataOrdine, so the processing id must belong to an
            // order document; the same PkDocDefinitivo value is then assigned to every header.
            TestataOrdine to = (TestataOrdine)Ambiente.DocumentoDAL.GetTestata(false, IdElaborazione, 1, null, true);

            foreach (TestataTicket tt in ltt)
            {
                tt.PkDocDefinitivo = to.PkDocDefinitivo;
                Ambiente.TicketDAL.UpdateTestataTicket(tt);
            }

            return ltt;
        }
        /// <summary>
        /// Assigns the key first and normalises second, so the inserted row never carries PK number
        /// 0 or blank codes.
        /// </summary>
        public static void InsertTicket(IAmbiente Ambiente, ref TestataTicket tt)
        {
            SetPkNuovoTicket(Ambiente, ref tt);
            NormalizzaTicket(Ambiente, ref tt);

            Ambiente.TicketDAL.InsertTestataTicket(tt);
        }
        /// <summary>
        /// Fills blank codes with "0" or the current user's values, and fills a missing or
        /// DateTime.MinValue opening time with now. Values already set are kept, except the
        /// last-modification user and time, which are always overwritten.
        /// </summary>
        public static void NormalizzaTicket(IAmbiente Ambiente, ref TestataTicket tt)
        {
            if (string.IsNullOrEmpty(tt.CodiceSocietario))
            {
                // The company code falls back to the current user's company, not to
                // Ambiente.CodiceSocietario that the factories use.
                tt.CodiceSocietario = Ambiente.UtenteCorrente.CodiceSocietario;
            }

            if (string.IsNullOrEmpty(tt.TipoTicket.Codice))
            {
                tt.TipoTicket.Codice = "0";
            }

            if (string.IsNullOrEmpty(tt.UtenteApertura.Codice))
            {
                tt.UtenteApertura.Codice = Ambiente.UtenteCorrente.CodiceInterno;
            }

            if (string.IsNullOrEmpty(tt.GruppoIncaricato.Codice))
            {
                tt.GruppoIncaricato.Codice = "0";
            }

            if (tt.DataOraApertura == null || tt.DataOraApertura == DateTime.MinValue)
            {
                tt.DataOraApertura = DateTime.Now;
            }

            if (string.IsNullOrEmpty(tt.StatoTicket.Codice))
            {
                tt.StatoTicket.Codice = "0";
            }

            if (string.IsNullOrEmpty(tt.CodiceInternoArticolo))
            {
                tt.CodiceInternoArticolo = "0";
            }

            if (string.IsNullOrEmpty(tt.CodiceInternoSoggetto))
            {
                tt.CodiceInternoSoggetto = "0";
            }

            if (string.IsNullOrEmpty(tt.CodiceIndirizzoSoggetto))
            {
                tt.CodiceIndirizzoSoggetto = "0";
            }

            tt.UtenteUltimaModifica.Codice = Ambiente.UtenteCorrente.CodiceInterno;
            tt.DataOraUltimaModifica = DateTime.Now;
        }
        /// <summary>
        /// Gives the header a new key: a caller-supplied non-empty Causale is kept, Anno is the
        /// current year, Progressivo is 1, and PKRecord is created with causale "TICK" when it is
        /// missing.
        /// </summary>
        public static void SetPkNuovoTicket(IAmbiente Ambiente, ref TestataTicket tt)
        {
            if (tt.PKRecord != null)
            {
                if (string.IsNullOrEmpty(tt.PKRecord.Causale))
                {
                    tt.PKRecord.Causale = "TICK";
                }
            }
            else
            {
                tt.PKRecord = new PKEntity();
                tt.PKRecord.Causale = "TICK";
            }

            tt.PKRecord.Anno = DateTime.Now.Year;
            // The annual number is always drawn from the "TICK" counter of the current user's
            // company and year, even when a different Causale was kept above. E.g. a second TICK
            // ticket in a year gets the next value after the first.
            tt.PKRecord.Numero = Ambiente.GestionaleDAL.GetNextValNumeratoreAnnuale(Ambiente.UtenteCorrente.CodiceSocietario, tt.PKRecord.Anno, "TICK");
            tt.PKRecord.Progressivo = 1;
            // IdUnivocoTicket comes from a separate "TICK" counter that does not depend on year or
            // company.
            tt.IdUnivocoTicket = Ambiente.UtilityDAL.GetNumeratoreNextVal("TICK");
        }
        /// <summary>
        /// Finds the ticket's menu structure by its PK and deletes nodes only when that structure
        /// exists and has an IdStruttura; IdNodo is passed through unchanged, including null.
        /// </summary>
        public static void DeleteNodiMenu(IAmbiente Ambiente, PKEntity PkRecord, int? IdNodo)
        {
            List<RigaStrutturaGenerica> lrsg = null;
            StrutturaGenericaXTabella sgxt = GestioneDocumentoTecnico.GetStrutturaMenuTicket(Ambiente, PkRecord, out lrsg);
            if (sgxt != null)
            {
                if (sgxt.IdStruttura.HasValue)
                {
                    GestioneDocumentoTecnico.DeleteNodiMenu(Ambiente, sgxt.IdStrutturaXTabella, sgxt.IdStruttura.Value, IdNodo);
                }
            }
        }
        public static void DeleteTestataTicket(IAmbiente Ambiente, IProvvisorioODefinitivo e)
        {
            // Looked up by its own keys in any area (Generale adds no area condition): prospects
            // are saved under Cliente. Assumes the ticket exists; no match would throw on the next line.
            TestataTicket oldTicket = Ambiente.TicketDAL.GetListaTestateTicket(e.IsDefinitivoOProvvisorio, e.IdElaborazione, AreaTicket.Generale, null, null, null, null, null, e.PKRecord, null, null, null, null, null, null, null, null).FirstOrDefault();

            //Se e' definitivo anche la struttura generica va eliminata (ma solo del menu del Ticket)
            if (oldTicket.IsDefinitivoOProvvisorio)
            {
                // The structure is looked up here only to decide whether DeleteNodiMenu should
                // run; DeleteNodiMenu repeats the same lookup itself.
                List<RigaStrutturaGenerica> lrsg = null;
                StrutturaGenericaXTabella sgxt = GestioneDocumentoTecnico.GetStrutturaMenuTicket(Ambiente, oldTicket.PKRecord, out lrsg);
                if (sgxt != null)
                {
                    DeleteNodiMenu(Ambiente, e.PKRecord, null);
                }
            }
            // The header is deleted whether or not menu nodes existed, and for provisional tickets
            // the menu is not touched.
            Ambiente.TicketDAL.DeleteTestataTicket(e);
        }
        #endregion

        #region Gestione Segnalazioni
        /// <summary>
        /// Returns definitive headers of one area, narrowed in memory by validity, group and user,
        /// each with a group description and optionally its attachment list, sorted newest first.
        /// </summary>
        public static List<TestataTicket> GetListaSegnalazioni(IAmbiente Ambiente, AreaTicket areaTicket, PKEntity PkTicket, DateTime? DataInizio, DateTime? DataFine, string IdGruppo, string CodiceInternoUtente, bool IsPopolaStrutturaAllegati)
        {
            //recupero tutte le segnalazioni sulle date specificate
            List<TestataTicket> ltt = Ambiente.TicketDAL.GetListaTestateTicket(true, null, areaTicket, null, null, null, null, null, PkTicket, null, null, null, null, DataInizio, DataFine, null, null);

            //escludo le segnalazioni con validita' scaduta
            DateTime Today = DateTime.Now.Date;
            // The comparison is against today's date at midnight, so a notice whose
            // DataFineValidita is today is still listed; a null end date never expires.
            ltt = ltt.Where(x => (x.DataFineValidita != null ? (x.DataFineValidita >= Today) : true)).ToList();

            // All groups are loaded once and used only to fill descriptions in the loop below.
            List<GruppoUtente> lgu = Ambiente.TicketDAL.GetListaGruppi(null, null, null);

            //filtro quelle che appartengono al gruppo passato o senza gruppo (vuoto = tutti)
            if (!string.IsNullOrEmpty(IdGruppo))
                ltt = ltt.Where(x => (x.GruppoIncaricato.Codice == IdGruppo || !Utility.IsCodiceValorizzato(x.GruppoIncaricato.Codice))).ToList();

            //filtro quelle che appartengono ai gruppi dell'utente passato (vuoto = tutti)
            if (!string.IsNullOrEmpty(CodiceInternoUtente))
            {
                List<GruppoUtente> lguu = Ambiente.TicketDAL.GetListaGruppi(null, null, CodiceInternoUtente);
                // When both a group and a user are given, both filters apply, so a notice must
                // pass both. A notice with no group code passes either filter.
                ltt = ltt.Where(x => (lguu.Any(g => g.Codice == x.GruppoIncaricato.Codice) || !Utility.IsCodiceValorizzato(x.GruppoIncaricato.Codice))).ToList();
            }

            foreach (TestataTicket tt in ltt)
            {
                //Per ogni sgnalazione recupero il gruppo
                GruppoUtente gg = lgu.Where(x => x.Codice == tt.GruppoIncaricato.Codice).FirstOrDefault();
                if (gg != null)
                {
                    tt.GruppoIncaricato.Descrizione = gg.Descrizione;
                }

                //Ogni chiamata setta la struttura documenti tecnici
                tt.ListaDocTecniciAllegati = new List<RigaStrutturaGenerica>();
                // Without IsPopolaStrutturaAllegati the list stays empty and
                // IdMenuDocumentiTecnici is not set, which keeps the call cheap.
                if (IsPopolaStrutturaAllegati)
                {
                    List<RigaStrutturaGenerica> lrsg = new List<RigaStrutturaGenerica>();
                    StrutturaGenericaXTabella sgxt = GestioneDocumentoTecnico.GetStrutturaMenuTicket(Ambiente, tt.PKRecord, out lrsg);
                    if (sgxt != null)
                    {
                        //Recupero i nodi Foglia (in teoria dovrebbero esistere una allegato di default e uno di ticket
                        lrsg = lrsg.Where(x => x.Tipo == TipoNodo.DOCUMENTO_TECNICO_CATALOGO).ToList();

                        tt.IdMenuDocumentiTecnici = sgxt.IdStrutturaXTabella;
                        tt.ListaDocTecniciAllegati = lrsg;

                        if (tt.ListaDocTecniciAllegati != null && tt.ListaDocTecniciAllegati.Count() > 0)
                        {
                            //per ogni allegato vedo se presenti su dispositivo
                            foreach (RigaStrutturaGenerica rsg in tt.ListaDocTecniciAllegati)
                            {
                                CatalogoArticoli ca = Ambiente.DocumentoTecnicoDAL.GetListaDettagliataDocumentiTecnici(Ambiente.UtenteCorrente, rsg.IdCatalogo).FirstOrDefault();
                                if (ca != null)
                                {
                                    // The expected local path is
                                    // baseDirectory/cataloghi/{ID}.{extension}; e.g. catalogue ID
                                    // 42 with extension "pdf" gives …/cataloghi/42.pdf.
                                    rsg.FilePathSuDispositivo = Path.Combine(Ambiente.baseDirectory, "cataloghi", ca.ID.ToString() + "." + ca.EstensioneFile);

                                    // With no Platform object the file is assumed to be present,
                                    // without any file check.
                                    if (Ambiente.Platform == null)
                                    {
                                        rsg.IsFilePresenteSuDispositivo = true;
                                    }
                                    else
                                    {
                                        rsg.IsFilePresenteSuDispositivo = Ambiente.Platform.ExistFile(rsg.FilePathSuDispositivo);
                                    }

                                    rsg.Descrizione = (string.IsNullOrEmpty(rsg.TitoloDocumento) ? rsg.NomeFile : rsg.TitoloDocumento);
                                    // An attachment is OK only when it is present on the device
                                    // and not flagged for update; entries with no catalogue row
                                    // keep their previous flags.
                                    rsg.IsOk = !rsg.IsFileDaAggiornare && rsg.IsFilePresenteSuDispositivo;
                                }
                            }
                        }
                    }
                }
            }

            // Sorting happens after filtering, so GetSegnalazione and GetAllegatoDiDefault take
            // the first entry by descending year, then descending final document number.
            ltt = ltt.OrderByDescending(x => x.PKRecord.Anno).ThenByDescending(x => x.PkDocDefinitivo.NumeroDocumento).ToList();

            return ltt;
        }
        public static List<TestataTicket> GetListaSegnalazioniBacheca(IAmbiente Ambiente, PKEntity PkTicket, DateTime? DataInizio, DateTime? DataFine, string IdGruppo, string CodiceInternoUtente, bool IsPopolaStrutturaAllegati)
        {
            return GetListaSegnalazioni(Ambiente, AreaTicket.BACHECA, PkTicket, DataInizio, DataFine, IdGruppo, CodiceInternoUtente, IsPopolaStrutturaAllegati);
        }
        /// <summary>
        /// Returns the first attachment of the first notice-board ticket flagged "S" in
        /// NoteAlfaNumeriche[2], the same flag InsertOrUpdateSegnalazione checks. It returns null
        /// when there is no such ticket or it has no attachments.
        /// </summary>
        public static RigaStrutturaGenerica GetAllegatoDiDefault(IAmbiente Ambiente, PKEntity PkTicket, DateTime? DataInizio, DateTime? DataFine, string IdGruppo, string CodiceInternoUtente)
        {
            TestataTicket ttd = null;
            RigaStrutturaGenerica rsg = null;

            //recupero tutte le segnalazioni sulle date specificate
            ttd = GestioneTicket.GetListaSegnalazioniBacheca(Ambiente, PkTicket, DataInizio, DataFine, IdGruppo, CodiceInternoUtente, true).Where(x => x.NoteAlfaNumeriche[2] == "S").FirstOrDefault();

            if (ttd != null)
            {
                if (ttd.ListaDocTecniciAllegati == null || ttd.ListaDocTecniciAllegati.Count() == 0)
                {
                    return null;
                }
                rsg = ttd.ListaDocTecniciAllegati.FirstOrDefault();
            }

            return rsg;
        }
        /// <summary>
        /// With no dates, group or user, the only filters are the PK, the BACHECA area and
        /// validity, so an expired notice returns null.
        /// </summary>
        public static TestataTicket GetSegnalazione(IAmbiente Ambiente, PKEntity PkTicket, bool IsPopolaStrutturaAllegati)
        {
            return GetListaSegnalazioniBacheca(Ambiente, PkTicket, null, null, null, null, IsPopolaStrutturaAllegati).FirstOrDefault();
        }
        public static Allegato GetAllegato(IAmbiente Ambiente, bool IsProvvisorioODefinitivo, int Id, int Progressivo)
        {
            return Ambiente.TicketDAL.GetListaAllegati(IsProvvisorioODefinitivo, Id, Progressivo, true).FirstOrDefault();
        }
        /// <summary>
        /// Draws from the same "CALLE" counter that InsertOrUpdateAllegati uses for new attachment
        /// sets.
        /// </summary>
        public static int GetNuovoIdAllegato(IAmbiente Ambiente)
        {
            return Ambiente.UtilityDAL.GetNumeratoreNextVal("CALLE");
        }
        /// <summary>
        /// Turns day counts into a date window around today's midnight; e.g. NrGGIndietro 7 on the
        /// 10th gives a start at midnight on the 3rd. A missing bound becomes DateTime.MinValue or
        /// MaxValue, so that side is left open.
        /// </summary>
        public static List<InfoRidotteDocumentoAllegatoTicket> GetListaDocumentiAllegatiXTicket(IAmbiente Ambiente, PKEntity PkRecord, string CodiceInternoUtente, int? NrGGIndietro, int? NrGGAvanti, bool? IsPresentiSuClient)
        {
            DateTime? DataMinValoreFoglia = null;
            DateTime? DataMaxValoreFoglia = null;
            if (NrGGIndietro.HasValue)
            {
                DataMinValoreFoglia = DateTime.Now.Date.AddDays(-NrGGIndietro.Value);
            }
            if (NrGGAvanti.HasValue)
            {
                DataMaxValoreFoglia = DateTime.Now.Date.AddDays(NrGGAvanti.Value);
            }
            if (DataMinValoreFoglia == null)
            {
                DataMinValoreFoglia = DateTime.MinValue;
            }
            if (DataMaxValoreFoglia == null)
            {
                DataMaxValoreFoglia = DateTime.MaxValue;
            }

            List<InfoRidotteDocumentoAllegatoTicket> ldd = Ambiente.TicketDAL.GetListaDocumentiAllegatiXTicket(PkRecord, CodiceInternoUtente, DataMinValoreFoglia, DataMaxValoreFoglia, IsPresentiSuClient);

            // The debug trace sits in an empty catch, so a logging failure never changes the
            // returned list.
            try
            {
                string riga = string.Empty;
                // The "NULL" text is substituted only after the query has run, so it affects the
                // log line alone.
                if (string.IsNullOrEmpty(CodiceInternoUtente))
                    CodiceInternoUtente = "NULL";
                riga = "CodiceInternoUtente = " + CodiceInternoUtente + " DI: " + DataMinValoreFoglia.Value.ToString() + " DF: " + DataMaxValoreFoglia.Value.ToString();
                if (ldd != null)
                {
                    riga = riga + " Nr Elem: " + ldd.Count().ToString();
                    foreach (InfoRidotteDocumentoAllegatoTicket d in ldd)
                    {
                        riga = riga + "\r\n" + d.IdCatalogo.ToString();
                    }                    
                }                
                Ambiente.Logger.LogEvent(LevelMessage.DEBUG, "GetListaDocumentiAllegatiXTicket", riga);
            }
            catch
            {
            }

            return ldd;
        }
        /// <summary>
        /// Returns the catalogue ids that the server lists but that are missing on the client, or
        /// present there with a different MD5 signature. E.g. server {5,"a"},{6,"b"} and client
        /// {5,"a"},{6,"c"} give [6].
        /// </summary>
        public static List<int> GetListaDiDocumentiAllegatiXTicketDaAggiornareSuClient(IAmbiente Ambiente, List<InfoRidotteDocumentoAllegatoTicket> ListaDocumentiDaServer, PKEntity PkRecord = null)
        {
            if (PkRecord != null)
            {
                // When a PK is given, only server rows of that exact causale, year, number and
                // progressive are compared.
                ListaDocumentiDaServer = ListaDocumentiDaServer.Where(x => x.Causale == PkRecord.Causale && x.Anno == PkRecord.Anno && x.Numero == PkRecord.Numero && x.Progressivo == PkRecord.Progressivo).ToList();
            }

            ListaDocumentiDaServer = ListaDocumentiDaServer.Select(x => new InfoRidotteDocumentoAllegatoTicket { IdCatalogo = x.IdCatalogo, FirmaMD5 = x.FirmaMD5 }).Distinct().ToList();
            // The client side is read from the client's own list for the current user, limited to
            // documents marked present on the client.
            List<InfoRidotteDocumentoAllegatoTicket> ldd = GestioneTicket.GetListaDocumentiAllegatiXTicket(Ambiente, PkRecord, Ambiente.UtenteCorrente.CodiceInterno, null, null, true);
            ldd = ldd.Select(x => new InfoRidotteDocumentoAllegatoTicket { IdCatalogo = x.IdCatalogo, FirmaMD5 = x.FirmaMD5 }).Distinct().ToList();

            return ListaDocumentiDaServer.Where(x => !ldd.Any(d => d.IdCatalogo == x.IdCatalogo && d.FirmaMD5 == x.FirmaMD5)).Select(x => Convert.ToInt32(x.IdCatalogo)).ToList();
        }
        /// <summary>
        /// For a notice-board ticket flagged "S" in NoteAlfaNumeriche[2], the bulk
        /// UpdateMassivoNoBachecaDefault runs before the save, so this ticket's values are written
        /// last.
        /// </summary>
        public static void InsertOrUpdateSegnalazione(IAmbiente Ambiente, TestataTicket testataTicket)
        {
            if (testataTicket.AreaCompetenza == AreaTicket.BACHECA && testataTicket.NoteAlfaNumeriche[2] == "S") 
            {
                Ambiente.TicketDAL.UpdateMassivoNoBachecaDefault(null);
            }
            GestioneTicket.InsertOrUpdateTicket(Ambiente, testataTicket);
        }
        /// <summary>
        /// Same flag check as InsertOrUpdateSegnalazione, but it always inserts with a new key
        /// through InsertTicket.
        /// </summary>
        public static void InsertSegnalazione(IAmbiente Ambiente, ref TestataTicket testataTicket)
        {
            if (testataTicket.AreaCompetenza == AreaTicket.BACHECA && testataTicket.NoteAlfaNumeriche[2] == "S")
            {
                Ambiente.TicketDAL.UpdateMassivoNoBachecaDefault(null);
            }
            GestioneTicket.InsertTicket(Ambiente, ref testataTicket);
        }
        /// <summary>
        /// Rewrites a whole attachment set under one id and returns that id, or 0 for a null or
        /// empty list.
        /// </summary>
        public static int InsertOrUpdateAllegati(IAmbiente ambiente, List<Allegato> listaAllegati, bool isDefinitivoOProvvisorio)
        {
            if (listaAllegati == null)
                return 0;

            if (!listaAllegati.Any())
                return 0;
            
            //recupero l'id allegato - lo stesso per IsDefinitivoOProvvisorio	ID
            //              1	                                                1
            //              1	                                                2
            //nelle tabelle TESTATA_ALLEGATI e ALLEGATI
            int Id = listaAllegati.FirstOrDefault().Id;
            if (Id != 0)
            {
                // An existing set is cleared before reinserting, so attachments missing from the
                // list are removed for good.
                ambiente.TicketDAL.DeleteAllegato(isDefinitivoOProvvisorio, Id, null);
            }
            
            if (Id == 0)
            {
                Id = ambiente.UtilityDAL.GetNumeratoreNextVal("CALLE");
            }

            // The attachment header is created only when missing, so rewriting an existing set
            // keeps its header.
            TestataAllegato ta = ambiente.TicketDAL.GetTestataAllegato(isDefinitivoOProvvisorio, Id, null);
            if (ta == null)
            {
                ta = new TestataAllegato();
                ta.IsDefinitivoOProvvisorio = isDefinitivoOProvvisorio;
                ta.Id = Id;
                ambiente.TicketDAL.InsertTestataAllegato(ta);
            }

            for (int i = 0; i < listaAllegati.Count(); i++)
            {
                Allegato at = listaAllegati[i];

                //alcuni campi li metto lato server
                at.Id = Id;
                // Progressivo follows list order starting at 1, so three attachments become 1, 2
                // and 3 regardless of the values they came with.
                at.Progressivo = i + 1;

                ambiente.TicketDAL.InsertAllegato(at);

            }

            return Id;
        }
        #endregion

    }
}
