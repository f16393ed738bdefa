using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.RicercaClienti;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using BraneLio.Forms.OrdineMvvm.ChiusuraDocumento;
using BraneLio.Forms.MenuMvvm;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : FunctionViewModelBase, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Inizializzazione modello gestione ordine
        /// </summary>
        public GestioneOrdineMvvmViewModel()
        {
            try
            {
                CarrelloModel = new CarrelloArticoliViewModel(TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili, IsOrdineDiReso, FunctionId);

                RicercaModel = new RicercaArticoliViewModel(TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili, IsOrdineDiReso, FunctionId);

                TestataModel = new TestataOrdineViewModel(cliente, TestataOrdine, IsOrdineDiReso, FunctionId);

                SelezioneTipoModel = new SelezioneTipoRicercaViewModel(cliente, TestataOrdine, false, FunctionId);

                CarrelloModel.AbilitaPromozioni = true;

                //Abilitazione dei comandi
                RicercaRestartCommand = new Command(() => RicercaModel.Clear.Execute(null));
                RicercaLanciaCommand = new Command(() => RicercaModel.Search.Execute(null));
                UscitaTastiDigitaliPromoCommand = new Command(() => ClosePanelPromozioniCommand?.Execute(null));

                MessagingCenter.Subscribe<RigaOrdine>(this, "TagliaColorePromoRicercaPanel" + FunctionId, rigaOrdine =>
                {
                    if (RicercaModel.TipoRicercaArticolo == TipoRicercaArticolo.Catalogo)
                        return;

                    if (rigaOrdine.QuantitaImputata == 0
                        && RicercaModel.Results.Count(r => r.RigaOrdine.QuantitaImputata > 0) >= Ambiente.ambienteCorrente.ParametriDAL.NumeroRigheMassimoXInserimentoContemporaneo)
                    {
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.LimiteRigheOrdineContempraneo"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Ok"), 400, 250);
                        return;
                    }

                    if (rigaOrdine.QuantitaImputata == 0
                        && RicercaModel.NumeroRigheCarrello + RicercaModel.Results.Count(r => r.RigaOrdine.QuantitaImputata > 0) >= Ambiente.ambienteCorrente.ParametriDAL.NumeroRigheMassimeInCarrello)
                    {
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.LimiteRigheOrdineCarrello"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Ok"), 400, 250);
                        return;
                    }

                    var altreRigheImputate = RicercaModel.Results
                        .Where(r => r.RigaOrdine.QuantitaImputata > 0 && r.RigaOrdine.art.CodiceInterno != rigaOrdine.art.CodiceInterno)
                        .Select(r => r.RigaOrdine)
                        .ToList();
                    OpenPannelloTagliaColorePromozioneXRicerca(rigaOrdine, altreRigheImputate, false, true);
                });

                MessagingCenter.Subscribe<RigaOrdine>(this, "TagliaColorePromoCarrelloPanel" + FunctionId, rigaOrdine =>
                {
                    if (rigaOrdine.listaRigheTagliaColore == null || rigaOrdine.listaRigheTagliaColore.Count == 0)
                        rigaOrdine.listaRigheTagliaColore = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, TestataOrdine.IDElaborazione, 1, null, 0, false, null, true, rigaOrdine.IdRiga);

                    CarrelloModel.CollegamentiModel.SetCollegamentiPannelloPromozione();

                    if (IsOpenRicercaCatalogo)
                        OpenPannelloTagliaColorePromozioneXCarrelloCatalogo(rigaOrdine, false, true);
                    else
                        OpenPannelloTagliaColorePromozioneXCarrello(rigaOrdine, false, true);
                });

                MessagingCenter.Subscribe<RigaOrdine>(this, "PromoPanelCarrello" + FunctionId, rigaOrdine =>
                {
                    OpenPromozioniPanelCarrello(rigaOrdine, true);
                });

                //Altri Comandi
                UscitaCommand = new Command(() =>
                {
                    if (CarrelloModel.DatabaseRowCollection.Any())
                    {
                        if (IsClienteModello)
                        {
                            var alertEliminazione = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.MessaggioEliminazioneDocumento"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Annulla"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Conferma"), 250, 400);
                            PopUpManager.OpenPopUp(alertEliminazione);
                            alertEliminazione.CloseCommand = new Command(PopUpManager.ClosePopUp);
                            alertEliminazione.ConfirmCommand = new Command(() =>
                            {
                                PopUpManager.ClosePopUp();
                                GestioneDocumento.DeleteDocumento(Ambiente.ambienteCorrente, TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione);
                                CloseFunction();
                            });
                            return;
                        }

                        ChiusuraDocumento_QuintoLivello();
                        return;
                    }

                    if (IsClienteModello)
                    {
                        Ambiente.ambienteCorrente.DocumentoDAL.DeleteTestata(TestataOrdine.IsDefinitivoOProvvisorio, TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione, TestataOrdine.PkDocDefinitivo);
                        CloseFunction();
                        return;
                    }

                    var alertUscita = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.MessaggioEliminazioneDocumento"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Annulla"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Conferma"), 250, 400);
                    PopUpManager.OpenPopUp(alertUscita);
                    alertUscita.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    alertUscita.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        Ambiente.ambienteCorrente.DocumentoDAL.DeleteTestata(TestataOrdine.IsDefinitivoOProvvisorio, TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione, TestataOrdine.PkDocDefinitivo);
                        CloseFunction();
                    });
                });

                ShowPDFCommand = new Command(() =>
                {
                    if (TestataOrdine == null || CarrelloModel.DatabaseRowCollection != null && !CarrelloModel.DatabaseRowCollection.Any())
                        return;

                    if (IsOrdineDiReso && CarrelloModel.DatabaseRowCollection.Any(i => !i.IsRigaConDescrizioniAggiuntive))
                    {
                        PopUpManager.OpenAlertPopUp("Attenzione!", "Non è possibile creare il PDF perché sono presenti delle righe di reso senza nota.", "OK", 400, 250);
                        return;
                    }

                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataStampaNuovoPDF)
                    {
                        string percorsoPdf = Utility_view.GenerazioneTestataPerPDF(TestataOrdine, false, false, false, false, false, false, false, false, false, false, null, null, IsOrdineDiReso, false, false, false, false);
                        percorsoPdf = Path.Combine(Ambiente.ambienteCorrente.baseDirectory, percorsoPdf + ".pdf");
                        AperturaPdfDocumento(percorsoPdf, true);
                        return;
                    }

                    bool isOffertaFotografica = GestioneParametri.CausaleDocumentoOffertaFotografica(Ambiente.ambienteCorrente) == TestataOrdine.PkDocDefinitivo.CausaleDocumento;
                    var configurazionePDF = new ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel(!isOffertaFotografica, isOffertaFotografica, TestataOrdine.IndirizzoDoc, IsOrdineDiReso, false, false, false, false, 650, 500);
                    PopUpManager.OpenPopUp(configurazionePDF);
                    configurazionePDF.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    configurazionePDF.ConfirmCommand = new Command(() => AperturaPdfOrdineSalvato(TestataOrdine, configurazionePDF));
                });

                ChangeSearchType = new Command(() =>
                {
                    if (SelezioneTipoModel.IsVisibleRicercaAvanzata || SelezioneTipoModel.IsVisibleRicercaLucene)
                    {
                        if (!IsOpenLeft)
                            IsOpenLeft = true;

                        SelezioneTipoModel.SetRicercaApertaFromTipo(TipoRicercaArticolo.Standard);
                        return;
                    }

                    IsOpenLeft = !IsOpenLeft;
                });

                FullScreenSearchCommand = new Command(() => ShowFullScreenPanel());
                FullScreenCartCommand = new Command(() => ShowFullScreenPanel());
                FullScreenDetailCommand = new Command(() => ShowFullScreenPanel());

                if (!Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLucene)
                {
                    ShowSearch = new Command(ShowSearchPanel);

                    ShowCarrellino = new Command(ShowCarrellinoPanel);

                    AllClick_Search = new Command(() => SelezioneTipoModel.ShowRicercaVeloceCommandExecuted());
                    FaviteClick_Search = new Command(() => SelezioneTipoModel.SetRicercaApertaFromTipo(GestioneUtility.GetCache_TipoRicercaArticoliDefault(Ambiente.ambienteCorrente)));
                    FilterClick_Search = new Command(() => SelezioneTipoModel.SetRicercaApertaFromTipo(TipoRicercaArticolo.RicercaAvanzata));
                    NewsClick_Search = new Command(() => ContattaSviluppatoreCommand?.Execute(null));
                    RandomClick_Search = new Command(() => ContattaSviluppatoreCommand?.Execute(null));

                    if (!Ambiente.ambienteCorrente.ParametriDAL.DisattivaColonnaPreferiti)
                    {
                        ShowPreferitiRicerca = new Command(ShowPreferitiRicercaPanel);
                        ShowCatalogoRicerca = new Command(() => SelezioneTipoModel.ShowRicercaCatalogoCommandExecuted());
                    }
                    ShowCatalogoCarrello = new Command(OpenCatalogoCarrello);

                    TempiCommand = new Command(ShowDataConsegnaExecuted);

                    CloseSearchCommand = new Command<bool>(CloseSearch);
                    CloseCartCommand = new Command<bool>(CloseCart);

                    OpenTipoRicercaCommand = new Command(ChangeSearchTypePanel);
                }
                else
                {
                    ShowSearch = new Command(() => ShowSearchPanel());
                    ShowCarrellino = new Command(() => ShowCarrellinoPanel());
                    ShowCatalogoRicerca = new Command(() => SelezioneTipoModel.ShowRicercaCatalogoCommandExecuted());


                    var msg = new MessaggioAperturaRicercaLucene();
                    ShowPreferitiRicerca = new Command(() => MessagingCenter.Send(msg, Enum.GetName(typeof(Ambiente.TipologiaMessaggioLucene), Ambiente.TipologiaMessaggioLucene.Preferiti)));
                }
                CartelloClienteCommand = new Command(OpenCartelloCliente);
                AlertScontiCommand = new Command(ShowAlertSconti);

                //Gestione della strada di ricerca
                if (!Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLucene)
                {
                    if (RicercaModel != null && CarrelloModel != null)
                        PropertyChanged += async (e, d) =>
                        {
                            if (d.PropertyName == nameof(CarrelloModel.TotalCartCount))
                            {
                                //evento collezioni modificato anche via file.is. cancellazione, aggiornamento, aggiunta
                                if (CarrelloModel.TotalCartCount == 0)
                                {
                                    ShowSearch?.Execute(null);
                                    IsOpenLeft = (RicercaModel.TipoRicercaArticolo == TipoRicercaArticolo.Avanzata
                                        || RicercaModel.TipoRicercaArticolo == TipoRicercaArticolo.Lucene) && IsActiveSearch;

                                    await Task.Delay(200);

                                    ShowPreferitiRicerca?.Execute(null);
                                }
                                else
                                {
                                    ShowCarrellino?.Execute(null);
                                }
                                RaisePropertyChanged(nameof(NumberArticoli));
                                RaisePropertyChanged(nameof(IsVisibleCart));
                                RaisePropertyChanged(nameof(IsActivePdfBottomBar));
                            }
                            if (d.PropertyName == nameof(CarrelloModel.SelectedItem))
                            {
                                this.IsVisibleRightButtonTopPanel = CarrelloModel.SelectedItem != null;
                                RaisePropertyChanged(nameof(IsActiveChiamataWebBottomBar));
                                IsUltimoVendutoResoVisibile = true;

                                SetVisibilitaResetSelezione();
                            }
                            if (d.PropertyName == nameof(CarrelloModel.IsVisibileFiltro))
                            {
                                RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
                            }

                        };
                }
                else
                {
                    PropertyChanged += async (e, d) =>
                    {
                        if (d.PropertyName == nameof(CarrelloModel.TotalCartCount))
                        {
                            //evento collezioni modificato anche via file.is. cancellazione, aggiornamento, aggiunta
                            if (CarrelloModel.TotalCartCount == 0)
                            {
                                ShowSearch?.Execute(null);
                                IsOpenLeft = (RicercaModel.TipoRicercaArticolo == TipoRicercaArticolo.Avanzata
                                    || RicercaModel.TipoRicercaArticolo == TipoRicercaArticolo.Lucene) && IsActiveSearch;

                                await Task.Delay(200);

                                ShowPreferitiRicerca?.Execute(null);
                            }
                            else
                            {
                                ShowCarrellino?.Execute(null);
                            }
                            RaisePropertyChanged(nameof(NumberArticoli));
                            RaisePropertyChanged(nameof(IsVisibleCart));
                            RaisePropertyChanged(nameof(IsActivePdfBottomBar));
                        }

                        if (d.PropertyName == nameof(CarrelloModel.SelectedItem))
                        {
                            this.IsVisibleRightButtonTopPanel = CarrelloModel.SelectedItem != null;
                            RaisePropertyChanged(nameof(IsActiveChiamataWebBottomBar));
                            IsUltimoVendutoResoVisibile = true;

                            SetVisibilitaResetSelezione();
                        }
                        if (d.PropertyName == nameof(CarrelloModel.IsVisibileFiltro))
                        {
                            RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
                        }
                    };
                }

                //Bottoni in fondo al Documento
                PrintCommand = new Command(ShowPDFExecute);
                PhotoCommmand = new Command(() => ContattaSviluppatoreCommand?.Execute(null));
                AccessoriGenericiCommand = new Command(() => PrepareForPanelAlternativiAccessori("bAccessori"));
                SummaryCommand = new Command(ShowHeaderPanel);
                UltimiVenutiCommand = new Command(() => MessagingCenter.Send(string.Empty, $"OpenPopUpUltimoVendutoCarrello_{FunctionId}"));
                ClickVendutoXReso = new Command(ShowUltimoVendutoXResoExecuted);

                ResetSelezioneCommand = new Command(ResetSelezione);

                TornaIndietroChiamataWebCommand = new Command(OpenCatalogoCarrello);
                RechiamaCatalogo = new Command(() => SelezioneTipoModel.ShowRicercaCatalogoCommandExecuted());
                ShowImageSelected = new Command(ShowImageSelectedCarrelloPanel);


                PropertyChanged += (c, d) =>
                {
                    if (d.PropertyName == nameof(IsActiveSearch))
                    {
                        ShowPdfToggle();
                        ShowFotoToggle();

                        if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLucene)
                            SetCommandBarForLuceneSearch();

                    }
                    if (d.PropertyName == nameof(IsActiveCart))
                    {
                        CarrelloModel.SetVisibilityFilterBar();

                        SetVisibilitaResetSelezione();
                    }
                    if (d.PropertyName == nameof(IsOpenRicercaCatalogo))
                        IsInRicercaCatalogo = IsOpenRicercaCatalogo;

                };

                #region inizializzaioni per multilivello



                InitializeMultiLivello();

                #endregion


                MessagingCenter.Subscribe<OpenPopupDateMessage>(this, "OpenPopupDateScadenza", message =>
                {
                    PopUpManager.HidePopUp();
                    PopUpCalendario _data = new PopUpCalendario(message.Title, message.SelectedDate, true, true, TestataOrdine)
                    {
                        WidthRequest = 650,
                        HeightRequest = 580
                    };

                    PopUpManager.OpenOldPopUp(_data);
                    _data.ClickedOk += (sender, e) =>
                    {
                        ResultValueMessage res = new ResultValueMessage();
                        res.Value = sender;
                        res.Field = message.Field;
                        MessagingCenter.Send(res, message.ConversationId);
                        MessagingCenter.Send(res, "UpdateTestata_" + FunctionId);

                        PopUpManager.CloseOldPopUp();
                        PopUpManager.ShowPopUp();
                    };
                    _data.ClickedChiudi += (sender, e) =>
                    {
                        PopUpManager.CloseOldPopUp();
                        PopUpManager.ShowPopUp();
                    };
                });

                MessagingCenter.Subscribe<OpenPopUpDataConsegnaMessage>(this, "OpenPopUpDataConsegna", notaDataConsegna =>
                {
                    PopUpManager.HidePopUp();
                    PopUpCalendario _data = new PopUpCalendario(TranslateHelper.GetLabel("GestioneOrdineMvvm.DataDiConsegna"), notaDataConsegna.DataConsegna, true, true, TestataOrdine);
                    _data.WidthRequest = 650;
                    _data.HeightRequest = 580;
                    PopUpManager.OpenOldPopUp(_data);
                    _data.ClickedOk += (sender, e) =>
                    {
                        var result = new ResultValueMessage()
                        {
                            Value = sender,
                            Field = "DataConsegna"
                        };
                        MessagingCenter.Send(result, $"DataPartenza_{FunctionId}");
                        MessagingCenter.Send(result, $"UpdateTestata_{FunctionId}");
                        RefreshSwitchNote();
                        PopUpManager.CloseOldPopUp();
                        PopUpManager.ShowPopUp();
                    };
                    _data.ClickedChiudi += (sender, e) =>
                    {
                        RefreshSwitchNote();
                        PopUpManager.CloseOldPopUp();
                        PopUpManager.ShowPopUp();
                    };
                });

                MessagingCenter.Subscribe<string>(this, "FullScreenClose", isFullScreen =>
                {
                    HideTopBottomBar = bool.TrueString == isFullScreen;
                    SetTabsAperti();
                });

                MessagingCenter.Subscribe<string>(this, "RicaricaListaRicerca" + FunctionId, msg =>
                {
                    RicercaModel.RicaricaLista();
                });

                MessagingCenter.Subscribe<string>(this, "ResetSelezioneCarrello", msg =>
                {
                    if (msg == FunctionId.ToString() && IsActiveCart)
                        CarrelloModel.ResetSelezioneCarrello();
                });

                MessagingCenter.Subscribe<string>(this, "ShowFiltriCarrello", msg =>
                {
                    if (msg == FunctionId.ToString() && IsActiveCart)
                        CarrelloModel.SetVisibilityFilterBar();
                });


                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLucene)
                {
                    MessagingCenter.Subscribe<List<RigaOrdineCarrelloViewModel>>(this, "SendToSearch" + FunctionId, msg =>
                    {
                        ItemCarrellinoSelected = null;
                    });
                }

                MessagingCenter.Subscribe<RigaOrdine>(this, "VariantiRicercaPanel" + FunctionId, rigaOrdine =>
                {
                    OpenVariantiPanelRicerca(rigaOrdine, false);
                });
                MessagingCenter.Subscribe<RigaOrdine>(this, "VariantiRicercaPanelAggiunta" + FunctionId, rigaOrdine =>
                {
                    OpenVariantiPanelRicerca(rigaOrdine, true);
                });

                MessagingCenter.Subscribe<RigaOrdine>(this, "VariantiCarrelloPanel" + FunctionId, rigaOrdine =>
                {
                    OpenVariantiPanelCarrello(rigaOrdine);
                });

                MessagingCenter.Subscribe<RigaOrdine>(this, "PromoPanelRicerca" + FunctionId, rigaOrdine =>
                {
                    OpenPromozioniXVarianti(rigaOrdine);
                });

                MessagingCenter.Subscribe<string>(this, "CloseVariantiPanel" + FunctionId, item =>
                {
                    VariantiPanelViewModel?.CloseCommand?.Execute(null);
                });

                ClosePanelVariantiCommand = new Command(() =>
                {
                    VariantiPanelViewModel?.CloseCommand?.Execute(null);
                });

                ClosePanelAlternativiAccessoriCommand = new Command(() =>
                {
                    AlternativiAccessoriModel?.CloseCommand?.Execute(null);
                });

                ClosePanelPromozioniCommand = new Command(() =>
                {
                    PromozioniPanelViewModel?.CloseCommand?.Execute(null);
                });

                ClosePanelRicercaTagliaColoreCommand = new Command(() =>
                {
                    TagliaColoreRicercaModel?.CloseCommand?.Execute(null);
                    OldPanelTCePromoRicerca?.Close?.Execute(null);
                });

                ClosePanelCarrelloTagliaColoreCommand = new Command(() =>
                {
                    TagliaColoreCarrelloModel?.CloseCommand?.Execute(null);
                    OldPanelTCePromoCarrello?.Close?.Execute(null);
                });

                RicercaCatalogoClosedCommand = new Command(() =>
                {
                    if (IsActiveCart)
                        CarrelloModel.SetVisibilityFilterBar();
                });
                MessagingCenter.Subscribe<RigaOrdine>(this, "UltimaRigaInserita" + FunctionId, ultimaRigaInserita =>
                {
                    if (IsOpenPanelVarianti)
                    {
                        if (RicercaModel.IsPuliziaAggiuntaCarrello)
                            CloseVariantiPanel();
                        else
                            VariantiPanelViewModel.ReloadDatiAggiuntaCarrello(ultimaRigaInserita?.art.CodiceInterno);
                    }
                });
                MessagingCenter.Subscribe<RigaOrdine>(this, "UltimaRigaInserita" + FunctionId, ultimaRigaInserita =>
                {
                    if (IsOpenPanelPromozioni)
                        ClosePromozioniPanel(true); //effettuare il caricamento dell'ultima riga, refresh lista righe, uscita dal pannello
                });

                MessagingCenter.Subscribe<Articolo>(this, "SwitchSearchToCatalogo" + FunctionId, articoloSelezionato =>
                {
                    var alert = new AlertPopUpViewModel("Attenzione!",
                        $"Il collegamento selezionato per articolo\n{articoloSelezionato.Codice}\n{articoloSelezionato.Descrizione}\n\ncambierà l'impostazione del tipo ricerca\nda {RicercaModel.TipoRicercaArticolo}\na Catalogo",
                        "Annulla", "Conferma", 350, 500);
                    PopUpManager.OpenPopUp(alert);

                    alert.CloseCommand = new Command(PopUpManager.ClosePopUp);

                    alert.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        //closeAllPopUps
                        ClosePanelVariantiCommand?.Execute(null);
                        ClosePanelAlternativiAccessoriCommand?.Execute(null);
                        ClosePanelRicercaTagliaColoreCommand?.Execute(null);
                        ClosePanelCarrelloTagliaColoreCommand?.Execute(null);
                        //forzatura
                        MessagingCenter.Send(articoloSelezionato, "OpenRicercaCatalogo_" + FunctionId);
                    });
                });


            }
            catch (Exception ex)
            {
#if CARELLO_TOUCH_DEV
                Utility.Log("GestioneOrdineMvvmViewModel - Costruttore", ex.ToString());
#endif
#if DEBUG
                Debug.WriteLine("GestioneOrdineMvvmViewModel - Costruttore " + ex.ToString() + " Data e Ora = " + DateTime.Now);
#endif
            }
        }

        /// <summary>
        /// The close of the model customer's (or the specific new customer's) document with no customer sheet yet offers
        /// delete, select a customer or the new-customer sheet; any other document goes on to the first close level.
        /// </summary>
        private void ChiusuraDocumento_ClienteModello()
        {
            GestioneDocumento.UpdateDataUltimaModifica(Ambiente.ambienteCorrente, TestataOrdine);

            bool isClienteSpecifico = TestataOrdine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico;

            TestataTicket testataTicket = null;
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente || Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSchedaNuovoClienteSuClienteSpecifico)
                testataTicket = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, TestataOrdine);

            if ((IsClienteModello || isClienteSpecifico) && testataTicket == null)
            {
                var scelte = new List<CoppiaValori>
                {
                    new CoppiaValori("0", TranslateHelper.GetLabel("GestioneOrdineMvvm.EliminaDocumento")),
                    new CoppiaValori("1", TranslateHelper.GetLabel("GestioneOrdineMvvm.SelezionareCliente"))
                };

                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente && IsClienteModello
                    || Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSchedaNuovoClienteSuClienteSpecifico && isClienteSpecifico)
                    scelte.Add(new CoppiaValori("2", TranslateHelper.GetLabel("GestioneOrdineMvvm.SchedaNuovoCliente")));

                var listaGenericaPopUp = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdineMvvm.CreaDocumento"), scelte, null, 450, 500);
                PopUpManager.OpenPopUp(listaGenericaPopUp);

                listaGenericaPopUp.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });

                listaGenericaPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    switch (listaGenericaPopUp.ItemSelezionato.Codice)
                    {
                        case "0":
                            var alertChiusura = new AlertPopUpViewModel("MsgChiusura", true, true, 250, 400);
                            PopUpManager.OpenPopUp(alertChiusura);
                            alertChiusura.CloseCommand = new Command(() =>
                            {
                                PopUpManager.ClosePopUp();
                            });
                            alertChiusura.ConfirmCommand = new Command(() =>
                            {
                                PopUpManager.ClosePopUp();
                                GestioneDocumento.DeleteDocumento(Ambiente.ambienteCorrente, TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione);

                                if (IsOpenRicercaCatalogo && RicercaCatalogoViewModel.IsFullScreen)
                                    RicercaCatalogoViewModel.FullScreenCommand?.Execute(null);

                                CloseFunction();
                            });
                            break;

                        case "1":
                            if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out IndicatoriFunzioniItemType functionEnum))
                                break;

                            var ricercaClienti = new RicercaClientiPopUpViewModel(650, 600);
                            PopUpManager.OpenPopUp(ricercaClienti);
                            ricercaClienti.CloseCommand = new Command(PopUpManager.ClosePopUp);
                            ricercaClienti.ConfirmCommand = new Command(() =>
                            {
                                PopUpManager.ClosePopUp();
                                LancioCreazioneDocumento(ricercaClienti.ItemSelezionato.Cliente, functionEnum);
                            });
                            break;

                        case "2":
                            SelezioneClienteModelloInChiusura();
                            break;
                    }
                });
                return;
            }

            ChiusuraDocumento_PrimoLivello();
        }

        public async void InitializeMultiLivello()
        {
            {
                if (TestataOrdine.CarrelloMultilivello.ChiaveCarrelloProvenienzaPerChiusura == null)
                {
                    switch (TestataOrdine.IsDefinitivoOProvvisorio)
                    {
                        case false:
                            if (TestataOrdine.CarrelloMultilivello.ChiaveCarrelloProvenienzaPerChiusura == null)
                                TestataOrdine.CarrelloMultilivello.ChiaveCarrelloProvenienzaPerChiusura = TestataOrdine.PkDocProvvisorio;
                            break;
                    }
                }
                ChiusuraDocumento_QuintoLivello();
                if (CarrelloModel.DatabaseRowCollection == null || CarrelloModel.DatabaseRowCollection.Count <= 0)
                {
                    return;
                }
                else
                {
                    var scad = TestataOrdine.DataConsegna.Date;
                    if (scad == new DateTime(1900, 1, 1) || CarrelloModel.DatabaseRowCollection.Count == 0)
                    {
                        var msgScadenza = new OpenPopupDateMessage();
                        msgScadenza.Title = TranslateHelper.GetLabel("MultilivelloViewModel_StampaDatiRentador");
                        msgScadenza.SelectedDate = TestataOrdine.DataConsegna.Date;
                        msgScadenza.IsFuture = true;
                        msgScadenza.ConversationId = "DateMultilivelloForDateOpen" + FunctionId;
                        msgScadenza.Field = "Scadenza";
                        msgScadenza.CloseLaunchers = true;
                        msgScadenza.NuoviLauncher = true;

                        MessagingCenter.Send(msgScadenza, "OpenPopupDateScadenza");
                        MessagingCenter.Subscribe<ResultValueMessage>(this, "DateMultilivelloForDateOpen" + FunctionId, value =>
                        {
                            scad = Login.BraneLio.Share.Format.DateTimeCurrentCulture(TestataOrdine.DataConsegna.Date.ToString());
                            TestataOrdine.DataConsegna = Convert.ToDateTime(scad);
                            InitializeMultiLivello();
                            (value.Value as PopUpCalendario)?.CloseRicercaCliente();
                            MessagingCenter.Unsubscribe<ResultValueMessage>(this, "DateMultilivelloForDateOpen" + FunctionId);
                        });
                    }
                }
            }
        }

        #endregion
    }
}
