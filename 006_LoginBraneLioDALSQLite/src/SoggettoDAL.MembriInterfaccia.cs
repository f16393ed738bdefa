// Members of the shared DAL interfaces for SoggettoDAL: those the device DAL lacks throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class SoggettoDAL
    {
        /// <summary>
        /// Writes the contact into MYRIFEAZ (confirmed) or A_MYRIFEAZ (pending, with its sending
        /// state), with the columns GetRiferimentiAziendali reads.
        /// </summary>
        public void InsertRiferimentoAziendale(RiferimentoAziendale rna, bool isDefinitivoOProvvisorio)
        {
            // Each pair holds a column name and its value, and this one list drives the column
            // list, the placeholders and the bindings, so a column added here is inserted without
            // further edits. For example, "CRIAZ_PINDI" becomes the placeholder @criaz_pindi.
            // CSOCI and CUSER come from the current user in Ambiente rather than from rna, and
            // DAGGI is stamped with the local DateTime.Now at the moment the row is built.
            var valori = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>("CSOCI", this.Ambiente.UtenteCorrente.CodiceSocietario),
                new KeyValuePair<string, object>("CANAG", rna.CodiceInternoCliente),
                new KeyValuePair<string, object>("CINDI", rna.CodiceIndirizzo),
                new KeyValuePair<string, object>("CRIAZ_PINDI", rna.CodiceRiferimentoAziendale),
                new KeyValuePair<string, object>("CFUNZ_NAZIE", rna.CodiceFunzioneAziendale),
                new KeyValuePair<string, object>("TFUNZ_NAZIE", rna.DescrizioneFunzioneAziendale),
                new KeyValuePair<string, object>("CTITO_DSOGG", rna.Titolo),
                new KeyValuePair<string, object>("RNOME", rna.Nome),
                new KeyValuePair<string, object>("RCOGN", rna.Cognome),
                new KeyValuePair<string, object>("TNOTA_SRIAZ", rna.Nota),
                new KeyValuePair<string, object>("CFISC", rna.CodiceFiscale),
                new KeyValuePair<string, object>("CPIVA", rna.PartitaIVA),
                new KeyValuePair<string, object>("CSESS", rna.Sesso),
                new KeyValuePair<string, object>("DINSE_IANAG", rna.DataInserimento),
                new KeyValuePair<string, object>("DNASC_DPEFI", rna.DataNascita),
                new KeyValuePair<string, object>("CCAPP", rna.CAP),
                new KeyValuePair<string, object>("CNAZI", rna.Nazione),
                new KeyValuePair<string, object>("CNTEL", rna.NrTelefono),
                new KeyValuePair<string, object>("CNTEL_SAGG1", rna.NrTelAggiuntivo),
                new KeyValuePair<string, object>("CNTEL_SFAXX", rna.NrFax),
                new KeyValuePair<string, object>("CPROV", rna.Provincia),
                new KeyValuePair<string, object>("CREGI", rna.Regione),
                new KeyValuePair<string, object>("RCITT", rna.Citta),
                new KeyValuePair<string, object>("RCOMU", rna.Comune),
                new KeyValuePair<string, object>("TINDI", rna.DescrizioneIndirizzo),
                new KeyValuePair<string, object>("TINTE_SEMAI", rna.EMailAddress),
                new KeyValuePair<string, object>("CUSER", this.Ambiente.UtenteCorrente.CodiceInterno),
                new KeyValuePair<string, object>("DAGGI", DateTime.Now)
            };
            // When isDefinitivoOProvvisorio is false the row goes to A_MYRIFEAZ, which takes six
            // extra columns for the provisional code and the BMS sending state. When it is true
            // the row goes to MYRIFEAZ, which gets only the shared columns above.
            if (!isDefinitivoOProvvisorio)
            {
                // The provisional contact code is a column of its own, separate from CRIAZ_PINDI,
                // so a pending row carries both codes.
                valori.Add(new KeyValuePair<string, object>("CRIAZ_PINDI_P", rna.CodiceRiferimentoAziendaleProvvisorio));
                // The BMS run id and its progressive number are taken from rna as they are;
                // nothing here generates or checks them.
                valori.Add(new KeyValuePair<string, object>("OELEN_DBMSX", rna.IDElaborazioneBMS));
                valori.Add(new KeyValuePair<string, object>("NPROG_IELEN_B", rna.ProgressivoElaborazioneBMS));
                valori.Add(new KeyValuePair<string, object>("NSTAT_DINOL", rna.StatoFaseInoltro));
                // The boolean error flag is stored as the text "S" or "N", not as 0/1, matching
                // the flag style used elsewhere in these tables.
                valori.Add(new KeyValuePair<string, object>("BERRO_DINOL", rna.isErroreInoltro ? "S" : "N"));
                // The error text is written as given, so on a pending row without an error it may
                // be empty or null.
                valori.Add(new KeyValuePair<string, object>("TERRO_DINOL", rna.ErroreInoltroDescrizione));
            }
            // The table name is chosen from two fixed literals, and every value travels as a
            // parameter. For a confirmed contact the text reads "INSERT INTO MYRIFEAZ (CSOCI,
            // CANAG, …, DAGGI) VALUES (@csoci, @canag, …, @daggi)". The column and placeholder
            // lists stay aligned because both are projected from the same list in the same order.
            string sql = "INSERT INTO " + (isDefinitivoOProvvisorio ? "MYRIFEAZ" : "A_MYRIFEAZ")
                + " (" + string.Join(", ", valori.Select(v => v.Key)) + ") VALUES ("
                + string.Join(", ", valori.Select(v => "@" + v.Key.ToLower())) + ")";
            // The connection comes from SQLiteSingleConnection for
            // Ambiente.SQLiteConnectionString. The using block disposes the command at the end of
            // the insert.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Parameter names are lowercased exactly as in the VALUES list, so each @name
                // placeholder finds its binding.
                foreach (var v in valori)
                    SupportDAL.AddParameter(cmd, v.Key.ToLower(), v.Value);
                // Inserts one row per call and returns nothing. There is no transaction here, and
                // a failing insert surfaces as an exception from ExecuteNonQuery.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// From here to the end of the class every member is an explicit ISoggettoDAL
        /// implementation. Each is reachable only through the interface and always throws
        /// NotSupportedException, so shared code holding an ISoggettoDAL must not call these on
        /// this DAL.
        /// </summary>
        void ISoggettoDAL.DeleteAgenteEsterno(string CodiceAgenteEsterno) => throw new NotSupportedException();
        void ISoggettoDAL.DeleteCliente(string CodiceInternoCliente, bool IsProvvisorioODefinitivo) => throw new NotSupportedException();
        void ISoggettoDAL.DeleteClienteProvvisorio(string CodiceInternoCliente) => throw new NotSupportedException();
        void ISoggettoDAL.DeleteIndirizziXUtenteB2B(string UserNameB2B, string CodiceInternoCliente) => throw new NotSupportedException();
        void ISoggettoDAL.DeleteIndirizzoCliente(string CodiceInternoCliente, string CodiceIndirizzo, bool IsProvvisorioODefinitivo) => throw new NotSupportedException();
        void ISoggettoDAL.DeleteIndirizzoProvvisorio(string CodiceInternoCliente, string CodiceIndirizzo) => throw new NotSupportedException();
        void ISoggettoDAL.DeleteTipoPagamentoECommercePerCliente(string CodiceClienteInterno, int id_payment_mode) => throw new NotSupportedException();
        void ISoggettoDAL.DeleteUtente(string CodiceInternoUtente) => throw new NotSupportedException();
        void ISoggettoDAL.DeleteUtenteXCliente(string CodiceInternoUtente, string CodiceInternoCliente) => throw new NotSupportedException();
        /// <summary>
        /// The agent, client-list, address and e-commerce payment queries all throw, so none of
        /// these lookups return data from the SQLite store.
        /// </summary>
        List<AgenteEsternoMyMB> ISoggettoDAL.GetAgentiEsterni(string CodiceUtente, TipoUtente tu, string CodiceAgenteEsterno, bool? IsAttivo) => throw new NotSupportedException();
        List<SoggettoAccreditatoMyMB> ISoggettoDAL.GetClientiAccreditati(string CodiceInternoCliente, bool? IsAttivo) => throw new NotSupportedException();
        List<ClienteIndirizzoXStatistiche> ISoggettoDAL.GetClientiIndirizziXCalcoloStatistiche() => throw new NotSupportedException();
        string ISoggettoDAL.GetCodiceIndirizzoClienteFromCodiceIndirizzoClienteEsterno(string CodiceClienteInterno, string CodiceIndirizzoClienteEsterno) => throw new NotSupportedException();
        string ISoggettoDAL.GetCodiceInternoClienteFromCodiceClienteEsterno(string CodiceClienteEsterno) => throw new NotSupportedException();
        string ISoggettoDAL.GetCodiceInternoClienteFromCodiceIndirizzoClienteEsterno(string CodiceIndirizzoClienteEsterno) => throw new NotSupportedException();
        bool ISoggettoDAL.GetIsClienteInGruppoStatistico(string codiceClienteInterno, string codiceIndirizzo, string codiceGruppoStatistico) => throw new NotSupportedException();
        List<ClienteXB2B> ISoggettoDAL.GetListaClientiB2B(ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa codice, ParametroRicercaStringa ragioneSociale, ParametroRicercaStringa UserNameB2B, bool IsSoloClientiConAlmenoUnUtente) => throw new NotSupportedException();
        List<ClienteXB2B> ISoggettoDAL.GetListaClientiB2BAttivati(ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa codice, ParametroRicercaStringa ragioneSociale) => throw new NotSupportedException();
        List<ClienteXB2B> ISoggettoDAL.GetListaClientiB2BDaAttivare(ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa codice, ParametroRicercaStringa ragioneSociale) => throw new NotSupportedException();
        List<ClienteXB2B> ISoggettoDAL.GetListaClientiB2B_NOUTENTI(ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa codice, ParametroRicercaStringa ragioneSociale) => throw new NotSupportedException();
        List<Cliente> ISoggettoDAL.GetListaClientiProvvisoriNonIndirizzoSedeLegale(ParametroRicercaStringa CodiceInternoCliente, string StatoElaborazione) => throw new NotSupportedException();
        List<IndirizzoXUtenteB2B> ISoggettoDAL.GetListaIndirizziXUtenteB2B(string UserNameB2B) => throw new NotSupportedException();
        List<TipoPagamentoECommerce> ISoggettoDAL.GetListaTipoPagamentoECommerce() => throw new NotSupportedException();
        List<TipoPagamentoECommercePerCliente> ISoggettoDAL.GetListaTipoPagamentoECommercePerCliente(string codiceInternoCliente) => throw new NotSupportedException();
        /// <summary>
        /// The user queries throw as well, so user records cannot be read through this interface
        /// here.
        /// </summary>
        List<Utente> ISoggettoDAL.GetUtenti(string CodiceInternoUtente, string CodiceUtente, TipoUtente tu, string CodiceAgenteEsterno, bool? IsAttivo) => throw new NotSupportedException();
        List<Utente> ISoggettoDAL.GetUtentiXClienti(string CodiceInternoUtente, string CodiceInternoCliente, bool? IsAttivo) => throw new NotSupportedException();
        void ISoggettoDAL.InsertAgenteEsterno(AgenteEsternoMyMB age) => throw new NotSupportedException();
        /// <summary>
        /// The client and address inserts throw. Among the inserts, only InsertRiferimentoAziendale
        /// above writes rows.
        /// </summary>
        void ISoggettoDAL.InsertCliente(Cliente cliente, bool IsProvvisorioODefinitivo) => throw new NotSupportedException();
        void ISoggettoDAL.InsertIndirizzoCliente(string CodiceInternoCliente, Indirizzo indirizzo, bool IsProvvisorioODefinitivo) => throw new NotSupportedException();
        int ISoggettoDAL.InsertIndirizzoXUtenteB2B(string UserNameB2B, string CodiceInternoCliente, string CodiceIndirizzo, bool IsIndirizzoDiDefault) => throw new NotSupportedException();
        void ISoggettoDAL.InsertTipoPagamentoECommercePerCliente(string CodiceClienteInterno, int id_payment_mode, bool IsApplicabile, bool IsSpeseDiTrasportoDaContratto) => throw new NotSupportedException();
        void ISoggettoDAL.InsertUtente(Utente ute) => throw new NotSupportedException();
        void ISoggettoDAL.InsertUtenteXCliente(string CodiceInternoUtente, string CodiceInternoCliente) => throw new NotSupportedException();
        bool ISoggettoDAL.IsEsisteTipoPagamentoECommercePerCliente(string CodiceClienteInterno, int id_payment_mode) => throw new NotSupportedException();
        void ISoggettoDAL.SetCodiceIndirizzoDefinitivo(string CodiceInternoClienteProvvisorio, string CodiceIndirizzoProvvisorio, string CodiceIndirizzoDefinitivo) => throw new NotSupportedException();
        void ISoggettoDAL.SetStatoElaborazioneCliente(string CodiceInternoCliente, string StatoElaborazione) => throw new NotSupportedException();
        /// <summary>
        /// Setting the sending state of a client throws. For contacts, that state is written only
        /// at insert time, through the extra A_MYRIFEAZ columns.
        /// </summary>
        void ISoggettoDAL.SetStatoInoltroCliente(string CodiceInternoCliente, string CodiceInternoClienteDefinitivo, string CodiceClienteDefinitivo, int Stato, bool IsAnnullato, bool IsErrore, string MessaggioErrore, int IdElaborazioneBMS, int ProgressivoElaborazioneBMS, string StatoElaborazione) => throw new NotSupportedException();
        void ISoggettoDAL.UpdateAgenteEsterno(AgenteEsternoMyMB age) => throw new NotSupportedException();
        bool ISoggettoDAL.UpdateClienteB2B(string CodiceInternoVecchio, string CodiceInternoNuovo) => throw new NotSupportedException();
        /// <summary>
        /// Updating a contact throws, so on this DAL contacts can only be inserted through the
        /// method above, not changed.
        /// </summary>
        bool ISoggettoDAL.UpdateRiferimentoAziendale(RiferimentoAziendale rna, bool isDefinitivoOProvvisorio) => throw new NotSupportedException();
        void ISoggettoDAL.UpdateUtente(Utente ute) => throw new NotSupportedException();
    }
}
