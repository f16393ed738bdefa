/*
 * Turns the rows of an SQLite data reader into a reduced list of Cliente objects, one per row, for
 * customer searches. Column ordinals are looked up once before the read loop, and then each row is
 * copied field by field into a Cliente. The registered-office address is always built from the
 * columns ending in _SL. A second address is read from unsuffixed columns only when the search
 * covers all addresses; otherwise the selected address is the registered-office object itself. The
 * number of rows is capped by Ambiente.ParametriDAL.NumeroMassimoClientiInRicerca, and going past
 * the cap raises MyMbTooManyRowsException.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;


namespace Login.BraneLio.DAL.SQLite
{
    public partial class SoggettoDAL : ISoggettoDAL
    {
        /// <summary>
        /// The reader must expose every column named in the first block. When
        /// IsRicercaSuTuttiIndirizzi is true, it must also expose the unsuffixed address columns.
        /// The method reads the reader through to the end but does not close or dispose it, so the
        /// caller keeps ownership of it.
        /// </summary>
        internal List<Cliente> GetListaClientiRidottaFromDataReader(SqliteDataReader dr, bool IsRicercaSuTuttiIndirizzi)
        {
            List<Cliente> ListaClienti = new List<Cliente>();
            Cliente cliente;
            // The cap is read once here, so every row in this call is checked against the same
            // value.
            int quantiMaxClienti = Ambiente.ParametriDAL.NumeroMassimoClientiInRicerca;
            Indirizzo ind;

            //-------------------------------------------------
            //INIZIO - RECUPERO DEGLI INDICI DEI VARI CAMPI DELLA RECORDSET
            int col_CanagSclie = dr.GetOrdinal("CANAG_SCLIE"),
            coL_BPefiOpegi = dr.GetOrdinal("BPEFI_OPEGI"),
            col_Nccog = dr.GetOrdinal("NCOCG"),
            col_Traso = dr.GetOrdinal("TRASO"),
            col_RNome = dr.GetOrdinal("RNOME"),
            col_RCogn = dr.GetOrdinal("RCOGN"),
            col_FisCC = dr.GetOrdinal("CFISC"),
            col_PIVA = dr.GetOrdinal("CPIVA"),
            col_PIVACee = dr.GetOrdinal("CPIVA_SCEEX"),
            col_CatSc = dr.GetOrdinal("CCATE_SCLIE"),
            col_CatAtt = dr.GetOrdinal("CCATE_SATTI"),
            col_CatEco = dr.GetOrdinal("CCATE_SECON"),
            col_StatoSogg = dr.GetOrdinal("CSTAT_DCLIE"),
            col_CodEst = dr.GetOrdinal("NCOCG_XMIGR"),
            coL_CIndiDclie_Sl = dr.GetOrdinal("CINDI_DCLIE_SL"),
            col_TIndi_Sl = dr.GetOrdinal("TINDI_SL"),
            col_RIndi_Sl = dr.GetOrdinal("RINDI_SL"),
            col_CCap_Sl = dr.GetOrdinal("CCAPP_SL"),
            col_RCitt_Sl = dr.GetOrdinal("RCITT_SL"),
            col_RComu_Sl = dr.GetOrdinal("RCOMU_SL"),
            col_CProv_Sl = dr.GetOrdinal("CPROV_SL"),
            col_CRegi_Sl = dr.GetOrdinal("CREGI_SL"),
            col_CNazi_Sl = dr.GetOrdinal("CNAZI_SL"),
            col_CZona_Sl = dr.GetOrdinal("CZONA_SL"),
            col_CNTel_Sl = dr.GetOrdinal("CNTEL_SL"),
            col_CNTelAgg_Sl = dr.GetOrdinal("CNTEL_SAGG1_SL"),
            col_CNFax_Sl = dr.GetOrdinal("CNTEL_SFAXX_SL"),
            col_CNTex_Sl = dr.GetOrdinal("CNTEL_STELX_SL"),
            col_TEMai_Sl = dr.GetOrdinal("TINTE_SEMAI_SL"),
            col_TSito_Sl = dr.GetOrdinal("TINTE_SSITO_SL"),
            col_PVen_Sl = dr.GetOrdinal("CPVEN_SL"),
            col_PVenGest_Sl = dr.GetOrdinal("CPVEN_SGEST_SL"),
            col_BloccoFido_Sl = dr.GetOrdinal("BBLOC_DFICL_SL"),
            col_BloccoOrdini_Sl = dr.GetOrdinal("BBLOC_DORCL_SL"),
            col_BloccoSped_Sl = dr.GetOrdinal("BBLOC_DBOAC_SL"),
            col_Contratto_Sl = dr.GetOrdinal("CCONT_SCOMM_SL")
            ;

            // These zeros are only placeholders. They are read only inside blocks guarded by
            // IsRicercaSuTuttiIndirizzi, where they have already been replaced by real ordinals.
            int col_CIndiDClie = 0,
                col_BUsataSDLG = 0,
                col_TIndi = 0,
                col_RIndi = 0,
                col_CCap = 0,
                col_RCitt = 0,
                col_RComu = 0,
                col_CProv = 0,
                col_CRegi = 0,
                col_CNazi = 0,
                col_CZona = 0,
                col_CNTel = 0,
                col_CNTelAgg = 0,
                col_CNFax = 0,
                col_CNTex = 0,
                col_TEMai = 0,
                col_TSito = 0,
                col_PVen = 0,
                col_PVenGest = 0,
                col_BloccoFido = 0,
                col_BloccoOrdini = 0,
                col_BloccoSped = 0,
                col_Contratto = 0
                ;

            // The unsuffixed address columns are looked up only for an all-addresses search. A
            // query that returns only the registered-office columns can therefore be mapped when
            // the flag is false.
            if (IsRicercaSuTuttiIndirizzi)
            {
                col_CIndiDClie = dr.GetOrdinal("CINDI_DCLIE");
                col_BUsataSDLG = dr.GetOrdinal("BUSAT_XSDLG");
                col_TIndi = dr.GetOrdinal("TINDI");
                col_RIndi = dr.GetOrdinal("RINDI");
                col_CCap = dr.GetOrdinal("CCAPP");
                col_RCitt = dr.GetOrdinal("RCITT");
                col_RComu = dr.GetOrdinal("RCOMU");
                col_CProv = dr.GetOrdinal("CPROV");
                col_CRegi = dr.GetOrdinal("CREGI");
                col_CNazi = dr.GetOrdinal("CNAZI");
                col_CZona = dr.GetOrdinal("CZONA");
                col_CNTel = dr.GetOrdinal("CNTEL");
                col_CNTelAgg = dr.GetOrdinal("CNTEL_SAGG1");
                col_CNFax = dr.GetOrdinal("CNTEL_SFAXX");
                col_CNTex = dr.GetOrdinal("CNTEL_STELX");
                col_TEMai = dr.GetOrdinal("TINTE_SEMAI");
                col_TSito = dr.GetOrdinal("TINTE_SSITO");
                col_PVen = dr.GetOrdinal("CPVEN");
                col_PVenGest = dr.GetOrdinal("CPVEN_SGEST");
                col_BloccoFido = dr.GetOrdinal("BBLOC_DFICL");
                col_BloccoOrdini = dr.GetOrdinal("BBLOC_DORCL");
                col_BloccoSped = dr.GetOrdinal("BBLOC_DBOAC");
                col_Contratto = dr.GetOrdinal("CCONT_SCOMM");
            }

            //FINE - RECUPERO DEGLI INDICI DEI VARI CAMPI DELLA RECORDSET
            //-------------------------------------------------

            while (dr.Read())
            {
                // The check runs before the add and uses greater-than. With a cap of 100, a reader
                // of 101 rows returns 101 clients, and the exception is thrown only when a 102nd
                // row is read. Any clients already built are discarded along with the list.
                if (ListaClienti.Count > quantiMaxClienti)
                    throw new MyMbTooManyRowsException(quantiMaxClienti);
                cliente = new Cliente();
                cliente.CodiceInterno = Convert.ToString(dr[col_CanagSclie]);
                // Convert.ToString turns DBNull into an empty string. A null flag therefore
                // becomes false, as does any value other than exactly "S".
                cliente.isPersonaFisicaOGiuridica = Convert.ToString(dr[coL_BPefiOpegi]) == "S";
                cliente.Codice = Convert.ToString(dr[col_Nccog]);
                cliente.RagioneSociale = Convert.ToString(dr[col_Traso]);
                cliente.Nome = Convert.ToString(dr[col_RNome]);
                cliente.Cognome = Convert.ToString(dr[col_RCogn]);
                cliente.CodiceFiscale = Convert.ToString(dr[col_FisCC]);
                cliente.PartitaIVA = Convert.ToString(dr[col_PIVA]);
                cliente.PartitaIVACee = Convert.ToString(dr[col_PIVACee]);
                cliente.CategoriaScontoCliente = Convert.ToString(dr[col_CatSc]);
                cliente.CategoriaAttivita = Convert.ToString(dr[col_CatAtt]);
                cliente.CategoriaEconomica = Convert.ToString(dr[col_CatEco]);
                // A new StatoAnagrafico is created for each row, and only its Codice is filled in
                // from this reduced query.
                cliente.StatoSoggetto = new StatoAnagrafico();
                cliente.StatoSoggetto.Codice = Convert.ToString(dr[col_StatoSogg]);
                cliente.CodiceEsterno = Convert.ToString(dr[col_CodEst]);
                // A fresh Indirizzo is created for each row, so clients never share a
                // registered-office object with one another.
                ind = new Indirizzo();
                ind.Codice = Convert.ToString(dr[coL_CIndiDclie_Sl]);
                // IsSedeLegale is forced to true here, whatever the data says, because this
                // address always comes from the _SL columns.
                ind.IsSedeLegale = true;
                ind.Descrizione = Convert.ToString(dr[col_TIndi_Sl]);
                ind.IndirizzoEsteso = Convert.ToString(dr[col_RIndi_Sl]);
                ind.CAP = Convert.ToString(dr[col_CCap_Sl]);
                ind.Citta = Convert.ToString(dr[col_RCitt_Sl]);
                ind.Comune = Convert.ToString(dr[col_RComu_Sl]);
                ind.Provincia = Convert.ToString(dr[col_CProv_Sl]);
                ind.Regione = Convert.ToString(dr[col_CRegi_Sl]);
                ind.Nazione = Convert.ToString(dr[col_CNazi_Sl]);
                ind.Zona = Convert.ToString(dr[col_CZona_Sl]);
                ind.NrTelefono = Convert.ToString(dr[col_CNTel_Sl]);
                ind.NrTelAggiuntivo = Convert.ToString(dr[col_CNTelAgg_Sl]);
                ind.NrFax = Convert.ToString(dr[col_CNFax_Sl]);
                ind.NrTelex = Convert.ToString(dr[col_CNTex_Sl]);
                ind.EMailAddress = Convert.ToString(dr[col_TEMai_Sl]);
                ind.URLWeb = Convert.ToString(dr[col_TSito_Sl]);
                ind.PuntoVendita = Convert.ToString(dr[col_PVen_Sl]);
                ind.PuntoVenditaDiGestione = Convert.ToString(dr[col_PVenGest_Sl]);
                // The comparison with "S" is ordinal and case-sensitive. A lowercase "s", an empty
                // value or a NULL all leave the block off.
                ind.IsBloccoFido = Convert.ToString(dr[col_BloccoFido_Sl]).Equals("S");
                ind.IsBloccoOrdini = Convert.ToString(dr[col_BloccoOrdini_Sl]).Equals("S");
                ind.IsBloccoSpedizione = Convert.ToString(dr[col_BloccoSped_Sl]).Equals("S");
                ind.CodiceContratto = Convert.ToString(dr[col_Contratto_Sl]);
                cliente.IndirizzoSedeLegale = ind;
                // In the else branch, IndirizzoSelezionato and IndirizzoSedeLegale point to the
                // same object. Changing one through either property is seen through the other.
                if (IsRicercaSuTuttiIndirizzi)
                {
                    // Unlike the registered-office address, IsSedeLegale here comes from the
                    // BUSAT_XSDLG column. The selected address can therefore be flagged as
                    // registered office or not, row by row.
                    Indirizzo Sindacato = new Indirizzo();
                    Sindacato.Codice = Convert.ToString(dr[col_CIndiDClie]);
                    Sindacato.IsSedeLegale = Convert.ToString(dr[col_BUsataSDLG]).Equals("S");
                    Sindacato.Descrizione = Convert.ToString(dr[col_TIndi]);
                    Sindacato.IndirizzoEsteso = Convert.ToString(dr[col_RIndi]);
                    Sindacato.CAP = Convert.ToString(dr[col_CCap]);
                    Sindacato.Citta = Convert.ToString(dr[col_RCitt]);
                    Sindacato.Comune = Convert.ToString(dr[col_RComu]);
                    Sindacato.Provincia = Convert.ToString(dr[col_CProv]);
                    Sindacato.Regione = Convert.ToString(dr[col_CRegi]);
                    Sindacato.Nazione = Convert.ToString(dr[col_CNazi]);
                    Sindacato.Zona = Convert.ToString(dr[col_CZona]);
                    Sindacato.NrTelefono = Convert.ToString(dr[col_CNTel]);
                    Sindacato.NrTelAggiuntivo = Convert.ToString(dr[col_CNTelAgg]);
                    Sindacato.NrFax = Convert.ToString(dr[col_CNFax]);
                    Sindacato.NrTelex = Convert.ToString(dr[col_CNTex]);
                    Sindacato.EMailAddress = Convert.ToString(dr[col_TEMai]);
                    Sindacato.URLWeb = Convert.ToString(dr[col_TSito]);
                    Sindacato.PuntoVendita = Convert.ToString(dr[col_PVen]);
                    Sindacato.PuntoVenditaDiGestione = Convert.ToString(dr[col_PVenGest]);
                    Sindacato.IsBloccoFido = Convert.ToString(dr[col_BloccoFido]).Equals("S");
                    Sindacato.IsBloccoOrdini = Convert.ToString(dr[col_BloccoOrdini]).Equals("S");
                    Sindacato.IsBloccoSpedizione = Convert.ToString(dr[col_BloccoSped]).Equals("S");
                    Sindacato.CodiceContratto = Convert.ToString(dr[col_Contratto]);
                    // This object is distinct from IndirizzoSedeLegale even when both hold the
                    // same data, because it is built anew from the unsuffixed columns.
                    cliente.IndirizzoSelezionato = Sindacato;
                }
                else
                    cliente.IndirizzoSelezionato = cliente.IndirizzoSedeLegale;

                // No de-duplication is done. Two rows with the same CodiceInterno, for example one
                // customer matched on two addresses, produce two separate Cliente entries in row
                // order.
                ListaClienti.Add(cliente);
            }
            // A reader with no rows yields an empty list rather than null.
            return ListaClienti;
        }
    }
}
