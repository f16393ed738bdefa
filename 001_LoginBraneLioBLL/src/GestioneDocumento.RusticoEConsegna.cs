/*
 * Builds and reshapes order data for a document workflow: it groups order headers into per-client
 * address lists, splits and rejoins free text as numbered description rows, turns article codes
 * into order rows and deletes temporary documents and orphan rows through DocumentoDAL.
 * InsertRigaRustico splits one order row into carton, package and loose-piece rows, and calls
 * InsertRigaXImballoDiverso for each packaging row; both mutate and reinsert the same RigaOrdine.
 * GetPrimoGiornoUtileXconsegna and IsGiornoUtilePerGiro check dates against a delivery round's
 * enabled weekdays, with IsAbilitato1 to IsAbilitato7 standing for Monday to Sunday.
 * GetRigheOrdineConResiduo adds a totals row to the order rows it reads.
 */
using Login.BraneLio.Cerved;
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// Returns one Indirizzo per distinct address among the headers whose ClienteDoc.Codice
        /// equals cli.Codice, with NumeroDocumenti set to how many of those headers use that
        /// address. Headers for other clients are ignored, so an empty or non-matching list gives
        /// an empty result.
        /// </summary>
        public static List<Indirizzo> GetListaIndirizziXClienteFromListaTestate(List<TestataOrdine> listaDaFiltrare, Cliente cli)
            {
                // Sorting comes before grouping, and LINQ to Objects GroupBy keeps groups in the
                // order their keys first appear, so the output is in IndirizzoEsteso order. Two
                // headers fall into the same group only if all six address fields are equal.
                var QueryGrouping = (from t in listaDaFiltrare
                                     where t.ClienteDoc.Codice == cli.Codice
                                     orderby t.IndirizzoDoc.IndirizzoEsteso
                                     group t by new
                                     {
                                         t.IndirizzoDoc.IndirizzoEsteso,
                                         t.IndirizzoDoc.Descrizione,
                                         t.IndirizzoDoc.Codice,
                                         t.IndirizzoDoc.CAP,
                                         t.IndirizzoDoc.Comune,
                                         t.IndirizzoDoc.Citta
                                     } into item
                                     select item);
                List<Indirizzo> listaIndirizzi = new List<Indirizzo>();
                // Each group's Count becomes NumeroDocumenti. For example, three headers for the
                // client, two at address A and one at B, give two entries with counts 2 and 1.
                foreach (var item in QueryGrouping.Select(gruppo => new { IndirizzoDoc = gruppo.Key, NrOrdini = gruppo.Count() }))
                {
                    listaIndirizzi.Add(new Indirizzo()
                    {
                        IndirizzoEsteso = item.IndirizzoDoc.IndirizzoEsteso,
                        Descrizione = item.IndirizzoDoc.Descrizione,
                        Codice = item.IndirizzoDoc.Codice,
                        CAP = item.IndirizzoDoc.CAP,
                        Comune = item.IndirizzoDoc.Comune,
                        Citta = item.IndirizzoDoc.Citta,
                        NumeroDocumenti = item.NrOrdini,
                    });
                }
                return listaIndirizzi;
            }

        /// <summary>
        /// Cuts a single text into 50-character pieces and numbers them as rows with IdRiga 10, 20,
        /// 30 and so on. Null or empty text gives an empty list.
        /// </summary>
        public static List<RigaDescrizioneAggiuntiva> GetListaDescrizioniAggiuntiveFromTestoUnico(string text)
            {
                int n = 0;
                // n is incremented inside the Select and read once, because ToList enumerates the
                // sequence a single time. For example, 120 characters give three rows of 50, 50
                // and 20 characters with IdRiga 10, 20 and 30.
                return SplitByString(text, 50)
                 .Select(item => new RigaDescrizioneAggiuntiva() { IdRiga = n += 10, Descrizione = item })
                 .ToList();
            }

        /// <summary>
        /// Splits str into consecutive pieces of chunkLength characters. The last piece holds
        /// whatever is left, so joining the pieces in order gives str back.
        /// </summary>
        public static List<string> SplitByString(string str, int chunkLength)
            {
                var Result = new List<string>();

                // Null and empty input both return an empty list rather than a list holding one
                // empty string.
                if (string.IsNullOrEmpty(str)) return Result;

                for (int i = 0; i < str.Length; i += chunkLength)
                {
                    // Only the final piece can run past the end. chunkLength is shortened to what
                    // remains, and the loop then stops because i passes str.Length. Example:
                    // length 120 and chunk 50 give pieces at 0, 50 and 100, with the last
                    // shortened to 20.
                    if (chunkLength + i > str.Length)
                        chunkLength = str.Length - i;

                    Result.Add(str.Substring(i, chunkLength));
                }

                return Result;
            }

        /// <summary>
        /// Joins the Descrizione of each row in list order, with no separator. This undoes
        /// GetListaDescrizioniAggiuntiveFromTestoUnico: rows "abc" and "de" give "abcde". A null or
        /// empty list gives "".
        /// </summary>
        public static string GetStringaDescrizioniAggiuntiveFromLista(List<RigaDescrizioneAggiuntiva> lrda)
        {
            string testoUnico = "";
            if (lrda != null && lrda.Count > 0)
            {
                foreach (var item in lrda)
                {
                    testoUnico += item.Descrizione;
                }
            }
            return testoUnico;
        }

        /// <summary>
        /// Turns a list of article codes into new order rows for Testata without inserting
        /// anything. Codes with no matching article go into ArticoliNonTrovati, so the caller gets
        /// both lists from one pass, in input order.
        /// </summary>
        public static List<RigaOrdine> GetRigheFromListaArticoli(IAmbiente Ambiente, List<string> ArticoliDaCercare, TestataOrdine Testata, ref List<string> ArticoliNonTrovati)
            {
                List<RigaOrdine> listaRigheDaInserire = new List<RigaOrdine>();
                // The ref list is replaced with a new list, not appended to, so the caller only
                // sees codes missing from this call.
                ArticoliNonTrovati = new List<string>();
                foreach (string item in ArticoliDaCercare)
                {
                    Articolo artCorrente = Ambiente.ArticoloDAL.GetArticoloFromCodice(item);
                    // An article whose CodiceInterno is empty is taken to mean the code was not
                    // found. The result of GetArticoloFromCodice is used directly, without a null
                    // check.
                    if (string.IsNullOrEmpty(artCorrente.CodiceInterno))
                    {
                        ArticoliNonTrovati.Add(item);
                    }
                    else
                    {
                        // Each found article becomes one row through PopolaRigaDaArticolo, with 1
                        // passed as its third argument.
                        RigaOrdine riga = PopolaRigaDaArticolo(Ambiente, artCorrente, 1, Testata);
                        listaRigheDaInserire.Add(riga);
                    }
                }
                return listaRigheDaInserire;
            }

        /// <summary>
        /// Deletes temporary document headers that have no rows, except those listed in
        /// listaDocInInserimento. It then deletes orphan temporary rows and orphan
        /// additional-description rows.
        /// </summary>
        public static void PulisciDocumentiTemporaneiNonIdonei(IAmbiente Ambiente, List<TestataOrdine> listaDocInInserimento)
            {
                List<PkTestataDocTemporaneo> listaTestate = Ambiente.DocumentoDAL.GetListaTestateDocTempSenzaRighe();
                if (listaDocInInserimento != null && listaDocInInserimento.Count() > 0)
                {
                    // A header is spared only when both ProgressivoElaborazione and IdElaborazione
                    // match a document being inserted. A match on one key alone does not spare it.
                    // A null or empty list spares nothing.
                    listaTestate = listaTestate
                                            .Where(x => !listaDocInInserimento.Any(y => y.ProgressivoElaborazione == x.ProgressivoElaborazione && y.IDElaborazione == x.IdElaborazione))
                                            .ToList();
                }

                //Cancello le testate
                foreach (var item in listaTestate)
                {
                    // Headers are removed through DeleteDocumento, the same routine the other
                    // cleanup uses, not through a direct DAL delete.
                    DeleteDocumento(Ambiente, item.IdElaborazione, item.ProgressivoElaborazione);
                }
                // The orphan queries run after the header deletes, so their results reflect the
                // database after those deletes.
                List<PkRigaDocTemporaneo> listaRigheOrfane = Ambiente.DocumentoDAL.GetListaRigheDocTempOrfane();
                foreach (var item in listaRigheOrfane)
                {
                    // Each orphan row is deleted by its own keys, with false as the first argument
                    // and null for the document key, the same pattern DeleteRigheNuovoArticolo
                    // uses.
                    Ambiente.DocumentoDAL.DeleteRighe(false, item.IdElaborazione, item.ProgressivoElaborazione, null, item.IdRiga);
                }
                List<PkRigaDescAggiuntivaDocTemporaneo> listaRigheDescAggOrfane = Ambiente.DocumentoDAL.GetListaRigheDescAggDocTempOrfane();
                foreach (var item in listaRigheDescAggOrfane)
                {
                    Ambiente.DocumentoDAL.DeleteRigheDescrizioneAggiuntiva(false, item.IdElaborazione, item.ProgressivoElaborazione, null, item.IdRiga, item.IdProgressivoRiga);
                }
            }
        //Dopo 7 giorni che un documento è stato inserito nella MYORCLTE viene eliminato
        //Va chiamata, comunque, prima di riordinare gli id per elaborazione perchè non abbiamo controllo sugli id assegnati da altre postazioni
        public static void PulisciDocumentiNonPiuNecessari(IAmbiente Ambiente)
        {
            // Any exception from either pass is caught and discarded, so a failed cleanup never
            // reaches the caller. A failure in the first pass also skips the second.
            try
            {
                // The first pass deletes every document returned by GetDocumentiGiaInMYORCLTE,
                // whatever its age.
                List<TestataOrdine> ListaDiInserimentiNonChiusi = Ambiente.DocumentoDAL.GetDocumentiGiaInMYORCLTE();
                foreach (var item in ListaDiInserimentiNonChiusi)
                {
                    DeleteDocumento(Ambiente, item.IDElaborazione, item.ProgressivoElaborazione);
                }
                // The second pass deletes documents that
                // GetDocumentiNonPiuEsistentiInMYORCLTEDaNGiorni returns for 7 days.
                List<TestataOrdine> ListaDocumentiVecchiInMYORCLTE = Ambiente.DocumentoDAL.GetDocumentiNonPiuEsistentiInMYORCLTEDaNGiorni(7);
                foreach (var item in ListaDocumentiVecchiInMYORCLTE)
                {
                    DeleteDocumento(Ambiente, item.IDElaborazione, item.ProgressivoElaborazione);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inserts an order row, split by packaging when the article has usable IdImballo 4 and
        /// IdImballo 3 entries and a positive quantity: first whole cartons, then whole packages,
        /// then the leftover pieces. NrRigheInserite receives the count of rows written. Without
        /// usable packaging the row is inserted unchanged as one row.
        /// </summary>
        public static void InsertRigaRustico(IAmbiente Ambiente, TestataOrdine to, RigaOrdine ro
 , ref int NrRigheInserite, ref int IdUltimaRigaInserita)
        {
            List<ImballiXArticolo> listaDeiMiei6Imballi = Ambiente.ArticoloDAL.GetListaImballiArticoloNonPrezzati(ro.art);
            // Only the first entry with each IdImballo is used. FirstOrDefault gives null when
            // none exists, and that sends the row to the single-insert branch.
            ImballiXArticolo impDetOCart = listaDeiMiei6Imballi.Where(x => x.IdImballo == 3).ToList().FirstOrDefault();
            ImballiXArticolo impCart = listaDeiMiei6Imballi.Where(x => x.IdImballo == 4).ToList().FirstOrDefault();
            GrigliaSconti mieiSconti = new GrigliaSconti();
            // The discounts come from the client's destination address on the header. A null
            // discount counts as 0, and a 0 discount later disables the matching packaging row.
            Indirizzo miaDestinazione = GestioneSoggetto.GetIndirizzoCliente(Ambiente, to.ClienteDoc.CodiceInterno, to.IndirizzoDoc.Codice, false);
            mieiSconti.ScontoORicarica1 = miaDestinazione.ScontoORicarica1 != null ? (decimal)miaDestinazione.ScontoORicarica1 : 0;
            mieiSconti.ScontoORicarica2 = miaDestinazione.ScontoORicarica2 != null ? (decimal)miaDestinazione.ScontoORicarica2 : 0;
            mieiSconti.ScontoORicarica3 = miaDestinazione.ScontoORicarica3 != null ? (decimal)miaDestinazione.ScontoORicarica3 : 0;

            
            // Both packaging entries need a CodiceImballo1 that is not empty and not "0", and a
            // positive QtaXImballo. This also keeps the floor divisions below from dividing by
            // zero.
            if (impCart != null && !string.IsNullOrEmpty(impCart.CodiceImballo1) &&
                (!impCart.CodiceImballo1.Equals("0") && impCart.QtaXImballo > 0)
                && impDetOCart != null && !string.IsNullOrEmpty(impDetOCart.CodiceImballo1) &&
                (!impDetOCart.CodiceImballo1.Equals("0") && impDetOCart.QtaXImballo > 0)
                && ro.QuantitaImputata > 0)
            {
                NrRigheInserite = 0;
                decimal QtaResidua = ro.QuantitaImputata;
                // Whole cartons only. With 25 pieces, 12 per carton and 5 per package: 2 cartons
                // (24), residue 1, 0 packages, and a final pieces row of 1, giving NrRigheInserite
                // 2.
                int NrCartoni = (int)Math.Floor(QtaResidua / impCart.QtaXImballo);
                if (NrCartoni > 0)
                {
                    // Cartons are written only when the third discount is non-zero. Otherwise the
                    // whole quantity falls through to packages: in the same example, 25/5 gives 5
                    // packages and no residue.
                    if (mieiSconti.ScontoORicarica3 != 0)
                    {
                        bool isRegoleSuUtente = false;
                        // Scans profile fields 10 to 19 for the function in use. The first value
                        // equal to the article's CodiceTipoArticolo sets the flag and ends the
                        // scan.
                        for (int iCampoPU = 10; iCampoPU < 20; iCampoPU++)
                        {
                            string CategoriaGruppoProdutto = Ambiente.UtilityDAL.GetProfiloUtenteTipoArticolo(Ambiente.CodiceFunzione, "0", "0", iCampoPU);
                            if (!string.IsNullOrEmpty(CategoriaGruppoProdutto) && CategoriaGruppoProdutto == ro.art.CodiceTipoArticolo)
                            {
                                isRegoleSuUtente = true;
                                break;
                            }
                        }
                        // When the article type matches, the carton row takes the second discount
                        // instead of the third.
                        if (isRegoleSuUtente)
                            mieiSconti.ScontoORicarica3 = mieiSconti.ScontoORicarica2;
                        // The helper writes the carton row and lowers QtaResidua by the quantity
                        // it placed.
                        InsertRigaXImballoDiverso(Ambiente, ro, impCart, NrCartoni, mieiSconti.ScontoORicarica3, ref QtaResidua, ref IdUltimaRigaInserita);
                        NrRigheInserite++;
                    }
                }
                if (QtaResidua > 0)
                {
                    // Packages are counted on whatever the carton step left. If no carton row was
                    // written, that is the full quantity.
                    int NrConfezioni = (int)Math.Floor((QtaResidua / impDetOCart.QtaXImballo));
                    if (NrConfezioni > 0)
                    {
                        // The package row is written only when the second discount is non-zero.
                        // Otherwise its quantity stays in the residue and goes to the pieces row.
                        if (mieiSconti.ScontoORicarica2 != 0)
                        {
                            InsertRigaXImballoDiverso(Ambiente, ro, impDetOCart, NrConfezioni, mieiSconti.ScontoORicarica2, ref QtaResidua, ref IdUltimaRigaInserita);
                            NrRigheInserite++;
                        }
                    }
                }
                //Verifica della quantità residua positiva
                if (QtaResidua > 0)
                {
                    #region TagliaApprofondimento
                    // The leftover becomes a pieces row on the same RigaOrdine. It reuses the
                    // object already altered by the packaging inserts, so every packaging field
                    // and discount is set again here.
                    ro.CodiceImballo = "0";//pezzi
                    ro.NrImballi = 0;
                    ro.QuantitaImputata = QtaResidua;
                    // Only the first discount of the destination applies to loose pieces. The
                    // other five are cleared.
                    ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = mieiSconti.ScontoORicarica1;
                    ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = 0;
                    ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = 0;
                    ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = 0;
                    ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = 0;
                    ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = 0;
                    // Reset to 0 before the by-ref insert, as in InsertRigaXImballoDiverso.
                    IdUltimaRigaInserita = 0;
                    Ambiente.DocumentoDAL.InsertRiga(ro, ref IdUltimaRigaInserita);
                    NrRigheInserite++;
                    #endregion
                }
            }
            else
            {
                // The row goes in with its own quantity, packaging and discounts unchanged, and
                // counts as exactly one row.
                Ambiente.DocumentoDAL.InsertRiga(ro,ref IdUltimaRigaInserita); 
                NrRigheInserite = 1;
            }
        }

        /// <summary>
        /// Writes one packaging row by overwriting roOriginale with NrImballiCorrente packages of
        /// ImballoCorrente. It then lowers the caller's residue by the inserted quantity. The
        /// caller's RigaOrdine is changed in place, so later steps see these values.
        /// </summary>
        internal static void InsertRigaXImballoDiverso(IAmbiente Ambiente, RigaOrdine roOriginale, ImballiXArticolo ImballoCorrente, int NrImballiCorrente, decimal ScontoCorrente, ref decimal QtaResidua, ref int IdUltimaRigaInserita)
        {
            //Salvo la riga con le confezioni 
            
            IdUltimaRigaInserita = 0;
            // The row quantity is packages times pieces per package. For example, 2 cartons of 12
            // give 24.
            roOriginale.QuantitaImputata = ImballoCorrente.QtaXImballo * NrImballiCorrente;
            
            // The given discount becomes the first one and the other five are zeroed, so each
            // packaging row carries a single discount.
            roOriginale.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = ScontoCorrente;
            roOriginale.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = 0;
            roOriginale.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = 0;
            roOriginale.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = 0;
            roOriginale.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = 0;
            roOriginale.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = 0;
            roOriginale.CodiceImballo = ImballoCorrente.CodiceImballo1;
            roOriginale.IdImballo = ImballoCorrente.IdImballo;
            roOriginale.NrImballi = NrImballiCorrente; 
            Ambiente.DocumentoDAL.InsertRiga(roOriginale, ref IdUltimaRigaInserita);
            // The quantity just set is subtracted, so the residue can never go below zero for
            // whole packages counted with Math.Floor.
            QtaResidua = QtaResidua - roOriginale.QuantitaImputata;
        }

        /// <summary>
        /// Returns the first date, from the start date's day up to six days later, on which the
        /// round for the given point of sale is enabled. Only the date part of the start is kept.
        /// </summary>
        public static DateTime GetPrimoGiornoUtileXconsegna(IAmbiente Ambiente, DateTime DataDiPartenza, string CodicePuntoVendita, string CodiceGiroDiConsegna)
        {
            GiorniSettimanaAbilitati GiorniInCuiSiConsegna = Ambiente.LogisticaDAL.GetGiorniXGiro(Ambiente, CodicePuntoVendita, CodiceGiroDiConsegna);
            DateTime DataMin = DataDiPartenza.Date;
            // DateTime.MaxValue is the result when no weekday is enabled, because the switch is
            // then skipped.
            DateTime DataOut = DateTime.MaxValue;
            if (GiorniInCuiSiConsegna.IsAlmenoUnGiornoAbilitiato())
            {
                // Each case checks the start day first and then the following days in weekday
                // order, wrapping from Sunday (7) to Monday (1). The first enabled day wins.
                switch (DataDiPartenza.DayOfWeek)
                {

                    case DayOfWeek.Monday:
                        if (GiorniInCuiSiConsegna.IsAbilitato1)
                            DataOut = DataMin;
                        else if (GiorniInCuiSiConsegna.IsAbilitato2)
                            DataOut = DataMin.AddDays(1);
                        else if (GiorniInCuiSiConsegna.IsAbilitato3)
                            DataOut = DataMin.AddDays(2);
                        else if (GiorniInCuiSiConsegna.IsAbilitato4)
                            DataOut = DataMin.AddDays(3);
                        else if (GiorniInCuiSiConsegna.IsAbilitato5)
                            DataOut = DataMin.AddDays(4);
                        else if (GiorniInCuiSiConsegna.IsAbilitato6)
                            DataOut = DataMin.AddDays(5);
                        else if (GiorniInCuiSiConsegna.IsAbilitato7)
                            DataOut = DataMin.AddDays(6);
                        break;
                    case DayOfWeek.Tuesday:
                        if (GiorniInCuiSiConsegna.IsAbilitato2)
                            DataOut = DataMin;
                        else if (GiorniInCuiSiConsegna.IsAbilitato3)
                            DataOut = DataMin.AddDays(1);
                        else if (GiorniInCuiSiConsegna.IsAbilitato4)
                            DataOut = DataMin.AddDays(2);
                        else if (GiorniInCuiSiConsegna.IsAbilitato5)
                            DataOut = DataMin.AddDays(3);
                        else if (GiorniInCuiSiConsegna.IsAbilitato6)
                            DataOut = DataMin.AddDays(4);
                        else if (GiorniInCuiSiConsegna.IsAbilitato7)
                            DataOut = DataMin.AddDays(5);
                        else if (GiorniInCuiSiConsegna.IsAbilitato1)
                            DataOut = DataMin.AddDays(6);
                        break;
                    case DayOfWeek.Wednesday:
                        if (GiorniInCuiSiConsegna.IsAbilitato3)
                            DataOut = DataMin;
                        else if (GiorniInCuiSiConsegna.IsAbilitato4)
                            DataOut = DataMin.AddDays(1);
                        else if (GiorniInCuiSiConsegna.IsAbilitato5)
                            DataOut = DataMin.AddDays(2);
                        else if (GiorniInCuiSiConsegna.IsAbilitato6)
                            DataOut = DataMin.AddDays(3);
                        else if (GiorniInCuiSiConsegna.IsAbilitato7)
                            DataOut = DataMin.AddDays(4);
                        else if (GiorniInCuiSiConsegna.IsAbilitato1)
                            DataOut = DataMin.AddDays(5);
                        else if (GiorniInCuiSiConsegna.IsAbilitato2)
                            DataOut = DataMin.AddDays(6);
                        break;
                    // Example: a Thursday start with only Monday and Wednesday enabled checks 4,
                    // 5, 6 and 7 and finds 1, so it returns the following Monday, four days on.
                    case DayOfWeek.Thursday:
                        if (GiorniInCuiSiConsegna.IsAbilitato4)
                            DataOut = DataMin;
                        else if (GiorniInCuiSiConsegna.IsAbilitato5)
                            DataOut = DataMin.AddDays(1);
                        else if (GiorniInCuiSiConsegna.IsAbilitato6)
                            DataOut = DataMin.AddDays(2);
                        else if (GiorniInCuiSiConsegna.IsAbilitato7)
                            DataOut = DataMin.AddDays(3);
                        else if (GiorniInCuiSiConsegna.IsAbilitato1)
                            DataOut = DataMin.AddDays(4);
                        else if (GiorniInCuiSiConsegna.IsAbilitato2)
                            DataOut = DataMin.AddDays(5);
                        else if (GiorniInCuiSiConsegna.IsAbilitato3)
                            DataOut = DataMin.AddDays(6);
                        break;
                    case DayOfWeek.Friday:
                        if (GiorniInCuiSiConsegna.IsAbilitato5)
                            DataOut = DataMin;
                        else if (GiorniInCuiSiConsegna.IsAbilitato6)
                            DataOut = DataMin.AddDays(1);
                        else if (GiorniInCuiSiConsegna.IsAbilitato7)
                            DataOut = DataMin.AddDays(2);
                        else if (GiorniInCuiSiConsegna.IsAbilitato1)
                            DataOut = DataMin.AddDays(3);
                        else if (GiorniInCuiSiConsegna.IsAbilitato2)
                            DataOut = DataMin.AddDays(4);
                        else if (GiorniInCuiSiConsegna.IsAbilitato3)
                            DataOut = DataMin.AddDays(5);
                        else if (GiorniInCuiSiConsegna.IsAbilitato4)
                            DataOut = DataMin.AddDays(6);
                        break;
                    case DayOfWeek.Saturday:
                        if (GiorniInCuiSiConsegna.IsAbilitato6)
                            DataOut = DataMin;
                        else if (GiorniInCuiSiConsegna.IsAbilitato7)
                            DataOut = DataMin.AddDays(1);
                        else if (GiorniInCuiSiConsegna.IsAbilitato1)
                            DataOut = DataMin.AddDays(2);
                        else if (GiorniInCuiSiConsegna.IsAbilitato2)
                            DataOut = DataMin.AddDays(3);
                        else if (GiorniInCuiSiConsegna.IsAbilitato3)
                            DataOut = DataMin.AddDays(4);
                        else if (GiorniInCuiSiConsegna.IsAbilitato4)
                            DataOut = DataMin.AddDays(5);
                        else if (GiorniInCuiSiConsegna.IsAbilitato5)
                            DataOut = DataMin.AddDays(6);
                        break;
                    case DayOfWeek.Sunday:
                        if (GiorniInCuiSiConsegna.IsAbilitato7)
                            DataOut = DataMin;
                        else if (GiorniInCuiSiConsegna.IsAbilitato1)
                            DataOut = DataMin.AddDays(1);
                        else if (GiorniInCuiSiConsegna.IsAbilitato2)
                            DataOut = DataMin.AddDays(2);
                        else if (GiorniInCuiSiConsegna.IsAbilitato3)
                            DataOut = DataMin.AddDays(3);
                        else if (GiorniInCuiSiConsegna.IsAbilitato4)
                            DataOut = DataMin.AddDays(4);
                        else if (GiorniInCuiSiConsegna.IsAbilitato5)
                            DataOut = DataMin.AddDays(5);
                        else if (GiorniInCuiSiConsegna.IsAbilitato6)
                            DataOut = DataMin.AddDays(6);
                        break;
                }
            }
            // Because at least one day is enabled whenever the switch runs, every case finds a
            // match within seven days.
            return DataOut;
        }

        /// <summary>
        /// Tells whether dt's weekday is enabled in ggsa, with IsAbilitato1 for Monday through
        /// IsAbilitato7 for Sunday.
        /// </summary>
        public static bool IsGiornoUtilePerGiro(DateTime dt, GiorniSettimanaAbilitati ggsa)
        {
            bool r = false;
            if (ggsa.IsAlmenoUnGiornoAbilitiato())
            {
                switch (dt.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        r = ggsa.IsAbilitato1;
                        break;
                    case DayOfWeek.Tuesday:
                        r = ggsa.IsAbilitato2;
                        break;
                    case DayOfWeek.Wednesday:
                        r = ggsa.IsAbilitato3;
                        break;
                    case DayOfWeek.Thursday:
                        r = ggsa.IsAbilitato4;
                        break;
                    case DayOfWeek.Friday:
                        r = ggsa.IsAbilitato5;
                        break;
                    case DayOfWeek.Saturday:
                        r = ggsa.IsAbilitato6;
                        break;
                    case DayOfWeek.Sunday:
                        r = ggsa.IsAbilitato7;
                        break;
                }
            }
            else
            {
                // A round with no enabled day accepts every date. GetPrimoGiornoUtileXconsegna
                // instead returns DateTime.MaxValue in that case.
                r = true;
            }
            return r;
        }

        public static void InsertRigaNuovoArticolo(IAmbiente Ambiente, RigaNuovoArticolo rna)
        {
            Ambiente.DocumentoDAL.InsertRigaNuovoArticolo(rna);
        }

        /// <summary>
        /// Updates the row when DocumentoDAL reports it exists, and inserts it otherwise. The check
        /// and the write are two separate DAL calls.
        /// </summary>
        public static void InsertOrUpdateRigaNuovoArticolo(IAmbiente Ambiente, RigaNuovoArticolo rna)
        {
            if(Ambiente.DocumentoDAL.IsEsisteRigaNuovoArticolo(rna))
            {
                Ambiente.DocumentoDAL.UpdateRigaNuovoArticolo(rna);
            }
            else
            {
                Ambiente.DocumentoDAL.InsertRigaNuovoArticolo(rna);
            }
        }
        public static bool UpdateRigaNuovoArticolo(IAmbiente Ambiente, RigaNuovoArticolo rna)
        {
            return Ambiente.DocumentoDAL.UpdateRigaNuovoArticolo(rna);
        }
        /// <summary>
        /// Passes all filters straight to DocumentoDAL.GetRigheNuovoArticolo. The same applies to
        /// the two methods below.
        /// </summary>
        public static List<RigaNuovoArticolo> GetRigheNuovoArticolo(IAmbiente Ambiente, bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, int IdRiga)
        {
            return Ambiente.DocumentoDAL.GetRigheNuovoArticolo(IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc, IdRiga);
        }
        /// <summary>
        /// Always targets the rows identified by IdElaborazione, ProgressivoElaborazione and
        /// IdRiga, with false and a null document key, the same pattern the orphan cleanup above
        /// uses.
        /// </summary>
        public static void DeleteRigheNuovoArticolo(IAmbiente Ambiente, int IdElaborazione, int ProgressivoElaborazione, int IdRiga)
        {
            Ambiente.DocumentoDAL.DeleteRigheNuovoArticolo(false, IdElaborazione, ProgressivoElaborazione, null, IdRiga);
        }
        public static bool IsRigaConNuovoArticolo(IAmbiente Ambiente, int IdElaborazione, int ProgressivoElaborazione, int IdRiga)
        {
            return Ambiente.DocumentoDAL.IsRigaConNuovoArticolo(IdElaborazione, ProgressivoElaborazione, IdRiga);

        }
        /// <summary>
        /// Reads order rows with residue for the client, article, date range, colour and size
        /// through the shared Ambiente.ambienteCorrente, not through a passed environment. It then
        /// appends one totals row summing quantities and the first value of each value array.
        /// </summary>
        public static List<RigaOrdineRaggruppata> GetRigheOrdineConResiduo(Cliente cliente, Articolo articolo, DateTime dataDocumentoIniziale, DateTime dataDocumentoFinale, string CodiceColore, string CodiceTaglia)
        {
            //Prendo le righe
            List<RigaOrdineRaggruppata> listaRighe = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheOrdineConResiduo(cliente,
            articolo, dataDocumentoIniziale, dataDocumentoFinale, CodiceColore, CodiceTaglia);

            //Creo la riga RigaOrdineRaggruppata di totalizzazione delle quantità
            RigaOrdineRaggruppata totalizzazione = new RigaOrdineRaggruppata();
            // The totals row is marked with the grouped-article record type, so the final sort can
            // place it apart from the detail rows.
            totalizzazione.TipoRecord = (int)TipoRecordXListaArticoliRaggruppati.ArticoloRaggruppato;//1 è il valore della riga totalizzante
            //Creo tutte le varibili di calcolo
            decimal totImp = 0,
                totVal = 0,
                totSaldati = 0,
                totValSaldati = 0,
                totBoll = 0,
                totValBoll = 0,
                totPrepNonSped = 0,
                totValPrepNonSped = 0,
                totResDaPrep = 0,
                totValResDaPrep = 0,
                totValEvad = 0,
                totValAssegnata = 0,
                totAssegnata = 0;
            //Itero le righe
            if (!Ambiente.ambienteCorrente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS)
            {
                // When the parameter is off, only some rows are kept: mother rows of articles
                // handled by neither colour nor size, and child rows of articles handled by colour
                // or size. This stops a mother row and its children from both being counted.
                listaRighe = listaRighe.Where(x => (x.Riga.IsRigaMadre) && (!x.Riga.art.IsGestitoAColori && !x.Riga.art.IsGestitoATaglie) || ((x.Riga.IsRigaFiglia) && (x.Riga.art.IsGestitoAColori || x.Riga.art.IsGestitoATaglie))).ToList();
            }

            // Totals are built only from the rows left after the filter. An empty list gives a
            // totals row of zeros.
            foreach (var item in listaRighe)
            {
                totImp += item.Riga.QuantitaImputata;
                totSaldati += item.Riga.QuantitaSaldata;
                totBoll += item.Riga.QuantitaBollettata;
                totAssegnata += item.Riga.QuantitaAssegnata;
                totPrepNonSped += item.Riga.QuantitaPreparataMaNonSpedita;
                totResDaPrep += item.Riga.QuantitaResiduaDaPreparare;
                // Only index 0 of each value array is summed and written to the totals row.
                totVal += item.Riga.Valore[0];
                totValSaldati += item.Riga.ValoreQuantitaSaldata[0];
                totValBoll += item.Riga.ValoreQuantitaBollettata[0];
                totValPrepNonSped += item.Riga.ValoreQuantitaPreparataMaNonSpedita[0];
                totValResDaPrep += item.Riga.ValoreQuantitaResiduaDaPreparare[0];
                totValEvad += item.Riga.ValoreQuantitaEvadibile[0];
                totValAssegnata += item.Riga.ValoreQuantitaAssegnata[0];
            }
            //Valorizzo la riga totalizzante
            totalizzazione.Riga.QuantitaImputata = totImp;
            totalizzazione.Riga.QuantitaSaldata = totSaldati;
            totalizzazione.Riga.QuantitaBollettata = totBoll;
            totalizzazione.Riga.QuantitaPreparataMaNonSpedita = totPrepNonSped;
            totalizzazione.Riga.QuantitaResiduaDaPreparare = totResDaPrep;
            totalizzazione.Riga.QuantitaAssegnata = totAssegnata;
            totalizzazione.Riga.Valore[0] = totVal;
            totalizzazione.Riga.ValoreQuantitaSaldata[0] = totValSaldati;
            totalizzazione.Riga.ValoreQuantitaBollettata[0] = totValBoll;
            totalizzazione.Riga.ValoreQuantitaPreparataMaNonSpedita[0] = totValPrepNonSped;
            totalizzazione.Riga.ValoreQuantitaResiduaDaPreparare[0] = totValResDaPrep;
            totalizzazione.Riga.ValoreQuantitaAssegnata[0] = totValAssegnata;
            // The totals row carries the requested article, so it has an article even when no
            // detail row was read.
            totalizzazione.Riga.art = articolo;
            //Aggiungo anche la riga totalizzante alla lista delle righe
            listaRighe.Add(totalizzazione);
            // The list is sorted by TipoRecord from highest to lowest, so rows of higher record
            // types, the totals row among them, come before rows of lower types.
            if (listaRighe != null)
            {
                //Ritorno la lista ordinata per tipo riga discendente
                listaRighe = listaRighe.OrderByDescending(x => x.TipoRecord).ToList();
            }
            // The returned list always contains at least the totals row.
            return listaRighe;
        }
    }
}
