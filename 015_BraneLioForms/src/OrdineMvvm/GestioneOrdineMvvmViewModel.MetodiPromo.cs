/*
 * Confirms or deletes promotions chosen in the promotions panel and drives the web-call menu for
 * the order screen. When the panel is opened from search, rows are handed to RicercaModel. When it
 * is opened from the cart, they are deleted or saved through CarrelloModel and the cart is
 * reloaded. The assortment sub-panel follows the same save-or-delete pattern for one selected
 * assortment promotion. Each confirm or delete path ends with ClosePromozioniPanel(false) after
 * its saves or deletes. The web-call part decides whether the bottom-bar button is enabled, builds
 * a popup of the enabled calls from IsOpenPanelVarianti, IsActiveSearch, IsActiveCart and the
 * selected items, and dispatches the chosen code to one service call.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaCatalogo;
using BraneLio.Forms.OrdineMvvm.VariantiPanel;
using BraneLio.Forms.OrdineMvvm.VariantiPanel.CellVarianti;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.Promozioni;
using BraneLio.Forms.OrdineMvvm.Promozioni.CellMultiPromo;
using BraneLio.Forms.OrdineMvvm.Promozioni.PromoAssortimento;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : FunctionViewModelBase, IDisposable
    {
        #region Metodi promo
        /// <summary>
        /// Search-side confirm: gathers rows into the caller's list, then adds them to the cart
        /// through RicercaModel. carrelloPromoDaRicerca is the same list object as
        /// righeSupplementari, so every Add below also grows the caller's list.
        /// </summary>
        private void ConfirmPromozioniPanelRicerca(List<RigaOrdine> righeSupplementari)
        {
            RicercaModel.IsSaltaControlloPulizia = RicercaModel.IsPuliziaAggiuntaCarrello;

            List<RigaOrdine> carrelloPromoDaRicerca = righeSupplementari;
            // Only the first entry with no promotion line is taken; it joins the cart only when
            // its imputed quantity is above zero.
            var promoDaRicerca = PromozioniPanelViewModel.ListaPromozioni.FirstOrDefault(i => i.RigaPromo == null);
            if (promoDaRicerca != null && promoDaRicerca.RigaOrdine.QuantitaImputata > 0)
                carrelloPromoDaRicerca.Add(promoDaRicerca.RigaOrdine);

            // Flattens the involved rows of every assortment promotion that has them. The query is
            // lazy, so it runs once for Any and again for the foreach.
            var righePromoAssortimento = PromozioniPanelViewModel.ListaPromozioni.Where(i => i.IsGestionePromoAssortimento && i.RigheCoinvolteXAssortimento != null).SelectMany(i => i.RigheCoinvolteXAssortimento);
            if (righePromoAssortimento != null && righePromoAssortimento.Any())
            {
                foreach (var rigaPromoRicerca in righePromoAssortimento)
                {
                    // Involved rows lose their promotion code and id, so they go to the cart as
                    // plain rows.
                    rigaPromoRicerca.CodicePromozione = null;
                    rigaPromoRicerca.IdRigaPromozione = null;
                    carrelloPromoDaRicerca.Add(rigaPromoRicerca);
                }
            }

            Login.BraneLio.Entity.RigaOrdine rigaOrdineSelezionata;
            // If any promotion is applied, each applied row is paired with its promotion line and
            // the selected row is the last applied one. Otherwise everything is added plainly and
            // the selected row is the last gathered row. Example: supplementary rows [A, B] plus
            // assortment row C, with no promotion applied, gives C as the selected row.
            if (PromozioniPanelViewModel.ListaPromozioni.Any(i => i.IsApplicata))
            {
                var listaPromoAggiunteAlCarrello = PromozioniPanelViewModel.ListaPromozioni.Where(i => i.IsApplicata)
                    .Select(i => new Tuple<Login.BraneLio.Entity.RigaOrdine, Login.BraneLio.Entity.RigaPromozioneXVisualizzazione>(i.RigaOrdine, i.RigaPromo)).ToList();

                RicercaModel.AddListaRighePromoAlCarrello(listaPromoAggiunteAlCarrello, carrelloPromoDaRicerca);
                rigaOrdineSelezionata = listaPromoAggiunteAlCarrello.LastOrDefault()?.Item1;

            }
            else
            {
                RicercaModel.AddListaRigheAlCarrello(carrelloPromoDaRicerca);
                rigaOrdineSelezionata = carrelloPromoDaRicerca.LastOrDefault();
            }

            // A wishlist search clears the wishlist after its rows reach the cart.
            if (RicercaModel.TipoRicercaArticolo == TipoRicercaArticolo.Desiderati)
                RicercaCatalogoViewModel.Desiderato_ClearDesiderato();

            // After the promotions panel closes, an open variants panel is either closed when
            // add-to-cart cleanup is on, or reloaded with the selected row's internal article
            // code, which is null when no row was gathered.
            ClosePromozioniPanel(false);
            if (IsOpenPanelVarianti)
            {
                if (RicercaModel.IsPuliziaAggiuntaCarrello)
                    CloseVariantiPanel();
                else
                    VariantiPanelViewModel.ReloadDatiAggiuntaCarrello(rigaOrdineSelezionata?.art.CodiceInterno);
            }
        }

        /// <summary>
        /// Cart-side confirm, in three steps. First it deletes rows already stored (IdRiga not 0)
        /// whose quantity dropped to zero. Next it saves the involved assortment rows without a
        /// promotion. Then it saves every row with a positive quantity together with its promotion
        /// line, and finally reloads the cart for the promotion change.
        /// </summary>
        private void ConfirmPromozioniPanelCarrello()
        {
            var rigaPromoSuDatabasePers = new List<RigaOrdine>(PromozioniPanelViewModel.ListaPromozioni.Where(i => i.RigaOrdine.IdRiga != 0 && i.RigaOrdine.QuantitaImputata == 0).Select(i => i.RigaOrdine));
            CarrelloModel.DeleteListaRigaOrdineSuDatabase(rigaPromoSuDatabasePers);

            // Involved rows are taken only from assortment promotions whose own row has a positive
            // quantity. They are paired with a null promotion line and stripped of their promotion
            // code and id before saving.
            var righeCoinvolteXAssortimento = PromozioniPanelViewModel.ListaPromozioni.Where(i => i.RigaOrdine.QuantitaImputata > 0 && i.IsGestionePromoAssortimento && i.RigheCoinvolteXAssortimento != null).SelectMany(i => i.RigheCoinvolteXAssortimento).Select(i => new Tuple<Login.BraneLio.Entity.RigaOrdine, Login.BraneLio.Entity.RigaPromozioneXVisualizzazione>(i, null)).ToList();
            foreach (var rigaCoinvolta in righeCoinvolteXAssortimento)
            {
                rigaCoinvolta.Item1.CodicePromozione = null;
                rigaCoinvolta.Item1.IdRigaPromozione = null;
            }
            CarrelloModel.SaveListaRigaOrdineSuDatabase(righeCoinvolteXAssortimento);

            // An entry with no promotion line is also saved here; its tuple simply carries null as
            // the promotion.
            var rigaPromoSuDatabase = PromozioniPanelViewModel.ListaPromozioni.Where(i => i.RigaOrdine.QuantitaImputata > 0).Select(i => new Tuple<Login.BraneLio.Entity.RigaOrdine, Login.BraneLio.Entity.RigaPromozioneXVisualizzazione>(i.RigaOrdine, i.RigaPromo)).ToList();
            CarrelloModel.SaveListaRigaOrdineSuDatabase(rigaPromoSuDatabase);

            CarrelloModel.RicaricaListaPerCambioPromozione();

            ClosePromozioniPanel(false);
        }

        /// <summary>
        /// Asks for confirmation before deleting an assortment promotion. The commands are attached
        /// after the popup opens and run only on a user tap: Annulla just closes the popup.
        /// </summary>
        private void DeleteAssortimentoPanelPormozioni()
        {
            AlertPopUpViewModel popUp = new AlertPopUpViewModel("Attenzione!", $"La promozione verrà eliminata insieme a tutte le righe coinvolte presenti sul carrello", "Annulla", "Conferma", 250, 400);
            PopUpManager.OpenPopUp(popUp);

            popUp.CloseCommand = new Xamarin.Forms.Command(() => { PopUpManager.ClosePopUp(); });
            popUp.ConfirmCommand = new Xamarin.Forms.Command(() =>
            {
                PopUpManager.ClosePopUp();

                var righeCoinvolteXAssortimento = PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigheCoinvolteXAssortimento;
                // The promotion row is appended to the cell's own involved-row list, so one call
                // deletes the promotion and all its involved rows. The cell's list keeps the extra
                // entry afterwards.
                righeCoinvolteXAssortimento.Add(PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigaOrdine);

                CarrelloModel.DeleteListaRigaOrdineSuDatabase(righeCoinvolteXAssortimento);
                CarrelloModel.RicaricaListaPerCambioPromozione();

                ClosePromozioniPanel(false);
            });
        }

        /// <summary>
        /// Applies the selected assortment promotion if it is still applicable. Otherwise it asks
        /// whether to remove the promotion row and its involved rows from the cart.
        /// </summary>
        private void ConfirmAssortimentoPanelPormozioni()
        {
            if(PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.IsApplicata)
            {
                // Rows already stored whose quantity is now zero are deleted first, and only when
                // there is at least one.
                var righeAssortimentoDaCancellare = new List<RigaOrdine>(PromozioniPanelViewModel.PanelAssortimento.ListaRigheAssortimento.Where(i => i.RigaOrdine.IdRiga != 0 && i.RigaOrdine.QuantitaImputata == 0).Select(i => i.RigaOrdine));
                if (righeAssortimentoDaCancellare.Any())
                    CarrelloModel.DeleteListaRigaOrdineSuDatabase(righeAssortimentoDaCancellare);

                var rigaPromo = PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigaOrdine;
                var promoApplicata = PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigaPromo;
                var righeCoinvolteXAssortimento = PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigheCoinvolteXAssortimento;

                // Records the internal article codes of the involved rows on the promotion row.
                // Example: involved rows for articles X and Y give ListaCodiciAssortimento = [X,
                // Y].
                rigaPromo.ListaCodiciAssortimento = righeCoinvolteXAssortimento.Select(i => i.art.CodiceInterno).ToList();


                // Involved rows are saved without a promotion before the promotion row takes the
                // code and id of the applied promotion line and is saved with it.
                CarrelloModel.SaveListaRigaOrdineSuDatabaseNoPromo(righeCoinvolteXAssortimento);

                rigaPromo.CodicePromozione = promoApplicata.riga.Codice;
                rigaPromo.IdRigaPromozione = promoApplicata.riga.IdRiga;

                CarrelloModel.SalvaRigaOrdineSuDatabase(rigaPromo, promoApplicata);
                CarrelloModel.RicaricaListaPerCambioPromozione();
                ClosePromozioniPanel(false);
            }
            else
            {
                // No longer applicable: the confirm action deletes the zero-quantity stored rows,
                // then the involved rows together with the promotion row.
                AlertPopUpViewModel popUp = new AlertPopUpViewModel("Attenzione!", $"La promozione non risulta più applicabile, proseguendo verranno eliminate le righe coinvolte", "Annulla", "Conferma", 250, 400);
                PopUpManager.OpenPopUp(popUp);

                popUp.CloseCommand = new Xamarin.Forms.Command(() => { PopUpManager.ClosePopUp(); });
                popUp.ConfirmCommand = new Xamarin.Forms.Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    var righeAssortimentoDaCancellare = new List<RigaOrdine>(PromozioniPanelViewModel.PanelAssortimento.ListaRigheAssortimento.Where(i => i.RigaOrdine.IdRiga != 0 && i.RigaOrdine.QuantitaImputata == 0).Select(i => i.RigaOrdine));
                    if (righeAssortimentoDaCancellare.Any())
                        CarrelloModel.DeleteListaRigaOrdineSuDatabase(righeAssortimentoDaCancellare);

                    var righeCoinvolteXAssortimento = PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigheCoinvolteXAssortimento;
                    righeCoinvolteXAssortimento.Add(PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigaOrdine);

                    CarrelloModel.DeleteListaRigaOrdineSuDatabase(righeCoinvolteXAssortimento);
                    CarrelloModel.RicaricaListaPerCambioPromozione();

                    ClosePromozioniPanel(false);
                });
            }
        }
        #endregion

        #region Icona ordinamento

        /// <summary>
        /// Bindable flag for the sort icon; the setter stores the value in
        /// _isIconaOrdinamentoVisibile through Set.
        /// </summary>
        public bool IsIconaOrdinamentoVisibile
        {
            get { return _isIconaOrdinamentoVisibile; }
            set { Set(ref _isIconaOrdinamentoVisibile, value); }
        }

        #endregion

        #region Sfonto del filtro
        /// <summary>
        /// Computed on each read from two conditions: the cart is active and the cart filter is
        /// visible.
        /// </summary>
        public bool IsVisibleSfontoFiltro => IsActiveCart && CarrelloModel.IsVisibileFiltro;
        #endregion

        #region Chiamata web

        public Xamarin.Forms.Command ChiamataWebCommand { get; set; }
        /// <summary>
        /// Re-evaluated on every read by SetAbilitazioneChiamataWeb.
        /// </summary>
        public bool IsActiveChiamataWebBottomBar => SetAbilitazioneChiamataWeb();

        /// <summary>
        /// Enables the web-call button when either of two independent parameters is on and a
        /// matching context exists. With the availability-refresh parameter on, the button is
        /// enabled by any of these: an open variants panel (no selection needed), a selected search
        /// row that is not a variants parent, or in the cart a selected row that is not a variants
        /// parent or any stored row. With the last-ordered service on, the button is enabled by a
        /// selected variant or search row (not a variants parent) that shows last-ordered data; the
        /// cart is not considered here.
        /// </summary>
        private bool SetAbilitazioneChiamataWeb()
        {
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloRefreschSaldi)
            {
                //panel varianti aperto
                if ((IsOpenPanelVarianti && VariantiPanelViewModel != null)
                    //ricerca (no figli varianti => gestiti sopra) riga selezionata
                    || (IsActiveSearch && RicercaModel.SelectedItem != null && RicercaModel.SelectedItem.RigaOrdine.art.IsArticoloPadreVarianti() == false)
                    //carrello riga selezionata + carrello tutto
                    || (IsActiveCart && (CarrelloModel.SelectedItem != null && CarrelloModel.SelectedItem.RigaOrdine.art.IsArticoloPadreVarianti() == false || (CarrelloModel.DatabaseRowCollection?.Any() ?? false))))
                    return true;
            }
            if (GestioneParametri.IsAbilitatoServiceUltimoOrdinato(Ambiente.ambienteCorrente))
            {
                if ((IsOpenPanelVarianti && VariantiPanelViewModel != null && VariantiPanelViewModel.SelectedItem != null && VariantiPanelViewModel.SelectedItem.IsVisibleUltimoOrdinato)
                || (IsActiveSearch && RicercaModel.SelectedItem != null && RicercaModel.SelectedItem.RigaOrdine.art.IsArticoloPadreVarianti() == false && RicercaModel.SelectedItem.IsVisibleUltimoOrdinato))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the list of enabled calls under codes "0" to "3" and shows a popup only when the
        /// list is not empty. Example: cart active with a selected non-parent row and stored rows,
        /// availability refresh on and last-ordered off, gives options "0" and "2".
        /// </summary>
        private void ChiamataWeb()
        {
            var coppiaValori = new List<CoppiaValori>();
            #region check abilitazioni

            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloRefreschSaldi)
            {
                if ((IsOpenPanelVarianti && VariantiPanelViewModel != null && VariantiPanelViewModel.SelectedItem != null)
                    || (IsActiveSearch && RicercaModel.SelectedItem != null && RicercaModel.SelectedItem.RigaOrdine.art.IsArticoloPadreVarianti() == false)
                    || (IsActiveCart && CarrelloModel.SelectedItem != null && CarrelloModel.SelectedItem.RigaOrdine.art.IsArticoloPadreVarianti() == false))
                    coppiaValori.Add(new CoppiaValori("0", "Aggiornamento disponibilità per riga selezionata"));

                if (IsOpenPanelVarianti && VariantiPanelViewModel != null &&
                    (VariantiPanelViewModel.VariantiCompleteCollection?.Any() ?? false))
                    coppiaValori.Add(new CoppiaValori("1", "Aggiornamento disponibilità per varianti"));

                if (IsActiveCart && (CarrelloModel.DatabaseRowCollection?.Any() ?? false))
                    coppiaValori.Add(new CoppiaValori("2", "Aggiornamento disponibilità per documento"));
            }

            if (GestioneParametri.IsAbilitatoServiceUltimoOrdinato(Ambiente.ambienteCorrente))
            {
                if ((IsOpenPanelVarianti && VariantiPanelViewModel != null && VariantiPanelViewModel.SelectedItem != null && VariantiPanelViewModel.SelectedItem.IsVisibleUltimoOrdinato)
                || (IsActiveSearch && RicercaModel.SelectedItem != null && RicercaModel.SelectedItem.RigaOrdine.art.IsArticoloPadreVarianti() == false && RicercaModel.SelectedItem.IsVisibleUltimoOrdinato))
                    coppiaValori.Add(new CoppiaValori("3", "Ultimo ordinato per riga selezionata"));
            }
            #endregion
            if (coppiaValori.Any())
            {

                var listaGenericaPopUp = new ListaGenericaPopUpViewModel("Chiamate Web", coppiaValori, null, 450, 500);
                PopUpManager.OpenPopUp(listaGenericaPopUp);

                listaGenericaPopUp.CloseCommand = new Xamarin.Forms.Command(() => { PopUpManager.ClosePopUp(); });
                listaGenericaPopUp.ConfirmCommand = new Xamarin.Forms.Command(() =>
                {
                    // The chosen code is read before the popup closes; codes outside "0" to "3" do
                    // nothing.
                    var idSelezionato = listaGenericaPopUp.ItemSelezionato.Codice;
                    PopUpManager.ClosePopUp();
                    switch (idSelezionato)
                    {
                        case "0":
                            OpenChiamataWebSaldi();
                            break;
                        case "1":
                            OpenChiamataWebSaldiXVarianti();
                            break;
                        case "2":
                            OpenChiamataWebSaldiXCarrello();
                            break;
                        case "3":
                            OpenChiamataWebUltimoOrdinato();
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Picks the row for a single availability refresh in a fixed order: variants selection,
        /// then search selection, then cart selection. A variant passes its cell, while a search or
        /// cart selection passes its row view model. With none selected, nothing is called.
        /// </summary>
        private void OpenChiamataWebSaldi()
        {
            RigaOrdineViewModelBase altraModel = null;
            CellVariantiViewModel variantiCell = null;
            RigaOrdine art;
            if (IsOpenPanelVarianti && VariantiPanelViewModel != null && VariantiPanelViewModel.SelectedItem != null)
            {
                variantiCell = VariantiPanelViewModel.SelectedItem;
                art = VariantiPanelViewModel.SelectedItem.RigaOrdine;
            }
            else if (IsActiveSearch && RicercaModel.SelectedItem != null)
            {
                altraModel = RicercaModel.SelectedItem;
                art = RicercaModel.SelectedItem.RigaOrdine;
            }
            else if (IsActiveCart && CarrelloModel.SelectedItem != null)
            {
                altraModel = CarrelloModel.SelectedItem;
                art = CarrelloModel.SelectedItem.RigaOrdine;
            }
            else return;
            Utility_view.CallServiceAggiornamentoDisponibilita(art, true, altraModel, variantiCell);
        }

        /// <summary>
        /// Refreshes the balance for the variants panel's complete variants collection.
        /// </summary>
        private void OpenChiamataWebSaldiXVarianti()
        {
            Utility_view.CallServiceSaldoArticoli(VariantiPanelViewModel.VariantiCompleteCollection);
        }

        /// <summary>
        /// Refreshes the balance for every stored cart item.
        /// </summary>
        private void OpenChiamataWebSaldiXCarrello()
        {
            Utility_view.CallServiceSaldoArticoli(CarrelloModel.DatabaseCartItems);
        }

        /// <summary>
        /// Chooses the row in the same order as OpenChiamataWebSaldi and passes it to the
        /// last-ordered service along with the order header TestataOrdine.
        /// </summary>
        private void OpenChiamataWebUltimoOrdinato()
        {
            RigaOrdine art;
            if (IsOpenPanelVarianti && VariantiPanelViewModel != null && VariantiPanelViewModel.SelectedItem != null)
                art = VariantiPanelViewModel.SelectedItem.RigaOrdine;
            else if (IsActiveSearch && RicercaModel.SelectedItem != null)
                art = RicercaModel.SelectedItem.RigaOrdine;
            else if (IsActiveCart && CarrelloModel.SelectedItem != null)
                art = CarrelloModel.SelectedItem.RigaOrdine;
            else return;
            Utility_view.CallServiceUltimoOrdinato(TestataOrdine, art);
        }

        #endregion
    }
}
