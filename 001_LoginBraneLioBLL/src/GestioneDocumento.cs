/*
 * Builds, saves and maintains order headers (TestataOrdine) and their rows through the DAL objects
 * exposed by Interface.IAmbiente. GetTestataOrdineFromDatiCLiente assembles a new, unsaved header
 * from a customer and an address. A parameter decides whether currency, price lists, payment,
 * port, transport, delivery round and carrier come from the customer's registered office or from
 * the chosen address. InsertTestataOrdine and UpdateTestataOrdine first adjust the header (default
 * row type, header discounts on installation "AI", and on insert the source channel) and then pass
 * every field positionally to DocumentoDAL; InsertOrUpdateTestataOrdine chooses between them by
 * checking whether the header exists. Headers are identified throughout by the pair IDElaborazione
 * plus ProgressivoElaborazione, and the row, cart and promotion helpers hand off to other members
 * of this partial class, recomputing document totals only when the caller asks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;


using Login.BraneLio.Entity;
using Login.BraneLio.Cerved;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {

        #region ORDINI
        #region TESTATE ORDINI

        /// <summary>
        /// The new elaboration id comes from UtilityDAL and reaches the caller only through the ref
        /// parameter; this method does not write it into pTO.IDElaborazione, so a caller that keeps
        /// using pTO must copy it there itself.
        /// </summary>
        public static void InsertTestataOrdine(Interface.IAmbiente Ambiente, TestataOrdine pTO, ref int IdElaborazione)
        {
            IdElaborazione = Ambiente.UtilityDAL.GetIdElaborazione();

            //Determino il Tipo Riga per poi determinare Flag Tipo Merce da passare alla insert della testata
            if (!(pTO.PkDocDefinitivo.CausaleDocumento.Equals(String.Empty)))
            {
                // The default row type is resolved first because it feeds the next lookup. The
                // first row type returned for the causale is read without a null check, so the
                // causale must have at least one matching row type or this throws.
                pTO.TipoRigaDefault = GetTipoRigaDefaultXCausaleDocumento(Ambiente, pTO.PkDocDefinitivo.CausaleDocumento);
                TipoRiga objTR = Ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(pTO.PkDocDefinitivo.CausaleDocumento, false, pTO.TipoRigaDefault).FirstOrDefault();
                pTO.FlagTipoMerceDefault = objTR.FlagTipoMerce;
            }

            // On installation code "AI" all six header discount or markup slots are forced to zero
            // before persisting, whatever the customer's grid held.
            if (Ambiente.UtilityDAL.GetCodiceInstallazione() == "AI")
            {
                pTO.GrigliaScontiTestata.ScontoORicarica1 = 0;
                pTO.GrigliaScontiTestata.ScontoORicarica2 = 0;
                pTO.GrigliaScontiTestata.ScontoORicarica3 = 0;
                pTO.GrigliaScontiTestata.ScontoORicarica4 = 0;
                pTO.GrigliaScontiTestata.ScontoORicarica5 = 0;
                pTO.GrigliaScontiTestata.ScontoORicarica6 = 0;
            }
            // The source channel is overwritten from the database type: SqlLite gives "B2B" and
            // PCL gives "APP". Any other database type keeps the value already on pTO. The update
            // path does not do this.
            if (Ambiente.DataBaseType == DBType.SqlLite)
            {
                pTO.CanaleDiProvenienza = "B2B";
            }
            else if (Ambiente.DataBaseType == DBType.PCL)
            {
                pTO.CanaleDiProvenienza = "APP";
            }


            // Arguments are positional and must stay in the DAL signature's order. TipoDoc is sent
            // as its enum number converted to text. Every nested object read here must be
            // non-null, or the call throws before reaching the DAL: the customer, address,
            // warehouse, payment, the three price lists, VAT, carrier, transport, delivery round
            // and company reference.
            Ambiente.DocumentoDAL.InsertTestata(IdElaborazione, pTO.ProgressivoElaborazione, pTO.StatoElaborazione,
                                                ((int)pTO.TipoDoc).ToString(),
                                                pTO.PkDocDefinitivo.CausaleDocumento,
                                                pTO.PkDocDefinitivo.AnnoDocumento,
                                                pTO.PkDocDefinitivo.NumeroDocumento,
                                                pTO.DataRegistrazione,
                                                pTO.ClienteDoc.CodiceInterno,
                                                pTO.IndirizzoDoc.Codice,
                                                pTO.DescrizioneDoc,
                                                pTO.NotaDoc,
                                                pTO.CodicPuntoVendita,
                                                pTO.MagazzinoDoc.TipoMagazzino,
                                                pTO.MagazzinoDoc.CodiceMagazzino,
                                                pTO.PagamentoDoc.ValutaModalitaDiPagamento.Codice,
                                                pTO.PagamentoDoc.ListinoBase.Tipo,
                                                pTO.PagamentoDoc.ListinoBase.Codice,
                                                pTO.PagamentoDoc.ListinoPersonalizzato.Tipo,
                                                pTO.PagamentoDoc.ListinoPersonalizzato.Codice,
                                                pTO.PagamentoDoc.ListinoPromozionale.Tipo,
                                                pTO.PagamentoDoc.ListinoPromozionale.Codice,
                                                pTO.DataPrezzatura,
                                                pTO.GrigliaScontiTestata.ScontoORicarica1,
                                                pTO.GrigliaScontiTestata.ScontoORicarica2,
                                                pTO.GrigliaScontiTestata.ScontoORicarica3,
                                                pTO.GrigliaScontiTestata.ScontoORicarica4,
                                                pTO.GrigliaScontiTestata.ScontoORicarica5,
                                                pTO.GrigliaScontiTestata.ScontoORicarica6,
                                                pTO.IVATestata.Codice,
                                                pTO.PagamentoDoc.InfoModalitaPagamento.Codice,
                                                pTO.CodicePorto,
                                                pTO.VettoreDoc.CodiceInterno,
                                                pTO.Trasporto.Codice,
                                                pTO.StatoDiTestata,
                                                pTO.DataConsegna,
                                                pTO.TipoSaldoOrdine,
                                                pTO.NotaXVettore,
                                                pTO.IsBloccoPrelievo,
                                                pTO.NotaEstesa,
                                                pTO.IdOrdineXCliente,
                                                pTO.SuffissoOrdineXcliente,
                                                pTO.RiferimentoAziendaleDoc.CodiceRiferimentoAziendale,
                                                pTO.GiroDiConsegna.Codice,
                                                pTO.TipoRigaDefault,
                                                pTO.CodiceInternoAgente,
                                                pTO.DataDocumentoXCliente,
                                                pTO.NotaDiTestataXRighe,
                                                pTO.IsOrdineTemplate,
                                                pTO.TitoloTemplate,
                                                pTO.ContrattoApplicato,
                                                pTO.CodiceAnomaliaDocumento,
                                                pTO.DescrizioneAnomaliaDocumento,
                                                pTO.AmmontareSpeseDiTrasporto,
                                                pTO.CanaleDiProvenienza,
                                                pTO.NotaDiPagamento
                                                );
        }

        /// <summary>
        /// The last-update timestamp is set on the object only. It is not among the values passed
        /// to UpdateTestata; UpdateDataUltimaModifica persists it separately.
        /// </summary>
        public static void UpdateTestataOrdine(Interface.IAmbiente Ambiente, TestataOrdine pTO)
        {
            pTO.DataOraUltimoAggiornamento = DateTime.Now;

            //Determino il Tipo Riga per poi determinare Flag Tipo Merce da passare alla insert della testata
            if (!(pTO.PkDocDefinitivo?.CausaleDocumento ?? String.Empty).Equals(String.Empty))
            {
                // Same resolution as on insert: the default row type, then the goods-type flag of
                // the first matching row type, which must exist.
                pTO.TipoRigaDefault = GetTipoRigaDefaultXCausaleDocumento(Ambiente, pTO.PkDocDefinitivo.CausaleDocumento);
                TipoRiga objTR = Ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(pTO.PkDocDefinitivo.CausaleDocumento, false, pTO.TipoRigaDefault).FirstOrDefault();
                pTO.FlagTipoMerceDefault = objTR.FlagTipoMerce;
            }

            if (Ambiente.UtilityDAL.GetCodiceInstallazione() == "AI")
            {
                pTO.GrigliaScontiTestata.ScontoORicarica1 = 0;
                pTO.GrigliaScontiTestata.ScontoORicarica2 = 0;
                pTO.GrigliaScontiTestata.ScontoORicarica3 = 0;
                pTO.GrigliaScontiTestata.ScontoORicarica4 = 0;
                pTO.GrigliaScontiTestata.ScontoORicarica5 = 0;
                pTO.GrigliaScontiTestata.ScontoORicarica6 = 0;
            }

            // The row is located by pTO.IDElaborazione and ProgressivoElaborazione. Compared with
            // the insert call, this list also carries IsOrdineChiuso before the channel, so the
            // two argument lists cannot be swapped blindly.
            Ambiente.DocumentoDAL.UpdateTestata(pTO.IDElaborazione, pTO.ProgressivoElaborazione, pTO.StatoElaborazione,
                                                   ((int)pTO.TipoDoc).ToString(),
                                                   pTO.PkDocDefinitivo.CausaleDocumento,
                                                   pTO.PkDocDefinitivo.AnnoDocumento,
                                                   pTO.PkDocDefinitivo.NumeroDocumento,
                                                   pTO.DataRegistrazione,
                                                   pTO.ClienteDoc.CodiceInterno,
                                                   pTO.IndirizzoDoc.Codice,
                                                   pTO.DescrizioneDoc,
                                                   pTO.NotaDoc,
                                                   pTO.CodicPuntoVendita,
                                                   pTO.MagazzinoDoc.TipoMagazzino,
                                                   pTO.MagazzinoDoc.CodiceMagazzino,
                                                   pTO.PagamentoDoc.ValutaModalitaDiPagamento.Codice,
                                                   pTO.PagamentoDoc.ListinoBase.Tipo,
                                                   pTO.PagamentoDoc.ListinoBase.Codice,
                                                   pTO.PagamentoDoc.ListinoPersonalizzato.Tipo,
                                                   pTO.PagamentoDoc.ListinoPersonalizzato.Codice,
                                                   pTO.PagamentoDoc.ListinoPromozionale.Tipo,
                                                   pTO.PagamentoDoc.ListinoPromozionale.Codice,
                                                   pTO.DataPrezzatura,
                                                   pTO.GrigliaScontiTestata.ScontoORicarica1,
                                                   pTO.GrigliaScontiTestata.ScontoORicarica2,
                                                   pTO.GrigliaScontiTestata.ScontoORicarica3,
                                                   pTO.GrigliaScontiTestata.ScontoORicarica4,
                                                   pTO.GrigliaScontiTestata.ScontoORicarica5,
                                                   pTO.GrigliaScontiTestata.ScontoORicarica6,
                                                   pTO.IVATestata.Codice,
                                                   pTO.PagamentoDoc.InfoModalitaPagamento.Codice,
                                                   pTO.CodicePorto,
                                                   pTO.VettoreDoc.CodiceInterno,
                                                   pTO.Trasporto.Codice,
                                                   pTO.StatoDiTestata,
                                                   pTO.DataConsegna,
                                                   pTO.TipoSaldoOrdine,
                                                   pTO.NotaXVettore,
                                                   pTO.IsBloccoPrelievo,
                                                   pTO.NotaEstesa,
                                                   pTO.IdOrdineXCliente,
                                                   pTO.SuffissoOrdineXcliente,
                                                   pTO.RiferimentoAziendaleDoc.CodiceRiferimentoAziendale,
                                                   pTO.GiroDiConsegna.Codice,
                                                   pTO.TipoRigaDefault,
                                                   pTO.CodiceInternoAgente,
                                                   pTO.DataDocumentoXCliente,
                                                   pTO.NotaDiTestataXRighe,
                                                   pTO.IsOrdineTemplate,
                                                   pTO.TitoloTemplate,
                                                   pTO.ContrattoApplicato,
                                                   pTO.CodiceAnomaliaDocumento,
                                                   pTO.DescrizioneAnomaliaDocumento,
                                                   pTO.AmmontareSpeseDiTrasporto,
                                                       pTO.IsOrdineChiuso,
                                                       pTO.CanaleDiProvenienza,
                                                       pTO.NotaDiPagamento
                                                 );
        }

        /// <summary>
        /// Existence is checked on the pTO key pair. IdNuovaTestataInserita is assigned only on the
        /// insert branch; on update it keeps whatever value the caller passed in.
        /// </summary>
        public static void InsertOrUpdateTestataOrdine(Interface.IAmbiente Ambiente, TestataOrdine pTO, ref int IdNuovaTestataInserita)
        {
            if (Ambiente.DocumentoDAL.IsEsisteTestata(pTO.IDElaborazione, pTO.ProgressivoElaborazione))
            {
                UpdateTestataOrdine(Ambiente, pTO);
            }
            else
            {
                InsertTestataOrdine(Ambiente, pTO, ref IdNuovaTestataInserita);
            }
        }

        /// <summary>
        /// Only the rows are changed: each row's delivery date is set to the new value one DAL call
        /// at a time, and the header's own DataConsegna is left untouched. If the header does not
        /// exist, nothing happens and no error is raised.
        /// </summary>
        public static void UpdateDataConsegna(Interface.IAmbiente Ambiente, TestataOrdine pTO, DateTime NuovaDataConsegna)
        {
            if (Ambiente.DocumentoDAL.IsEsisteTestata(pTO.IDElaborazione, pTO.ProgressivoElaborazione))
            {
                // Rows are loaded with false and null for the extra arguments of GetRighe, and
                // each one is updated by its IdRiga.
                List<RigaOrdine> LstRO = GetRighe(Ambiente, pTO, false, null);
                foreach (RigaOrdine RO in LstRO)
                {
                    Ambiente.DocumentoDAL.UpdateDataConsegnaRiga(pTO.IDElaborazione, pTO.ProgressivoElaborazione, RO.IdRiga, NuovaDataConsegna);
                }
            }
        }

        /// <summary>
        /// Only the last-update timestamp of the stored header is touched, through the DAL, keyed
        /// by the header pair; no other field is written.
        /// </summary>
        public static void UpdateDataUltimaModifica(Interface.IAmbiente Ambiente, TestataOrdine pTO)
        {
            Ambiente.DocumentoDAL.UpdateDataOraUltimoAggiornamento(pTO.IDElaborazione, pTO.ProgressivoElaborazione);
        }

        /// <summary>
        /// The returned header is not saved: id 0, progressive 1 and state "N" mark it as new. Any
        /// exception inside, including the missing-address check, is rethrown as a plain Exception
        /// whose message carries the original text and stack trace, so callers cannot catch the
        /// original exception type.
        /// </summary>
        public static TestataOrdine GetTestataOrdineFromDatiCLiente(Interface.IAmbiente Ambiente, Cliente pCliente, Indirizzo pIndirizzo, TipoDocumento pTipoDocumento)
        {
            try
            {
                // Read once and reused in every section below. When true, the data comes straight
                // from the customer's IndirizzoSedeLegale; when false, the GestioneListino lookups
                // and the address-with-fallback expressions use the selected address.
                bool IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente = Ambiente.ParametriDAL.IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente;
                TestataOrdine objTestataOrdine = new TestataOrdine();
                objTestataOrdine.IDElaborazione = 0;
                objTestataOrdine.ProgressivoElaborazione = 1;
                objTestataOrdine.StatoElaborazione = "N";
                objTestataOrdine.TipoDoc = pTipoDocumento;
                objTestataOrdine.DataRegistrazione = Ambiente.UtilityDAL.GetToday();
                // The customer is reloaded by internal code, so pCliente only supplies
                // CodiceInterno; everything else comes from the reload.
                objTestataOrdine.ClienteDoc = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente, pCliente.CodiceInterno, false);
                // The null-address check comes after the customer reload but before any use of
                // pIndirizzo. Its exception is wrapped by the outer catch, so its text arrives
                // prefixed by the generic header error.
                if (pIndirizzo == null)
                {
                    throw new Exception("INDIRIZZO NON SELEZIONATO, IMPOSSIBILE PROSEGUIRE");
                }
                // The address is also reloaded by customer and address code. The agent is then
                // taken from it and resolved to an agent object, and the current user is stamped
                // as the document's user.
                objTestataOrdine.IndirizzoDoc = GestioneSoggetto.GetIndirizzoCliente(Ambiente, pCliente.CodiceInterno, pIndirizzo.Codice, false);
                objTestataOrdine.CodiceInternoAgente = objTestataOrdine.IndirizzoDoc.CodiceInternoAgente;
                objTestataOrdine.AgenteDoc = Ambiente.SoggettoDAL.GetAgenteFromCodiceInterno(objTestataOrdine.CodiceInternoAgente);
                objTestataOrdine.CodiceInternoUtente = Ambiente.UtenteCorrente.CodiceInterno;

                #region VALUTA -> Codice, Tipo, Valore

                //VALUTA
                if (IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente)
                {
                    // Registered-office mode looks the currency up directly by the office's
                    // currency code; the other branch lets GestioneListino decide from both
                    // customer and address.
                    objTestataOrdine.PagamentoDoc.ValutaModalitaDiPagamento = Ambiente.ListinoDAL.GetValutaFromCodiceValuta(objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.CodiceValuta);
                }
                else
                {
                    objTestataOrdine.PagamentoDoc.ValutaModalitaDiPagamento = GestioneListino.GetValutaFromCliente(Ambiente, objTestataOrdine.ClienteDoc, objTestataOrdine.IndirizzoDoc);
                }

                #endregion
                #region PUNTO VENDITA e MAGAZZINO -> Codice, TipoMagazzino, CodiceMagazzino
                //PUNTO VENDITA e MAGAZZINO
                if (!string.IsNullOrEmpty(objTestataOrdine.IndirizzoDoc.PuntoVendita) && objTestataOrdine.IndirizzoDoc.PuntoVendita!="0")
                {
                    objTestataOrdine.MagazzinoDoc = Ambiente.LogisticaDAL.GetMagazzini(objTestataOrdine.IndirizzoDoc.PuntoVendita, "PRIN").First();
                    objTestataOrdine.CodicPuntoVendita = objTestataOrdine.MagazzinoDoc.PuntoVendita;
                }
                else
                {
                    objTestataOrdine.MagazzinoDoc = Ambiente.LogisticaDAL.GetMagazzinoPrelievoDefaultXSocieta();
                    objTestataOrdine.CodicPuntoVendita = objTestataOrdine.MagazzinoDoc.PuntoVendita;
                }
                #endregion
                #region Listino -> Codice, Tipo, IsPercentuale, Valore
                //LISTINO E LISTINI
                Listino[] ArrLstCliente = null;
                // The three-slot array order is fixed: base, personalized, promotional.
                // GetListiniDiDefaultXTestataDoc returns the same order, so the indices below map
                // slot by slot. It needs CodicPuntoVendita, which is why the warehouse section
                // must run first.
                if (IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente)
                {
                    ArrLstCliente = new Listino[3];
                    ArrLstCliente[0] = objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.ListinoBase;
                    ArrLstCliente[1] = objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.ListinoPersonalizzato;
                    ArrLstCliente[2] = objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.ListinoPromozionale;
                }
                else
                {
                    ArrLstCliente = GestioneListino.GetListiniFromCliente(Ambiente, objTestataOrdine.ClienteDoc, objTestataOrdine.IndirizzoDoc);
                }
                Listino[] ArrLstDefinitivi = GestioneListino.GetListiniDiDefaultXTestataDoc(Ambiente, ArrLstCliente, objTestataOrdine.CodicPuntoVendita);
                objTestataOrdine.PagamentoDoc.ListinoBase = ArrLstDefinitivi[0];
                objTestataOrdine.PagamentoDoc.ListinoPersonalizzato = ArrLstDefinitivi[1];
                objTestataOrdine.PagamentoDoc.ListinoPromozionale = ArrLstDefinitivi[2];
                #endregion
                #region Griglia Sconti e maggiorazioni -> ScontoORicarica1..6
                //GRIGLIA DI SCONTI E MAGGIORAZIONI
                objTestataOrdine.DataPrezzatura = DateTime.Today; //PreRequisito per farle uscire è Listino e Punto Vendita
                // The grid comes from customer and address. It is then emptied either on
                // installation "AI" or when the parameter moving header discounts onto rows is on;
                // either condition alone is enough.
                objTestataOrdine.GrigliaScontiTestata = GestioneListino.GetGrigliaScontiFromCliente(Ambiente, objTestataOrdine.ClienteDoc, objTestataOrdine.IndirizzoDoc);
                if (Ambiente.UtilityDAL.GetCodiceInstallazione() == "AI")
                {
                    objTestataOrdine.GrigliaScontiTestata.AzzeraSconti();
                }
                if (Ambiente.ParametriDAL.IsScontiDiTestataMessiSuRiga)
                {
                    //Le guarda di sotto i singoli sconti
                    objTestataOrdine.GrigliaScontiTestata.AzzeraSconti();
                }
                #endregion
                #region Codice IVA -> Codice
                //IVA
                objTestataOrdine.IVATestata = GestioneListino.GetIvaFromCliente(Ambiente, objTestataOrdine.ClienteDoc, objTestataOrdine.IndirizzoDoc);
                #endregion
                #region Modalità di Pagamento -> Codice
                //MODALITA' PAGAMENTO
                if (IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente)
                {
                    // Registered-office mode takes payment mode and port from the office. The
                    // other branch asks GestioneListino for payment and uses the address port,
                    // falling back to the office port when Utility.IsCodiceValorizzato rejects the
                    // address value.
                    objTestataOrdine.PagamentoDoc.InfoModalitaPagamento = Ambiente.ListinoDAL.GetModalitaPagamentoFromCodice(objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.ModalitaDIPagamento);
                    objTestataOrdine.CodicePorto = objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.Porto;
                }
                else
                {
                    objTestataOrdine.PagamentoDoc.InfoModalitaPagamento = GestioneListino.GetModalitaPagamentoFromCliente(Ambiente, objTestataOrdine.ClienteDoc, objTestataOrdine.IndirizzoDoc);
                    objTestataOrdine.CodicePorto = Utility.IsCodiceValorizzato(objTestataOrdine.IndirizzoDoc.Porto) ? objTestataOrdine.IndirizzoDoc.Porto : objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.Porto;
                }

                #endregion
                #region PORTO (Altro info da determinare) -> Codice, Tipo (XX -> codideIVA), CodiceIVA, CodiceIVAFornitore
                //PORTO
                try
                {
                    // The port's VAT replaces the header VAT only when all three hold: the header
                    // code is not valued, the zero-VAT parameter is off, and the code is "0". The
                    // port's VAT is then used only if its code is valued. The empty catch means
                    // any lookup failure silently keeps the customer's VAT.
                    if (!IVA.isCodiceIvaValorizzato(objTestataOrdine.IVATestata.Codice) && !Ambiente.ParametriDAL.IsApplicaCodiceIvaAZero && objTestataOrdine.IVATestata.Codice == "0")
                    {
                        Porto objPorto = Ambiente.ListinoDAL.GetListaPorti().Where(x => x.Codice == objTestataOrdine.CodicePorto).FirstOrDefault();
                        if (objPorto != null)
                        {
                            IVA objIVA = Ambiente.ListinoDAL.GetIVAFromCodiceIVA(objPorto.CodiceIVA);
                            if (objIVA != null)
                            {
                                if (IVA.isCodiceIvaValorizzato(objIVA.Codice))
                                {
                                    objTestataOrdine.IVATestata = objIVA;
                                }
                            }
                        }
                    }
                }
                catch { }
                #endregion
                #region TRASPORTO e GIRO DI CONSEGNA -> Codice, Tipo, 
                //TRASPORTO
                if (IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente)
                {
                    // The code is chosen as for the port: office value, or address value with
                    // office fallback.
                    objTestataOrdine.Trasporto.Codice = objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.Trasporto;
                }
                else
                {
                    objTestataOrdine.Trasporto.Codice = Utility.IsCodiceValorizzato(objTestataOrdine.IndirizzoDoc.Trasporto) ? objTestataOrdine.IndirizzoDoc.Trasporto : objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.Trasporto;
                }
                // If the code is found, the lookup result replaces the whole pair. If nothing is
                // found, only Codice stays set and the rest of the pair keeps its defaults.
                List<CoppiaValori> ListTra = Ambiente.LogisticaDAL.GetTrasporti(objTestataOrdine.Trasporto.Codice);
                if (ListTra.Count > 0)
                {
                    objTestataOrdine.Trasporto = ListTra[0];
                }

                //GIRO DI CONSEGNA
                if (IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente)
                {
                    // Same choice rule as transport: office value, or address value with office
                    // fallback.
                    objTestataOrdine.GiroDiConsegna.Codice = objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.GiroDiConsegna;
                }
                else
                {
                    objTestataOrdine.GiroDiConsegna.Codice = Utility.IsCodiceValorizzato(objTestataOrdine.IndirizzoDoc.GiroDiConsegna) ? objTestataOrdine.IndirizzoDoc.GiroDiConsegna : objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.GiroDiConsegna;
                }
                // The first lookup result replaces the pair; an unknown code leaves just the code.
                List<CoppiaValori> ListGir = Ambiente.LogisticaDAL.GetGiriDiConsegna(objTestataOrdine.GiroDiConsegna.Codice);
                if (ListGir.Count > 0)
                {
                    objTestataOrdine.GiroDiConsegna = ListGir[0];
                }
                #endregion
                #region VETTORE (Altro info da determinare) -> CodiceInterno, RagioneSociale, ContrattoApplicato, indirizzo, Cap, Localita, Provincia, TipoSoggetto, CodiceInternoStrutturaCommerciale e PuntoVendita

                //VETTORE (Altro info da determinare)
                if (IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente)
                {
                    // Same choice rule for the carrier's internal code, with office fallback when
                    // the address value is not valued.
                    objTestataOrdine.VettoreDoc.CodiceInterno = objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.CodiceInternoVettore;
                }
                else
                {
                    objTestataOrdine.VettoreDoc.CodiceInterno = Utility.IsCodiceValorizzato(objTestataOrdine.IndirizzoDoc.CodiceInternoVettore) ? objTestataOrdine.IndirizzoDoc.CodiceInternoVettore : objTestataOrdine.ClienteDoc.IndirizzoSedeLegale.CodiceInternoVettore;
                }
                // The full carrier record replaces the object only when the lookup returns
                // something; otherwise VettoreDoc keeps just the internal code.
                List<Vettore> ListVet = Ambiente.LogisticaDAL.GetVettori(objTestataOrdine.VettoreDoc.CodiceInterno);
                if (ListVet.Count > 0)
                {
                    objTestataOrdine.VettoreDoc = ListVet[0];
                }
                #endregion
                #region  DATA CONSEGAN: Data -> devo controllare il codice del cliente se è valorizzato questo campo
                // With the delivery-date check enabled, the date is left at DateTime.MinValue.
                // Otherwise it is tomorrow on the local clock; for example, a header built on a
                // Monday gets Tuesday. Registration uses UtilityDAL.GetToday instead.
                if(Ambiente.ParametriDAL.IsAbilitatoControlloDataConsegnaDocumento)
                {
                    objTestataOrdine.DataConsegna = DateTime.MinValue;
                }
                else
                {
                    objTestataOrdine.DataConsegna = DateTime.Today.AddDays(1);
                }
                #endregion

                #region Tipo Saldo Ordine
                // Settlement type and contract are read from the caller's pIndirizzo argument, not
                // from the reloaded IndirizzoDoc.
                objTestataOrdine.TipoSaldoOrdine = pIndirizzo.FlagTipoSaldoOrdini;
                #endregion

                objTestataOrdine.ContrattoApplicato = pIndirizzo.CodiceContratto;

                return objTestataOrdine;
            }
            catch (Exception Ex)
            {
                // Wrapping flattens the original exception into text; the inner exception is not
                // attached.
                throw new Exception("Errore generazione Testata Documento; " + Ex.Message + "\n" + Ex.StackTrace);
            }
        }

        /// <summary>
        /// The header is rebuilt from scratch for the new customer or address, keeping only the key
        /// pair and PkDocDefinitivo from the old one. Notes, discounts and all other fields take
        /// the freshly derived values. The result replaces the caller's reference and is not
        /// persisted here.
        /// </summary>
        public static void UpdateTestataOrdinePercCambioClienteOIndirizzo(Interface.IAmbiente Ambiente, Cliente pCliente, Indirizzo pIndirizzo, ref TestataOrdine to)
        {
            TestataOrdine objTestataOrdine = GetTestataOrdineFromDatiCLiente(Ambiente, pCliente, pIndirizzo, to.TipoDoc);
            objTestataOrdine.IDElaborazione = to.IDElaborazione;
            objTestataOrdine.ProgressivoElaborazione = to.ProgressivoElaborazione;
            objTestataOrdine.PkDocDefinitivo = to.PkDocDefinitivo;

            // The later of the two delivery dates wins. For example, an old date three days ahead
            // beats a rebuilt tomorrow. If the rebuild produced DateTime.MinValue, any real old
            // date is kept.
            if(to.DataConsegna > objTestataOrdine.DataConsegna)
            {
                objTestataOrdine.DataConsegna = to.DataConsegna;
            }
            to = objTestataOrdine;
        }
        #endregion
        #endregion

        /// <summary>
        /// The default from parameters is applied only when the value is null, so an explicit 0 on
        /// the row is kept.
        /// </summary>
        public static void RicercaRetromargine(Interface.IAmbiente Ambiente, ref RigaOrdine rigaOrdine)
        {
            if (rigaOrdine.PercSconto3 == null)
                rigaOrdine.PercSconto3 = Ambiente.ParametriDAL.PercSconto3Default;
        }

        /// <summary>
        /// Forces a reload of the customers cache through CacheUtility with true; the returned
        /// value is discarded.
        /// </summary>
        public static void LoadInfoSedeGpOfCliente(Interface.IAmbiente Ambiente, string codiceInternoCliente) => CacheUtility.GetClientiCache(Ambiente, true);

        public static int RefreshPromoBloccanti(Interface.IAmbiente Ambiente, TestataOrdine testataOrdine)
        {
            // The blocking list is rebuilt each time from the applicable header promotions. Each
            // entry records the promotion code and whether it is already applied. The previous
            // list and its flags are replaced, and the count of the new list is returned.
            testataOrdine.PromozioniBloccanti = GetListaTestatePromozionePotenzialmenteApplicabili(Ambiente, testataOrdine, true)
                .Where(r => r.IsApplicabile)
                .Select(r => new PromozioneBloccante { IDPromozione = r.testata.Codice, Applicata = IsPromozioneGiaApplicata(Ambiente, testataOrdine, r.testata) })
                .ToList();
            return testataOrdine.PromozioniBloccanti.Count;
        }

        public static void ChangeCliente(Interface.IAmbiente Ambiente, TestataOrdine testataOrdine)
        {
            // A null list is skipped. Otherwise every blocking promotion is marked not applied,
            // and then the whole header is saved through UpdateTestataOrdine, which also
            // re-derives the row type and the "AI" discounts.
            testataOrdine.PromozioniBloccanti?.ForEach(p => p.Applicata = false);
            UpdateTestataOrdine(Ambiente, testataOrdine);
        }

        public static bool RicalcolaPromozioneBloccante(Interface.IAmbiente Ambiente, TestataOrdine testataOrdine, PromozioneBloccante promozioneBloccante)
        {
            // Promotions are re-queried rather than trusting the stored entry. A promotion that no
            // longer appears, or is no longer applicable, returns false and leaves the Applicata
            // flag unchanged.
            RigaPromozioneXVisualizzazione rigaPromozione = GetListaTestatePromozionePotenzialmenteApplicabili(Ambiente, testataOrdine, true)
                .FirstOrDefault(r => r.testata.Codice == promozioneBloccante.IDPromozione);
            if (rigaPromozione == null || !rigaPromozione.IsApplicabile)
                return false;
            // The promotion is applied first and the flag is set only afterwards, so if
            // ApplicaPromozioneTestata throws, the entry stays marked not applied.
            ApplicaPromozioneTestata(Ambiente, testataOrdine, rigaPromozione.testata);
            promozioneBloccante.Applicata = true;
            return true;
        }

        /// <summary>
        /// With isInserimento null, each row decides on its own: IdRiga 0 means insert, anything
        /// else update. The resulting id is written back to the row. Totals are recomputed once
        /// after all rows, and only on request. The method returns true whenever it completes;
        /// failures surface as exceptions.
        /// </summary>
        public static bool SalvaRigheOrdineDaCarrello(Interface.IAmbiente Ambiente, TestataOrdine testataOrdine, bool isPrezzoSuRigaBloccato, List<RigaOrdine> righeOrdine, bool? isInserimento, bool isAggiornaTotali)
        {
            foreach (RigaOrdine riga in righeOrdine)
            {
                int idRiga = riga.IdRiga;
                InsertOrUpdateRigaOrdine(Ambiente, riga, testataOrdine, ref idRiga, null, isInserimento ?? riga.IdRiga == 0);
                riga.IdRiga = idRiga;
            }
            if (isAggiornaTotali)
                SetTotaliDocumento(Ambiente, ref testataOrdine);
            return true;
        }

        public static bool AggiornaRigheOrdineDaCarrello(Interface.IAmbiente Ambiente, List<RigaOrdine> righeOrdine, bool isPrezzoSuRigaBloccato, TestataOrdine testataOrdine)
        {
            // The &= operator does not short-circuit, so every row is updated even after a
            // failure. The result is true only if all updates succeed, and an empty list gives
            // true.
            bool esito = true;
            foreach (RigaOrdine riga in righeOrdine)
                esito &= UpdateRigaOrdine(Ambiente, riga, testataOrdine);
            return esito;
        }

        /// <summary>
        /// The variant is set before saving so it is stored with the row. The row is always
        /// inserted with id 0 as the start, and the new id is copied back onto rigaOrdine.
        /// </summary>
        public static void AddCarrelloRigheOrdinePartenzaDefault(Interface.IAmbiente Ambiente, RigaOrdine rigaOrdine, TestataOrdine testataOrdine, string rigaVariante, string codiceInternoArticolo)
        {
            rigaOrdine.RigaVariante = rigaVariante;
            int idRiga = 0;
            InsertOrUpdateRigaOrdine(Ambiente, rigaOrdine, testataOrdine, ref idRiga, null, true);
            rigaOrdine.IdRiga = idRiga;
        }

        /// <summary>
        /// Row prices are recomputed from the header through AggiornaPrezzaturaRigheOrdine, and
        /// then the totals are recomputed if requested.
        /// </summary>
        public static void SalvaRigheOrdine_Default(Interface.IAmbiente Ambiente, TestataOrdine testataOrdine, List<RigaOrdine> righeOrdine, bool isAggiornaTotali)
        {
            AggiornaPrezzaturaRigheOrdine(Ambiente, testataOrdine);
            if (isAggiornaTotali)
                SetTotaliDocumento(Ambiente, ref testataOrdine);
        }

        /// <summary>
        /// Taking a row in charge is just a row update through UpdateRigaOrdine with the header,
        /// returning its result.
        /// </summary>
        public static bool PresaInCaricoRigaOrdine(Interface.IAmbiente Ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine) => UpdateRigaOrdine(Ambiente, rigaOrdine, testataOrdine);

        /// <summary>
        /// Totals are recomputed from the header by SetTotaliDocumento; the row list passed in is
        /// not consulted here.
        /// </summary>
        public static void RicalcolaImportiDocumento(Interface.IAmbiente Ambiente, TestataOrdine testataOrdine, List<RigaOrdine> righeOrdine) => SetTotaliDocumento(Ambiente, ref testataOrdine);

        /// <summary>
        /// The out value is always assigned. It is null when either the header or its customer is
        /// missing, and the row list is null when no header is found.
        /// </summary>
        public static List<RigaOrdine> OpenDocument(Interface.IAmbiente Ambiente, int idElaborazione, int progressivoElaborazione, out AnagraficaRapida dettagliCliente, bool isDefinitivoOProvvisorio)
        {
            TestataOrdine testata = GetTestata(Ambiente, isDefinitivoOProvvisorio, idElaborazione, progressivoElaborazione);
            dettagliCliente = testata?.ClienteDoc == null ? null : new AnagraficaRapida(testata.ClienteDoc);
            return testata == null ? null : GetRighe(Ambiente, testata);
        }

        public static TestataOrdine GetLastOrderFromClienteAndTipoDocumento(Interface.IAmbiente Ambiente, Cliente cliente, TipoDocumento tipoDocumento)
        {
            // Fetches this customer's headers of the given type, sorts by registration date newest
            // first and returns the first, or null when there are none. On equal dates the list's
            // own order decides, since the sort is stable.
            return GetListaTestateOrdini(Ambiente, "T", tipoDocumento, "T", null, null, 0, 0, cliente.CodiceInterno, null, null, null, null, false, null, null, null, null, null, null, null, null, false, null)
                .OrderByDescending(t => t.DataRegistrazione)
                .FirstOrDefault();
        }

        public static TestataOrdine CleanLookAtRighe(Interface.IAmbiente Ambiente, TestataOrdine testataOrdine, List<RigaOrdine> righeOrdine)
        {
            // Rows with no art object are removed from the caller's list in place; the header is
            // returned unchanged.
            righeOrdine.RemoveAll(r => r.art == null);
            return testataOrdine;
        }

        public static TestataOrdine CheckPromoApplicateOnTestata(Interface.IAmbiente Ambiente, TestataOrdine testataOrdine, List<RigaOrdine> righeOrdine)
        {
            // The header promotion id is cleared when no row still carries that promotion code.
            // The change is made only in memory and the same instance is returned.
            if (testataOrdine.IdPromozioneTestata != null && !righeOrdine.Any(r => r.CodicePromozione == testataOrdine.IdPromozioneTestata))
                testataOrdine.IdPromozioneTestata = null;
            return testataOrdine;
        }

        public static void LoadCliente(Interface.IAmbiente Ambiente, TestataOrdine testataOrdine)
        {
            // The customer is reloaded by its internal code. When the DAL returns null, the
            // existing object is kept, so this never clears ClienteDoc.
            if (testataOrdine.ClienteDoc != null)
                testataOrdine.ClienteDoc = Ambiente.SoggettoDAL.GetClienteFromCodiceInterno(testataOrdine.ClienteDoc.CodiceInterno) ?? testataOrdine.ClienteDoc;
        }

        public static bool CaricaInformazioniCliente(Interface.IAmbiente Ambiente, TestataOrdine testataOrdine)
        {
            LoadCliente(Ambiente, testataOrdine);
            // Because LoadCliente never nulls the customer, this is true exactly when the header
            // already had a customer before the call.
            return testataOrdine.ClienteDoc != null;
        }

        /// <summary>
        /// Stock balances come straight from ArticoloDAL.GetSaldi by the article's internal code,
        /// with null as the second argument.
        /// </summary>
        public static List<Saldo> LoadGiacenzeArticoli(Interface.IAmbiente Ambiente, Articolo articolo, bool isRicaricaSaldi) => Ambiente.ArticoloDAL.GetSaldi(articolo.CodiceInterno, null);
    }
}
