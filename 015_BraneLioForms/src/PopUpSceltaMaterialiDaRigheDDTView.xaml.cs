/*
 * Lets the user pick materials from the rows of one or more transport documents (DDT) and copy
 * them into an intervention. A two-tab strip switches between the DDT list view and the DDT
 * row-detail view. Handlers react to DDT selection, select-all, check changes, cleared searches
 * and row selection by updating model flags, tab subtitles and alert colours.
 * DettaglioRigheDDT_Clicked loads detail rows for a single DDT, all DDTs or the checked DDTs.
 * ConfermaClicked writes the entered quantities into each chosen row and saves it for the
 * intervention. It then raises eventoOk.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpSceltaMaterialiDaRigheDDTView : ContentView, IIdentity
    {
        #region Campi
        /// <summary>
        /// Holds the bound state: IsButtonConfermaVisibile, IsDettaglioRigheDDTVisibile and the tab
        /// subtitles sbLista_Text2 and sbDettaglioRighe_Text2, whose property names are used as
        /// binding paths in CreaBloccoSuperBottoni.
        /// </summary>
        public PopUpSceltaMaterialiDaRigheDDTModel model;
        /// <summary>
        /// Both tab buttons are reassigned each time CreaBloccoSuperBottoni runs, so colours and
        /// alerts must be set after a rebuild to land on the buttons being shown.
        /// </summary>
        SuperButton sbListaDDT;
        SuperButton sbDettaglioRigheDDT;
        RigheDDTPerSceltaMaterialiView righeDDTPerSceltaMaterialiView;
        /// <summary>
        /// The DDT currently picked in the list. DDTSelezionato_Changed sets it and
        /// RicercaDDT_Pulita clears it; DettaglioRigheDDT_Clicked prefers it over PkDDT for a
        /// single-DDT load.
        /// </summary>
        RigheDDTPerSceltaMaterialiCellModel DDTSelezionato;
        DettaglioRigheDDTPerSceltaMaterialiView dettaglioRigheDDTPerSceltaMaterialiView;
        /// <summary>
        /// The detail row last picked. RigaDDTSelezionata_Changed and ItemSelezionatoLista assign
        /// it.
        /// </summary>
        DettaglioRigheDDTPerSceltaMaterialiCellModel RigaDDTSelezionata;
        /// <summary>
        /// Headers taken from the list view's ltD when all DDTs are selected, and used to build the
        /// multi-DDT key list.
        /// </summary>
        List<TestataDocumento> listaTestateDocumenti;
        /// <summary>
        /// Key of the chosen DDT. When it is non-null, ListaDDT_Clicked takes the branch that shows
        /// the detail tab even with nothing checked. RicercaDDT_Pulita does not reset it.
        /// </summary>
        public ChiaveDocumento PkDDT;
        /// <summary>
        /// Code of the selected detail row, or null when the selection is cleared.
        /// </summary>
        public string codiceArticolo;
        /// <summary>
        /// Passed to the detail loads. ConfermaClicked reads its IdElaborazione,
        /// ProgressivoElaborazione and PKRecord.Id for each saved row.
        /// </summary>
        public InterventoAssTec intervento;
        #endregion
        #region Proprietà
        /// <summary>
        /// Fixed identifier returned to satisfy IIdentity.
        /// </summary>
        public string MyMBId { get { return "PopUpSceltaMaterialiDaRigheDDTView"; } }
        #endregion
        #region Eventi
        /// <summary>
        /// Both events are raised with a null sender and null arguments, so subscribers can only
        /// react to the fact that they fired.
        /// </summary>
        public event EventHandler eventoChiudi;
        public event EventHandler eventoOk;
        #endregion
        #region Metodi
        /// <summary>
        /// With e null, the selection field that matches the sender's type is assigned; with e
        /// non-null, it is cleared. Callers here pass the current DDTSelezionato with null. That
        /// reassigns the same value, or changes nothing when it is null, because both type tests
        /// fail on null.
        /// </summary>
        void ItemSelezionatoLista(Object sender, EventArgs e)
        {
            if (sender is RigheDDTPerSceltaMaterialiCellModel)
            {
                if (e == null)
                {
                    DDTSelezionato = sender as RigheDDTPerSceltaMaterialiCellModel;
                }
                else
                {
                    DDTSelezionato = null;
                }
            }
            if (sender is DettaglioRigheDDTPerSceltaMaterialiCellModel)
            {
                if (e == null)
                {
                    RigaDDTSelezionata = sender as DettaglioRigheDDTPerSceltaMaterialiCellModel;
                }
                else
                {
                    RigaDDTSelezionata = null;
                }
            }
        }
        /// <summary>
        /// The detail tab is enabled when there is a stored key, select-all is on, or at least one
        /// DDT is checked. Otherwise the list tab is put in alert asking for a DDT. Both branches
        /// hide the confirm button and reopen the list view.
        /// </summary>
        public void ListaDDT_Clicked(object sender, EventArgs e)
        {
            if (PkDDT != null || (righeDDTPerSceltaMaterialiView.model.isSelezionaTuttiIsOn) || righeDDTPerSceltaMaterialiView.listaDDTCheckAttivo.Count != 0)
            {
                model.IsButtonConfermaVisibile = false;
                ItemSelezionatoLista(DDTSelezionato, null);
                model.IsDettaglioRigheDDTVisibile = true;
                // The strip is rebuilt before the colours below, so they apply to the newly
                // created buttons.
                ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
                sbListaDDT.FillColor = Color.FromHex("00A9E4");
                sbDettaglioRigheDDT.FillColor = Color.FromHex("FFFFFF");
                ContentDDTPanel.Open(righeDDTPerSceltaMaterialiView);
            }
            else
            {
                model.IsButtonConfermaVisibile = false;
                sbListaDDT.isAlert = true;
                sbListaDDT.FillColorAlert = Color.FromHex("00A9E4");
                model.sbLista_Text2 = "Selezionare un DDT";
                sbListaDDT.style2 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
                model.IsDettaglioRigheDDTVisibile = false;
                ItemSelezionatoLista(DDTSelezionato, null);
                ContentDDTPanel.Open(righeDDTPerSceltaMaterialiView);
            }
        }
        /// <summary>
        /// Highlights the detail tab, opens the detail view and loads rows. Select-all takes
        /// priority, then checked DDTs, then the single selected DDT or PkDDT.
        /// </summary>
        public void DettaglioRigheDDT_Clicked(object sender, EventArgs e)
        {
            sbDettaglioRigheDDT.isAlert = false;
            sbDettaglioRigheDDT.FillColor = Color.FromHex("00A9E4");
            sbListaDDT.FillColor = Color.FromHex("FFFFFF");
            model.sbDettaglioRighe_Text2 = "";
            ItemSelezionatoLista(DDTSelezionato, null);
            ContentDDTPanel.Open(dettaglioRigheDDTPerSceltaMaterialiView);
            
            if (righeDDTPerSceltaMaterialiView.model.isSelezionaTuttiIsOn)
            {
                // Collects the final document key of every listed header, so each DDT in the list
                // contributes its rows.
                List<ChiaveDocumento> ltd = new List<ChiaveDocumento>();
                listaTestateDocumenti = righeDDTPerSceltaMaterialiView.model.ltD;
                foreach (var item in listaTestateDocumenti)
                {
                    ltd.Add(item.PkDocDefinitivo);
                }
                dettaglioRigheDDTPerSceltaMaterialiView.model.LoadDatiMultiSelezione(ltd, intervento);

            }               
            else if (righeDDTPerSceltaMaterialiView.listaDDTCheckAttivo.Count != 0)
            {
                List<ChiaveDocumento> ltd = new List<ChiaveDocumento>();
                foreach (var item in righeDDTPerSceltaMaterialiView.listaDDTCheckAttivo)
                {
                    ChiaveDocumento chiaveDocumento = new ChiaveDocumento();
                    // Year and number arrive as strings and are parsed with Int32.Parse, which
                    // throws FormatException on non-numeric text and OverflowException on values
                    // beyond int range.
                    chiaveDocumento = new ChiaveDocumento(item.Causale, Int32.Parse(item.Anno), Int32.Parse(item.Numero));
                    ltd.Add(chiaveDocumento);
                }
                dettaglioRigheDDTPerSceltaMaterialiView.model.LoadDatiMultiSelezione(ltd, intervento);
            }
            else
            {
                // This path reads DDTSelezionato.testataDocumento when a DDT is selected through
                // DDTSelezionato_Changed, and PkDDT otherwise.
                dettaglioRigheDDTPerSceltaMaterialiView.model.LoadDati(DDTSelezionato != null ? DDTSelezionato.testataDocumento.PkDocDefinitivo : PkDDT, intervento);
            }



        }
        /// <summary>
        /// Chooses which detail rows to copy, stores their non-zero quantities on the underlying
        /// DDT row, and saves each one for the intervention.
        /// </summary>
        public void ConfermaClicked(object sender, EventArgs e)
        {
            List<DettaglioRigheDDTPerSceltaMaterialiCellModel> listaRigheMaterialiDaCopiare = new List<DettaglioRigheDDTPerSceltaMaterialiCellModel>();
            List<DettaglioRigheDDTPerSceltaMaterialiCellModel> listaConQtaDaRiga = new List<DettaglioRigheDDTPerSceltaMaterialiCellModel>();
            List<DettaglioRigheDDTPerSceltaMaterialiCellModel> listaConQtaDaLabel52 = new List<DettaglioRigheDDTPerSceltaMaterialiCellModel>();
            List<DettaglioRigheDDTPerSceltaMaterialiCellModel> listaConQtaDaLabel55 = new List<DettaglioRigheDDTPerSceltaMaterialiCellModel>();
            List<DettaglioRigheDDTPerSceltaMaterialiCellModel> listaConQtaDaLabel56 = new List<DettaglioRigheDDTPerSceltaMaterialiCellModel>();
            if (dettaglioRigheDDTPerSceltaMaterialiView.model.isSelezionaTuttiIMaterialiOn)
            {
                // With select-all materials on, every filtered row is copied, including rows whose
                // quantities are all zero.
                listaRigheMaterialiDaCopiare = dettaglioRigheDDTPerSceltaMaterialiView.model.ListViewItemsFilter;
            }
            else
            {
                // Rows are gathered with one query per quantity column and then concatenated. A
                // row with non-zero values in two columns appears twice, for example QtaRiga 3 and
                // QuantitaReso 1, and is handled twice by the loop below.
                var confermaRighe_QtaRiga =
                    from righeConQtaRiga in dettaglioRigheDDTPerSceltaMaterialiView.model.ListViewItemsFilter
                    where righeConQtaRiga.QtaRiga != 0
                    select righeConQtaRiga;
                listaConQtaDaRiga = confermaRighe_QtaRiga.ToList();
                var confermaRighe_QtaNonReso =
                    from righeConQtaReso in dettaglioRigheDDTPerSceltaMaterialiView.model.ListViewItemsFilter
                    where righeConQtaReso.QuantitaReso != 0
                    select righeConQtaReso;
                listaConQtaDaLabel52 = confermaRighe_QtaNonReso.ToList();
                var confermaRighe_QtaNonConforme =
                    from righeConQtaNonConforme in dettaglioRigheDDTPerSceltaMaterialiView.model.ListViewItemsFilter
                    where righeConQtaNonConforme.QuantitaNonConforme != 0
                    select righeConQtaNonConforme;
                listaConQtaDaLabel55 = confermaRighe_QtaNonConforme.ToList();
                var confermaRighe_QtaGuasto =
                    from righeConQtaGuasto in dettaglioRigheDDTPerSceltaMaterialiView.model.ListViewItemsFilter
                    where righeConQtaGuasto.QuantitaGuasto != 0
                    select righeConQtaGuasto;
                listaConQtaDaLabel56 = confermaRighe_QtaGuasto.ToList();
                listaRigheMaterialiDaCopiare = listaConQtaDaRiga.Concat(listaConQtaDaLabel52).Concat(listaConQtaDaLabel55).Concat(listaConQtaDaLabel56).ToList();
            }

            // Only non-zero quantities overwrite the matching field on rigaDDT; a zero leaves
            // whatever value the field already held.
            foreach (var RigheMaterialiDaCopiare in listaRigheMaterialiDaCopiare)
            {
                if (RigheMaterialiDaCopiare.QtaRiga != 0)
                {
                    RigheMaterialiDaCopiare.rigaDDT.QtaUtilizzata = RigheMaterialiDaCopiare.QtaRiga;
                }
                if (RigheMaterialiDaCopiare.QuantitaReso != 0)
                {
                    RigheMaterialiDaCopiare.rigaDDT.QtaUtilizzataXReso = RigheMaterialiDaCopiare.QuantitaReso;
                }
                if (RigheMaterialiDaCopiare.QuantitaNonConforme != 0)
                {
                    RigheMaterialiDaCopiare.rigaDDT.QtaUtilizzataXNonConforme = RigheMaterialiDaCopiare.QuantitaNonConforme;
                }
                if (RigheMaterialiDaCopiare.QuantitaGuasto != 0)
                {
                    RigheMaterialiDaCopiare.rigaDDT.QtaUtilizzataXGuasto = RigheMaterialiDaCopiare.QuantitaGuasto;
                }
                // Saves the row against the intervention's identifiers, together with its source
                // document.
                GestioneAssistenzaTecnica.InsertOrUpdateRigheMaterialeFromRigaDDT(Ambiente.ambienteCorrente, intervento.IdElaborazione, intervento.ProgressivoElaborazione, intervento.PKRecord.Id, RigheMaterialiDaCopiare.DocProvenienza, RigheMaterialiDaCopiare.rigaDDT);
            }
            // Raised only after every chosen row has been saved.
            if (eventoOk != null)
            {
                eventoOk(null, null);
            }
        }
        /// <summary>
        /// The sender is the number of selected rows, boxed as an int; any other sender type makes
        /// the cast throw. For example, 0 hides the confirm button and 2 shows it.
        /// </summary>
        private void SetBottoneVisibile(Object sender, EventArgs e)
        {
            int numeroRigheSelezionate = ((int)sender);
            if (numeroRigheSelezionate > 0)
            {
                model.IsButtonConfermaVisibile = true;
            }
            else
            {
                model.IsButtonConfermaVisibile = false;
            }
        }
        /// <summary>
        /// The 'as' cast turns a sender of any other type into null, which hides the detail tab. A
        /// valid pick stores its key in PkDDT and shows that key in the list tab's subtitle.
        /// </summary>
        void DDTSelezionato_Changed(object sender, EventArgs e)
        {
            DDTSelezionato = sender as RigheDDTPerSceltaMaterialiCellModel;
            if (DDTSelezionato != null)
            {
                PkDDT = DDTSelezionato.testataDocumento.PkDocDefinitivo;
                model.IsDettaglioRigheDDTVisibile = true;
                // The rebuild comes first, so the alert styling below targets the buttons now
                // displayed.
                ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
                model.sbLista_Text2 = DDTSelezionato.testataDocumento.PkDocDefinitivo.ToString();
                sbListaDDT.isAlert = false;
                sbListaDDT.FillColor = Color.FromHex("00A9E4");
                sbDettaglioRigheDDT.isAlert = true;
                sbDettaglioRigheDDT.FillColorAlert = Color.FromHex("C0C0C0");
                model.sbDettaglioRighe_Text2 = "Carica articoli";
                sbDettaglioRigheDDT.style2 = StyleHelper.GetStileFromCodice("labelGenericaRossa");
            }
            else
            {
                model.IsDettaglioRigheDDTVisibile = false;
            }
        }
        /// <summary>
        /// Same styling as a single pick, but PkDDT is left unchanged. The later detail load relies
        /// on the list view's isSelezionaTuttiIsOn flag instead.
        /// </summary>
        void TuttiIDDT_Selezionati(object sender, EventArgs e)
        {
            model.IsDettaglioRigheDDTVisibile = true;
            ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
            model.sbLista_Text2 = "Tutti i DDT";
            sbListaDDT.isAlert = false;
            sbListaDDT.FillColor = Color.FromHex("00A9E4");
            sbDettaglioRigheDDT.isAlert = true;
            sbDettaglioRigheDDT.FillColorAlert = Color.FromHex("C0C0C0");
            model.sbDettaglioRighe_Text2 = "Carica articoli";
            sbDettaglioRigheDDT.style2 = StyleHelper.GetStileFromCodice("labelGenericaRossa");
        }
        /// <summary>
        /// Clears the single selection and the select-all flag, hides the detail tab and puts the
        /// list tab back into its alert.
        /// </summary>
        void RicercaDDT_Pulita(object sender2, EventArgs e2)
        {
            DDTSelezionato = null;
            model.IsDettaglioRigheDDTVisibile = false;
            righeDDTPerSceltaMaterialiView.model.isSelezionaTuttiIsOn = false;
            ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
            sbListaDDT.isAlert = true;
            sbListaDDT.FillColorAlert = Color.FromHex("00A9E4");
            model.sbLista_Text2 = "Selezionare un DDT";
            sbListaDDT.style2 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
        }
        /// <summary>
        /// Driven by the number of checked DDTs: zero hides the detail tab and asks for a
        /// selection. Any other count enables the detail tab and marks it with the hint to load
        /// articles.
        /// </summary>
        void CheckDDT_Cambiati(object sender2, EventArgs e2)
        {
            if (righeDDTPerSceltaMaterialiView.listaDDTCheckAttivo.Count() == 0)
            {
                model.IsDettaglioRigheDDTVisibile = false;
                ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
                model.sbLista_Text2 = "Selezionare DTT";
                sbListaDDT.style2 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
                sbListaDDT.isAlert = true;
                sbListaDDT.FillColorAlert = Color.FromHex("00A9E4");
            }
            else
            {
                model.IsDettaglioRigheDDTVisibile = true;
                ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
                model.sbLista_Text2 = "DDT selezionati";
                sbListaDDT.isAlert = false;
                sbListaDDT.FillColor = Color.FromHex("00A9E4");
                sbDettaglioRigheDDT.isAlert = true;
                sbDettaglioRigheDDT.FillColorAlert = Color.FromHex("C0C0C0");
                model.sbDettaglioRighe_Text2 = "Carica articoli";
                sbDettaglioRigheDDT.style2 = StyleHelper.GetStileFromCodice("labelGenericaRossa");
            }
        }
        /// <summary>
        /// Shows the confirm button and marks the detail tab as covering all materials.
        /// ConfermaClicked copies every filtered row only when the detail model's
        /// isSelezionaTuttiIMaterialiOn flag is set.
        /// </summary>
        void TuttiIMateriali_Selezionati(object sender, EventArgs e)
        {
            model.IsButtonConfermaVisibile = true;
            model.sbDettaglioRighe_Text2 = "Tutti i materiali";
            sbListaDDT.FillColor = Color.FromHex("FFFFFF");
            sbDettaglioRigheDDT.FillColor = Color.FromHex("00A9E4");
        }
        /// <summary>
        /// Hides the confirm button and sets the detail tab's alert styling after the material
        /// search is cleared.
        /// </summary>
        void RicercaMateriali_Pulita(object sender, EventArgs e)
        {
            model.IsButtonConfermaVisibile = false;
            model.sbLista_Text2 = "Selezionare materiale";
            sbDettaglioRigheDDT.style2 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
            sbDettaglioRigheDDT.isAlert = true;
            sbDettaglioRigheDDT.FillColorAlert = Color.FromHex("00A9E4");
        }
        /// <summary>
        /// Picking a single row turns off the select-all-materials flag, so ConfermaClicked
        /// switches back to copying only rows with non-zero quantities.
        /// </summary>
        void RigaDDTSelezionata_Changed(object sender, EventArgs e)
        {
            RigaDDTSelezionata = sender as DettaglioRigheDDTPerSceltaMaterialiCellModel;
            if (RigaDDTSelezionata != null)
            {
                codiceArticolo = RigaDDTSelezionata.Codice;
                dettaglioRigheDDTPerSceltaMaterialiView.model.isSelezionaTuttiIMaterialiOn = false;
                model.sbDettaglioRighe_Text2 = string.Empty;
            }
            else
            {
                codiceArticolo = null;
            }
        }
        /// <summary>
        /// Only notifies subscribers; closing the popup is up to them.
        /// </summary>
        void ChiudiClicked(object sender, EventArgs e)
        {
            if (eventoChiudi != null)
            {
                eventoChiudi(null, null);
            }
        }
        #endregion
    
        /// <summary>
        /// Creates the two tab buttons, binds the detail tab's visibility to
        /// IsDettaglioRigheDDTVisibile, and returns them as one row. Callers assign the result to
        /// ContentSuperBottoni.Content and then style the buttons now held in the fields.
        /// </summary>
        View CreaBloccoSuperBottoni()
        {
            sbListaDDT = BloccoSuperBottoni.Tab(ListaDDT_Clicked, TranslateHelper.GetLabel(this, "ListaDDT"), "sbLista_Text2");
            sbDettaglioRigheDDT = BloccoSuperBottoni.Tab(DettaglioRigheDDT_Clicked, TranslateHelper.GetLabel(this, "DettaglioRigheDDT"), "sbDettaglioRighe_Text2");
            sbDettaglioRigheDDT.SetBinding(IsVisibleProperty, "IsDettaglioRigheDDTVisibile");
            return BloccoSuperBottoni.Riga(sbListaDDT, sbDettaglioRigheDDT);
        }
    }
}
