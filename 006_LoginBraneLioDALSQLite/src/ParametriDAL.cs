/*
 * Provides installation-wide and per-user settings as typed properties, turning the strings and
 * integers returned by Ambiente.UtilityDAL lookups into flags, codes, counts, paths, price lists
 * and document codes. The constructor stores the environment and requests a SQLite connection for
 * its connection string; after that, most getters run a fresh lookup on every read. Each lookup is
 * keyed by Ambiente.CodiceFunzione (or the literal 9101 for the list-valued settings), a role and
 * user pair, and a slot number. Installation-wide settings pass "0" and "0" for role and user,
 * while user-scoped ones pass the current user's Ruolo and CodiceInterno, so those need
 * Ambiente.UtenteCorrente to be set before they are read. Text flags follow one of two rules: only
 * an exact "S" is true, or a null or empty value also counts as true; numeric settings mostly
 * replace a 0 with a fixed fallback, and only IsCaseSensitive keeps its result between reads.
 */
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Login.BraneLio.DAL.Common;
using Listino = Login.BraneLio.Entity.Listino;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Implements IParametriDAL on top of the lookup methods of Ambiente.UtilityDAL. The only state
    /// held is the environment reference and one cached flag, so nearly every property reflects
    /// whatever the lookup returns at the moment it is read, not at construction time.
    /// </summary>
    public class ParametriDAL : IParametriDAL
    {
        /// <summary>
        /// Source of every lookup input: the UtilityDAL used for reads, the function code, the
        /// current user, the company code and the platform flag. It is assigned once in the
        /// constructor and never replaced afterwards.
        /// </summary>
        private IAmbiente Ambiente;

        /// <summary>
        /// Cache for IsCaseSensitive: null means the lookup has not run yet for this instance; once
        /// set, it holds the answer for the rest of the instance's life.
        /// </summary>
        private bool? _isCaseSensitive;


        /// <summary>
        /// Needs a non-null ambiente, because the connection-string read below dereferences it and
        /// would throw NullReferenceException before any property could be used.
        /// </summary>
        public ParametriDAL(IAmbiente ambiente)
        {
            Ambiente = ambiente;

            // Asks SQLiteSingleConnection for the connection that belongs to the environment's
            // connection string. Nothing from this call is stored in a field, so this class never
            // closes or disposes a connection itself.
            SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString);

        }


        /// <summary>
        /// Restituisce il numero di giorni di default
        /// </summary>
        public int NumeroGiorniDefaultPerDataDiConsegna
        {
            // Reads numeric slot 210 with role and user fixed at "0", so the value is the same for
            // every user under a given function code. No fallback is applied: whatever integer the
            // lookup returns, 0 included, is passed straight to the caller.
            get
            {
                return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 210);
            }
        }

        /// <summary>
        /// Restituisce percentuale per calcolo volume stimato
        /// </summary>
        public int PercentualeXVolumeStimato
        {
            // Numeric slot 26, keyed only by function code. The integer is returned unchanged, so
            // a caller that uses it as a percentage receives 0 as is if the lookup yields 0.
            get
            {
                return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 26);
            }
        }

        /// <summary>
        /// Restituisce informazione cliente di default se ordine B2C
        /// </summary>
        public string ClienteDiDefaultB2C
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Restituisce informazione cliente di default se ordine EBAY
        /// </summary>
        public string ClienteDiDefaultEBAY
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Restituisce codice installazione
        /// </summary>
        public string CodiceInstallazione
        {
            // The literal 00 is simply the integer 0; C# reads integer literals with leading zeros
            // as decimal, not octal, so alphanumeric slot 0 is queried.
            get
            {
                string codiceInstallazione = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 00);
                return codiceInstallazione;
            }
        }

        /// <summary>
        /// Uses the same alphanumeric slot 0 as CodiceInstallazione, but through the overload that
        /// takes a ref string; the text this property returns is whatever that call leaves in the
        /// ref argument.
        /// </summary>
        public string DescrizioneCodiceInstallazione
        {
            get
            {
                // Initialised because C# requires a ref argument to be definitely assigned before
                // the call; if the callee leaves it untouched, the property returns this empty
                // string.
                string descrizioneCodiceInstallazione = string.Empty;

                Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 00, ref descrizioneCodiceInstallazione);
                return descrizioneCodiceInstallazione;
            }
        }

        /// <summary>
        /// Restituisce flag per posizionamento flag prelievo listino base in pagina dettaglio articolo
        /// </summary>
        public string PosizFlagPrelOrd
        {
            get
            {
                // Unlike its neighbours, this getter casts Ambiente.UtilityDAL to the concrete
                // UtilityDAL class, so it throws InvalidCastException when the environment carries
                // any other implementation of the interface.
                var valore = ((UtilityDAL)Ambiente.UtilityDAL).GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 01);
                // Null or empty falls back to "PB"; any other stored text, for example "XY", is
                // returned as is, with no check against a list of allowed codes.
                if (!String.IsNullOrEmpty(valore)) return valore;
                return "PB";
            }
        }



        /// <summary>
        /// Restituisce informazione sconti ordine di testata o riga
        /// </summary>
        public bool IsScontiDiTestata
        {
            get
            {
                // Slot 02, keyed only by function code. The comparison below is the ordinal,
                // case-sensitive string equality of C#.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 02);
                // "S" gives true, while "s", "N", the empty string and null all give false;
                // comparing null with "S" simply yields false and throws nothing.
                return (valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se possibile editare il blocco prelievo
        /// </summary>
        public bool IsBloccoDiPrelievoEditabile
        {
            get
            {
                // Slot 03, keyed only by function code; the same "S"-only rule applies, so an
                // unset slot leaves the pick block non-editable.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 03);
                return (valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se possibile editare il modalità di pagamento
        /// </summary>
        public bool IsModalitaPagamentiModificabili
        {
            get
            {
                // Slot 04, keyed only by function code; anything other than an exact "S" keeps
                // payment methods read-only.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 04);
                return (valore == "S");
            }
        }

        /// <summary>
        /// Restituisce codice di porto franco
        /// </summary>
        public string CodicePortoFranco
        {
            get
            {
                // Returned straight from slot 05 with no default or validation, so callers receive
                // whatever the lookup yields, possibly null or empty.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 05);
            }
        }

        /// <summary>
        /// Restituisce il valore dell'host per la chiamata FTP
        /// </summary>
        public string FTPDownloadDB_Host
        {
            get
            {
                // Slot 06; the five FTPDownloadDB properties read slots 06 to 10 in order, each
                // with role and user "0", so they depend only on the function code.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 06);
            }
        }

        /// <summary>
        /// Restituisce il percorso per la chiamata FTP
        /// </summary>
        public string FTPDownloadDB_Percorso
        {
            get
            {
                // Slot 07, returned unchanged with no fallback value.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 07);
            }
        }


        /// <summary>
        /// Restituisce il file da scaricare dal Server Fisso x Sinc DB CatalogoB2B
        /// </summary>
        public string FTPDownloadDB_File
        {
            get
            {
                // Slot 08; the literal 08 is the decimal integer 8, valid in C# despite the
                // leading zero.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 08);
            }
        }

        /// <summary>
        /// Restituisce il valore dell'user per la chiamata FT
        /// </summary>
        public string FTPDownloadDB_User
        {
            get
            {
                // Slot 09, returned unchanged with no fallback value.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 09);
            }
        }

        /// <summary>
        /// Restituisce il valore password per la chiamata FTP
        /// </summary>
        public string FTPDownloadDB_Password
        {
            get
            {
                // Slot 10, returned unchanged with no fallback value.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 10);
            }
        }


        /// <summary>
        /// Restituisce informazione se possibile editare il prezzo lordo
        /// </summary>
        public bool IsPrezzoLordoModificabile
        {
            get
            {
                // Slot 11, keyed only by function code; only an exact "S" makes the gross price
                // editable.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 11);
                return (valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se visibile il numero in disponibilità
        /// </summary>
        public bool IsVisibleNumeroInDisponibilita
        {
            get
            {
                // First setting in this class keyed by the current user:
                // Ambiente.UtenteCorrente.Ruolo and CodiceInterno replace the "0","0" pair, so the
                // answer can differ per user, and reading it while UtenteCorrente is null throws
                // NullReferenceException.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 12);
                return (valore == "S");
            }
        }

        /// <summary>
        /// Lazily loaded flag: the first read queries slot 13 and keeps the answer in
        /// _isCaseSensitive; later reads return the kept value without another lookup, even if the
        /// stored slot changes in the meantime.
        /// </summary>
        public bool IsCaseSensitive
        {
            get
            {
                // HasValue false means no lookup has run yet on this instance; two concurrent
                // first reads may each run the query before either assigns the field.
                if (!_isCaseSensitive.HasValue)
                {
                    var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 13);
                    // Caches true only for an exact "S"; null and empty cache false too, so an
                    // unset slot is not retried on later reads.
                    _isCaseSensitive = (!string.IsNullOrEmpty(valore) && (valore == "S"));
                }
                // By this point the branch above has assigned the field, so .Value cannot throw
                // InvalidOperationException.
                return _isCaseSensitive.Value;
            }
        }

        /// <summary>
        /// Restituisce informazione se consentita la duplicazione delle righe in inserimento
        /// </summary>
        public bool IsAbilitatoDuplicaRigaInInserimento
        {
            get
            {
                // Slot 14, keyed only by function code; only "S" allows duplicating a row during
                // insertion.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 14);
                return (valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se visibile il numero in arrivo
        /// </summary>
        public bool IsVisibleNumeroInQuantitaInArrivo
        {
            get
            {
                // Slot 15, keyed only by function code; an unset slot leaves the incoming quantity
                // hidden.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 15);
                return (valore == "S");
            }
        }
        /// <summary>
        /// Restituisce informazione se proporre la qta in no di multipli di imballo o no
        /// </summary>
        public bool IsPropostoMinimoDiImballo
        {
            get
            {
                // The IsNullOrEmpty guard gives the same result as the bare comparison used in the
                // earlier getters: null, empty and any text other than "S" all give false.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 16);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slots 17 and 18 form a pair for the internal and external header notes, both keyed only
        /// by function code and off unless the slot holds exactly "S".
        /// </summary>
        public bool IsAbilitataNotaInternaTestataOrdine
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 17);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 18, keyed only by function code; "S" is the only enabling value.
        /// </summary>
        public bool IsAbilitataNotaEsternaTestataOrdine
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 18);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce informazione se abilitato funzione di sincronizzazione Foto
        /// </summary>
        public bool IsAbilitataSincronizzazioneFoto
        {
            get
            {
                // Slot 30, keyed only by function code; slot numbers in this class are not
                // contiguous, so each property's number has to be read from its own call.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 30);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce informazione se abilitato gestione provvigioni
        /// </summary>
        public bool IsAbilitataGestioneProvvigioni
        {
            get
            {
                // Slot 31, keyed only by function code; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 31);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce informazione se gli sconti devono avere i decimali
        /// </summary>
        public bool IsBloccaScontiConDecimali
        {
            get
            {
                // Slot 32, keyed only by function code; true, meaning decimals in discounts are
                // blocked, only for an exact "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 32);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce informazione se abilitato gestione sincronizzazione cataloghi
        /// </summary>
        public bool IsAbilitataSincronizzazioneCataloghi
        {
            get
            {
                // Slot 33 is keyed by the current role and internal code, unlike its function-wide
                // neighbours in slots 30 to 35, so two users may get different answers.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 33);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce informazione se abilitato filtro x gruppi articolo
        /// </summary>
        public bool IsAbilitatoFiltroXGruppiArticolo
        {
            get
            {
                // Slot 34, keyed only by function code; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 34);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce informazione se sia attivo il blocco del cliente in caso di indirizzo bloccato per inserimento ordine
        /// </summary>
        public bool IsBloccoIndirizzoClienteBloccante
        {
            get
            {
                // Slot 35, keyed only by function code; an unset slot means a blocked address does
                // not block the customer.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 35);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce informazione se visualizzare la foto dell'articolo in riga ordine
        /// </summary>
        public bool IsVisuallizzaFotoRiga
        {
            get
            {
                // Slot 36, keyed only by function code; photos on order rows are shown only for an
                // exact "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 36);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce informazione se visualizzare la foto dell'articolo in riga ordine
        /// </summary>
        public bool IsVisuallizzaFotoRigaModificabile
        {
            get
            {
                // Slot 37, keyed only by function code, separate from slot 36 that
                // IsVisuallizzaFotoRiga reads; false unless "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 37);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 38, keyed only by function code; printing the proposal is enabled only by an exact
        /// "S".
        /// </summary>
        public bool IsStampaPropostaAbilitata
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 38);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }


        /// <summary>
        /// Restituisce il parametro per la visualizzazione dell'ultimo acquisto da parte del cliente in inserimento ordine
        /// </summary>
        public bool IsViusalizzaUtimoAcquistoSuRiga
        {
            get
            {
                // Slot 39, keyed only by function code; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 39);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce il  parametro in inserimento documento se abilitato inserimento quantità non multiple o no
        /// </summary>
        public bool IsAbilitataQuantitaNonMultipla
        {
            get
            {
                // Slot 40, keyed only by function code; an unset slot keeps quantities restricted
                // to multiples.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 40);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce il  parametro visualizzareo meno le info sugli ordini fornitori del fornitori preferenziale A trattenuto
        /// </summary>
        public bool IsVisualizzaOrdiniFornitoreArticolo
        {
            get
            {
                // Slot 41, keyed only by function code; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 41);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }


        /// <summary>
        /// Restituisce informazione se abilitato gestione delle caratteristiche tecniche dell'articolo
        /// </summary>
        public bool IsAbilitataCaratteristicheTecniche
        {
            get
            {
                // Slot 80, keyed only by function code; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 80);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 101, keyed by the current user's role and internal code; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataGestionePuntiVendita
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 101);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce il codice dell'articolo generico di default per l'inserimento degli articoli nuovi
        /// </summary>
        public string CodiceGenericoArticoloNuovo
        {
            get
            {
                // Slot 100, keyed only by function code, returned raw; no generic article code is
                // substituted when the lookup yields null or empty.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 100);
            }
        }

        /// <summary>
        /// Restituisce informazione se abilitato la stampa tracking sui documenti di vendita
        /// </summary>
        public bool IsAbilitataStampaTrackingOrdine
        {
            get
            {
                // Slot 102, keyed only by function code; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 102);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }


        /// <summary>
        /// Restituisce informazione se visualizzare la disponibilità degli articoli in esaurimento
        /// </summary>
        public bool IsVisualizzaDisponibiltaArticoliInEsaurimento
        {
            get
            {
                // This one passes the user's Codice, not CodiceInterno, as the third key, together
                // with the role; false unless the slot 103 value is exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.Codice, 103);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }


        /// <summary>
        /// Restituisce informazione se il codice articolo è generato o creato manualmente
        /// </summary>
        public string ArticoloNuovoGestioneCodiceArticolo
        {
            get
            {
                // Slot 110, keyed only by function code, normalised below to one of three codes.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 110);

                // Whitelist check, case-sensitive: null, empty or anything other than "NV", "VO"
                // or "VN" becomes "VO"; for example "vo" and "XX" both give "VO", while "VN"
                // passes through.
                if (string.IsNullOrEmpty(valore) || (valore != "NV" && valore != "VO" && valore != "VN"))
                    valore = "VO";

                return valore;
            }
        }

        /// <summary>
        /// Slot 111 with the same three-code whitelist as ArticoloNuovoGestioneCodiceArticolo; any
        /// other value is returned as "VO".
        /// </summary>
        public string ArticoloNuovoGestioneDescrizione
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 111);

                // An unset description setting therefore behaves exactly as an explicit "VO".
                if (string.IsNullOrEmpty(valore) || (valore != "NV" && valore != "VO" && valore != "VN"))
                    valore = "VO";

                return valore;
            }
        }

        /// <summary>
        /// Slot 112, normalised to "NV", "VO" or "VN"; unknown or empty text becomes "VO".
        /// </summary>
        public string ArticoloNuovoGestioneMarca
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 112);

                if (string.IsNullOrEmpty(valore) || (valore != "NV" && valore != "VO" && valore != "VN"))
                    valore = "VO";

                return valore;
            }
        }

        /// <summary>
        /// Slot 113, normalised to "NV", "VO" or "VN"; unknown or empty text becomes "VO".
        /// </summary>
        public string ArticoloNuovoGestioneFornitore
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 113);

                if (string.IsNullOrEmpty(valore) || (valore != "NV" && valore != "VO" && valore != "VN"))
                    valore = "VO";

                return valore;
            }
        }

        /// <summary>
        /// Slot 114, normalised to "NV", "VO" or "VN"; unknown or empty text becomes "VO".
        /// </summary>
        public string ArticoloNuovoGestionePrezzoAcquisto
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 114);

                if (string.IsNullOrEmpty(valore) || (valore != "NV" && valore != "VO" && valore != "VN"))
                    valore = "VO";

                return valore;
            }
        }

        /// <summary>
        /// Slot 115, normalised to "NV", "VO" or "VN"; unknown or empty text becomes "VO".
        /// </summary>
        public string ArticoloNuovoGestionePrezzoVendita
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 115);

                if (string.IsNullOrEmpty(valore) || (valore != "NV" && valore != "VO" && valore != "VN"))
                    valore = "VO";

                return valore;
            }
        }

        /// <summary>
        /// Restituisce informazione se abilitato gestione dei punti vendita di tutti (se false sono visibili solo quelli da CLFIL)
        /// </summary>
        public bool IsAbilitataTuttiPuntiVendita
        {
            get
            {
                // Slot 116, keyed by the current user; false, so only the stores listed for the
                // customer apply, unless the value is exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 116);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// List-valued setting: it uses the fixed function code 9101 instead of
        /// Ambiente.CodiceFunzione, is keyed by the current user, and passes slot numbers 1000 and
        /// 1100 to the list overload of GetProfiloUtenteAlfanumerico.
        /// </summary>
        public List<string> CodiciPVAbilitati
        {
            get { return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(9101, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 1000, 1100); }
        }
        /// <summary>
        /// Restituisce informazione sulla logica di gestione dei listini
        /// </summary>
        public TipoLogicaListini TipoLogicaUsoListini
        {
            get
            {
                // Slot 117, keyed only by function code, mapped to the enum by the switch below.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 117);
                // Matching is exact and case-sensitive: "AZ", "PV" and "PVIC" map to their
                // members, while "pv", null, empty or any other text falls to NonDefinito, which
                // callers must be ready to handle.
                switch (valore)
                {
                    case "AZ": return TipoLogicaListini.Aziendale;
                    case "PV": return TipoLogicaListini.XPuntoVendita;
                    case "PVIC": return TipoLogicaListini.XPuntoVentitaOXIndirizzoCliente;
                    default: return TipoLogicaListini.NonDefinito;
                }
            }
        }


        /// <summary>
        /// Restituisce informazione se il punto vendita è prioritario sull'individuale del cliente per il listino di base
        /// </summary>
        public bool IsPrioritarioPVSuIndCliXListinoBase
        {
            get
            {
                // Slots 118 to 120 cover base, custom and promotional price lists in turn, each
                // keyed only by function code and false unless "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 118);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se il punto vendita è prioritario sull'individuale del cliente per i listini personalizzati
        /// </summary>
        public bool IsPrioritarioPVSuIndCliXListinoPers
        {
            get
            {
                // Slot 119; false, meaning the customer's own setting keeps priority for custom
                // lists, unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 119);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se il punto vendita è prioritario sull'individuale del cliente per i listini promozionali
        /// </summary>
        public bool IsPrioritarioPVSuIndCliXListinoProm
        {
            get
            {
                // Slot 120; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 120);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }


        /// <summary>
        /// Slot 121, keyed by the current user. The name has inverted sense: true disables sales
        /// statistics, so an unset slot leaves them enabled.
        /// </summary>
        public bool DisabilitaStatisticheVendita
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 121);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se abilitato gestione del controllo della disponibilità degli articoli di esaurimento scorta
        /// </summary>
        public bool IsAbilitatoControlloDispArtEsaurimentoScorta
        {
            get
            {
                // Slot 122, keyed by the current user; the availability check for run-out articles
                // is on only for "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 122);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }


        /// <summary>
        /// Restituisce informazione se abilitato gestione del controllo della disponibilità degli articoli nuovi
        /// </summary>
        public bool IsAbilitatoControlloDispArtNuovo
        {
            get
            {
                // Slot 123, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 123);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 124, keyed by the current user; the stock check for seasonal articles is off unless
        /// "S".
        /// </summary>
        public bool IsAbilitatoControlloDispArtStagionale
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 124);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se abilitato gestione del controllo della disponibilità degli articoli in prenotazione
        /// </summary>
        public bool IsAbilitatoControlloDispArtPrenotazione
        {
            get
            {
                // Slot 125, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 125);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 127, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 127);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se abilitato gestione delle stampa delle esposizioni
        /// </summary>
        public bool IsAbilitataStampaEsposizione
        {
            get
            {
                // Slot 128, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 128);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 129, keyed by the current user; printing the due-date schedule is off unless "S".
        /// </summary>
        public bool IsAbilitataStampaScadenziario
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 129);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 130, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoAlternativiAccessori
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 130);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 131, keyed by the current user; the newer catalogue handling is off unless "S".
        /// </summary>
        public bool IsAbilitataNuovaGestioneCataloghi
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 131);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public TipoRicercaCatalogo TipoRicercaCatalogo
        {
            get
            {
                // Slot 132, keyed by the current user; the switch compares codes exactly and
                // case-sensitively, so "ta" does not select TestoArticolo.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 132);
                // Null, empty or unknown codes give Articolo, the same result as "A".
                switch (valore)
                {
                    case "A": return Entity.TipoRicercaCatalogo.Articolo;
                    case "T": return Entity.TipoRicercaCatalogo.Testo;
                    case "TA": return Entity.TipoRicercaCatalogo.TestoArticolo;
                    default: return Entity.TipoRicercaCatalogo.Articolo;
                }
            }
        }

        /// <summary>
        /// Default-on rule: slot 133 yields true when null or empty as well as for "S", so only an
        /// explicit other value such as "N" turns customer exposure off.
        /// </summary>
        public bool IsAbilitaEsposizioneCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 133);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 134, keyed by the current user; forcing release of a catalogue in error stays off
        /// unless "S".
        /// </summary>
        public bool IsAbilitataForzaturaRilascioCatalogoInErrore
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 134);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 135, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoEstrattoConto
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 135);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Default-on: slot 136 null, empty or "S" gives true; only a different explicit value
        /// disables the due-date schedule.
        /// </summary>
        public bool IsAbilitatoScadenziario
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 136);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 137, keyed by the current user; skipping the header is off unless "S".
        /// </summary>
        public bool IsSaltaTestata
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 137);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Second list-valued setting on function code 9101, keyed by the current user, passing
        /// slot numbers 138 and 148.
        /// </summary>
        public System.Collections.Generic.List<string> ClientiDiDefault
        {
            get { return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(9101, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 138, 148); }
        }

        /// <summary>
        /// Slot 150, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoCambioClienteDestinazione
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 150);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 151, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoGestioneModelli
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 151);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public string CodiceDiDefaultPerRicercaArticolo
        {
            get
            {
                // Slot 152, keyed by the current user, validated below against five single-letter
                // codes.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 152);
                // Any value outside "A", "C", "F", "B" and "I" in exact case returns "A"; for
                // example "c" gives "A" while "C" passes through unchanged.
                if (string.IsNullOrEmpty(valore) || (valore != "A" && valore != "C" && valore != "F" && valore != "B" && valore != "I"))
                    return "A";

                return valore;
            }
        }

        /// <summary>
        /// Slot 153, keyed by the current user; default-off, so this search mode needs an explicit
        /// "S".
        /// </summary>
        public bool IsAbilitataRicercaArticoloPerOarti
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 153);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 154 uses the default-on rule: null, empty or "S" enables this search mode, and only
        /// another explicit value disables it.
        /// </summary>
        public bool IsAbilitataRicercaArticoloPerCarti
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 154);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 155, default-on: an unset slot keeps search by customer code enabled.
        /// </summary>
        public bool IsAbilitataRicercaArticoloPerCodiceCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 155);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 156, default-on: an unset slot keeps search by supplier code enabled.
        /// </summary>
        public bool IsAbilitataRicercaArticoloPerCodiceFornitore
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 156);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 157, default-on: an unset slot keeps barcode search enabled.
        /// </summary>
        public bool IsAbilitataRicercaArticoloPerBarcode
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 157);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 158, keyed by the current user, default-off, unlike the default-on search switches
        /// in slots 154 to 157 just above.
        /// </summary>
        public bool IsAbilitataRicercaArticoloDaAPerCarti
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 158);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 159, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoRilascioCatalogoConLinkInErrore
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 159);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 160, keyed by the current user; releasing a catalogue with missing photos is off
        /// unless "S".
        /// </summary>
        public bool IsAbilitatoRilascioCatalogoConFotoMancanti
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 160);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }


        /// <summary>
        /// Slot 161, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataGestioneContrattiCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 161);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 162, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataRicercaCodiceArticoloSenzaSpazi
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 162);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 163, keyed by the current user; promotions handling is off unless "S".
        /// </summary>
        public bool IsAbilitataGestionePromozioni
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 163);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 164, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsAbilitataStatisticheVendutoXTreAnni
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 164);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 165, default-on: an unset slot allows choosing the destination.
        /// </summary>
        public bool IsAbilitaSelezioneDestinazione
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 165);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 166, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoCalcoloProvvigioneSuRiga
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 166);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 167, keyed by the current user; size and colour handling is off unless "S".
        /// </summary>
        public bool IsAbilitaGestioneTagliaColore
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 167);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }


        /// <summary>
        /// Restituisce informazione se possibile editare il prezzo netto
        /// </summary>
        public bool IsPrezzoNettoModificabile
        {
            get
            {
                // Slot 168, keyed by the current user, default-on: the net price stays editable
                // unless the slot holds a non-empty value other than "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 168);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Restituisce il codice del tipo articolo per le gestioni dei comodati
        /// </summary>
        public string CodiceTipoArticoloComodato
        {
            get
            {
                // Slot 169, keyed by the current user, returned raw with no fallback code.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 169);
            }
        }


        /// <summary>
        /// Slot 180, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitaGestioneShedaNuovoCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 180);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }


        /// <summary>
        /// Restituisce il codice del tipo di scadenza da non considerare nel computo del fido
        /// </summary>
        public string CodiceTipoScadenzaDaNonContare
        {
            get
            {
                // Slot 181, keyed by the current user, returned raw; callers get null or empty as
                // is if no code is configured.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 181);
            }
        }

        /// <summary>
        /// Restituisce la lista dei guppi da escludere dalla ricerca
        /// </summary>
        public List<string> CodiciGruppiDaEscludereDallaRicerca
        {
            // Third list-valued setting on function code 9101, keyed by the current user, passing
            // slot numbers 182 and 191.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(9101, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 182, 191); }
        }

        /// <summary>
        /// Restituisce true se la provvigione viene attivata solo se è Attivo lo sconto promozionale
        /// </summary>
        public bool IsProvvigioneCalcolataSoloSePresentePromozione
        {
            get
            {
                // Slot 192, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 192);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 193, default-on: an unset slot allows creating a new document.
        /// </summary>
        public bool IsAbilitatoNuovoDocumento
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 193);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }



        /// <summary>
        /// Slot 194, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoControlloQtaDisponibileConQtaImputata
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 194);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se possibile far refrescare (ricalcolo saldi) i documenti o non
        /// </summary>
        public bool IsAbilitatoControlloRefreschSaldi
        {
            get
            {
                // Slot 195, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 195);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce se nelle stampe pdf è attiva la possibilità di mostrare il prezzo netto o no
        /// </summary>
        public bool IsAbilitatoRichiestaStampaSoloPrezzoNetto
        {
            get
            {
                // Slot 196, default-on: null, empty or "S" gives true.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 196);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Visualizzazione marca Articolo o meno
        /// </summary>
        public bool IsVisualizzaMarcaArticolo
        {
            get
            {
                // Slot 197, default-on: the article brand is shown unless the slot holds another
                // explicit value.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 197);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Visualizzazione Categoria Sconto Acquisto Articolo o meno
        /// </summary>
        public bool IsVisualizzaCategoriaScontoAcquistoArticolo
        {
            get
            {
                // Slot 198, default-on, same rule as the brand setting above.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 198);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Visualizzazione Categoria Sconto Vendita Articolo o meno
        /// </summary>
        public bool IsVisualizzaCategoriaScontoVenditaArticolo
        {
            get
            {
                // Slot 199, default-on, same rule as the purchase-category setting above.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 199);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }


        /// <summary>
        /// Slot 200, keyed by the current user; the pricing-anomaly check is off unless "S".
        /// </summary>
        public bool IsAbilitaControlloAnomaliePrezzatura
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 200);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se disabilitare la modifica degli sconti riga se il listino di default del cliente è personalizzato
        /// </summary>
        public bool IsDisabilitaModificaScontiConListinoPersonalizzato
        {
            get
            {
                // Slot 201, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 201);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }


        /// <summary>
        /// Restituisce informazione se possibile copiare il prezzo lordo su riga ordine preso da ultimo visualizzato
        /// </summary>
        public bool IsCopiaPrezzoLordoSuRigaOrdineDaRigaVenduto
        {
            get
            {
                // Slot 203, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 203);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }


        /// <summary>
        /// Slot 202, keyed by the current user; null or empty become "", so this property never
        /// hands null to its callers.
        /// </summary>
        public string PasswordXServerTime
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 202);

                if (!string.IsNullOrEmpty(valore)) return valore;
                return "";
            }
        }

        /// <summary>
        /// Restituisce informazione sul ruolo di default nella creazione dei clienti
        /// </summary>
        public string CodiceRuoloDefaultXClienti
        {
            get
            {
                // Slot 204, keyed by the current user, returned raw with no default role code.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 204);
            }
        }

        /// <summary>
        /// Restituisce informazione sul prefisso da utilizzare per la generazione automatica dei ruser
        /// </summary>
        public string PrefissoGenerazioneRuser
        {
            get
            {
                // Slot 205, keyed by the current user, returned raw with no default prefix.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 205);
            }
        }


        /// <summary>
        /// Restituisce informazione se i 10 caratteri finali del ruser devono essere il codice cliente
        /// </summary>
        public bool IsUsaCodiceClienteInGenerazioneRuser
        {
            get
            {
                // Slot 208, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 208);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }


        /// <summary>
        /// Slot 204 read as a default-on flag: null, empty or "S" gives true.
        /// </summary>
        public bool IsVisualizzaDisponibiltaArticoliNuovi
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 204);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 205 read as a default-on flag: null, empty or "S" gives true.
        /// </summary>
        public bool IsVisualizzaDisponibiltaArticoliInPrenotazione
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 205);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 206, default-on: availability of seasonal articles is shown unless disabled
        /// explicitly.
        /// </summary>
        public bool IsVisualizzaDisponibiltaArticoliStagionali
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 206);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 207, default-on: an unset slot shows the incoming-order detail.
        /// </summary>
        public bool IsVisualizzaDettaglioOrdiniDiArrivo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 207);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione sulla possibilità di ignorare gli errori sui link nella sincronizzazioni WEB
        /// </summary>
        public bool IsIgnorabiliErroriLinkWebDocuTecSupervisorWEB
        {
            get
            {
                // Slot 209, default-on: link errors are ignorable unless the slot holds another
                // explicit value.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 209);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }


        /// <summary>
        /// Restituisce informazione sulla possibilità di ignorare gli errori sui link nella sincronizzazioni WEB
        /// </summary>
        public bool IsIgnorabiliErroriLinkPagineDocuTecSupervisorWEB
        {
            get
            {
                // Slot 210 in the alphanumeric lookup, default-on; it is read through a different
                // method from numeric slot 210 used by NumeroGiorniDefaultPerDataDiConsegna.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 210);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione sulla possibilità di ignorare gli errori sulle porzioni di testo nella sincronizzazioni WEB
        /// </summary>
        public bool IsIgnorabiliErroriEstrazioneTestoDocuTecSupervisorWEB
        {
            get
            {
                // Slot 211, default-on: null, empty or "S" gives true.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 211);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 212, keyed by the current user, default-off, unlike the three default-on error
        /// settings just above.
        /// </summary>
        public bool IsIgnoraExplodeCataloghiSupervisor
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 212);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 213, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsIgnoraElaborazioneLinkCataloghiSupervisor
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 213);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 214, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsIgnoraElaborazioneFotoCataloghiSupervisor
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 214);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 215, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsIgnoraElaborazioneDizionarioCataloghiSupervisor
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 215);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 217, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsGestioneCataloghiComeDocumentiTecnici
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 217);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 218, keyed by the current user; margin display is off unless "S".
        /// </summary>
        public bool IsAbilitatoMargine
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 218);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }


        /// <summary>
        /// Slot 219, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsScontiDiTestataMessiSuRiga
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 219);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }


        /// <summary>
        /// Slot 220, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsRicercaGruppiArticoloXAzzeramentoSconti
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 220);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 221, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitato3DArticolo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 221);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 222, default-on: the availability light is visible unless the slot holds another
        /// explicit value.
        /// </summary>
        public bool IsSemaforoDisponibilitaVisibile
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 222);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 223, keyed by the current user; the free-gift option is off unless "S".
        /// </summary>
        public bool IsAbilitatoOmaggio
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 223);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        public bool IsAbilitatoDescrizioneAggiuntiva
        {
            get
            {
                Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 224);
                return true;
            }
        }

        /// <summary>
        /// Slot 225, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsOmaggioLibero
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 225);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }
        /// <summary>
        /// Slot 226, default-on, same rule as IsOmaggioLibero.
        /// </summary>
        public bool IsQtaPerOmaggioLibero
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 226);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 227, keyed by the current user, returned raw; no fallback country is applied.
        /// </summary>
        public string NazioneUnoPerDescrizioneInLinguaTaglie
        {
            get
            {
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 227);
            }
        }

        /// <summary>
        /// Slot 228, keyed by the current user, returned raw like slot 227.
        /// </summary>
        public string NazioneDuePerDescrizioneInLinguaTaglie
        {
            get
            {
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 228);
            }
        }
        public bool isDisponibilitaNascosta
        {
            get
            {
                Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 229);
                return false;
            }
        }

        /// <summary>
        /// Slot 230, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool isAbilitataRicercaVeloceNuovoDocumento
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 230);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 231, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool isAbilitatoControlloMinimoOrdineDaPromo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 231);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 232, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsUtenteInPartenza
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 232);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 233, keyed by the current user; discounts are reset on a gross-price change only
        /// for "S".
        /// </summary>
        public bool IsAzzeraScontiConModificaPrezzoLordo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 233);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        public bool IsAbilitataDocumentiTecniciArticolo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 234);
                // Company override: when Ambiente.CodiceSocietario equals exactly "BASE", the
                // result is true whatever slot 234 holds, so a stored "N" is overridden; the
                // comparison is ordinal, so "base" does not match.
                if (Ambiente.CodiceSocietario == "BASE")
                    return true;
                // For any other company the usual "S"-only rule on slot 234 applies.
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }


        /// <summary>
        /// Slot 235, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataModificaScontiMassiva
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 235);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce stato documento di default popUp di chiusura 
        /// </summary>
        public string DefaultPopUpChiusuraDocumento_StatoDocumento
        {
            get
            {
                // Slot 236, keyed by the current user; the result is always "0" or "1".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 236);
                // Only "0" and "1" survive; null, empty or anything else, for example "2", becomes
                // "1".
                if (string.IsNullOrEmpty(valore) || (valore != "0" && valore != "1"))
                    valore = "1";
                return valore;
            }
        }

        /// <summary>
        /// Restituisce invio immediato di default popUp di chiusura 
        /// </summary>
        public bool DefaultPopUpChiusuraDocumento_InvioImmediato
        {
            get
            {
                // Slot 237, default-on: an unset slot pre-selects immediate sending in the closing
                // popup.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 237);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Restituisce stampa PDF di default popUp di chiusura 
        /// </summary>
        public bool DefaultPopUpChiusuraDocumento_StampaPDF
        {
            get
            {
                // Slot 238, default-off: the PDF print option starts unselected unless the slot
                // holds "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 238);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se link ad articolo in inserimento abilitato
        /// </summary>
        public bool LinkArticoloVeloce
        {
            get
            {
                // Slot 239, default-on: null, empty or "S" gives true.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 239);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 240, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataRicercaArticoloEsterna
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 240);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 241, keyed by the current user; creating a new customer is off unless "S".
        /// </summary>
        public bool IsAbilitatoNuovoCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 241);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 242, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataSincronizzazioneTicket
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 242);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 243, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsScontiDiTestataMessiSuRigaSoloSeRigaA0
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 243);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 244, default-on: duplicating a document stays allowed when the slot is unset.
        /// </summary>
        public bool IsAbilitatoDuplicaDocumento
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 244);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 245, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsAbilitatoStatisticaRaggruppamentoArticolo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 245);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 246, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoGeolocalizzazione
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 246);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public string GetCodiceTipologiaArticoloRicetta
        {
            get
            {
                // Slot 247, keyed by the current user; the value is taken as is when non-empty.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 247);
                // Null or empty falls back to "RICETTE", so callers never receive null here.
                if (!string.IsNullOrEmpty(valore)) return valore;
                return "RICETTE";
            }
        }

        /// <summary>
        /// Slot 248, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoMultilingua
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 248);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public string GetPeriodoStatisticaDefault
        {
            get
            {
                // Slot 249, keyed by the current user; any non-empty value is passed on
                // unvalidated, otherwise "DO" is returned.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 249);
                if (!string.IsNullOrEmpty(valore)) return valore;
                return "DO";
            }
        }

        /// <summary>
        /// Slot 250, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoConfiguratoreMescole
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 250);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }


        /// <summary>
        /// Slot 251, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoControlloDataConsegnaDocumento
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 251);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public string CodiceIvaEsente
        {
            get
            {
                // Slot 252, keyed by the current user; null or empty yield the string "0", so this
                // property never returns null or empty.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 252);
                if (string.IsNullOrEmpty(valore))
                    return "0";
                return valore;
            }
        }

        /// <summary>
        /// Slot 253, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataRichiestaInfoDocInChiusuraDoc
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 253);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 254, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsApplicaCodiceIvaAZero
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 254);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 255, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataLabelMarcaPerArticolo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 255);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 256, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataCategoriaScontoPerCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 256);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public string CodiceArticoloPrototipoXRicette
        {
            get
            {
                // Slot 257, keyed by the current user; an empty result gives the fixed fallback
                // below, including its inner space, and any non-empty value is returned untouched.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 257);
                if (!string.IsNullOrEmpty(valore)) return valore;
                return "AFM 42";
            }
        }

        public bool IsAttivaCompattazioneMenu
        {
            get
            {
                Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 258);
                return true;
            }
        }

        /// <summary>
        /// Slot 259, keyed by the current user; the maximum-discount check is off unless "S".
        /// </summary>
        public bool IsAttivoControlloScontoMassimo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 259);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public decimal GetPercentualeScontoMassimo
        {
            get
            {
                // Starts at 100, so an unset or empty slot 260 leaves the maximum at 100.
                decimal sconto = 100;
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 260);
                // TryParse uses the current culture and writes 0 into sconto when parsing fails:
                // "15" gives 15, "12.5" depends on the culture's decimal separator, and text such
                // as "abc" gives 0 rather than keeping 100.
                if (!string.IsNullOrEmpty(valore))
                    decimal.TryParse(valore, out sconto);

                return sconto;
            }
        }

        /// <summary>
        /// Slot 261, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataModificaModelliRiga
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 261);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public DateTime GetDataConteggioGiorniValiditaApp
        {
            get
            {
                // Slot 262, keyed by the current user, read as text and converted to a DateTime
                // below.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 262);
                // Null or empty gives DateTime.Now, the local clock at the moment of the read, so
                // two reads of an unset slot return different instants.
                if (string.IsNullOrEmpty(valore)) return System.DateTime.Now;

                // Convert.ToDateTime parses with the current culture and throws FormatException
                // for text it cannot read as a date.
                return Convert.ToDateTime(valore);
            }
        }

        /// <summary>
        /// Slot 263, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoControlloGiorniMassimo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 263);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 264, keyed by the current user; the board is off unless "S".
        /// </summary>
        public bool IsAbilitataBacheca
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 264);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 265, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoNuovoCruscotto
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 265);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce il codice cliente per la gestione specifica del nuovo cliente B2B
        /// </summary>
        public string CodiceInternoNuovoClienteSpecifico
        {
            get
            {
                // Slot 266, keyed by the current user; null or empty are normalised to
                // string.Empty, so callers can rely on a non-null string.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 266);
                if (!string.IsNullOrEmpty(valore)) return valore;
                return string.Empty;
            }
        }

        /// <summary>
        /// Slot 267, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataSchedaNuovoClienteSuClienteSpecifico
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 267);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce il codice anno n numero segnalazione di default per creazione segnalazione da app
        /// </summary>
        public string AnnoNumeroSegnalazioneBachecaDIDefault
        {
            get
            {
                // Slot 268, keyed by the current user; null is turned into string.Empty in the
                // lines below.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 268);
                if (!string.IsNullOrEmpty(valore)) return valore;
                return string.Empty;
            }
        }
        /// <summary>
        /// Slot 269, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataAssiTec
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 269);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce il codice Tipo Spesa per l'inserimento delle ore Assistenza da APP
        /// </summary>
        public string CodiceTipoSpesaXInserimentoOreAssTec
        {
            get
            {
                // Slot 270, keyed by the current user; null or empty become string.Empty.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 270);
                if (!string.IsNullOrEmpty(valore)) return valore;
                return string.Empty;
            }
        }

        /// <summary>
        /// Restituisce il codice Tipo Spesa per l'inserimento delle ore lavorate per le attività Assistenza da APP
        /// </summary>
        public string CodiceTariffaXInserimentoOreAttivitaAssTec
        {
            get
            {
                // Slot 271, keyed by the current user; null or empty become string.Empty.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 271);
                if (!string.IsNullOrEmpty(valore)) return valore;
                return string.Empty;
            }
        }

        /// <summary>
        /// Restituisce il codice Tipo Spesa per l'inserimento delle ore di pausa Assistenza da APP
        /// </summary>
        public string CodiceTariffaXInserimentoOrePausaAssTec
        {
            get
            {
                // Slot 272, keyed by the current user; null or empty become string.Empty.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 272);
                if (!string.IsNullOrEmpty(valore)) return valore;
                return string.Empty;
            }
        }

        /// <summary>
        /// Restituisce il codice Tipo Spesa per l'inserimento delle ore di viaggio Assistenza da APP
        /// </summary>
        public string CodiceTariffaXInserimentoOreViaggioAssTec
        {
            get
            {
                // Slot 273, keyed by the current user; null or empty become string.Empty.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 273);
                if (!string.IsNullOrEmpty(valore)) return valore;
                return string.Empty;
            }
        }

        /// <summary>
        /// Slot 275, keyed by the current user, read with the default-off rule: false unless
        /// exactly "S".
        /// </summary>
        public bool IsAbilitaGestioneRigaInComodato
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 275);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        public string PopolamentoAutomaticoMYDAMCLI
        {
            get
            {
                // Slot 274, keyed by the current user; null or empty become string.Empty, any
                // other text is passed on unchanged.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 274);
                if (!string.IsNullOrEmpty(valore)) return valore;
                return string.Empty;
            }
        }

        /// <summary>
        /// Restituisce informazione se visibile funzione fatture
        /// </summary>
        public bool IsVisibileFunzioneFattureNelMenu
        {
            get
            {
                // Slot 275, keyed by the current user, read with the default-on rule: null, empty
                // or "S" shows the invoices entry in the menu.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 275);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce informazione se visibile funzione provvigioni
        /// </summary>
        public bool IsVisibileFunzioneProvvigioniNelMenu
        {
            get
            {
                // Slot 276, default-on: the commissions entry stays visible unless the slot holds
                // another explicit value.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 276);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce informazione se visualizzazione link a SchedaArticolo da inserimento abilitata
        /// </summary>
        public bool IsAbilitatoVisualizzazioneSchedaArticolo
        {
            get
            {
                // Slot 277, default-on: null, empty or "S" gives true.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 277);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Restituisce informazione se abilitato sincronizzazione interventi
        /// </summary>
        public bool IsAbilitataSincronizzazioneInterventi
        {
            get
            {
                // Slot 278, keyed by the current user; syncing interventions is off unless "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 278);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se si può abbandonare senza la firma del cliente 
        /// </summary>
        public bool IsRaccoltaFirmaInterventoObbligatoria
        {
            get
            {
                // Slot 280, keyed by the current user, default-off: an unset slot makes the
                // signature optional.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 280);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public string GetCodiceAgenteXNuovoClienteB2B
        {
            get {
                throw new NotImplementedException();
            }
        }

        public bool IsInoltroAutomaticoNuovoClienteB2B
        {
            get {
                throw new NotImplementedException();
            }
        }

        public bool IsSbloccaAutomaticamenteArticoliSostituiti
        {
            get
            {
                // Back to function-wide keys: slots 282 and 283 pass "0","0", so unlike their
                // neighbours they do not depend on the current user.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 282);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public string StatoXArticoliSbloccatiAutomaticamenteSeSostituiti
        {
            get
            {
                // Slot 283, keyed only by function code; null or empty become string.Empty.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, "0", "0", 283);
                if (!string.IsNullOrEmpty(valore)) return valore;
                return string.Empty;
            }
        }

        public bool IsAbilitataRicercaArticoloXCampoDiRicercaCalcolato
        {
            get
            {
                // Slot 279, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 279);
                return (!string.IsNullOrEmpty(valore) && (valore == "S"));
            }
        }

        public bool IsBloccoQtaImputataMaggioreQtaDisponibile
        {
            get
            {
                // Slot 281, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 281);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public bool IsAbilitatoApertutaLinkSingoloTap
        {
            get
            {
                // Slot 284, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 284);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        public bool IsVisibileEuroKg
        {
            get
            {
                // Slot 285, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 285);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slots 286 to 291 give one default-on switch per discount position 1 to 6; an unset slot
        /// leaves that discount editable, and only an explicit non-"S" value locks it.
        /// </summary>
        public bool IsSconto1Modificabile
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 286);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 287, default-on, second discount position.
        /// </summary>
        public bool IsSconto2Modificabile
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 287);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 288, default-on, third discount position.
        /// </summary>
        public bool IsSconto3Modificabile
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 288);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 289, default-on, fourth discount position.
        /// </summary>
        public bool IsSconto4Modificabile
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 289);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 290, default-on, fifth discount position.
        /// </summary>
        public bool IsSconto5Modificabile
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 290);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 291, default-on, sixth discount position.
        /// </summary>
        public bool IsSconto6Modificabile
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 291);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 292, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoCodiceDescrizioneEsterna
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 292);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 293, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataVisualiuzzazioneUMAlternativa
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 293);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 294, keyed by the current user; filtering fully settled orders is off unless "S".
        /// </summary>
        public bool IsFiltraOrdiniTotalmenteSaldati
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 294);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione sulla causale da inserire in automatico in caso di pagamento PAYP
        /// </summary>
        public string CausaleModalitaPagamentoB2C_PAYP
        {
            get
            {
                // Slot 295, keyed by the current user, returned raw with no fallback reason code.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 295);
            }
        }

        /// <summary>
        /// Restituisce informazione sulla causale da inserire in automatico in caso carta di credito
        /// </summary>
        public string CausaleModalitaPagamentoB2C_CartaDiCredito
        {
            get
            {
                // Slot 304, keyed by the current user, returned raw; the three payment-reason
                // properties do not use consecutive slots.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 304);
            }
        }

        /// <summary>
        /// Restituisce informazione sulla causale da inserire in automatico in caso di bonifico anticipato
        /// </summary>
        public string CausaleModalitaPagamentoB2C_BonificoAnticipato
        {
            get
            {
                // Slot 297, keyed by the current user, returned raw.
                return Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 297);
            }
        }

        /// <summary>
        /// Slot 300, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsUtilizzaListinoListinoBasePerPromoOListinoDocumento
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 300);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 294, keyed by the current user, read with the default-off rule.
        /// </summary>
        public bool IsAbilitatoVideoAziendali
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 294);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 295, keyed by the current user, read as a flag with the default-off rule.
        /// </summary>
        public bool IsAbilitatoVideoTutorial
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 295);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 300, keyed by the current user, read with the default-off rule: false unless
        /// exactly "S".
        /// </summary>
        public bool IsAbilitatoConsegnato
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 300);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 310, default-on: the customer reference note is enabled unless the slot holds
        /// another explicit value.
        /// </summary>
        public bool IsAbilitataNotaRiferimentoCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 310);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 312, keyed by the current user, default-off.
        /// </summary>
        public bool IsCalcolaPrezzaturaBasePerPrezzaturaB2b
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 312);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 314, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsPrezzaturaConScontiXTipoRecord
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 314);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 315, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsCreazioneDocSAPB1
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 315);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 317, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsCalcoloProvvigioniXTipoRecord
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 317);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 318, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsRaggruppamentoRigheDocTagliaEColoreNoBMS
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 318);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 311, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsRicercaArticoloXVendutoUltimoPeriodoDaDDT
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 311);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 312, keyed by the current user, default-off; true disables the commission function.
        /// </summary>
        public bool IsDisabilitaFunzioneProvvigione
        {
            get {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 312);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 313, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsVisibiliScontiAggiuntiviXIndirizzo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 313);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 316, default-on: the barcode is printed on the PDF unless the slot holds another
        /// explicit value.
        /// </summary>
        public bool IsAbilitataVisualizzazioneCodiceABarreSuPdf
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 316);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 319, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsVisualizzaDisponibiltaArticoloSuTagliaEColore
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 319);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 320, default-on: the supplier tab stays visible when the slot is unset.
        /// </summary>
        public bool IsVisualizzaTabFornitoreInAnagraficaArticolo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 320);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 321, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataVisulizzazioneLottiArticolo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 321);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 322, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 322);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 323, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsAbilitatoArrivoMerce
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 323);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 324, keyed by the current user, default-off, separate from slot 322 just above.
        /// </summary>
        public bool IsGestionePrezzaturaSuSingolaTagliaOColore
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 324);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 325, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataVisualizzazioneUnitaDiPrezzo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 325);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 326, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataVisualizzazioneSuStatisticheDiIndirizzi
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 326);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 327, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsCalcoloApplicabilitaPromoSuQuantitaInserita
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 327);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione sulla visibilità dello Switch SELEZIONA TUTTI nella pag di statistiche
        /// </summary>
        public bool IsVisibileSwitchSelezionaTuttiSuStatistiche
        {
            get
            {
                // Slot 328, default-on: the switch is visible unless the slot holds another
                // explicit value.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 328);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 329, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataVisualizzazioneNumeroDocumentoEsterno
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 329);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 331, keyed by the current user; choosing a price list is off unless "S".
        /// </summary>
        public bool IsAbilitataSelezioneListino
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 331);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 333, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsCalcolaBloccoScontoTotaleOImputato
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 333);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 334, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsVisibileTipoListinoPopUpScontiEImballi
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 334);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }


        /// <summary>
        /// Restituisce informazione sul canale standard dell'applicazione APP
        /// </summary>
        public string ChannelIDApp
        {
            get
            {
                // Slot 336, keyed by the current user; the channel code is taken as is when
                // non-empty.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 336);
                // Null or empty falls back to "APP", so a channel value is always returned.
                if (!string.IsNullOrEmpty(valore)) return valore;
                return "APP";
            }
        }


        /// <summary>
        /// Restituisce informazione sul canale standard dell'applicazione fuori app
        /// </summary>
        public string ChannelIDDefault
        {
            get
            {
                // Slot 337, keyed by the current user; null or empty fall back to "DEFAULT" below.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 337);
                if (!string.IsNullOrEmpty(valore)) return valore;
                return "DEFAULT";
            }
        }

        /// <summary>
        /// Restituisce informazione se nascondere i campi promo con scaglioni
        /// </summary>
        public bool IsNascondiCampiSuPromoXScaglioni
        {
            get
            {
                // Slot 335, default-on: promo fields with tiers are hidden unless the slot holds
                // another explicit value.
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 335);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Restituisce informazione se abilitato gestione dei canali per gli articoli in APP
        /// </summary>
        public bool IsAttivaGestioneCanaliArticoliInApp
        {
            get
            {
                // Slot 338, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 338);
                return (!string.IsNullOrEmpty(valore) && valore == "S");

            }
        }

        /// <summary>
        /// Slot 339, keyed by the current user; per-row delivery dates are off unless "S".
        /// </summary>
        public bool IsAttivaGestioneDataConsegnaSuSingolaRiga
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 339);
                return (!string.IsNullOrEmpty(valore) && valore == "S");

            }
        }

        /// <summary>
        /// Slot 340, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataStatisticaOrdinato
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 340);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 341, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataStatisticaResiduo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 341);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }


        /// <summary>
        /// Slot 342, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsVisibileScontiTestataSuAnagraficaCli
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 342);
                return string.IsNullOrEmpty(valore) || (valore == "S");

            }
        }

        public bool IsUsaCARTIInCalcoloDescrizioneXArticolo { get; }

        public bool IsUsaTARTIInCalcoloDescrizioneXArticolo { get; }

        public bool IsUsaCARTI_SLUNGInCalcoloDescrizioneXArticolo { get; }

        public bool IsUsaCARTI_SESTEInCalcoloDescrizioneXArticolo { get; }

        public bool IsUsaTARTI_SESTEInCalcoloDescrizioneXArticolo { get; }

        /// <summary>
        /// Restituisce information se abilitato il pacchetto di estrazione contatti delle anagrafiche
        /// </summary>
        public bool IsEstraiContattiSoloDaRifAziendale
        {
            get
            {
                // Slot 343, keyed by the current user; false unless exactly "S".
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 343);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }



        /// <summary>
        /// Slot 349, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsAbilitatoCollegamentoBarcodeArticoli
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 349);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 350, default-on, keyed by the current user.
        /// </summary>
        public bool IsVisibileNumeroDocumentoDettaglioOrdiniInArrivo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 350);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 351, default-on: linking to the article sheet stays enabled unless disabled
        /// explicitly.
        /// </summary>
        public bool IsAbilitatoCollegamentoSchedaArticolo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 351);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 352, default-on: discounts are blocked with a net row price unless the slot holds
        /// another explicit value.
        /// </summary>
        public bool IsBloccoScontiConPrezzoNettoRigaOrdine
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 352);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 354, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataStatisticaOrdinatoEResiudo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 354);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 355, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataVisualizzazionePDFOrdine_Listino
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 355);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 356, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataGestioneFotoSupervisor
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 356);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 357, default-on: the price list is shown in the last-sold popup unless disabled
        /// explicitly.
        /// </summary>
        public bool IsVisibileListinoInPopUpUltimoVenduto
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 357);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 358, keyed by the current user; adding a row without pricing is refused unless "S".
        /// </summary>
        public bool IsAbilitataAggiuntaRigaOrdineConPrezzaturaMancante
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 358);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 359, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataSceltaClienteModelloEstero
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 359);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 360, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoOrdinamentoArticoloXCARTI_SLUNG
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 360);
                return (!string.IsNullOrEmpty(valore) && valore == "S");

            }
        }

        public string DefaultGruppoStatisticoClientiVenditaDiretta { get; }

        /// <summary>
        /// Slot 361, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsVisibileSaldato
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 361);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 362, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataRicercaXMotoreLucene
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 362);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Expression-bodied alias: every read re-evaluates IsAbilitataRicercaXMotoreLucene and so
        /// runs the slot 362 lookup again.
        /// </summary>
        public bool IsAbilitataRicercaLucene => IsAbilitataRicercaXMotoreLucene;

        /// <summary>
        /// No profile value hides the favourites column.
        /// </summary>
        public bool DisattivaColonnaPreferiti => false;

        /// <summary>
        /// Slot 363, default-on: hierarchical search is enabled when the slot is null, empty or
        /// "S".
        /// </summary>
        public bool IsAbilitataRicercaLuceneGerarchica
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 363);
                return (string.IsNullOrEmpty(valore)||(valore == "S"));
            }
        }

        /// <summary>
        /// Slot 365, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsVisibileABICABSchedaCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 365);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }


        /// <summary>
        /// Slot 366, default-on: the bank field stays visible unless disabled explicitly.
        /// </summary>
        public bool IsVisibileBancaSchedaCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 366);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 367, default-on, keyed by the current user.
        /// </summary>
        public bool IsVisibileTipoClienteSchedaCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 367);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }
        

        
        /// <summary>
        /// Slot 368, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsVisibileIdCaratteristicaTecnicaInPopUpCT
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 368);
                return (string.IsNullOrEmpty(valore) || (valore == "S"));
            }
        }

        /// <summary>
        /// Slot 369, keyed by the current user; filtering customers by zone is off unless "S".
        /// </summary>
        public bool IsAbilitatoParametroFiltroClientePerZona
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 369);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 370, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsVisibileUnitaDiMisuraPopUpArticoliInArrivo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 370);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 371, default-on, same rule as slot 370 above.
        /// </summary>
        public bool IsVisibileNumeroRigaPopUpArticoliInArrivo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 371);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }
        

        /// <summary>
        /// Slot 372, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsDisabilitatoInserimentiImballiDaTastierino
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 372);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 373, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataSceltaNuovoCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 373);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 374, keyed by the current user; the notes field is hidden unless "S".
        /// </summary>
        public bool IsVisibileCampoNotePopUpNuovoArticolo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 374);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }
        

        /// <summary>
        /// Slot 375, default-on: contact detail stays enabled when the slot is unset.
        /// </summary>
        public bool IsAbilitatoDettaglioContattiSchedaCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 375);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 376, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsVisibileSoloPrimaConsegnaPopUpArrivoMerce
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 376);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 377, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoParametroFiltroClientePerCanaleCommerciale
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 377);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 378, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataVisualizzazioneCostiAlternativi
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 378);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 379, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoFiltroDocumentiPerDataScadenza
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 379);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 380, keyed by the current user; the newer PDF print is off unless "S".
        /// </summary>
        public bool IsAbilitataStampaNuovoPDF
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 380);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 381, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataVisualizzazioneListiniInAnagraficaCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 381);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }
        /// <summary>
        /// Slot 382, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsDisabilitaSceltaVisualizzazionePrezziSuStampaPDF
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 382);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 383, keyed by the current user; alternatives are off unless "S".
        /// </summary>
        public bool IsAbilitatoAlternativi
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 383);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 384, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsVisibileVolumeInTotaleOrdine
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 384);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 385, default-on: null, empty or "S" gives true.
        /// </summary>
        public bool IsVisibileCollegamentoDocumentiInRicercaArticolo
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 385);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 386, default-on, same rule as slot 385 above.
        /// </summary>
        public bool IsVisibileCollegamentoAnagraficaClienteInDettaglioStatoCliente
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 386);
                return string.IsNullOrEmpty(valore) || (valore == "S");
            }
        }

        /// <summary>
        /// Slot 387, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoEstrattoContoCollegamenti
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 387);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 388, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitataSceltaCausalePerCreazioneDocumento
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 388);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }
        /// <summary>
        /// Slot 389, keyed by the current user; extended properties are off unless "S".
        /// </summary>
        public bool IsAbilitataGestioneProprietaEstese
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 389);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 390, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoCaricamentoForzatoCaratteristiche
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 390);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 391, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsEvadibileInvisibile
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 391);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 392, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoControlloDispArtOutlet
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 392);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 394, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatiControlliAvanzatiDisponibilita
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 394);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 395, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoControlloDataArrivoMerceXInserimentoInCarrello
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 395);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }

        /// <summary>
        /// Slot 396, keyed by the current user; false unless exactly "S".
        /// </summary>
        public bool IsAbilitatoComeDaCondizioniRentadorInPDF
        {
            get
            {
                var valore = Ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 396);
                return (!string.IsNullOrEmpty(valore) && valore == "S");
            }
        }



        /// <summary>
        /// Numeric slot 01, keyed only by function code, returned without any fallback.
        /// </summary>
        public int NumeroImballoIniziale
        {
            get
            {
                return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 01);
            }
        }

        /// <summary>
        /// Numeric slot 02, returned without any fallback, so nothing here keeps it above
        /// NumeroImballoIniziale.
        /// </summary>
        public int NumeroImballoFinale
        {
            get
            {
                return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 02);
            }
        }

        /// <summary>
        /// Numeric slot 03, returned as is; a result of 0 reaches the caller as 0.
        /// </summary>
        public int ImportoMinimoOrdine
        {
            get
            {
                return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 03);
            }
        }

        /// <summary>
        /// Numeric slot 04, returned as is with no fallback.
        /// </summary>
        public int ImportoMinimoPortoFranco
        {
            get
            {
                return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 04);
            }
        }

        public int ArticoliPerPagina
        {
            get
            {
                // Numeric slot 05, keyed only by function code.
                var numeroArticoli = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 05);
                // A result of 0 becomes 10 and any other value, even a negative one, is kept: 25
                // gives 25, 0 gives 10.
                return numeroArticoli != 0 ? numeroArticoli : 10;
            }
        }

        public int ClientiPerPagina
        {
            get
            {
                // Numeric slot 06; 0 becomes 10, so paging never uses a page size of zero from
                // this property.
                var numeroClienti = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 06);
                return numeroClienti != 0 ? numeroClienti : 10;
            }
        }

        /// <summary>
        /// Restituisce il numero massimo di mesi di intervallo che possono esserci tra data inizio e data fine nella ricerca Ordini
        /// </summary>
        public int NumeroMassimoMesiIntervalloRicercaOrdini
        {
            get
            {
                // Numeric slot 07; a result of 0 is replaced with 10 months, any other value is
                // returned unchanged.
                var numeroMesi = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 07);
                return numeroMesi != 0 ? numeroMesi : 10;
            }
        }

        public int NumeroMassimoDiArticoliVisualizzabili
        {
            get
            {
                // Numeric slot 08, returned without a fallback, so 0 passes through.
                return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 08);
            }
        }

        public int NumeroCaratteriXPrecodiceArticolo
        {
            get
            {
                // Casts Ambiente.ArticoloDAL to the concrete ArticoloDAL class, so it throws
                // InvalidCastException when the environment holds any other implementation.
                return ((ArticoloDAL)Ambiente.ArticoloDAL).GetNumeroCaratteriXPrecodiceArticolo();
            }
        }

        /// <summary>
        /// Restituisce il numero di GG usati nei documenti B2B dal mese in corso
        /// </summary>
        public int NrGiorniXDocCliente
        {
            get
            {
                // Numeric slot 10; a result of 0 becomes 180 days, for example 90 stays 90.
                int giorni = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 10);
                if (giorni == 0) giorni = 180;
                return giorni;
            }
        }

        public int NumeroMassimoClientiInRicerca
        {
            get
            {
                // Numeric slot 12; 0 becomes 500, so the customer search cap is never 0 from this
                // property.
                int numeroClienti = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 12);
                if (numeroClienti == 0) numeroClienti = 500;
                return numeroClienti;
            }
        }

        public int NumeroMassimoArticoliInRicerca
        {
            get
            {
                // Numeric slot 13; 0 becomes 500, the same fallback as the customer cap.
                int numeroArticoli = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 13);
                if (numeroArticoli == 0) numeroArticoli = 500;
                return numeroArticoli;
            }
        }

        /// <summary>
        /// Numeric slot 14, keyed by the current user and returned raw, so 0 reaches the caller
        /// unchanged.
        /// </summary>
        public int GiorniMassimiSenzaSincronizzazioneBlocco
        {
            get { return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 14); }
        }

        public int GiorniMassimiSenzaSincronizzazioneCrash
        {
            // The literal 024 is the decimal integer 24, since C# has no octal literals; this
            // numeric slot is keyed by the current user and returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 024); }
        }


        public int NrGiorniMaxRilascioPrimaDiDataInizioValidita
        {
            // Numeric slot 15, keyed only by function code, returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 15); }
        }

        public int NrDecimaliPerSconti
        {
            get
            {
                // Numeric slot 16, keyed only by function code.
                var nrDecimaliPerSconti = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 16);
                // A result of 0 becomes 3 decimals, so zero decimals cannot be configured through
                // this slot.
                if (nrDecimaliPerSconti == 0) nrDecimaliPerSconti = 3;

                return nrDecimaliPerSconti;
            }
        }

        public int IdImballoDefinitoXScatola
        {
            // Numeric slot 17, keyed by the current user and returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 17); }
        }

        public int NumeroTentativiErroreHttp
        {
            get
            {
                // Numeric slot 018, that is 18; a result of 0 becomes 60 attempts.
                var numeroTentativi = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 018);
                if (numeroTentativi == 0) numeroTentativi = 60;

                return numeroTentativi;
            }
        }

        /// <summary>
        /// Restituisce il numero di GIORNI da considerare da oggi in avanti per controllare se un articolo è in promozione o meno
        /// </summary>
        public int NrGGMinXArticoloInPromozione
        {
            // Numeric slot 203, keyed only by function code, returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 203); }
        }

        /// <summary>
        /// Restituisce il numero MASSIMO di GIORNI per identificare un articolo in promozione e non in offerta
        /// </summary>
        public int NrGGMAXXArticoloInPromozione
        {
            // Numeric slot 204, returned raw with no fallback.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 204); }
        }

        /// <summary>
        /// Restituisce se un articolo è nuovo solo se soddisfa la condizione:
        /// -Validità ArticoloAside Invio(SYSTEMDATE DTINR FTIMI) <= ARTICOLO[ARGGV]
        /// </summary>
        public int NrGGMAXXPerConsiderareArticoliNuoviInPromozione
        {
            // Numeric slot 205, returned raw with no fallback.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 205); }
        }

        public int MaxZoom3D
        {
            get
            {
                // Numeric slot 020, that is 20; a result of 0 becomes 4.
                var dato = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 020);
                if (dato == 0) dato = 4;
                return dato;
            }
        }

        public int MinZoom3D
        {
            get
            {
                // Numeric slot 021, that is 21, defaulted on its own: a result of 0 becomes 2
                // whatever MaxZoom3D returns.
                var dato = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 021);
                if (dato == 0) dato = 2;
                return dato;
            }
        }

        public int NumMaxFunzioniApribili
        {
            get
            {
                // Numeric slot 022; a result of 0 becomes 10.
                var dato = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 022);
                if (dato == 0) dato = 10;
                return dato;
            }
        }

        public int NumeroGiorniPerBloccoAPP
        {
            get
            {
                // Numeric slot 023; a result of 0 becomes 30 days.
                var dato = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 023);
                if (dato == 0) dato = 30;
                return dato;
            }
        }


        /// <summary>
        /// Restituisce il numero di sconti visibili a pagina
        /// </summary>
        public int NumeroScontiVisibili
        {
            get
            {
                // Numeric slot 25; a result of 0 becomes 6, matching the six discount positions
                // read by IsSconto1Modificabile to IsSconto6Modificabile.
                int nrSconti = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 25);
                if (nrSconti == 0) nrSconti = 6;
                return nrSconti;
            }
        }

        /// <summary>
        /// Restituisce la soglia per individuare i clienti senza vendite per tot. mesi
        /// </summary>
        public int NrMesiXSenzaVenditeXCruscotto
        {
            get
            {
                // Numeric slot 222; a result of 0 becomes 12 months.
                int nrMesi = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 222);
                if (nrMesi == 0) nrMesi = 12;
                return nrMesi;
            }
        }
        
        public int NumeroRigheMassimoXInserimentoContemporaneo
        {
            get
            {
                // Numeric slot 223; a result of 0 becomes 500 rows.
                int numeroRighe = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 223);
                if (numeroRighe == 0) numeroRighe = 500;
                return numeroRighe;
            }
        }


        /// <summary>
        /// Restituisce il numero massimo di righe consentite in inserimento ordini e carrello
        /// </summary>
        public int NumeroRigheMassimeInCarrello
        {
            get
            {
                // Numeric slot 224; a result of 0 becomes 1000 rows.
                int numeroRighe = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 224);
                if (numeroRighe == 0) numeroRighe = 1000;
                return numeroRighe;
            }
        }


        /// <summary>
        /// Restituisce il numero di giorni in cui è possibile associare a un articolo la data di arrivo merce, a partire da oggi.
        /// </summary>
        public int NumeroGiorniPerInserireArticoliConArrivoMerceNelCarrello
        {
            get
            {
                // Numeric slot 225; a result of 0 becomes 15 days.
                int numeroGiorni = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 225);
                if (numeroGiorni == 0) numeroGiorni = 15;
                return numeroGiorni;
            }
        }

        /// <summary>
        /// Coefficiente per il calcolo della quantità disponibile teorica = QtaInDisponibile di articolo.
        /// </summary>
        public int MoltiplicatorePerQuantitaDisponibile
        {
            get
            {
                // Numeric slot 226; a result of 0 becomes 10, any other value is returned
                // unchanged.
                int moltiplicatore = Ambiente.UtilityDAL.GetProfiloUtenteNumerico(Ambiente.CodiceFunzione, "0", "0", 226);
                if (moltiplicatore == 0) moltiplicatore = 10;
                return moltiplicatore;
            }
        }

        public string PathRelativaImmaginiArticoli
        {
            get
            {
                // Uses the printer-type lookup, slot 01, keyed only by function code, to get a
                // relative folder.
                string path = Ambiente.UtilityDAL.GetProfiloUtentePrinter(Ambiente.CodiceFunzione, "0", "0", 01);
                // Calling Equals on path needs a non-null lookup result; an empty string selects
                // the default folder written with backslashes.
                if (path.Equals(string.Empty))
                    path = @"articoli_img\B2B\";

                // On Unix-like systems every backslash becomes a slash, whether the path came from
                // the lookup or the default: "articoli_img\B2B\" turns into "articoli_img/B2B/".
                return Ambiente.isUnixLikeSystem ? path.Replace("\\", "/") : path;
            }
        }
        public string PathRelativaImmaginiArticoliDiapositiva
        {
            get
            {
                // Printer-type slot 02, with its own default folder and the same separator
                // conversion, giving "articoli_img/Diap/" on Unix-like systems.
                string path = Ambiente.UtilityDAL.GetProfiloUtentePrinter(Ambiente.CodiceFunzione, "0", "0", 02);
                if (path.Equals(string.Empty))
                    path = @"articoli_img\Diap\";

                return Ambiente.isUnixLikeSystem ? path.Replace("\\", "/") : path;
            }
        }
        public string BaseAddressWebServices
        {
            get
            {
                string path = Ambiente.UtilityDAL.GetProfiloUtentePrinter(Ambiente.CodiceFunzione, "0", "0", 05);
                // The empty branch assigns an empty string again, so an empty result is returned
                // as is and no base address is supplied; unlike the image paths, no separator
                // conversion happens here.
                if (path.Equals(string.Empty))
                    path = @"";

                return path;
            }
        }
        
        public string BaseAddressHostServices
        {
            get
            {
                // Printer-type slot 06, returned as read; an empty result stays empty.
                string path = Ambiente.UtilityDAL.GetProfiloUtentePrinter(Ambiente.CodiceFunzione, "0", "0", 06);
                if (path.Equals(string.Empty))
                    path = @"";

                return path;
            }
        }

        public List<string> IndirizziMailXSchedaCliente
        {
            // Printer-type list lookup keyed by the current user, passing slot numbers 7 and 16.
            get { return Ambiente.UtilityDAL.GetProfiloUtentePrinter(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 7, 16); }
        }

        public string BaseAddressTimeHostServices1 { get; }

        /// <summary>
        /// Restituisce percorso relativo per file scansionati della linea prodotto supervisor WEB
        /// </summary>
        public string BasePathScanXDocumentiTecniciSupervisorWEB
        {
            get
            {
                // Printer-type slot 19, keyed only by function code; an empty result stays empty.
                string path = Ambiente.UtilityDAL.GetProfiloUtentePrinter(Ambiente.CodiceFunzione, "0", "0", 19);
                if (path.Equals(string.Empty))
                    path = @"";
                return path;
            }
        }
        public string BasePathXRapportiIntervento { get; }

        public string BasePathService
        {
            get
            {
                // Printer-type slot 20, returned as read, with no default path.
                string path = Ambiente.UtilityDAL.GetProfiloUtentePrinter(Ambiente.CodiceFunzione, "0", "0", 20);
                if (path.Equals(string.Empty))
                    path = @"";
                return path;
            }
        }

        public string IndirizziMailXSupportMyMB
        {
            get
            {
                // Printer-type slot 21, returned raw as a single string.
                return Ambiente.UtilityDAL.GetProfiloUtentePrinter(Ambiente.CodiceFunzione, "0", "0", 21);
            }
        }

        public string StatoTestataDefault
        {
            // Header-state lookup, slot 1, keyed only by function code and returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteStatoTestata(Ambiente.CodiceFunzione, "0", "0", 1); }
        }

        public string BloccoPrelievoTestata
        {
            // Header-state lookup, slot 2, returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteStatoTestata(Ambiente.CodiceFunzione, "0", "0", 2); }
        }

        public string TipoRigaDefaultPerTesto
        {
            // Row-type lookup, slot 4, keyed only by function code and returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteTipiRiga(Ambiente.CodiceFunzione, "0", "0", 4); }
        }

        /// <summary>
        /// Restituisce informazione sul tipo riga OMAGGIO predefinito nell'installazione
        /// </summary>
        public string TipoRigaDefaultOmaggio
        {
            get
            {
                // Row-type slot 5, keyed by the current user; Equals below needs a non-null
                // result.
                string tipoDiRigaDefault = Ambiente.UtilityDAL.GetProfiloUtenteTipiRiga(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 5);
                // An empty result is replaced with "OCO"; any non-empty code is kept.
                if (tipoDiRigaDefault.Equals(string.Empty))
                    tipoDiRigaDefault = "OCO";

                return tipoDiRigaDefault;
            }
        }

        /// <summary>
        /// Restituisce informazione sul tipo riga COMODATO predefinito nell'installazione
        /// </summary>
        public string TipoRigaDefaultComodato
        {
            get
            {
                // Row-type slot 6, keyed by the current user; an empty result becomes "CO".
                string tipoDiRigaDefault = Ambiente.UtilityDAL.GetProfiloUtenteTipiRiga(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 6);
                if (tipoDiRigaDefault.Equals(string.Empty))
                    tipoDiRigaDefault = "CO";

                return tipoDiRigaDefault;
            }
        }

        /// <summary>
        /// Restituisce informazione sul tipo riga per addebito BC da utilizzarsi nell'installazione
        /// </summary>
        public string TipoRigaDefaultPertAddebito_B2C
        {
            get
            {
                // Row-type slot 10, keyed by the current user; an empty result becomes "OCAD".
                string tipoDiRigaDefault = Ambiente.UtilityDAL.GetProfiloUtenteTipiRiga(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 10);
                if (tipoDiRigaDefault.Equals(string.Empty))
                    tipoDiRigaDefault = "OCAD";

                return tipoDiRigaDefault;
            }
        }

        /// <summary>
        /// Restituisce informazione sul codice del listino da utilizzarsi per il prezzo minimo
        /// </summary>
        public Listino ListinoPerPrezziMinimi
        {
            // Price-list lookup, slot 01, keyed by the current user; the Listino object comes back
            // from UtilityDAL as is.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteListino(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 01); }
        }

        public Listino ListinoBaseXPromozioni
        {
            // Price-list slot 02, keyed by the current user.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteListino(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 02); }
        }

        public Listino ListinoSuperBase
        {
            // Price-list slot 100, keyed by the current user.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteListino(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 100); }
        }

        public Listino ListinoBaseXB2C
        {
            // Price-list slot 03, keyed by the current user.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteListino(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 03); }
        }

        public Listino ListinoBaseXEBAY
        {
            // Price-list slot 04, keyed by the current user.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteListino(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 04); }
        }

        /// <summary>
        /// Restituisce la lista dei codici listino selezionabili in inserimento documento
        /// </summary>
        public List<Listino> ListaListiniSelezionabiliInInserimentoDoc
        {
            // List overload of the price-list lookup keyed by the current user, passing slot
            // numbers 101 and 111.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteListino(Ambiente.CodiceFunzione, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno, 101, 111); }
        }

        /// <summary>
        /// Alias of ListaListiniSelezionabiliInInserimentoDoc: each read runs the same slot 101 and
        /// 111 lookup again.
        /// </summary>
        public List<Listino> ListiniAbilitatiLogin => ListaListiniSelezionabiliInInserimentoDoc;

        public Listino ListinoPrezziConsigliatiVenditaDiretta { get; }

        /// <summary>
        /// Restituisce informazione sul codice documento di default nell'installazione
        /// </summary>
        public string CausalePreventivoSala
        {
            // Document-reason lookup; the literal 041 is the decimal integer 41, keyed only by
            // function code.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(Ambiente.CodiceFunzione, "0", "0", 041); }
        }

        /// <summary>
        /// Restituisce informazione sul codice documento di default nell'installazione
        /// </summary>
        public string CausaleDocumentoDiSaldo
        {
            // Document-reason slot 42, keyed only by function code, returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(Ambiente.CodiceFunzione, "0", "0", 042); }
        }

        /// <summary>
        /// Restituisce informazione sul codice documento di default nell'installazione
        /// </summary>
        public string CausaleDocumentoEBAY
        {
            // Document-reason slot 43, returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(Ambiente.CodiceFunzione, "0", "0", 043); }
        }

        /// <summary>
        /// Restituisce informazione sul codice documento di default nell'installazione
        /// </summary>
        public string CausaleDocumentoB2C
        {
            // Document-reason slot 44, returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(Ambiente.CodiceFunzione, "0", "0", 044); }
        }

        /// <summary>
        /// Restituisce informazione sul codice documento da generarsi in fattura per il documento di default nell'installazione
        /// </summary>
        public string CausaleDocumentoB2CFattura
        {
            // Document-reason slot 45, returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(Ambiente.CodiceFunzione, "0", "0", 045); }
        }

        public string CausaleDocumentoDiOfferta
        {
            // Document-reason slot 053, that is 53, returned raw.
            get { return Ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(Ambiente.CodiceFunzione, "0", "0", 053); }
        }

        public List<string> GruppiArticoloConAzzeramentoSconti
        {
            get { throw new NotImplementedException(); }
        }

        public string IsEstraiSoloCapoAreaOSoloSubAgentiXCruscotto => throw new NotImplementedException();

        public bool IsAbilitatoControlloDisponibilitaVisibileMinima => throw new NotImplementedException();

        /// <summary>
        /// Plain settable state held by this instance; unlike the lookup-backed properties, a value
        /// set here is not read from UtilityDAL and lasts only as long as this object.
        /// </summary>
        public bool InserimentoConControBlocco { get; set; }
        public bool AbilitaInserimentoConControBloccoUtenti { get; set; }
        /// <summary>
        /// Settable count with no lookup behind it; it reads 0 until a caller assigns it.
        /// </summary>
        public int NumeroRigheInPanelTagliaColore { get; set; }
        public bool InserimentoArticoliTestPerTrack { get; set; }
        /// <summary>
        /// Nullable: null means no default has been assigned yet, as distinct from a 0 percent
        /// discount.
        /// </summary>
        public decimal? PercSconto3Default { get; set; }
        public bool RigheOrdiniNuovoArticoliConQtaZero { get; set; }
    }
}
