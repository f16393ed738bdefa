/*
 * Lets the user pick DDT documents from a call, then pick material rows from them, and records the
 * chosen quantities as material rows of an intervention. Two child views share one panel. The DDT
 * list reports single selection, check changes and select-all toggles. The detail view loads rows
 * for the keys chosen here and reports row selection, plus counts that drive the Confirm button.
 * Each list-side event rebuilds the two tab buttons through CreaBloccoSuperBottoni and then
 * restyles them, so styling must come after the rebuild. Confirm and Close each raise a C# event
 * and send a MessagingCenter message tagged with this instance's ConversationId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.Garmeza.GestioneIntervento.Materiali;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;

namespace BraneLio.Forms.Garmeza.GestioneIntervento.Materiali
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SceltaMaterialiDarigheDDTView : ContentView, IIdentity
    {
        /// <summary>
        /// Used as BindingContext; its properties drive the tab texts and the visibility of the
        /// detail tab and the Confirm button through the bindings set in this class.
        /// </summary>
        public SceltaMaterialiDarigheDDTModel model;
        /// <summary>
        /// Replaced on each CreaBloccoSuperBottoni call, so any reference taken before a rebuild
        /// points at a button that is no longer shown.
        /// </summary>
        private SuperButton sbListaDDT;
        private SuperButton sbDettaglioRigheDDT;
        private RigheDDTPerSceltaMaterialiView righeDDTPerSceltaMaterialiView;
        /// <summary>
        /// The single DDT currently picked in the list, or null; the detail tab uses it only when
        /// neither select-all nor any check is active.
        /// </summary>
        private RigheDDTPerSceltaMaterialiCellModel DDTSelezionato;
        private DettaglioRigheDDTPerSceltaMaterialiView dettaglioRigheDDTPerSceltaMaterialiView;
        private DettaglioRigheDDTPerSceltaMaterialiCellModel RigaDDTSelezionata;
        private List<TestataDocumento> listaTestateDocumenti;
        /// <summary>
        /// Key of the last DDT selected. It stays set after the selection is cleared, so the list
        /// tab still counts as chosen and the detail tab can still load it.
        /// </summary>
        public ChiaveDocumento PkDDT;
        public string codiceArticolo;
        public InterventoAssTec intervento;

        public string MyMBId => "PopUpSceltaMaterialiDaRigheDDTView";

        /// <summary>
        /// A new value for each instance, appended to the MessagingCenter message names, so a
        /// subscriber that knows it receives only this view's Confirm and Close messages.
        /// </summary>
        public readonly Guid ConversationId = Guid.NewGuid();

        public event EventHandler eventoChiudi;
        public event EventHandler eventoOk;

        public SceltaMaterialiDarigheDDTView(InterventoAssTec intervento, ChiamataAssTec chiamata)
        {
            InitializeComponent();
            this.intervento = intervento;
            // The model is created before BindingContext is set and before the buttons that bind
            // to its properties.
            model = new SceltaMaterialiDarigheDDTModel(this);
            BindingContext = model;

            // The list view is built from the call and the detail view from the intervention; all
            // handlers are attached before either view is added to the panel.
            righeDDTPerSceltaMaterialiView = new RigheDDTPerSceltaMaterialiView(chiamata);
            righeDDTPerSceltaMaterialiView.DDTSelezionato += DDTSelezionatoChanged;
            righeDDTPerSceltaMaterialiView.SelezionaTuttiIDDT += TuttiDDTSelezionati;
            righeDDTPerSceltaMaterialiView.DeselezionaTuttiIDDT += DDTDeselezionati;
            righeDDTPerSceltaMaterialiView.DTTChecked += CheckDDTCambiato;
            dettaglioRigheDDTPerSceltaMaterialiView = new DettaglioRigheDDTPerSceltaMaterialiView(intervento);
            dettaglioRigheDDTPerSceltaMaterialiView.rigaDDTSelezionato += RigaDDTSelezionataChanged;
            dettaglioRigheDDTPerSceltaMaterialiView.SetBottoneConfermaVisibile += SetBottoneVisibile;
            dettaglioRigheDDTPerSceltaMaterialiView.SelezionaTuttiIMateriali += TuttiMaterialiSelezionati;
            dettaglioRigheDDTPerSceltaMaterialiView.DeselezionaTuttiIMateriali += MaterialiDeselezionati;
            ContentDDTPanel.Add(righeDDTPerSceltaMaterialiView);
            ContentDDTPanel.Add(dettaglioRigheDDTPerSceltaMaterialiView);

            var chiudi = BloccoSuperBottoni.Tab(ChiudiClicked, null, "lbChiudi");
            bottoneChiudi.Content = chiudi;
            var conferma = BloccoSuperBottoni.Tab(ConfermaClicked, null, "lbConferma");
            // Confirm stays bound to the model flag, so the handlers show or hide it by writing
            // IsButtonConfermaVisibile rather than touching the button itself.
            conferma.SetBinding(IsVisibleProperty, "IsButtonConfermaVisibile");
            bottoneConferma.Content = conferma;

            // The tab buttons must exist before any child event fires, because the handlers write
            // to sbListaDDT and sbDettaglioRigheDDT directly. The list panel is opened first.
            ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
            ContentDDTPanel.Open(righeDDTPerSceltaMaterialiView);
        }

        /// <summary>
        /// With e null, a cell of either kind becomes the current selection for its level; with a
        /// non-null e, that level is cleared. A sender of any other type, null included, changes
        /// nothing.
        /// </summary>
        private void ItemSelezionatoLista(object sender, EventArgs e)
        {
            if (sender is RigheDDTPerSceltaMaterialiCellModel)
            {
                if(e==null)
                    DDTSelezionato = sender as RigheDDTPerSceltaMaterialiCellModel;
                else                
                    DDTSelezionato = null;
            }
            if (sender is DettaglioRigheDDTPerSceltaMaterialiCellModel)
            {
                if (e == null)
                    RigaDDTSelezionata = sender as DettaglioRigheDDTPerSceltaMaterialiCellModel;
                else
                    RigaDDTSelezionata = null;
            }
        }

        public void ListaDDT_Clicked(object sender, EventArgs e)
        {
            // The list counts as chosen when a DDT key is stored, select-all is on, or at least
            // one DDT is checked. Otherwise the list tab gets a prompt and the detail tab is
            // hidden.
            if(PkDDT != default(ChiaveDocumento) || righeDDTPerSceltaMaterialiView.model.isSelezionaTuttiIsOn  || righeDDTPerSceltaMaterialiView.listaDDTCheckAttivo.Count != 0)
            {
                model.IsButtonConfermaVisibile = false;
                // With e null and the current selection as sender, the DDT selection stays as it
                // is.
                ItemSelezionatoLista(DDTSelezionato, null);
                model.IsDettaglioRigheDDTVisibile = true;
                // The buttons are rebuilt before being recoloured; colouring them first would
                // change the instances that are about to be discarded.
                ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
                sbListaDDT.FillColor = Xamarin.Forms.Color.FromHex("00A9E4");
                sbDettaglioRigheDDT.FillColor = Xamarin.Forms.Color.FromHex("FFFFFF");
                ContentDDTPanel.Open(righeDDTPerSceltaMaterialiView);
                return;

            }
            else
            {
                model.IsButtonConfermaVisibile = false;
                sbListaDDT.isAlert = true;
                sbListaDDT.FillColorAlert = Xamarin.Forms.Color.FromHex("00A9E4");
                model.sbLista_Text2 = "Selezionare un DDT";
                sbListaDDT.style2 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
                model.IsDettaglioRigheDDTVisibile = false;
                ItemSelezionatoLista(DDTSelezionato, null);
                ContentDDTPanel.Open(righeDDTPerSceltaMaterialiView);
            }
            return;
        }

        /// <summary>
        /// Opens the detail panel and loads its rows from the first source that applies: every DDT
        /// of the list when select-all is on, then the checked DDTs, then the selected DDT, then
        /// the stored key. If none applies, the panel opens without a new load.
        /// </summary>
        public void DettaglioRigheDDT_Clicked(object sender, EventArgs e)
        {
            sbDettaglioRigheDDT.isAlert = false;
            sbDettaglioRigheDDT.FillColor = Xamarin.Forms.Color.FromHex("00A9E4");
            sbListaDDT.FillColor = Xamarin.Forms.Color.FromHex("FFFFFF");
            model.sbDettaglioRighe_Text2 = "";
            ItemSelezionatoLista(DDTSelezionato, null);
            ContentDDTPanel.Open(dettaglioRigheDDTPerSceltaMaterialiView);
            if (righeDDTPerSceltaMaterialiView.model.isSelezionaTuttiIsOn)
            {
                List<ChiaveDocumento> listPkDDT = new List<ChiaveDocumento>();
                // With select-all on, keys come from the list model's header collection rather
                // than from the checks, so unchecked DDTs are included.
                listaTestateDocumenti = righeDDTPerSceltaMaterialiView.model.ltD;
                foreach (TestataDocumento ddt in listaTestateDocumenti)
                {
                    listPkDDT.Add(ddt.PkDocDefinitivo);
                }
                dettaglioRigheDDTPerSceltaMaterialiView.model.LoadDatiMultiSelezione(listPkDDT, intervento);
                return;
            }
            else
            {
                if (righeDDTPerSceltaMaterialiView.listaDDTCheckAttivo.Count != 0)
                {
                    List<ChiaveDocumento> listPkDDT = new List<ChiaveDocumento>();
                    foreach (RigheDDTPerSceltaMaterialiCellModel cellModelSelezionata in righeDDTPerSceltaMaterialiView.listaDDTCheckAttivo)
                    {
                        ChiaveDocumento PkDocDdt = new ChiaveDocumento();
                        // The key is rebuilt from the cell's text fields. int.Parse throws
                        // FormatException when Anno or Numero is not a whole number: for example,
                        // Numero "15" gives 15, but an empty text throws.
                        PkDocDdt = new ChiaveDocumento(cellModelSelezionata.Causale, int.Parse(cellModelSelezionata.Anno),int.Parse(cellModelSelezionata.Numero));
                        listPkDDT.Add(PkDocDdt);
                    }
                    dettaglioRigheDDTPerSceltaMaterialiView.model.LoadDatiMultiSelezione(listPkDDT, intervento);
                    return;
                }
                // Reached only with no "select all" and no checks, so the selected DDT is used,
                // or the stored DDT key when nothing is selected.
                if (DDTSelezionato != null)
                    dettaglioRigheDDTPerSceltaMaterialiView.model.LoadDati(DDTSelezionato.testataDocumento.PkDocDefinitivo, intervento);
                else if (PkDDT != default(ChiaveDocumento))
                    dettaglioRigheDDTPerSceltaMaterialiView.model.LoadDati(PkDDT, intervento);
                return;
            }
        }

        /// <summary>
        /// Writes the entered quantities into each chosen DDT row and stores the row as material of
        /// the intervention, then reports success through eventoOk and a MessagingCenter message.
        /// </summary>
        public void ConfermaClicked(object sender, EventArgs e)
        {
            List<DettaglioRigheDDTPerSceltaMaterialiCellModel> RigheDDTMaterialiSX = new List<DettaglioRigheDDTPerSceltaMaterialiCellModel>();
            List<DettaglioRigheDDTPerSceltaMaterialiCellModel> RigheDDTReso = new List<DettaglioRigheDDTPerSceltaMaterialiCellModel>();
            List<DettaglioRigheDDTPerSceltaMaterialiCellModel> RigheDDTNonConformi = new List<DettaglioRigheDDTPerSceltaMaterialiCellModel>();
            List<DettaglioRigheDDTPerSceltaMaterialiCellModel> RigheDDTGuasti = new List<DettaglioRigheDDTPerSceltaMaterialiCellModel>();
            List<DettaglioRigheDDTPerSceltaMaterialiCellModel> listaRigheDa = new List<DettaglioRigheDDTPerSceltaMaterialiCellModel>();
            // With select-all materials on, every row of the filtered list is processed, including
            // rows whose quantities are all zero.
            if (dettaglioRigheDDTPerSceltaMaterialiView.model.isSelezionaTuttiIMaterialiOn)
            {
                listaRigheDa = dettaglioRigheDDTPerSceltaMaterialiView.model.ListViewItemsFilter;
            }
            else
            {
                // Otherwise a row is taken once for each of its four quantities that is nonzero.
                RigheDDTMaterialiSX = dettaglioRigheDDTPerSceltaMaterialiView.model.ListViewItemsFilter.Where(x => x.QtaRiga != 0).ToList();
                RigheDDTReso = dettaglioRigheDDTPerSceltaMaterialiView.model.ListViewItemsFilter.Where(x => x.QuantitaReso != 0).ToList();
                RigheDDTNonConformi = dettaglioRigheDDTPerSceltaMaterialiView.model.ListViewItemsFilter.Where(x => x.QuantitaNonConforme != 0).ToList();
                RigheDDTGuasti = dettaglioRigheDDTPerSceltaMaterialiView.model.ListViewItemsFilter.Where(x => x.QuantitaGuasto != 0).ToList();
                // Concat keeps repeats. A row with QtaRiga 2 and QuantitaReso 1 appears twice in
                // the list, so it goes through the loop twice.
                listaRigheDa = RigheDDTMaterialiSX.Concat(RigheDDTReso).Concat(RigheDDTNonConformi).Concat(RigheDDTGuasti).ToList();
            }
            
            foreach (DettaglioRigheDDTPerSceltaMaterialiCellModel rigaDDT in listaRigheDa)
            {
                // Only nonzero values are copied, so a zero leaves that used quantity on the row
                // as it was.
                if(rigaDDT.QtaRiga != 0)
                    rigaDDT.rigaDDT.QtaUtilizzata = rigaDDT.QtaRiga;
                if(rigaDDT.QuantitaReso != 0)
                    rigaDDT.rigaDDT.QtaUtilizzataXReso = rigaDDT.QuantitaReso;
                if (rigaDDT.QuantitaNonConforme != 0)
                    rigaDDT.rigaDDT.QtaUtilizzataXNonConforme = rigaDDT.QuantitaNonConforme;
                if (rigaDDT.QuantitaGuasto != 0)
                    rigaDDT.rigaDDT.QtaUtilizzataXGuasto = rigaDDT.QuantitaGuasto;
                // Each pass saves the row under the intervention's elaboration id, progressive
                // number and record id, together with the document the row comes from.
                GestioneAssistenzaTecnica.InsertOrUpdateRigheMaterialeFromRigaDDT(Ambiente.ambienteCorrente, intervento.IdElaborazione, intervento.ProgressivoElaborazione, intervento.PKRecord.Id, rigaDDT.DocProvenienza, rigaDDT.rigaDDT);
            }

            if(eventoOk != null)
            {
                 eventoOk.Invoke(null, null);
            }
            // The message name is a fixed prefix plus ConversationId; the sender is an empty
            // string and carries no data.
            Xamarin.Forms.MessagingCenter.Send<string>(string.Empty, $"ConfermaSceltaMaterialiDaDDT{ConversationId}");

        }

        /// <summary>
        /// The detail view passes a count as sender: a positive count shows Confirm, and zero or
        /// less hides it (3 shows, 0 hides). The unboxing cast throws InvalidCastException if
        /// sender is not a boxed int.
        /// </summary>
        private void SetBottoneVisibile(object sender, EventArgs e)
        {
            if((int)sender > 0)
                model.IsButtonConfermaVisibile = true;
            else
                model.IsButtonConfermaVisibile = false;
        }

        /// <summary>
        /// When the sender is a DDT cell, its key is stored, the detail tab is shown and marked
        /// with a load prompt. Any other sender hides the detail tab but leaves PkDDT and the list
        /// tab text unchanged.
        /// </summary>
        private void DDTSelezionatoChanged(object sender, EventArgs e)
        {
            DDTSelezionato = sender as RigheDDTPerSceltaMaterialiCellModel;
            if (DDTSelezionato != null)
            {
                this.PkDDT = DDTSelezionato.testataDocumento.PkDocDefinitivo;
                model.IsDettaglioRigheDDTVisibile = true;
                ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
                model.sbLista_Text2 = DDTSelezionato.testataDocumento.PkDocDefinitivo.ToString();
                sbListaDDT.isAlert = false;
                sbListaDDT.FillColor = Xamarin.Forms.Color.FromHex("00A9E4");
                sbDettaglioRigheDDT.isAlert = true;
                sbDettaglioRigheDDT.FillColorAlert = Xamarin.Forms.Color.FromHex("C0C0C0");
                model.sbDettaglioRighe_Text2 = "Carica articoli";
                sbDettaglioRigheDDT.style2 = StyleHelper.GetStileFromCodice("labelGenericaRossa");
                return;
            }
            else
            {
                model.IsDettaglioRigheDDTVisibile = false;
                return;
            }
        }

        /// <summary>
        /// Select-all on the list shows the detail tab and prompts a load. No key is stored,
        /// because DettaglioRigheDDT_Clicked reads the list's own select-all flag.
        /// </summary>
        private void TuttiDDTSelezionati(object sender, EventArgs e)
        {
            model.IsDettaglioRigheDDTVisibile = true;      
            ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
            model.sbLista_Text2 = "Tutti i DDT";
            sbListaDDT.isAlert = false;
            sbListaDDT.FillColor = Xamarin.Forms.Color.FromHex("00A9E4");
            sbDettaglioRigheDDT.isAlert = true;
            sbDettaglioRigheDDT.FillColorAlert = Xamarin.Forms.Color.FromHex("C0C0C0");
            model.sbDettaglioRighe_Text2 = "Carica articoli";
            sbDettaglioRigheDDT.style2 = StyleHelper.GetStileFromCodice("labelGenericaRossa");
        }

        private void DDTDeselezionati(object sender, EventArgs e)
        {
            
            DDTSelezionato = null;
            model.IsDettaglioRigheDDTVisibile = false;
            // Clears the list model's select-all flag, so ListaDDT_Clicked and
            // DettaglioRigheDDT_Clicked stop treating every DDT as chosen.
            this.righeDDTPerSceltaMaterialiView.model.isSelezionaTuttiIsOn = false;
            ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
            sbListaDDT.isAlert = true;
            sbListaDDT.FillColorAlert = Xamarin.Forms.Color.FromHex("00A9E4");
            model.sbLista_Text2 = "Selezionare un DDT";
            sbListaDDT.style2 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
        }

        /// <summary>
        /// Runs after each check change. An empty checked list hides the detail tab and flags the
        /// list tab; a non-empty one shows the detail tab with a load prompt.
        /// </summary>
        private void CheckDDTCambiato(object sender, EventArgs e)
        {
            if (righeDDTPerSceltaMaterialiView.listaDDTCheckAttivo.Count() == 0)
            {

                model.IsDettaglioRigheDDTVisibile = false;

                ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
                model.sbLista_Text2 = "Selezionare DTT";
                sbListaDDT.style2 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
                sbListaDDT.isAlert = true;
                sbListaDDT.FillColorAlert = Xamarin.Forms.Color.FromHex("00A9E4");
            }
            else
            {
                model.IsDettaglioRigheDDTVisibile = true;
                ContentSuperBottoni.Content = CreaBloccoSuperBottoni();
                model.sbLista_Text2 = "DDT selezionati";
                sbListaDDT.isAlert = false;
                sbListaDDT.FillColor = Xamarin.Forms.Color.FromHex("00A9E4");
                sbDettaglioRigheDDT.isAlert = true;
                sbDettaglioRigheDDT.FillColorAlert = Xamarin.Forms.Color.FromHex("C0C0C0");
                model.sbDettaglioRighe_Text2 = "Carica articoli";
                sbDettaglioRigheDDT.style2 = StyleHelper.GetStileFromCodice("labelGenericaRossa");
            }
        }

        /// <summary>
        /// Turning on select-all materials shows Confirm at once, since ConfermaClicked then takes
        /// every filtered row.
        /// </summary>
        private void TuttiMaterialiSelezionati(object sender, EventArgs e)
        {
            model.IsButtonConfermaVisibile = true;
            model.sbDettaglioRighe_Text2 = "Tutti i materiali";
            sbListaDDT.FillColor = Xamarin.Forms.Color.FromHex("FFFFFF");
            sbDettaglioRigheDDT.FillColor = Xamarin.Forms.Color.FromHex("00A9E4");
        }

        /// <summary>
        /// Hides Confirm and flags the detail tab with an alert; the prompt text is written through
        /// sbLista_Text2, which is bound to the list tab's second line.
        /// </summary>
        private void MaterialiDeselezionati(object sender, EventArgs e)
        {
            model.IsButtonConfermaVisibile = false;
            model.sbLista_Text2 = "Selezionare materiale";
            sbDettaglioRigheDDT.style2 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
            sbDettaglioRigheDDT.isAlert = true;
            sbDettaglioRigheDDT.FillColorAlert = Xamarin.Forms.Color.FromHex("00A9E4");
        }

        /// <summary>
        /// When the sender is a row cell, its article code is recorded and select-all materials is
        /// turned off, so ConfermaClicked goes back to taking only rows with nonzero quantities.
        /// Any other sender clears codiceArticolo.
        /// </summary>
        private void RigaDDTSelezionataChanged(object sender, EventArgs e)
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
        /// Closes without saving anything: raises eventoChiudi and sends the close message for this
        /// ConversationId.
        /// </summary>
        private void ChiudiClicked(object sender, EventArgs e)
        {
            if (eventoChiudi != null)
            {
                eventoChiudi.Invoke(null, null);
            }
            Xamarin.Forms.MessagingCenter.Send<string>(string.Empty, $"ChiudiSceltaMaterialiDaDDT{ConversationId}");
       
        }
    

        /// <summary>
        /// Creates new tab buttons on every call and overwrites both fields. Each tab's second text
        /// line is bound to a model property by name, and the detail tab's visibility is bound to
        /// IsDettaglioRigheDDTVisibile.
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
