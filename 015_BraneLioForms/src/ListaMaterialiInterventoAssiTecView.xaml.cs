/*
 * Shows the material rows of a technical-assistance intervention as a sortable, bound list and
 * lets the user add, edit and delete them. The constructor binds a
 * ListaMaterialiInterventoAssiTecModel and builds two add buttons. One opens an article search
 * popup whose confirmed rows are written through the BLL. The other asks, over MessagingCenter,
 * for a picker of materials taken from transport documents linked to the call. Header handlers set
 * TipoOrdinamento and call Ordinamento, which replaces the model's filtered list with a sorted
 * copy. Cell commands arrive through Command, select the row and, for quantity cells, open a
 * numeric keypad whose confirmed value goes to InsertOrUpdateRigaMateriale as a row with the same
 * IdRiga and a type letter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BLL = Login.BraneLio.BLL;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaMaterialiInterventoAssiTecView : ContentView, IIdentity, IResponderView
    {
        /// <summary>
        /// View model shared with the XAML through BindingContext; every list operation in this
        /// view reads or replaces its ListViewItemsFilter.
        /// </summary>
        public ListaMaterialiInterventoAssiTecModel model;
        /// <summary>
        /// Intervention whose materials are shown; its ids key every BLL write and its IsEditabile
        /// flag gates the quantity edits and the single-row delete.
        /// </summary>
        private InterventoAssTec intervento;
        /// <summary>
        /// Rows handed in by the caller; read only by the first load posted from the constructor.
        /// </summary>
        private List<RigaMateriale> ListaMateriali;
        /// <summary>
        /// Row last chosen by a tap or a cell command; ItemSelected overwrites it and flags it
        /// isSelezionato.
        /// </summary>
        MaterialeInterventoAssiTecModel rigaMaterialeSelezionata;

        BraneLio.Forms.Garmeza.GestioneIntervento.Materiali.SceltaMaterialiDarigheDDTView sceltaMaterialiDarigheDDT;

        /// <summary>
        /// Current sort direction. It starts false, so the first sort set by a header click is
        /// descending, and it is kept when the user switches to a different header.
        /// </summary>
        public bool isOrdineCrescente = false;
        /// <summary>
        /// Sort code read by Ordinamento: 1 to 8 pick a column ascending, the same number negated
        /// sorts it descending, and any other value leaves the order unchanged.
        /// </summary>
        public int TipoOrdinamento = 0;

        public SuperButton sbGestione;


        public SuperButton sbAggiungiDaRicerca;

        public SuperButton sbAggiugniDaDocumenti;

        /// <summary>
        /// Constant identifier of this view, the same for every instance.
        /// </summary>
        public string MyMBId
        {
            get { return "ListaMaterialiInterventoAssiTecView"; }
        }

        /// <summary>
        /// Raised by Handle_FlowItemTapped with the tapped row as sender and null arguments, so
        /// subscribers must cast the sender to read the row.
        /// </summary>
        public event EventHandler rigaMaterialeSelezionataEvent;

        

        /// <summary>
        /// Set once in the constructor and appended to the MessagingCenter key, so the DDT-picker
        /// message reaches only subscribers registered with this conversation's key.
        /// </summary>
        public readonly Guid ConversationId;

        public ChiamataAssTec chiamata;


        /// <summary>
        /// InitializeComponent must run first so that bottoneAggiungiDaRicerca,
        /// bottoneAggiungiDaDocumenti and NrButton exist before the code below uses them, and the
        /// model is bound before the buttons set bindings that resolve against it.
        /// </summary>
        public ListaMaterialiInterventoAssiTecView(Guid conversationId, InterventoAssTec intervento, List<RigaMateriale> listaMateriali)
        {
            InitializeComponent();
            this.intervento = intervento;
            this.ListaMateriali = listaMateriali;
            this.ConversationId = conversationId;
            model = new ListaMaterialiInterventoAssiTecModel(this, intervento);
            BindingContext = model;


            #region Button Aggiungi

            // Search-based add button. Its visibility follows IsVisibileButtonAggiungi on the
            // model, the same property the documents button binds to, so both buttons show or hide
            // together.
            sbAggiungiDaRicerca = new SuperButton(1)
            {
                Stroke = Color.Black,
                StrokeThickness = 1,
                CornerRadius = 15,
                Margin = 0,
                WidthRequest = 190,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            sbAggiungiDaRicerca.FillColor = Color.FromHex("FFFFFF");
            sbAggiungiDaRicerca.FillColorAlert = Color.FromHex("00A9E4");
            sbAggiungiDaRicerca.Text1 = "Aggiungi da ricerca";

            sbAggiungiDaRicerca.SetBinding(SuperButton.IsVisibleProperty, "IsVisibileButtonAggiungi");

            sbAggiungiDaRicerca.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");

            // Each click builds a fresh popup and subscribes to its events, so the OK and close
            // handlers are attached to that popup instance only.
            sbAggiungiDaRicerca.Clicked += (sender, e) =>
            {
                var prasv = new PopUpRicercaArticoliSemplificataView(PopUpRicercaArticoliSemplificataView.TipoVisualizzazione.RicercaArticolo)
                {
                    WidthRequest = 800,
                    HeightRequest = 600
                };
                // OpenOldPopUp shows the search popup; both handlers below end with CloseOldPopUp.
                UtilityMvvm.PopUp.PopUpManager.OpenOldPopUp(prasv);

                // On OK, each filtered search row with a nonzero imputed, assigned, incoming or
                // prepared-but-unshipped quantity is written as a material row. For example, a row
                // with QuantitaAssegnata 2 and the other three at 0 is kept, while a row with all
                // four at 0 is skipped.
                prasv.eventoOk += (sender3, e3) =>
                {
                    foreach (var riga in prasv.grigliaSemplificataRicercaArticoloView.model.ListViewItemsFilter.Where(x => x.rigaOrdine.QuantitaImputata != 0 || x.rigaOrdine.QuantitaAssegnata != 0 || x.rigaOrdine.QuantitaInArrivo != 0 || x.rigaOrdine.QuantitaPreparataMaNonSpedita != 0).ToList())
                    {
                        // The article is reloaded from the DAL by its internal code instead of
                        // being taken from the search row.
                        Articolo art = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(riga.rigaOrdine.art.CodiceInterno);

                        // A new, unfilled Lotto instance is passed for every row added this way.
                        Lotto lotto = new Lotto();

                        // decimal.Parse throws on text that is not a number in the current
                        // culture, so each of the four en* fields of a kept row must hold a valid
                        // value before OK is pressed. The saved amounts come from these fields,
                        // not from the rigaOrdine quantities used by the filter.
                        decimal enQuantita = decimal.Parse(riga.enQuantita);
                        decimal enQuantitaReso = decimal.Parse(riga.enQuantitaReso);
                        decimal enQuantitaNonConforme = decimal.Parse(riga.enQuantitaNonConforme);
                        decimal enQuantitaGuasto = decimal.Parse(riga.enQuantitaGuasto);

                        // Writes under the intervention's IdElaborazione, ProgressivoElaborazione
                        // and record id; choosing between insert and update is left to the BLL
                        // call.
                        BLL.GestioneAssistenzaTecnica.InsertOrUpdateRigheMaterialeFromRigaNonDDT(Ambiente.ambienteCorrente,
                          intervento.IdElaborazione,
                          intervento.ProgressivoElaborazione,
                          intervento.PKRecord.Id,
                          art,
                          lotto,
                          enQuantita,
                          enQuantitaReso,
                          enQuantitaNonConforme,
                          enQuantitaGuasto);
                    }
                    // After all writes the rows are reloaded from storage and then sorted
                    // descending by id, so the sort runs on the fresh rows. The popup is closed
                    // and the delete control's visibility is recomputed last.
                    model.ReloadRighe();
                    TipoOrdinamento = -1;
                    Ordinamento();
                    UtilityMvvm.PopUp.PopUpManager.CloseOldPopUp();
                    model.SetEliminaVisibile();
                };

                // Closing without OK writes nothing.
                prasv.eventoChiudi += (sender3, e3) =>
                {
                    UtilityMvvm.PopUp.PopUpManager.CloseOldPopUp();
                };
            };
            bottoneAggiungiDaRicerca.Content = sbAggiungiDaRicerca;
            #endregion

            #region Button Documenti
            // Document-based add button, styled like the search button and bound to the same
            // visibility property.
            sbAggiugniDaDocumenti = new SuperButton(1)
            {
                Stroke = Color.Black,
                StrokeThickness = 1,
                CornerRadius = 15,
                Margin = 0,
                WidthRequest = 190,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            sbAggiugniDaDocumenti.FillColor = Color.FromHex("FFFFFF");
            sbAggiugniDaDocumenti.FillColorAlert = Color.FromHex("00A9E4");
            sbAggiugniDaDocumenti.Text1 = "Aggiungi da documenti";

            sbAggiugniDaDocumenti.SetBinding(SuperButton.IsVisibleProperty, "IsVisibileButtonAggiungi");

            sbAggiugniDaDocumenti.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");

            // Looks up the call by the intervention's IdChiamata and counts its DDT headers before
            // deciding what to open.
            sbAggiugniDaDocumenti.Clicked += (sender, e) =>
            {
                var chiamata = Ambiente.ambienteCorrente.AssistenzaTecnicaDAL.GetListaChiamate(null, null, null, null, null, null, model.intervento.IdChiamata, null).FirstOrDefault();
                // With at least one DDT header the choice is delegated over MessagingCenter. The
                // message key is the fixed prefix ApriSceltaMaterialeDaDDT followed by the
                // ConversationId Guid text, so a receiver must subscribe with exactly that
                // composed string.
                if (Ambiente.ambienteCorrente.AssistenzaTecnicaDAL.GetListaTestateDDTFromChiamata(chiamata.Id).Count() != 0)
                {
                    MessagingCenter.Send(new OpenSceltaRigheMaterialiDaDDTMessage(intervento, chiamata),
                        string.Format("ApriSceltaMaterialeDaDDT{0}", ConversationId));

                }
                else
                {
                    // With no documents, an error popup tells the user to add materials from
                    // search instead; its message text is set on the popup's model after it is
                    // opened.
                    var popErrore =
                        new PopUpMessaggioErroreView
                        {
                            WidthRequest = 400,
                            HeightRequest = 400
                        };
                    UtilityMvvm.PopUp.PopUpManager.OpenOldPopUp(popErrore);
                    popErrore.model.lbMessaggio = "Non sono presenti documenti associati alla chiamata. Aggiungere materiali da ricerca.";
                    // Dismissing the error only closes the popup; nothing is written.
                    popErrore.eventoChiudi += (sender1, e1) =>
                    {
                        UtilityMvvm.PopUp.PopUpManager.CloseOldPopUp();
                    };
                }
            };
            bottoneAggiungiDaDocumenti.Content = sbAggiugniDaDocumenti;
            #endregion

            // Sets the initial visibility of the two add buttons from the model state.
            model.SetBottoniAggiungiVisibili();



            // The first load is posted to the main thread because it fills bound collections and
            // changes button colours.
            Task.Factory.StartNew(() =>
            {
                Task.Delay(100);
                Device.BeginInvokeOnMainThread(() =>
                {
                    model.LoadData(ListaMateriali);
                    model.SetEliminaVisibile();

                    // NrButton is recorded as the active header and greyed, so a later click on a
                    // different header clears its highlight. TipoOrdinamento -1 then shows the
                    // highest IdRigaMAteriale first.
                    bPrevTipoOrdineSelected = NrButton;
                    NrButton.BackgroundColor = Color.FromHex("C0C0C0");
                    TipoOrdinamento = -1;
                    Ordinamento();
                });
            });


        }
        /// <summary>
        /// Accepts either a row model, as passed by SetMaterialeSelezionato, or a SuperListView, in
        /// which case its SelectedItem is used. It clears isSelezionato on every filtered row
        /// before flagging the chosen one, so at most one row stays flagged, then shows the
        /// management button and mirrors the row into matSel.
        /// </summary>
        private void ItemSelected(Object sender, ItemTappedEventArgs e)
        {
            rigaMaterialeSelezionata = (sender) as MaterialeInterventoAssiTecModel;

            foreach (MaterialeInterventoAssiTecModel materiale in model.ListViewItemsFilter)
            {
                materiale.isSelezionato = false;
            }

            if (sender is MaterialeInterventoAssiTecModel)
            {
                rigaMaterialeSelezionata = (sender) as MaterialeInterventoAssiTecModel;
            }
            else
            {
                rigaMaterialeSelezionata = ((sender) as SuperListView).SelectedItem as MaterialeInterventoAssiTecModel;
            }

            rigaMaterialeSelezionata.isSelezionato = true;

            this.model.IsVisibileButtonGestione = true;
            matSel = rigaMaterialeSelezionata;
        }

        /// <summary>
        /// Forwards the sender unchanged; ItemSelected decides from its type whether it is a row
        /// model or the list.
        /// </summary>
        private void SelettoreRiga_Pressed(Object sender, EventArgs e)
        {
            ItemSelected(sender, null);
        }

        /// <summary>
        /// Only records the tapped row and notifies subscribers; unlike ItemSelected it leaves the
        /// isSelezionato flags and the management button alone.
        /// </summary>
        private void Handle_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            rigaMaterialeSelezionata = e.Item as MaterialeInterventoAssiTecModel;

            if (rigaMaterialeSelezionataEvent != null)
            {
                this.rigaMaterialeSelezionataEvent(rigaMaterialeSelezionata, null);
            }
        }

        /// <summary>
        /// Header button that holds the grey highlight. It starts as a detached ButtonExt and is
        /// replaced by NrButton once the first load runs.
        /// </summary>
        ButtonExt bPrevTipoOrdineSelected = new ButtonExt();
        /// <summary>
        /// The eight header handlers share one pattern: a different header takes the grey highlight
        /// and keeps isOrdineCrescente, while the same header flips it. Example: from -1, clicking
        /// Codice gives -2; clicking Codice again flips to ascending and gives 2; then clicking
        /// Descrizione keeps ascending and gives 3.
        /// </summary>
        public void IdClicked(Object sender, EventArgs e)
        {

            if (bPrevTipoOrdineSelected != sender as ButtonExt)
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = sender as ButtonExt;
            }
            else
            {
                isOrdineCrescente = !isOrdineCrescente;
            }
            TipoOrdinamento = isOrdineCrescente ? 1 : -1;
            Ordinamento();
        }


        /// <summary>
        /// Sort code 2 or -2, for the Codice column.
        /// </summary>
        public void CodiceClicked(Object sender, EventArgs e)
        {

            if (bPrevTipoOrdineSelected != sender as ButtonExt)
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = sender as ButtonExt;
            }
            else
            {
                isOrdineCrescente = !isOrdineCrescente;
            }
            TipoOrdinamento = isOrdineCrescente ? 2 : -2;
            Ordinamento();
        }

        /// <summary>
        /// Sort code 3 or -3, for the Descrizione column.
        /// </summary>
        public void DescrizioneClicked(Object sender, EventArgs e)
        {

            if (bPrevTipoOrdineSelected != sender as ButtonExt)
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = sender as ButtonExt;
            }
            else
            {
                isOrdineCrescente = !isOrdineCrescente;
            }
            TipoOrdinamento = isOrdineCrescente ? 3 : -3;
            Ordinamento();
        }

        /// <summary>
        /// Sort code 4 or -4, for the UM column.
        /// </summary>
        public void UMClicked(Object sender, EventArgs e)
        {

            if (bPrevTipoOrdineSelected != sender as ButtonExt)
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = sender as ButtonExt;
            }
            else
            {
                isOrdineCrescente = !isOrdineCrescente;
            }
            TipoOrdinamento = isOrdineCrescente ? 4 : -4;
            Ordinamento();
        }

        /// <summary>
        /// Sort code 5 or -5, for the Quantita column.
        /// </summary>
        public void QuantitaClicked(Object sender, EventArgs e)
        {

            if (bPrevTipoOrdineSelected != sender as ButtonExt)
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = sender as ButtonExt;
            }
            else
            {
                isOrdineCrescente = !isOrdineCrescente;
            }
            TipoOrdinamento = isOrdineCrescente ? 5 : -5;
            Ordinamento();
        }
        /// <summary>
        /// Sort code 6 or -6, for the QuantitaReso column.
        /// </summary>
        public void QuantitaResoClicked(Object sender, EventArgs e)
        {

            if (bPrevTipoOrdineSelected != sender as ButtonExt)
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = sender as ButtonExt;
            }
            else
            {
                isOrdineCrescente = !isOrdineCrescente;
            }
            TipoOrdinamento = isOrdineCrescente ? 6 : -6;
            Ordinamento();
        }
        /// <summary>
        /// Sort code 7 or -7, for the QuantitaNonConforme column.
        /// </summary>
        public void QuantitaNonConformeClicked(Object sender, EventArgs e)
        {

            if (bPrevTipoOrdineSelected != sender as ButtonExt)
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = sender as ButtonExt;
            }
            else
            {
                isOrdineCrescente = !isOrdineCrescente;
            }
            TipoOrdinamento = isOrdineCrescente ? 7 : -7;
            Ordinamento();
        }

        /// <summary>
        /// Sort code 8 or -8, for the QuantitaGuasto column.
        /// </summary>
        public void QuantitaGuastoClicked(Object sender, EventArgs e)
        {

            if (bPrevTipoOrdineSelected != sender as ButtonExt)
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = sender as ButtonExt;
            }
            else
            {
                isOrdineCrescente = !isOrdineCrescente;
            }
            TipoOrdinamento = isOrdineCrescente ? 8 : -8;
            Ordinamento();
        }

        /// <summary>
        /// Replaces ListViewItemsFilter with a sorted copy instead of sorting in place, so each
        /// call assigns a new list to the model. OrderBy and OrderByDescending are stable, so rows
        /// with equal keys keep their previous relative order.
        /// </summary>
        public void Ordinamento()
        {
            switch (TipoOrdinamento)
            {
                case 1:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.IdRigaMAteriale).ToList();
                        break;
                    }
                case 2:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.Codice).ToList();
                        break;
                    }
                case 3:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.Descrizione).ToList();
                        break;
                    }
                case 4:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.UM).ToList();
                        break;
                    }
                case 5:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.Quantita).ToList();
                        break;
                    }
                case 6:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.QuantitaReso).ToList();
                        break;
                    }
                case 7:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.QuantitaNonConforme).ToList();
                        break;
                    }
                case 8:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.QuantitaGuasto).ToList();
                        break;
                    }
                case -1:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.IdRigaMAteriale).ToList();
                        break;
                    }
                case -2:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.Codice).ToList();
                        break;
                    }
                case -3:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.Descrizione).ToList();
                        break;
                    }
                case -4:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.UM).ToList();
                        break;
                    }
                case -5:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.Quantita).ToList();
                        break;
                    }
                case -6:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.QuantitaReso).ToList();
                        break;
                    }
                case -7:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.QuantitaNonConforme).ToList();
                        break;
                    }
                case -8:
                    {
                        model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.QuantitaGuasto).ToList();
                        break;
                    }

                // Zero, the field's initial value, and any code outside plus or minus one to eight
                // leave the list as it is.
                default:
                    {
                        break;
                    }

            }
        }

        Articolo _ArticoloSel;

        /// <summary>
        /// Selected article exposed as a property; each assignment raises a change notification
        /// through OnPropertyChanged.
        /// </summary>
        public Articolo ArticoloSel
        {
            get { return _ArticoloSel; }
            set
            {
                _ArticoloSel = value;
                OnPropertyChanged("");
            }
        }

        /// <summary>
        /// Entry point for commands raised by list cells. A Parameter that is not a row model, or a
        /// command name not listed, does nothing. Each quantity command first selects the row, so
        /// the keypad always edits the highlighted row.
        /// </summary>
        public void Command(object Sender, string Command, object Parameter)

        {
            // This local shadows the field of the same name; Command_selezionataCella stores it
            // into the field through SetMaterialeSelezionato.
            var rigaMaterialeSelezionata = Parameter as MaterialeInterventoAssiTecModel;
            if (rigaMaterialeSelezionata == null)
            {
                return;
            }

            switch (Command)
            {
                case "EliminaRiga":
                    {
                        Command_eliminaRiga(rigaMaterialeSelezionata);
                        break;
                    }
                case "SelezionataCella":
                    {
                        Command_selezionataCella(rigaMaterialeSelezionata);
                        break;
                    }
                case "QuantitaClicked":
                    {
                        Command_selezionataCella(rigaMaterialeSelezionata);
                        Command_quantitaClicked(rigaMaterialeSelezionata);
                        break;
                    }
                case "QuantitaResoClicked":
                    {
                        Command_selezionataCella(rigaMaterialeSelezionata);
                        Command_quantitaResoClicked(rigaMaterialeSelezionata);
                        break;
                    }
                case "QuantitaNonConformeClicked":
                    {
                        Command_selezionataCella(rigaMaterialeSelezionata);
                        Command_quantitaNonConformeClicked(rigaMaterialeSelezionata);
                        break;
                    }
                case "QuantitaGuastoClicked":
                    {
                        Command_selezionataCella(rigaMaterialeSelezionata);
                        Command_quantitaGuastoClicked(rigaMaterialeSelezionata);
                        break;
                    }


            }
        }

        /// <summary>
        /// Opens the keypad for the plain quantity. It returns early when the intervention is not
        /// editable, when the row is linked to a DDT row, or when its Quantita text is exactly "0"
        /// or "0.00".
        /// </summary>
        public void Command_quantitaClicked(MaterialeInterventoAssiTecModel rigaMaterialeSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            // A nonzero NumeroDocumento marks a row that refers to a DDT row; its quantities are
            // not editable from this view.
            if (rigaMaterialeSelezionata.rigaMateriale.PkRigaDDTDiRiferimento.NumeroDocumento != 0)
            {
                return;
            }

            if (rigaMaterialeSelezionata.Quantita == "0" || rigaMaterialeSelezionata.Quantita == "0.00")
            {
                return;
            }

            // The keypad opens prefilled with the row's current quantity text.
            var popTastierino = new PopUpTastierinoNumericoView(((MaterialeInterventoAssiTecModel)rigaMaterialeSelezionata).Quantita, true, false)
            {
                WidthRequest = 400,
                HeightRequest = 400
            };
            UtilityMvvm.PopUp.PopUpManager.OpenOldPopUp(popTastierino);

            // Conferma passes the typed value as sender. Text that fails decimal.TryParse returns
            // without saving and leaves the keypad open.
            popTastierino.Conferma += (sender, e) =>
            {
                decimal nuovaQuantita;
                if (!decimal.TryParse(sender as string, out nuovaQuantita))
                {
                    return;
                }
                // A fresh row is built instead of editing the selected one. It copies the article
                // codes and IdRiga, takes type S and the new quantity, and is passed by ref to
                // InsertOrUpdateRigaMateriale.
                RigaMateriale nuovaRiga = new RigaMateriale() { IdElaborazione = intervento.IdElaborazione, ProgressivoElaborazione = intervento.ProgressivoElaborazione };
                nuovaRiga.ArtPrelevato.CodiceInterno = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.CodiceInterno;
                nuovaRiga.ArtPrelevato.Codice = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.Codice;
                // The article's Descrizione is stored in DescrizioneArticoloCliente on the new
                // row.
                nuovaRiga.ArtPrelevato.DescrizioneArticoloCliente = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.Descrizione;
                nuovaRiga.IdRiga = rigaMaterialeSelezionata.rigaMateriale.IdRiga;
                nuovaRiga.Tipo = "S";
                nuovaRiga.Qta = nuovaQuantita;
                BLL.GestioneAssistenzaTecnica.InsertOrUpdateRigaMateriale(Ambiente.ambienteCorrente, ref nuovaRiga);

                // Same closing sequence as the search add: reload, sort descending by id, close
                // the keypad.
                model.ReloadRighe();
                TipoOrdinamento = -1;
                Ordinamento();
                UtilityMvvm.PopUp.PopUpManager.CloseOldPopUp();
            };
        }

        /// <summary>
        /// Same checks and flow as Command_quantitaClicked, applied to the QuantitaReso column and
        /// saved with type R.
        /// </summary>
        public void Command_quantitaResoClicked(MaterialeInterventoAssiTecModel rigaMaterialeSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaMaterialeSelezionata.rigaMateriale.PkRigaDDTDiRiferimento.NumeroDocumento != 0)
            {
                return;
            }

            if (((MaterialeInterventoAssiTecModel)rigaMaterialeSelezionata).QuantitaReso == "0" || ((MaterialeInterventoAssiTecModel)rigaMaterialeSelezionata).QuantitaReso == "0.00")
            {
                return;
            }

            var popTastierino = new PopUpTastierinoNumericoView(((MaterialeInterventoAssiTecModel)rigaMaterialeSelezionata).QuantitaReso, true, false)
            {
                WidthRequest = 400,
                HeightRequest = 400
            };
            UtilityMvvm.PopUp.PopUpManager.OpenOldPopUp(popTastierino);

            popTastierino.Conferma += (sender, e) =>
            {
                decimal nuovaQuantitaReso;
                if (!decimal.TryParse(sender as string, out nuovaQuantitaReso))
                {
                    return;
                }
                RigaMateriale nuovaRiga = new RigaMateriale() { IdElaborazione = intervento.IdElaborazione, ProgressivoElaborazione = intervento.ProgressivoElaborazione };
                nuovaRiga.ArtPrelevato.CodiceInterno = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.CodiceInterno;
                nuovaRiga.ArtPrelevato.Codice = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.Codice;
                nuovaRiga.ArtPrelevato.DescrizioneArticoloCliente = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.Descrizione;
                nuovaRiga.IdRiga = rigaMaterialeSelezionata.rigaMateriale.IdRiga;
                nuovaRiga.Tipo = "R";
                nuovaRiga.Qta = nuovaQuantitaReso;
                BLL.GestioneAssistenzaTecnica.InsertOrUpdateRigaMateriale(Ambiente.ambienteCorrente, ref nuovaRiga);

                model.ReloadRighe();
                TipoOrdinamento = -1;
                Ordinamento();
                UtilityMvvm.PopUp.PopUpManager.CloseOldPopUp();
            };
        }

        /// <summary>
        /// Same checks and flow as Command_quantitaClicked, applied to the QuantitaNonConforme
        /// column and saved with type N.
        /// </summary>
        public void Command_quantitaNonConformeClicked(MaterialeInterventoAssiTecModel rigaMaterialeSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaMaterialeSelezionata.rigaMateriale.PkRigaDDTDiRiferimento.NumeroDocumento != 0)
            {
                return;
            }

            if (((MaterialeInterventoAssiTecModel)rigaMaterialeSelezionata).QuantitaNonConforme == "0" || ((MaterialeInterventoAssiTecModel)rigaMaterialeSelezionata).QuantitaNonConforme == "0.00")
            {
                return;
            }

            var popTastierino = new PopUpTastierinoNumericoView(((MaterialeInterventoAssiTecModel)rigaMaterialeSelezionata).QuantitaNonConforme, true, false)
            {
                WidthRequest = 400,
                HeightRequest = 400
            };
            UtilityMvvm.PopUp.PopUpManager.OpenOldPopUp(popTastierino);

            popTastierino.Conferma += (sender, e) =>
            {
                decimal nuovaQuantitaNonConforme;
                if (!decimal.TryParse(sender as string, out nuovaQuantitaNonConforme))
                {
                    return;
                }
                RigaMateriale nuovaRiga = new RigaMateriale() { IdElaborazione = intervento.IdElaborazione, ProgressivoElaborazione = intervento.ProgressivoElaborazione };
                nuovaRiga.ArtPrelevato.CodiceInterno = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.CodiceInterno;
                nuovaRiga.ArtPrelevato.Codice = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.Codice;
                nuovaRiga.ArtPrelevato.DescrizioneArticoloCliente = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.Descrizione;
                nuovaRiga.IdRiga = rigaMaterialeSelezionata.rigaMateriale.IdRiga;
                nuovaRiga.Tipo = "N";
                nuovaRiga.Qta = nuovaQuantitaNonConforme;
                BLL.GestioneAssistenzaTecnica.InsertOrUpdateRigaMateriale(Ambiente.ambienteCorrente, ref nuovaRiga);

                model.ReloadRighe();
                TipoOrdinamento = -1;
                Ordinamento();
                UtilityMvvm.PopUp.PopUpManager.CloseOldPopUp();
            };
        }

        /// <summary>
        /// Same checks and flow as Command_quantitaClicked, applied to the QuantitaGuasto column
        /// and saved with type G.
        /// </summary>
        public void Command_quantitaGuastoClicked(MaterialeInterventoAssiTecModel rigaMaterialeSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaMaterialeSelezionata.rigaMateriale.PkRigaDDTDiRiferimento.NumeroDocumento != 0)
            {
                return;
            }

            if (((MaterialeInterventoAssiTecModel)rigaMaterialeSelezionata).QuantitaGuasto == "0" || ((MaterialeInterventoAssiTecModel)rigaMaterialeSelezionata).QuantitaGuasto == "0.00")
            {
                return;
            }

            var popTastierino = new PopUpTastierinoNumericoView(((MaterialeInterventoAssiTecModel)rigaMaterialeSelezionata).QuantitaGuasto, true, false)
            {
                WidthRequest = 400,
                HeightRequest = 400
            };
            UtilityMvvm.PopUp.PopUpManager.OpenOldPopUp(popTastierino);

            popTastierino.Conferma += (sender, e) =>
            {
                decimal nuovaQuantitaGuasto;
                if (!decimal.TryParse(sender as string, out nuovaQuantitaGuasto))
                {
                    return;
                }
                RigaMateriale nuovaRiga = new RigaMateriale() { IdElaborazione = intervento.IdElaborazione, ProgressivoElaborazione = intervento.ProgressivoElaborazione };
                nuovaRiga.ArtPrelevato.CodiceInterno = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.CodiceInterno;
                nuovaRiga.ArtPrelevato.Codice = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.Codice;
                nuovaRiga.ArtPrelevato.DescrizioneArticoloCliente = rigaMaterialeSelezionata.rigaMateriale.ArtPrelevato.Descrizione;
                nuovaRiga.IdRiga = rigaMaterialeSelezionata.rigaMateriale.IdRiga;
                nuovaRiga.Tipo = "G";
                nuovaRiga.Qta = nuovaQuantitaGuasto;
                BLL.GestioneAssistenzaTecnica.InsertOrUpdateRigaMateriale(Ambiente.ambienteCorrente, ref nuovaRiga);

                model.ReloadRighe();
                TipoOrdinamento = -1;
                Ordinamento();
                UtilityMvvm.PopUp.PopUpManager.CloseOldPopUp();
            };
        }

        /// <summary>
        /// Removes one row through the model only when the intervention is editable. It then
        /// restores the descending-id order and recomputes whether the bulk delete control is
        /// shown.
        /// </summary>
        public void Command_eliminaRiga(MaterialeInterventoAssiTecModel rigaMaterialeSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }
            model.EliminaRiga(rigaMaterialeSelezionata);
            TipoOrdinamento = -1;
            Ordinamento();
            model.SetEliminaVisibile();


        }

        /// <summary>
        /// The model clears the other rows' selection first, then this row is flagged and routed
        /// through SetMaterialeSelezionato, so ItemSelected also updates matSel and shows the
        /// management button.
        /// </summary>
        public void Command_selezionataCella(MaterialeInterventoAssiTecModel rigaMaterialeSelezionata)
        {
            model.DeselezionaTuttiTranneElemento(rigaMaterialeSelezionata);
            rigaMaterialeSelezionata.isSelezionato = true;
            SetMaterialeSelezionato(rigaMaterialeSelezionata);
        }

        /// <summary>
        /// Public mirror of the selected row, written only by ItemSelected.
        /// </summary>
        public MaterialeInterventoAssiTecModel matSel;

        /// <summary>
        /// Stores the row, then calls ItemSelected with the row as sender so that the row-model
        /// branch is taken.
        /// </summary>
        public void SetMaterialeSelezionato(MaterialeInterventoAssiTecModel materiale)
        {
            this.rigaMaterialeSelezionata = materiale;
            ItemSelected(materiale, null);
        }

        /// <summary>
        /// Deletes each row in the filtered list through the model, then hides the bulk delete
        /// control. Unlike Command_eliminaRiga, it runs regardless of IsEditabile and does not
        /// re-sort.
        /// </summary>
        public void Elimina_Clicked(Object sender, EventArgs e)
        {
            foreach (MaterialeInterventoAssiTecModel riga in model.ListViewItemsFilter)
            {
                model.EliminaRiga(riga);
            }

            model.isEliminaRigheMaterialeVisibile = false;
        }
    }
}
