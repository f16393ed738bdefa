/*
 * Lets the user pick gift articles for one promotion row and counts the cartons chosen against
 * that row's QtaOmaggio. LoadListaRighe runs in the constructor and again from SearchCommand and
 * ClearCommand. Each load clears the list, queries articles and wraps each one in a cell with its
 * own plus and minus commands. The plus and minus commands change a row's quantity by its minimum
 * pack and recount the total across all rows. Assigning that total toggles the confirm button and
 * every cell's plus button, while the helper methods switch the loading or no-results panel.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static Login.BraneLio.BLL.GestioneUtility;

namespace BraneLio.Forms.PopUpMvvm.RicercaArticoliXPromo
{
    public class RicercaArticoliXPromoPopUpViewModel : PopUpBaseViewModel
    {
        /// <summary>
        /// Promotion row given at construction: RigaPromo supplies the default type and group
        /// filters, and QtaOmaggio is the carton target.
        /// </summary>
        private RigheOrdineXRigaPromozione _rigaPromozione;
        private decimal _numberCartoniInseriti;
        private string _searchCriteria;
        private bool _isOpenPannelloCaricamento;
        private bool _isLoading;
        private bool _isVisibleConferma;
        private string _labelIndicatore;

        #region Property

        public ObservableCollection<CellRicercaArticoliViewModel> ListArticoli { get; set; } = new ObservableCollection<CellRicercaArticoliViewModel>();

        public string SearchCriteria
        {
            get => _searchCriteria;
            set
            {
                _searchCriteria = value;
                RaisePropertyChanged();
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged();
            }
        }

        public bool IsOpenPannelloCaricamento
        {
            get => _isOpenPannelloCaricamento;
            set
            {
                _isOpenPannelloCaricamento = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Every assignment, including the reset to 0 on each load, also refreshes
        /// MessageCartoniTotali (which embeds this value) and recomputes the plus-button visibility
        /// of all cells.
        /// </summary>
        public decimal NumberCartoniInseriti {
            get => _numberCartoniInseriti;
            set
            {
                _numberCartoniInseriti = value;
                RaisePropertyChanged();
                RaisePropertyChanged("MessageCartoniTotali");

                SetForzaInvisibilitaAumentoQta();
            }
        }

        public bool IsVisibleConferma
        {
            get => _isVisibleConferma;
            set
            {
                _isVisibleConferma = value;
                RaisePropertyChanged();
            }
        }

        public string LabelIndicatore
        {
            get => _labelIndicatore;
            set
            {
                _labelIndicatore = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Costruttore

        /// <summary>
        /// The first load starts before the commands are assigned, and the default size is 600 by
        /// 550.
        /// </summary>
        public RicercaArticoliXPromoPopUpViewModel(RigheOrdineXRigaPromozione rigaPromozione, int width = 600, int height = 550)
        {
            _rigaPromozione = rigaPromozione;
            WidthRequest = width;
            HeightRequest = height;

            LoadListaRighe();

            SearchCommand = new Command(LoadListaRighe);
            ClearCommand = new Command(() =>
            {
                SearchCriteria = string.Empty;
                LoadListaRighe();
            });
        }
        #endregion

        #region [eventi]
       
        /// <summary>
        /// Callers do not await this async void method, so the constructor returns before the list
        /// is filled. Only the delay yields, because the article query below is synchronous.
        /// </summary>
        private async void LoadListaRighe()
        {
            //Mostro schermo di caricamento
            SetState_IsCaricamentoDati(true);

            //Metto un minimo di pausa per permettere di visualizzare in modo corretto il caricamento
            await System.Threading.Tasks.Task.Delay(150);

            ListArticoli.Clear();

            var parametri = new ParametriXRicercaArticolo();
            // With no search text, only the promo's type and group filter the query, each added
            // just when its code is valued. If neither is valued, no filter is set.
            if (string.IsNullOrWhiteSpace(SearchCriteria))
            {
                //imposto i parametri della RigaPromo
                if (Utility.IsCodiceValorizzato(_rigaPromozione.RigaPromo.CodiceTipoArticolo))
                {
                    parametri.CodiceTipoArticolo = new ParametroRicercaStringa(_rigaPromozione.RigaPromo.CodiceTipoArticolo, TipoRicercaStringa.EsattaMaiuscMinusc);
                }
                if (Utility.IsCodiceValorizzato(_rigaPromozione.RigaPromo.CodiceGruppoArticolo))
                {
                    parametri.CodiceGruppo = new ParametroRicercaStringa(_rigaPromozione.RigaPromo.CodiceGruppoArticolo, TipoRicercaStringa.EsattaMaiuscMinusc);
                }               
            }
            else
            {
                // With search text, an article matches when its code or description contains the
                // text. It is still limited to the promo's article type, which here is applied
                // without the valued-code check.
                parametri.CodiceOR = new ParametroRicercaStringa(SearchCriteria, TipoRicercaStringa.Contiene);
                parametri.DescrizioneOR = new ParametroRicercaStringa(SearchCriteria, TipoRicercaStringa.Contiene);
                parametri.CodiceTipoArticolo = new ParametroRicercaStringa(_rigaPromozione.RigaPromo.CodiceTipoArticolo, TipoRicercaStringa.EsattaMaiuscMinusc);
            }

            var listArticoli =  GestioneArticolo.GetListaArticoliAvanzata(Ambiente.ambienteCorrente, parametri, Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProprietaEstese, "APP", Ambiente.ambienteCorrente.UtenteCorrente.userCulture);
            // The list is passed by ref and reshaped for variant parents only when the order
            // setting IsActiveListingConPadriVarianti equals "1".
            GestioneArticolo.ModificaListaXPadriVarianti(Ambiente.ambienteCorrente, ref listArticoli, GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveListingConPadriVarianti") == "1");

            foreach (var articolo in listArticoli )
            {
                var rigaOrdine = new RigaOrdine();
                // Each article gets a new RigaOrdine filled without pricing, and the cell wraps
                // that row.
                GestioneDocumento.PopolaRigaDaArticolo_NoPrezzatura(Ambiente.ambienteCorrente, ref rigaOrdine, articolo, 0);
                
                var cellRicercaArticoliVM = new CellRicercaArticoliViewModel(rigaOrdine, string.Empty);
                // The lambdas capture this cell, so each row's buttons change only that row's
                // quantity.
                cellRicercaArticoliVM.PiuCommand = new Command(() => RigaOrdine_Piu(cellRicercaArticoliVM));
                cellRicercaArticoliVM.MenoCommand = new Command(() => RigaOrdine_Meno(cellRicercaArticoliVM));
                ListArticoli.Add(cellRicercaArticoliVM);
            }

            // Resetting to 0 goes through the setter, so right after a load the confirm button
            // shows only if QtaOmaggio is 0.
            NumberCartoniInseriti = 0;

            // TotalArticoli is computed and has no setter, so it has to be announced by hand after
            // the list changes.
            RaisePropertyChanged("TotalArticoli");
            RaisePropertyChanged("MessageCartoniTotali");

            // An empty result keeps the panel open with the no-results text instead of closing it.
            if (ListArticoli.Any())
            {
                SetState_IsCaricamentoDati(false);
            }
            else
            {
                SetState_IsListaVuota();
            }
        }

        /// <summary>
        /// Adds one minimum pack to the row and then recounts from scratch. Each row with a nonzero
        /// quantity adds quantity divided by its own minimum pack. For example, 12 units with pack
        /// 6 plus 4 units with pack 4 give 2 + 1 = 3 cartons.
        /// </summary>
        private void RigaOrdine_Piu(CellRicercaArticoliViewModel selectedCell)
        {
            selectedCell.RigaOrdine.QuantitaImputata += GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, selectedCell.RigaOrdine);

            decimal numberCartoni = 0;
            ListArticoli.Where(i => i.RigaOrdine.QuantitaImputata != 0)
                .ForEach(i => numberCartoni += i.RigaOrdine.QuantitaImputata / GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, i.RigaOrdine));

            NumberCartoniInseriti = numberCartoni;
        }

        /// <summary>
        /// Mirrors RigaOrdine_Piu: it subtracts one minimum pack and then recounts every row the
        /// same way.
        /// </summary>
        private void RigaOrdine_Meno(CellRicercaArticoliViewModel selectedCell)
        {
            selectedCell.RigaOrdine.QuantitaImputata -= GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, selectedCell.RigaOrdine);

            decimal numberCartoni = 0;
            ListArticoli.Where(i => i.RigaOrdine.QuantitaImputata != 0)
                .ForEach(i => numberCartoni += i.RigaOrdine.QuantitaImputata / GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, i.RigaOrdine));

            NumberCartoniInseriti = numberCartoni;
        }

        private void SetForzaInvisibilitaAumentoQta()
        {
            // The confirm button shows only on an exact match. With QtaOmaggio 3, a count of 3
            // hides plus on every cell, and going back to 2 shows it again on all of them.
            IsVisibleConferma = NumberCartoniInseriti == _rigaPromozione.QtaOmaggio;
            if (IsVisibleConferma)
            {
                foreach (var cellRicercaArticoliVM in ListArticoli)
                {
                    //se è stato scelto abbastanza App allora non posso aggiungere altro anche se c'è la giacenza
                    //se non lo blocco mi mette la possibilità di sommare che se cliccato fa il minimo impalllo
                    cellRicercaArticoliVM.IsPiuCommandVisible = false;
                    // The cell recomputes its own quantity-change enablement after the flag is
                    // set, so the new visibility takes effect.
                    cellRicercaArticoliVM.ResfreshAbilitazioneCambiQuantita();
                }
            }
            else
            {
                foreach (var cellRicercaArticoliVM in ListArticoli)
                {
                    cellRicercaArticoliVM.IsPiuCommandVisible = true;
                    cellRicercaArticoliVM.ResfreshAbilitazioneCambiQuantita();
                }
            }
        }
        #endregion

        #region Commands
        public Command SearchCommand { get; set; }
        public Command ClearCommand { get; set; }
        #endregion
    
        #region Helper
        /// <summary>
        /// Row count followed by the translated "articoli" label, for example "12 articoli".
        /// </summary>
        public string TotalArticoli => string.Format("{0} {1}", ListArticoli.Count, TranslateHelper.GetLabel("RicercaArticoliXPromoPopUp.articoli"));

        /// <summary>
        /// The translated label is used as the format string, with the carton count as argument 0
        /// and QtaOmaggio as argument 1.
        /// </summary>
        public string MessageCartoniTotali => string.Format(TranslateHelper.GetLabel("RicercaArticoliXPromoPopUp.CartoniOmaggioSelezionati"), NumberCartoniInseriti, _rigaPromozione.QtaOmaggio );

        /// <summary>
        /// True opens the panel with spinner and loading text, and false closes it and clears the
        /// text.
        /// </summary>
        private void SetState_IsCaricamentoDati(bool isCaricamento)
        {
            if (isCaricamento)
            {
                IsOpenPannelloCaricamento = true;
                IsLoading = true;
                LabelIndicatore = TranslateHelper.GetLabel("RicercaArticoliXPromoPopUp.CaricamentoInCorso");
            }
            else
            {
                IsOpenPannelloCaricamento = false;
                IsLoading = false;
                LabelIndicatore = string.Empty;
            }
        }

        /// <summary>
        /// Leaves the panel open with the spinner off so the no-results message stays visible.
        /// </summary>
        private void SetState_IsListaVuota()
        {
            IsOpenPannelloCaricamento = true;
            IsLoading = false;
            LabelIndicatore = TranslateHelper.GetLabel("RicercaArticoliXPromoPopUp.NessunRisultatoTrovato");
        }
        #endregion
    }
}
