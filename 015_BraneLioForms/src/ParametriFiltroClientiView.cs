/*
 * Builds a scrollable Xamarin.Forms filter panel for customer searches, covering customer,
 * destination, nation, region, province, a statistics period, a point of sale and a fuori-fido
 * switch, all bound to a ParametriFiltroClientiModel created in the constructor. Each selection
 * lives in a property whose setter raises a matching event with the new value as sender, so
 * hosting pages can react to it. Choosing or clearing a customer, destination, nation, region or
 * province ends in RicalcolaListeNazioniRegioniProvince, which reloads the three geographic lists
 * from LogisticaDAL, narrowed by the other selections, and fills in any level left with a single
 * entry. The period lists must be built by CaricamentoDatiBasePeriodo before the date popups or
 * the date restore in SetDatiDaModel_Documenti use them, and hosts pass agents through
 * SetParametriAgente and saved filters through SetDatiDaModel_Documenti.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using BraneLio.Forms;
using Login.BraneLio;
using BraneLio.Forms.PopUpMvvm.RicercaClienti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.PopUpMvvm.DestinazioniCliente;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms
{
	public partial class ParametriFiltroClientiView : ContentView, IIdentity
	{
		/// <summary>
		/// Fixed identifier required by IIdentity. This instance is also the first argument of
		/// every TranslateHelper.GetLabel call in the class.
		/// </summary>
		public string MyMBId
		{
			get
			{
				return "ParametriFiltroClienti";
			}
		}
		/// <summary>
		/// View model that all bindings in this view read through the BindingContext. It is created
		/// first in the constructor because the period setup and SetPuntiVenditaVisibili write to
		/// it.
		/// </summary>
		public ParametriFiltroClientiModel model { get; set; }
		SuperSwitch swCliente;
		SuperSwitch swDestinazione;
		SuperSwitch swStato;
		SuperSwitch swRegione;
		SuperSwitch swProvincia;
		SuperSwitch swVisDest;

		SuperSwitch swPuntoVendita;

		bool isPannelloProvvigioni;

		/// <summary>
		/// Agent list passed to the customer search popup and to every LogisticaDAL query. It stays
		/// null until SetParametriAgente assigns it.
		/// </summary>
		List<Agente> lAgenti;

		/// <summary>
		/// Reduced customer picked in the search popup. impostaDestinazione and the destination
		/// popup read its address data, and the destination popup writes IndirizzoSelezionato back
		/// into it.
		/// </summary>
		public ClienteRidotto clienteRid;

		public SuperSwitch swFuoriFido;

		public event EventHandler ClienteSelected;
		Cliente _ClienteSel;
		/// <summary>
		/// Full customer loaded from SoggettoDAL. Setting it raises ClienteSelected with the
		/// customer as sender and null event args; the same pattern is used by the other selection
		/// properties below.
		/// </summary>
		public Cliente ClienteSel
		{
			get
			{
				return this._ClienteSel;
			}
			set
			{
				_ClienteSel = value;
				if (ClienteSelected != null)
				{
					ClienteSelected(value, null);
				}
			}
		}

		public event EventHandler IndirizzoSelected;
		Indirizzo _IndirizzoSel;
		/// <summary>
		/// Selected destination address. Its Codice narrows the geographic queries in
		/// RicalcolaListeNazioniRegioniProvince.
		/// </summary>
		public Indirizzo IndirizzoSel
		{
			get
			{
				return this._IndirizzoSel;
			}
			set
			{
				_IndirizzoSel = value;
				if (IndirizzoSelected != null)
				{
					IndirizzoSelected(value, null);
				}
			}
		}

		public event EventHandler NazioneSelected;
		CoppiaValori _NazioneSel;
		/// <summary>
		/// Selected nation. Null means no nation filter, and the nation popup maps the model's
		/// default entry back to null.
		/// </summary>
		public CoppiaValori NazioneSel
		{
			get
			{
				return this._NazioneSel;
			}
			set
			{
				_NazioneSel = value;
				if (NazioneSelected != null)
				{
					NazioneSelected(value, null);
				}
			}
		}


		public event EventHandler RegioneSelected;
		CoppiaValori _RegioneSel;
		public CoppiaValori RegioneSel
		{
			get
			{
				return this._RegioneSel;
			}
			set
			{
				_RegioneSel = value;
				if (RegioneSelected != null)
				{
					RegioneSelected(value, null);
				}
			}
		}

		public event EventHandler ProvinciaSelected;
		CoppiaValori _ProvinciaSel;
		public CoppiaValori ProvinciaSel
		{
			get
			{
				return this._ProvinciaSel;
			}
			set
			{
				_ProvinciaSel = value;
				if (ProvinciaSelected != null)
				{
					ProvinciaSelected(value, null);
				}
			}
		}

		public event EventHandler DaDataSelected;
		DateTime _DaDataSel;
		/// <summary>
		/// Start of the period. Every assignment in this class builds it on the first day of a
		/// month, except where a saved start date is restored as it is.
		/// </summary>
		public DateTime DaDataSel
		{
			get
			{
				return this._DaDataSel;
			}
			set
			{
				_DaDataSel = value;
				if (DaDataSelected != null)
				{
					DaDataSelected(value, null);
				}
			}
		}

		public event EventHandler ADataSelected;
		DateTime _ADataSel;
		/// <summary>
		/// End of the period. It is either the current moment (type "0") or the last day of a
		/// month, built with DateTime.DaysInMonth.
		/// </summary>
		public DateTime ADataSel
		{
			get
			{
				return this._ADataSel;
			}
			set
			{
				_ADataSel = value;
				if (ADataSelected != null)
				{
					ADataSelected(value, null);
				}
			}
		}

		bool _isVisibileDestinazioni;

		public event EventHandler TipoPeriodoSelelcted;

		public event EventHandler isVisibileDestinazioneSelected;
		/// <summary>
		/// Raises isVisibileDestinazioneSelected on every set, with the bool value as sender. The
		/// event is invoked directly, without the null check used by the other setters.
		/// </summary>
		public bool isVisibileDestinazioni
		{
			get { return _isVisibileDestinazioni; }
			set
			{
				_isVisibileDestinazioni = value;
				isVisibileDestinazioneSelected.Invoke(value, null);
			}
		}

		bool _isVisibileClientiConFuoriFido;
		public event EventHandler isVisualizzaSoloCliFuoriFidoSelected;
		/// <summary>
		/// Backed by the fuori-fido switch; each set raises isVisualizzaSoloCliFuoriFidoSelected
		/// with the bool as sender.
		/// </summary>
		public bool IsVisibileClientiConFuoriFido
		{
			get { return _isVisibileClientiConFuoriFido; }
			set
			{
				_isVisibileClientiConFuoriFido = value;
				isVisualizzaSoloCliFuoriFidoSelected.Invoke(value, null);
			}
		}

		CoppiaValori _PuntoVenditaSel;

		public event EventHandler PuntoVenditaSelected;
		/// <summary>
		/// Point of sale chosen in the popup opened by OnPuntoVenditaTapped, which always assigns a
		/// new CoppiaValori built from the popup's selection.
		/// </summary>
		public CoppiaValori PuntoVenditaSel
		{
			get
			{
				return this._PuntoVenditaSel;
			}
			set
			{
				this._PuntoVenditaSel = value;
				if (PuntoVenditaSelected != null)
				{
					PuntoVenditaSelected(value, null);
				}
			}
		}

		/// <summary>
		/// isPeriodo controls both the visibility of the period grid (via
		/// isAbilitataSelezionePeriodo) and whether the month and period-type lists are built.
		/// isDestinazione enables the destination-visibility row.
		/// </summary>
		public ParametriFiltroClientiView(bool isPeriodo, bool isDestinazione)
		{
			this.model = new ParametriFiltroClientiModel(this);
			model.isVisibleSwitchDestinazioni = false;
			model.isAbilitataSelezionePeriodo = isPeriodo;

			model.isAbilitataSelezioneVisDestinazione = isDestinazione;

			StackLayout layout = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 20, Padding = new Thickness(5, 10, 5, 10) };
			layout.Children.Add(AddPageHeader());
			// isPannelloProvvigioni is read before the constructor assigns anything to it, so it
			// still holds its default false here and AddPageBody is the branch taken.
			if (isPannelloProvvigioni)
			{
				layout.Children.Add(AddPageBody2());
			}
			else
			{
				layout.Children.Add(AddPageBody());
			}

			ScrollView scrollview = new ScrollView { Orientation = ScrollOrientation.Vertical, Padding = new Thickness(10, 0, 0, 0) };
			scrollview.Content = layout;

			Content = scrollview;
			// The binding context is set after the controls are built. Their SetBinding calls only
			// store paths, and those paths resolve once the model becomes the context.
			BindingContext = model;

			// The period lists exist only when isPeriodo is true. The date buttons that open
			// popups over them sit in a grid hidden by the same flag.
			if (isPeriodo)
			{
				CaricamentoDatiBasePeriodo();
			}

			model.SetPuntiVenditaVisibili();
		}

		/// <summary>
		/// Warning banner: an icon in a 10-star column and a text area in a 90-star column, made of
		/// two 20-unit rows. The whole grid is shown or hidden by isMessaggioVisible, which
		/// SetParametriAgente sets.
		/// </summary>
		Grid AddPageHeader()
		{
			Image logoAttenzione = new Image
			{
				Aspect = Aspect.AspectFit,
				Source = ImageSource.FromFile("warning_red_128.png"),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.EndAndExpand
			};
			Label lAttenzione = new Label()
			{
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.FromHex("FF0000"),
				BackgroundColor = Color.Transparent,
				FontSize = 15,
				FontAttributes = FontAttributes.Bold,
				Margin = 2
			};
			// The warning text comes from the model's labelAttenzione through a binding, not from
			// a fixed string.
			lAttenzione.SetBinding(Label.TextProperty, "labelAttenzione");

			FrameExtended frame = new FrameExtended
			{
				RealBackgroundColor = Color.White,
				BorderColor = Color.Black
			};
			Grid gd = new Grid
			{
				RowSpacing = 0
			};
			gd.SetBinding(Grid.IsVisibleProperty, "isMessaggioVisible");
			gd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Star) });
			gd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(90, GridUnitType.Star) });

			gd.RowDefinitions.Add(new RowDefinition
			{
				Height = 20
			});
			gd.RowDefinitions.Add(new RowDefinition
			{
				Height = 20
			});

			gd.Children.Add(logoAttenzione, 0, 0);
			gd.Children.Add(frame, 1, 0);
			// The frame and the label both span the two rows of column 1, and the label is added
			// after the frame, so the text is drawn on top of the bordered frame.
			Grid.SetRowSpan(frame, 2);
			gd.Children.Add(lAttenzione, 1, 0);
			Grid.SetRowSpan(lAttenzione, 2);
			return gd;
		}

		/// <summary>
		/// Stacks the filter rows from top to bottom in display order: customer, destination,
		/// nation, region, province, destination visibility, period, point of sale and fuori fido.
		/// </summary>
		StackLayout AddPageBody()
		{
			StackLayout stack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 5, Padding = new Thickness(0) };



			// Cliente
			stack.Children.Add(RigaParametroCliente());



			// Destinazione
			stack.Children.Add(RigaParametroDestinazioni());


			stack.Children.Add(RigaParametroNazione());


			stack.Children.Add(RigaParametroRegione());


			stack.Children.Add(RigaParametroProvincia());

			//Inserito per rendere visibili e non le destinazioni in tutte le maschere 

			stack.Children.Add(RigaVisualDestinazione());


			stack.Children.Add(RigaPeriodo());

			stack.Children.Add(RigaSelezionePuntoVendita());

			stack.Children.Add(RigaVisualFuoriFido());

			return stack;
		}

		/// <summary>
		/// Alternative body holding only the customer row. The constructor picks it when
		/// isPannelloProvvigioni is true.
		/// </summary>
		StackLayout AddPageBody2()
		{
			StackLayout stack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 5, Padding = new Thickness(0) };

			// Cliente										 
			stack.Children.Add(RigaParametroCliente());

			return stack;
		}

		/// <summary>
		/// Period block laid out in a 3x4 grid of 30-unit rows with star widths of 18/20/10/52.
		/// Column 0 holds no control and so acts as an indent. The period-type label and button
		/// share row 0, with the button spanning columns 2 and 3. The start and end labels sit in
		/// column 2 and their buttons in column 3.
		/// </summary>
		Grid RigaPeriodo()
		{
			LabelExt labelPeriodo = new LabelExt
			{
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				Text = TranslateHelper.GetLabel(this, "lPeriodo"),
				Style = StyleHelper.GetStileFromCodice("labelGenerica1"),
			};
			
			ButtonExt bntPeriodo = new ButtonExt
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			bntPeriodo.SetBinding(Button.TextProperty, "bPeriodo_text");
			bntPeriodo.Style = (StyleHelper.GetStileFromCodice("buttonFiltroStatistiche"));
			bntPeriodo.Clicked += SelezionePeriodo;

			

			LabelExt labelDataInizio = new LabelExt
			{
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				Text = TranslateHelper.GetLabel(this, "lPeriodo_Inizio"),
				Style = StyleHelper.GetStileFromCodice("labelGenerica"),
			};
			
			ButtonExt buttonInizio = new ButtonExt
			{
				WidthRequest = 150,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			buttonInizio.SetBinding(Button.TextProperty, "bDataInizio_Text");
			// The start and end buttons take their enabled state from the model as well as their
			// text, so the model can lock the dates independently of the popup handlers.
			buttonInizio.SetBinding(IsEnabledProperty, "bDataInizio_IsEnable");
			buttonInizio.Style = (StyleHelper.GetStileFromCodice("buttonFiltroStatistiche"));
			buttonInizio.Clicked += SelezioneDataInizio;

			LabelExt labelDataFine = new LabelExt
			{
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				Text = TranslateHelper.GetLabel(this, "lPeriodo_Fine"),
				Style = StyleHelper.GetStileFromCodice("labelGenerica"),
			};
			
			ButtonExt buttonFine = new ButtonExt
			{
				WidthRequest = 150,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			buttonFine.SetBinding(Button.TextProperty, "bDataFine_Text");
			buttonFine.SetBinding(IsEnabledProperty, "bDataFine_IsEnable");
			buttonFine.Style = (StyleHelper.GetStileFromCodice("buttonFiltroStatistiche"));
			buttonFine.Clicked += SelezioneDataFine;

			Grid gridDati = new Grid()
			{
				Padding = new Thickness(8, 0, 0, 5),
				ColumnSpacing = 15,
				HorizontalOptions = LayoutOptions.CenterAndExpand,

			};
			gridDati.SetBinding(Grid.IsVisibleProperty, "isAbilitataSelezionePeriodo");
			gridDati.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(18, GridUnitType.Star) });
			gridDati.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(20, GridUnitType.Star) });
			gridDati.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Star) });
			gridDati.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(52, GridUnitType.Star) });
			gridDati.RowDefinitions.Add(new RowDefinition
			{
				Height = 30
			});
			gridDati.RowDefinitions.Add(new RowDefinition
			{
				Height = 30
			});
			gridDati.RowDefinitions.Add(new RowDefinition
			{
				Height = 30
			});
			gridDati.Children.Add(labelPeriodo, 1, 0);
			gridDati.Children.Add(bntPeriodo, 2, 0);
			Grid.SetColumnSpan(bntPeriodo, 2);
			gridDati.Children.Add(labelDataInizio, 2, 1);
			gridDati.Children.Add(buttonInizio, 3, 1);
			gridDati.Children.Add(labelDataFine, 2, 2);
			gridDati.Children.Add(buttonFine, 3, 2);
			
			return gridDati;
		}

		/// <summary>
		/// Translated description of the "all points of sale" option. It is looked up again on
		/// every read.
		/// </summary>
		string CPVENTUTTIDESC { get { return TranslateHelper.GetLabel(this, "TuttiPVDESC"); } }

		/// <summary>
		/// Exposes InstancesManager's current instance list; it is read each time and not cached.
		/// </summary>
		public List<Instance> instances { get { return InstancesManager.ListCurrentInstances; } }

		#region carica Dati per periodo

		/// <summary>
		/// Period types, given as codes "0" to "8", that drive the switch in SelezionePeriodo. The
		/// list order is display order only, since entries are matched by Codice.
		/// </summary>
		List<CoppiaValori> listaTipiPeriodo;
		/// <summary>
		/// The twelve months, with codes "1" to "12". Those codes are parsed with int.Parse in the
		/// date checks and to build DateTime values.
		/// </summary>
		List<CoppiaValori> listaMesi;
		/// <summary>
		/// Current start month entry, taken from listaMesi.
		/// </summary>
		CoppiaValori cvInizio;
		/// <summary>
		/// Pseudo-entry with code "0" meaning "today". cvFine points to it when the period type is
		/// "0".
		/// </summary>
		CoppiaValori cvOggi;
		/// <summary>
		/// Current end entry, either a listaMesi month or cvOggi. The date checks branch on its
		/// code being "0".
		/// </summary>
		CoppiaValori cvFine;

		/// <summary>
		/// Builds the month and period-type lists and applies the default period read from
		/// ParametriDAL. The start is always January 1 of the current year. The end is today for
		/// "DO" and December 31 for "AI".
		/// </summary>
		public void CaricamentoDatiBasePeriodo()
		{
			cvInizio = new CoppiaValori("1", TranslateHelper.GetLabel(this, "Mese_0"));
			listaMesi = new List<CoppiaValori>{
				cvInizio,
				new CoppiaValori("2", TranslateHelper.GetLabel(this, "Mese_1")),
				new CoppiaValori("3", TranslateHelper.GetLabel(this, "Mese_2")),
				new CoppiaValori("4", TranslateHelper.GetLabel(this, "Mese_3")),
				new CoppiaValori("5", TranslateHelper.GetLabel(this, "Mese_4")),
				new CoppiaValori("6", TranslateHelper.GetLabel(this, "Mese_5")),
				new CoppiaValori("7", TranslateHelper.GetLabel(this, "Mese_6")),
				new CoppiaValori("8", TranslateHelper.GetLabel(this, "Mese_7")),
				new CoppiaValori("9", TranslateHelper.GetLabel(this, "Mese_8")),
				new CoppiaValori("10", TranslateHelper.GetLabel(this, "Mese_9")),
				new CoppiaValori("11", TranslateHelper.GetLabel(this, "Mese_10")),
				new CoppiaValori("12", TranslateHelper.GetLabel(this, "Mese_11")),
			};
			cvOggi = new CoppiaValori("0", TranslateHelper.GetLabel(this, "Oggi"));

			listaTipiPeriodo = new List<CoppiaValori>{
				new CoppiaValori("0", TranslateHelper.GetLabel(this, "Calcoloadataodierna")),
				new CoppiaValori("1", "Da periodo a periodo"),
				new CoppiaValori("8", TranslateHelper.GetLabel(this, "Annointero")),
				new CoppiaValori("7", TranslateHelper.GetLabel(this, "secondoSemestre")),
				new CoppiaValori("6", TranslateHelper.GetLabel(this, "primoSemestre")),
				new CoppiaValori("5", TranslateHelper.GetLabel(this, "quaroTrimestre")),
				new CoppiaValori("4", TranslateHelper.GetLabel(this, "terzoTrimestre")),
				new CoppiaValori("3", TranslateHelper.GetLabel(this, "secondoTrimestre")),
                new CoppiaValori("2", TranslateHelper.GetLabel(this, "primoTrimestre")),
            };

			// Only the codes "DO" and "AI" are handled. Each sets the period type, the end entry
			// and ADataSel together so that they stay consistent.
			switch (Ambiente.ambienteCorrente.ParametriDAL.GetPeriodoStatisticaDefault)
			{
				case "DO":
					model.TipoPeriodoSel = listaTipiPeriodo.FirstOrDefault(x => x.Codice == "0");
					cvFine = cvOggi;
					ADataSel = DateTime.Now;
					break;

				case "AI":
					model.TipoPeriodoSel = listaTipiPeriodo.FirstOrDefault(x => x.Codice == "8");
					// This is a new CoppiaValori, not the "12" entry in listaMesi.
					// SelezioneDataFine preselects cvFine in its popup, so this object is not the
					// same instance as any listed month.
					cvFine = new CoppiaValori("12", TranslateHelper.GetLabel(this, "Mese_11"));
					ADataSel = new DateTime(DateTime.Now.Year, 12, 31);
					break;
			}


			// The start month is reset to January whatever default was applied above. This matches
			// DaDataSel being January 1 a few lines below.
			cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "1");
			model.bDataInizio_Text = cvInizio.Descrizione;
			model.bDataFine_Text = cvFine.Descrizione;
			DaDataSel = new DateTime(DateTime.Now.Year, 1, 1);
		}
		#endregion

		#region POPUP

		/// <summary>
		/// Opens the customer search, restricted by the agents and by the current nation, region
		/// and province. The close and confirm commands are set after the popup is opened, and both
		/// stay attached to this popup's view model.
		/// </summary>
		private void SelezioneCliente()
		{
			RicercaClientiPopUpViewModel ricerca = new RicercaClientiPopUpViewModel(lAgenti, NazioneSel, RegioneSel, ProvinciaSel, 650, 600);
			PopUpManager.OpenPopUp(ricerca);
			ricerca.CloseCommand = new Command(() =>
			{
				PopUpManager.ClosePopUp();
				// When the popup is closed without a customer ever having been chosen, the code
				// label still shows the default, so the switch is turned back off and the
				// destination text is reset.
				if (model.lCodiceCliente_Text == model.defaultCliente)
				{
					model.Cliente_IsToggled = false;
					model.lDescrDestinazione_Text = model.defaultDestinazione;
				}
			});
			ricerca.ConfirmCommand = new Command(() =>
			{
				clienteRid = ricerca.ItemSelezionato.Cliente;
				// With no selection the command returns without closing the popup, so the user can
				// still choose or cancel.
				if (clienteRid == null)
				{
					return;
				}
				// The popup yields only a reduced customer, so the full record is reloaded by its
				// internal code before the labels are filled.
				ClienteSel = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(clienteRid.CodiceInterno, false);
				// IndirizzoSel is cleared before impostaDestinazione so that the previous
				// customer's destination cannot survive when the new customer has several
				// addresses and none is selected.
				IndirizzoSel = null;
				impostaDestinazione();
				model.lCodiceCliente_Text = ClienteSel.Codice;
				model.lDescrCliente_Text = ClienteSel.RagioneSociale;
				PopUpManager.ClosePopUp();
			});

		}

		/// <summary>
		/// Derives the destination from clienteRid in three cases: an address already chosen in the
		/// popup, a single address loaded from SoggettoDAL, or several addresses, which fall back
		/// to "all destinations". It then recalculates the geographic lists. It does nothing when
		/// no customer has been picked.
		/// </summary>
		public void impostaDestinazione()
		{
			if (clienteRid == null)
			{
				return;
			}

			if (clienteRid.IndirizzoSelezionato != null)
			{
				IndirizzoSel = clienteRid.IndirizzoSelezionato;
				model.lDescrDestinazione_Text = IndirizzoSel.IndirizzoCompleto;
				model.isVisibleSwitchDestinazioni = true;
			}

			else if (clienteRid.ListaIndirizzi.Count() == 1)
			{
				Indirizzo Indirizzo = Ambiente.ambienteCorrente.SoggettoDAL.GetIndirizzoCliente(clienteRid.CodiceInterno, clienteRid.CodiceIndirizzo, false);
				if (Indirizzo != null)
				{
					IndirizzoSel = Indirizzo;
				}
				model.lDescrDestinazione_Text = IndirizzoSel?.IndirizzoCompleto ?? model.defaultDestinazione;
				model.isVisibleSwitchDestinazioni = false;
			}
			else
			{
				model.isVisibleSwitchDestinazioni = true;
				model.lDescrDestinazione_Text = "Tutte le destinazioni";
			}



			// Flag 0 lets every geographic level with a single match be filled in for the newly
			// chosen customer or destination.
			RicalcolaListeNazioniRegioniProvince(0);

		}

		#region SelezioneDestinazione

		/// <summary>
		/// Lists clienteRid's destinations in a 700x600 popup. It requires a customer to have been
		/// picked, since clienteRid is passed straight in.
		/// </summary>
		private void SelezioneDestinazione()
		{
			DestinazioniClientePopUpViewModel destview = new DestinazioniClientePopUpViewModel(clienteRid, false, 700, 600);
			PopUpManager.OpenPopUp(destview);
			destview.CloseCommand = new Command(() =>
			{
				PopUpManager.ClosePopUp();
				// Cancelling with no destination ever chosen turns the destination switch back
				// off.
				if (model.lDescrDestinazione_Text == model.defaultDestinazione)
				{
					model.Destinazione_IsToggled = false;
				}
			});

			destview.ConfirmCommand = new Command(() =>
			{
				PopUpManager.ClosePopUp();
				IndirizzoSel = destview.SelectedItem.Indirizzo;
				if (IndirizzoSel != null)
				{
					// The choice is stored on clienteRid so that the first branch of the
					// impostaDestinazione call below picks it up instead of the single-address or
					// "all" fallbacks.
					clienteRid.IndirizzoSelezionato = IndirizzoSel;
				}
				model.lDescrDestinazione_Text = IndirizzoSel?.IndirizzoCompleto ?? model.defaultDestinazione;
				impostaDestinazione();
			});




		}

		List<CoppiaValori> lNazioni;

		#endregion

		#region SelezioneNazione

		/// <summary>
		/// Nation picker. It preselects the model's default entry when no nation is set, otherwise
		/// the matching entry in lNazioni, which the last recalculation filled.
		/// </summary>
		private void SelezioneNazione()
		{
			CoppiaValori cv = new CoppiaValori();
			if (NazioneSel == null)
			{
				cv = model.defaultStato;
			}
			else
			{
				cv = lNazioni.FirstOrDefault(x => x.Codice == NazioneSel.Codice);
			}

			PopUpGenericoView popupview = new PopUpGenericoView(TranslateHelper.GetLabel(this, "Nazioni"), cv, lNazioni);
			Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popupview, 450, 450);

			popupview.eventoOk += (sender, e) =>
			{
				// Choosing the default entry means "no filter": the selection is cleared and the
				// switch is turned off. Any other code is resolved back to the instance held in
				// lNazioni.
				if ((sender as CoppiaValori).Codice.Equals(model.defaultStato.Codice))
				{
					NazioneSel = null;
					model.lDescrStato_Text = model.defaultStato.Descrizione;
					model.Stato_IsToggled = false;
				}
				else
				{
					NazioneSel = lNazioni.FirstOrDefault(x => x.Codice == (sender as CoppiaValori).Codice);
					model.lDescrStato_Text = NazioneSel.Descrizione;
				}
				// Flag 0: after a nation change, a region or province left with one candidate is
				// filled in automatically.
				RicalcolaListeNazioniRegioniProvince(0);
				pop.Close();
			};

			popupview.eventoChiudi += (senderP, eP) =>
			{
				if (model.lDescrStato_Text == model.defaultStato.Descrizione)
				{
					//mi salvo il valore di default se non mi viene selezionata nessun altra nazione 
					model.Stato_IsToggled = false;
				}
				pop.Close();
			};



		}

		#endregion


		#region SelezioneRegione

		List<CoppiaValori> lRegioni;

		/// <summary>
		/// Region picker, built like SelezioneNazione but over lRegioni, with model.defaultRegione
		/// as the "none" entry.
		/// </summary>
		private void SelezioneRegione()
		{
			CoppiaValori cv = new CoppiaValori();
			if (RegioneSel == null)
			{
				cv = model.defaultRegione;
			}
			else
			{
				cv = lRegioni.FirstOrDefault(x => x.Codice == RegioneSel.Codice);
			}

			PopUpGenericoView popupview = new PopUpGenericoView(TranslateHelper.GetLabel(this, "Regioni"), cv, lRegioni);
			Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popupview, 450, 450);

			popupview.eventoOk += (senderP, eP) =>
			{
				// The code compared here is that of model.defaultStato, and a match clears the
				// region filter.
				if ((senderP as CoppiaValori).Codice.Equals(model.defaultStato.Codice))
				{
					RegioneSel = null;
					model.lDescrRegione_Text = model.defaultRegione.Descrizione;
					model.Regione_IsToggled = false;
				}
				else
				{
					RegioneSel = lRegioni.FirstOrDefault(x => x.Codice == (senderP as CoppiaValori).Codice);
					model.lDescrRegione_Text = RegioneSel.Descrizione;
				}
				RicalcolaListeNazioniRegioniProvince(0);
				pop.Close();
			};

			popupview.eventoChiudi += (senderP, eP) =>
			{
				if (model.lDescrRegione_Text == model.defaultRegione.Descrizione)
				{
					model.Regione_IsToggled = false;

				}
				pop.Close();
			};

		}

		#endregion

		#region SelezioneProvincia

		List<CoppiaValori> lProvince;

		/// <summary>
		/// Province picker over lProvince, built like the region picker. A match with
		/// model.defaultStato's code clears the selection.
		/// </summary>
		private void SelezioneProvincia()
		{
			CoppiaValori cv = new CoppiaValori();
			if (ProvinciaSel == null)
			{
				cv = model.defaultProvincia;
			}
			else
			{
				cv = lProvince.FirstOrDefault(x => x.Codice == ProvinciaSel.Codice);
			}

			PopUpGenericoView popupview = new PopUpGenericoView(TranslateHelper.GetLabel(this, "Province"), cv, lProvince);
			Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popupview, 450, 450);

			popupview.eventoOk += (sender, e) =>
			{
				if ((sender as CoppiaValori).Codice.Equals(model.defaultStato.Codice))
				{
					ProvinciaSel = null;
					model.Provincia_IsToggled = false;
					model.lDescrProvincia_Text = model.defaultProvincia.Descrizione;
				}
				else
				{
					ProvinciaSel = lProvince.FirstOrDefault(x => x.Codice == (sender as CoppiaValori).Codice);
					model.lDescrProvincia_Text = ProvinciaSel.Descrizione;
				}
				RicalcolaListeNazioniRegioniProvince(0);
				pop.Close();
			};

			popupview.eventoChiudi += (sender, e) =>
			{
				if (model.lDescrProvincia_Text == model.defaultProvincia.Descrizione)
				{
					model.Provincia_IsToggled = false;
				}
				pop.Close();
			};


		}

		#endregion

		#region SelezioneDate
		/// <summary>
		/// Opens the period-type list with the current type preselected. On confirm each code
		/// resets the start and end month entries, their button texts and both dates to fixed
		/// ranges in the current year.
		/// </summary>
		private void SelezionePeriodo(object sender, EventArgs e)
		{
			CoppiaValori selected = listaTipiPeriodo.FirstOrDefault(x => x.Codice == model.TipoPeriodoSel.Codice);
			PopUpGenericoView popupview = new PopUpGenericoView(TranslateHelper.GetLabel(this, "TipoPeriodo"), selected, listaTipiPeriodo);
			Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popupview, 500, 550);

			popupview.eventoOk += (senderP, eP) =>
			{
				model.TipoPeriodoSel = senderP as CoppiaValori;
				switch (model.TipoPeriodoSel.Codice)
				{
					// Periodo oggi
					case "0":
						//Inizializzazione delle lista quindi ritorno ai valori di default;
						cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "1");
						cvFine = cvOggi;
						model.bDataInizio_Text = cvInizio.Descrizione;
						model.bDataFine_Text = cvFine.Descrizione;
						DaDataSel = new DateTime(DateTime.Now.Year, 1, 1);
						ADataSel = DateTime.Now;
						break;

					// Periodo da mese a mese                                                                 
					case "1":
						cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "1");
						cvFine = listaMesi.FirstOrDefault(x => int.Parse(x.Codice) == DateTime.Now.Month);
						model.bDataInizio_Text = cvInizio.Descrizione;
						model.bDataFine_Text = cvFine.Descrizione;
						DaDataSel = new DateTime(DateTime.Now.Year, 1, 1);
						ADataSel = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
						break;

					//Periodo Primo Trimestre
					case "2":
						cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "1");
						cvFine = listaMesi.FirstOrDefault(x => x.Codice == "3");
						model.bDataInizio_Text = cvInizio.Descrizione;
						model.bDataFine_Text = cvFine.Descrizione;
						DaDataSel = new DateTime(DateTime.Now.Year, 1, 1);
						ADataSel = new DateTime(DateTime.Now.Year, 3, DateTime.DaysInMonth(DateTime.Now.Year, 3));
						break;

					//Periodo Secondo Trimestre
					case "3":
						cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "4");
						cvFine = listaMesi.FirstOrDefault(x => x.Codice == "6");
						model.bDataInizio_Text = cvInizio.Descrizione;
						model.bDataFine_Text = cvFine.Descrizione;
						DaDataSel = new DateTime(DateTime.Now.Year, 4, 1);
						ADataSel = new DateTime(DateTime.Now.Year, 6, DateTime.DaysInMonth(DateTime.Now.Year, 6));
						break;

					//Periodo Terzo Trimestre
					case "4":
						cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "7");
						cvFine = listaMesi.FirstOrDefault(x => x.Codice == "9");
						model.bDataInizio_Text = cvInizio.Descrizione;
						model.bDataFine_Text = cvFine.Descrizione;
						DaDataSel = new DateTime(DateTime.Now.Year, 7, 1);
						ADataSel = new DateTime(DateTime.Now.Year, 9, DateTime.DaysInMonth(DateTime.Now.Year, 9));
						break;

					//Periodo Quarto Trimestre
					case "5":
						cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "10");
						cvFine = listaMesi.FirstOrDefault(x => x.Codice == "12");
						model.bDataInizio_Text = cvInizio.Descrizione;
						model.bDataFine_Text = cvFine.Descrizione;
						DaDataSel = new DateTime(DateTime.Now.Year, 10, 1);
						ADataSel = new DateTime(DateTime.Now.Year, 12, DateTime.DaysInMonth(DateTime.Now.Year, 12));
						break;

					//Periodo Primo Semestre
					case "6":
						cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "1");
						cvFine = listaMesi.FirstOrDefault(x => x.Codice == "6");
						model.bDataInizio_Text = cvInizio.Descrizione;
						model.bDataFine_Text = cvFine.Descrizione;
						DaDataSel = new DateTime(DateTime.Now.Year, 1, 1);
						ADataSel = new DateTime(DateTime.Now.Year, 6, DateTime.DaysInMonth(DateTime.Now.Year, 6)); ;
						break;

					//Periodo Secondo Semestre
					case "7":
						cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "7");
						cvFine = listaMesi.FirstOrDefault(x => x.Codice == "12");
						model.bDataInizio_Text = cvInizio.Descrizione;
						model.bDataFine_Text = cvFine.Descrizione;
						DaDataSel = new DateTime(DateTime.Now.Year, 7, 1);
						ADataSel = new DateTime(DateTime.Now.Year, 12, DateTime.DaysInMonth(DateTime.Now.Year, 12)); ;
						break;

					//Periodo Anno Intero
					case "8":
						cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "1");
						cvFine = listaMesi.FirstOrDefault(x => x.Codice == "12");
						model.bDataInizio_Text = cvInizio.Descrizione;
						model.bDataFine_Text = cvFine.Descrizione;
						DaDataSel = new DateTime(DateTime.Now.Year, 1, 1);
						ADataSel = new DateTime(DateTime.Now.Year, 12, DateTime.DaysInMonth(DateTime.Now.Year, 12));
						break;
				}
				pop.Close();
			};

			popupview.eventoChiudi += (senderP, eP) =>
			{
				pop.Close();
			};
		}

		/// <summary>
		/// Start month picker. The choice is accepted when the end is "today" and the month is not
		/// after the current month, or when it is not after the end month. For example, with cvFine
		/// "6", choosing "8" fails because 8 &gt; 6, and choosing "3" succeeds.
		/// </summary>
		private void SelezioneDataInizio(object sender, EventArgs e)
		{
			PopUpGenericoView popupview = new PopUpGenericoView(TranslateHelper.GetLabel(this, "SelezionePeriodo"), cvInizio, listaMesi);
			Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popupview, 450, 450);

			popupview.eventoOk += (senderP, eP) =>
			{
				CoppiaValori selected = senderP as CoppiaValori;
				// When cvFine is cvOggi its code "0" parses to 0, so the second clause alone would
				// reject every month. The first clause compares against the current month instead:
				// in May, "3" is accepted and "7" is rejected.
				if ((cvFine.Codice == "0" && int.Parse(selected.Codice) <= DateTime.Now.Month)
				|| (int.Parse(selected.Codice) <= int.Parse(cvFine.Codice)))
				{
					cvInizio = selected;
					model.bDataInizio_Text = cvInizio.Descrizione;
					DaDataSel = new DateTime(DateTime.Now.Year, int.Parse(cvInizio.Codice), 1);
					// Only DaDataSel changes here, so ADataSelected is raised by hand with the
					// unchanged end date, so that listeners receive both ends.
					ADataSelected?.Invoke(ADataSel, null);
					pop.Close();
				}
				else
				{
					// On a rejected month an error message is shown and the month list stays open
					// so that another month can be chosen.
					PopUpMessaggioView messaggio = new PopUpMessaggioView(false, "ErroreSelDataDoc");
					Popup mess = BaseLayout.FindBaseLayout(this).OpenPopup(messaggio, 450, 250);
					messaggio.Conferma += (sender3, e3) =>
					{
						mess.Close();
					};
				}
			};

			popupview.eventoChiudi += (senderP, eP) =>
			{
				pop.Close();
			};



		}

		/// <summary>
		/// End month picker. It is blocked for type "0", whose end is always today. The choice is
		/// accepted only when it is not before the start month.
		/// </summary>
		private void SelezioneDataFine(object sender, EventArgs e)
		{
			if (model.TipoPeriodoSel.Codice == "0") { return; }
			PopUpGenericoView popupview = new PopUpGenericoView(TranslateHelper.GetLabel(this, "SelezionePeriodo"), cvFine, listaMesi);
			Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popupview, 450, 450);

			popupview.eventoOk += (senderP, eP) =>
			{
				CoppiaValori selected = senderP as CoppiaValori;
				if (int.Parse(selected.Codice) == 0
				|| int.Parse(cvInizio.Codice) <= int.Parse(selected.Codice))
				{
					cvFine = selected;
					model.bDataFine_Text = cvFine.Descrizione;
					// The end is the last day of the chosen month in the current year. For
					// example, choosing "2" in a leap year gives February 29, and in other years
					// February 28.
					ADataSel = new DateTime(DateTime.Now.Year, int.Parse(cvFine.Codice), DateTime.DaysInMonth(DateTime.Now.Year, int.Parse(cvFine.Codice)));
					// DaDataSelected is raised with the unchanged start so that listeners see both
					// ends after an end-month change.
					DaDataSelected?.Invoke(DaDataSel, null);
					pop.Close();
				}
				else
				{
					PopUpMessaggioView messaggio = new PopUpMessaggioView(false, "ErroreSelDataDoc");
					Popup mess = BaseLayout.FindBaseLayout(this).OpenPopup(messaggio, 450, 250);
					messaggio.Conferma += (sender3, e3) =>
					{
						mess.Close();
					};
				}

			};

			popupview.eventoChiudi += (senderP, eP) =>
			{
				pop.Close();
			};



		}

		#endregion

		#endregion

		/// <summary>
		/// Reloads nations, regions and provinces, each restricted by the current selections. Flag
		/// i suppresses auto-fill: 1 for provinces, 2 for regions, 3 for nations, 4 for all three,
		/// and 0 for none. A switch-off handler passes the flag of the level it cleared, so a list
		/// with one entry does not immediately reselect it.
		/// </summary>
		public void RicalcolaListeNazioniRegioniProvince(int i)
		{
			// All selection codes are captured before any query runs. A nation auto-filled in this
			// call therefore does not narrow the region and province queries until the next call.
			string codiceClienteSel = null;
			if (ClienteSel != null)
			{
				codiceClienteSel = ClienteSel.CodiceInterno;
			}
			string destinazioneSel = null;
			if (IndirizzoSel != null)
			{
				destinazioneSel = IndirizzoSel.Codice;
			}
			string codiceNazioneSel = null;
			if (NazioneSel != null)
			{
				codiceNazioneSel = NazioneSel.Codice;
			}
			string codiceRegioneSel = null;
			if (RegioneSel != null)
			{
				codiceRegioneSel = RegioneSel.Codice;
			}
			string codiceProvinciaSel = null;
			if (ProvinciaSel != null)
			{
				codiceProvinciaSel = ProvinciaSel.Codice;
			}

			// Each query leaves out its own level (null for nation here) so that the list still
			// offers every alternative compatible with the other filters.
			lNazioni = Ambiente.ambienteCorrente.LogisticaDAL.GetNazioni(codiceProvinciaSel, codiceRegioneSel, null, lAgenti, codiceClienteSel, destinazioneSel);

			// The entry with code "0" groups customers without a nation, and its description is
			// replaced by a translated label.
			CoppiaValori clientiSenzaNazione = lNazioni.FirstOrDefault(x => x.Codice == "0");
			if (clientiSenzaNazione != null)
			{
				clientiSenzaNazione.Descrizione = TranslateHelper.GetLabel(this, "ClientisenzaNazione");
			}

			//Se ne trova soltanto una valorizza il controllo
			if (lNazioni.Count() == 1 && i != 3 && i != 4)
			{
			   NazioneSel = lNazioni.FirstOrDefault();

				model.lDescrStato_Text = NazioneSel.Descrizione;
				if (!model.Stato_IsToggled) { model.Stato_IsToggled = true; }
				model.swStato_IsVisible = false;
			}
			else
			{
				
				model.swStato_IsVisible = true;
			}



			lRegioni = Ambiente.ambienteCorrente.LogisticaDAL.GetRegioni(codiceProvinciaSel, null, codiceNazioneSel, lAgenti, codiceClienteSel, destinazioneSel);

			CoppiaValori clientiSenzaRegione = lRegioni.FirstOrDefault(x => x.Codice == "0");
			if (clientiSenzaRegione != null)
			{
				clientiSenzaRegione.Descrizione = TranslateHelper.GetLabel(this, "ClientisenzaRegione");
			}
			//Se ne trova soltanto una valorizza il controllo
			if (lRegioni.Count() == 1 && i != 2 && i != 4)
			{
				model.swRegione_IsVisible = false;
				RegioneSel = lRegioni.FirstOrDefault();
				model.lDescrRegione_Text = RegioneSel.Descrizione;
				model.Regione_IsToggled = true;
			}
			else
			{
				model.swRegione_IsVisible = true;
			}




			lProvince = Ambiente.ambienteCorrente.LogisticaDAL.GetProvince(null, codiceRegioneSel, codiceNazioneSel, lAgenti, codiceClienteSel, destinazioneSel);

			CoppiaValori clientiSenzaProvincia = lProvince.FirstOrDefault(x => x.Codice == "0");
			if(clientiSenzaProvincia != null)
			{
				clientiSenzaProvincia.Descrizione = TranslateHelper.GetLabel(this, "ClientisenzaProvincia");
			}
			//Se ne trova soltanto una valorizza il controllo
			if (lProvince.Count() == 1 && i != 1 && i != 4)
			{
				model.swProvincia_IsVisible = false;
				ProvinciaSel = lProvince.First();
				model.lDescrProvincia_Text = ProvinciaSel.Descrizione;
				model.Provincia_IsToggled = true;
			}
			else
			{
				model.swProvincia_IsVisible = true;
			}
		}

		/// <summary>
		/// Stores the agent list used by every later query and popup, then reloads the lists with
		/// flag 4 so that no level is auto-filled. It also shows or hides the warning header.
		/// </summary>
		public void SetParametriAgente(List<Agente> lAgenti, bool isMessaggioVisible)
		{
			this.lAgenti = lAgenti;

			RicalcolaListeNazioniRegioniProvince(4);

			model.isMessaggioVisible = isMessaggioVisible;
		}

		/// <summary>
		/// Marks the model for the exposure mode through IsEsposizione.
		/// </summary>
		public void SetIsFuoriFido()
		{
			model.IsEsposizione = true;
		}

		/// <summary>
		/// Starts the panel with the fuori-fido switch on and its matching label, without raising
		/// isVisualizzaSoloCliFuoriFidoSelected.
		/// </summary>
		public void LoadDatiPerFuoriFIdo()
		{
			model.FuoriFido_isToggled = true;
			model.lSwFuoriFido = "Visualizza solo fuori fido";
		}

		/// <summary>
		/// Restores saved filters from a GestioneImpostazioniModel, in order: customer,
		/// destination, nation, region, province, point of sale, fuori fido and period. Every
		/// assignment goes through the event-raising setters, so listeners fire for null values
		/// too.
		/// </summary>
		public void SetDatiDaModel_Documenti(GestioneImpostazioniModel gestioneImpostazioniModel)
		{
			ClienteSel = gestioneImpostazioniModel.ClienteSel;
			if (ClienteSel != null)
			{
				model.Cliente_IsToggled = true;
				model.lCodiceCliente_Text = ClienteSel.Codice;
				model.lDescrCliente_Text = ClienteSel.RagioneSociale;
				// impostaDestinazione uses clienteRid, which still holds the last popup choice,
				// not the restored customer. The saved destination assigned just below then
				// replaces what it set.
				impostaDestinazione();
				isVisibileDestinazioni = true;
				model.isAbilitataSelezioneVisDestinazione = true;
				// isAbilitataSelezioneVisDestinazione is set to true just above, so the "Visibili"
				// branch is the one that runs.
				if (model.isAbilitataSelezioneVisDestinazione)
				{
					model.lDescrVisualizzaDestinazioni = TranslateHelper.GetLabel(this, "Visibili");
					model.VisDestinaz_isToggled = true;
				}
				else
				{
					model.lDescrVisualizzaDestinazioni = TranslateHelper.GetLabel(this, "Nascosti");
					model.VisDestinaz_isToggled = false;
				}

			}

			IndirizzoSel = gestioneImpostazioniModel.IndirizzoSel;
			if (IndirizzoSel != null)
			{
				model.Destinazione_IsToggled = true;
				model.lDescrDestinazione_Text = IndirizzoSel.IndirizzoCompleto;
			}

			NazioneSel = gestioneImpostazioniModel.StatoClienteSel;
			if (NazioneSel != null)
			{
				model.Stato_IsToggled = true;
				model.lDescrStato_Text = NazioneSel.Descrizione;
				// Each restored geographic level triggers a recalculation with flag 0. Later
				// levels are assigned after these calls, so a value auto-filled in between is then
				// replaced by the saved one.
				RicalcolaListeNazioniRegioniProvince(0);
			}

			RegioneSel = gestioneImpostazioniModel.RegioneClienteSel;
			if (RegioneSel != null)
			{
				model.Regione_IsToggled = true;
				model.lDescrRegione_Text = RegioneSel.Descrizione;
				RicalcolaListeNazioniRegioniProvince(0);
			}

			ProvinciaSel = gestioneImpostazioniModel.ProvinciaClienteSel;
			if (gestioneImpostazioniModel.ProvinciaClienteSel != null)
			{
				model.Provincia_IsToggled = true;
				model.lDescrProvincia_Text = ProvinciaSel.Descrizione;
				RicalcolaListeNazioniRegioniProvince(0);
			}

			PuntoVenditaSel = gestioneImpostazioniModel.PuntoVenditaSel;
			if (gestioneImpostazioniModel.PuntoVenditaSel != null)
			{
				model.PuntoVendita_isToggled = true;
				model.lDescrizionePuntoVendita = PuntoVenditaSel.Descrizione;
			}

			if (gestioneImpostazioniModel.isSwitchFuoriFidoOn == true)
			{
				model.FuoriFido_isToggled = true;
				model.lSwFuoriFido = "Visualizza solo fuori fido";
			}

			// Verifico se le date sono valorizzate
			if (model.isAbilitataSelezionePeriodo)
			{
				if (gestioneImpostazioniModel.DaData.HasValue && gestioneImpostazioniModel.AData.HasValue)
				{
					// An end date of today restores type "0" with the saved start month. For
					// example, a saved start in March gives cvInizio "3", and the end becomes now.
					if (gestioneImpostazioniModel.AData.Value.Date == DateTime.Now.Date)
					{
						model.TipoPeriodoSel = listaTipiPeriodo.FirstOrDefault(x => x.Codice == "0");
						cvInizio = listaMesi.FirstOrDefault(x => x.Codice == gestioneImpostazioniModel.DaData.Value.Month.ToString());
						cvFine = cvOggi;
						model.bDataInizio_Text = cvInizio.Descrizione;
						model.bDataFine_Text = cvFine.Descrizione;
						DaDataSel = gestioneImpostazioniModel.DaData.Value;
						ADataSel = DateTime.Now;
					}
					else
					{
						// Primo Trimestre
						if (gestioneImpostazioniModel.DaData.Value.Month == 1 && gestioneImpostazioniModel.AData.Value.Month == 3)
						{
							model.TipoPeriodoSel = listaTipiPeriodo.FirstOrDefault(x => x.Codice == "2");
							cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "1");
							cvFine = listaMesi.FirstOrDefault(x => x.Codice == "3");
							model.bDataInizio_Text = cvInizio.Descrizione;
							model.bDataFine_Text = cvFine.Descrizione;
							DaDataSel = new DateTime(DateTime.Now.Year, 1, 1);
							ADataSel = new DateTime(DateTime.Now.Year, 3, DateTime.DaysInMonth(DateTime.Now.Year, 3));
						}//Secondo Trimestre
						else if (gestioneImpostazioniModel.DaData.Value.Month == 4 && gestioneImpostazioniModel.AData.Value.Month == 6)
						{
							model.TipoPeriodoSel = listaTipiPeriodo.FirstOrDefault(x => x.Codice == "3");
							cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "4");
							cvFine = listaMesi.FirstOrDefault(x => x.Codice == "6");
							model.bDataInizio_Text = cvInizio.Descrizione;
							model.bDataFine_Text = cvFine.Descrizione;
							DaDataSel = new DateTime(DateTime.Now.Year, 4, 1);
							ADataSel = new DateTime(DateTime.Now.Year, 6, DateTime.DaysInMonth(DateTime.Now.Year, 6));
						}//Terzo Trimetsre
						else if (gestioneImpostazioniModel.DaData.Value.Month == 7 && gestioneImpostazioniModel.AData.Value.Month == 9)
						{
							model.TipoPeriodoSel = listaTipiPeriodo.FirstOrDefault(x => x.Codice == "4");
							cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "7");
							cvFine = listaMesi.FirstOrDefault(x => x.Codice == "9");
							model.bDataInizio_Text = cvInizio.Descrizione;
							model.bDataFine_Text = cvFine.Descrizione;
							DaDataSel = new DateTime(DateTime.Now.Year, 7, 1);
							ADataSel = new DateTime(DateTime.Now.Year, 9, DateTime.DaysInMonth(DateTime.Now.Year, 9));
						}//Quarto Trimestre
						else if (gestioneImpostazioniModel.DaData.Value.Month == 10 && gestioneImpostazioniModel.AData.Value.Month == 12)
						{
							model.TipoPeriodoSel = listaTipiPeriodo.FirstOrDefault(x => x.Codice == "5");
							cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "10");
							cvFine = listaMesi.FirstOrDefault(x => x.Codice == "12");
							model.bDataInizio_Text = cvInizio.Descrizione;
							model.bDataFine_Text = cvFine.Descrizione;
							DaDataSel = new DateTime(DateTime.Now.Year, 10, 1);
							ADataSel = new DateTime(DateTime.Now.Year, 12, DateTime.DaysInMonth(DateTime.Now.Year, 12));
						}//Primo semestre 
						else if (gestioneImpostazioniModel.DaData.Value.Month == 1 && gestioneImpostazioniModel.AData.Value.Month == 6)
						{
							model.TipoPeriodoSel = listaTipiPeriodo.FirstOrDefault(x => x.Codice == "6");
							cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "1");
							cvFine = listaMesi.FirstOrDefault(x => x.Codice == "6");
							model.bDataInizio_Text = cvInizio.Descrizione;
							model.bDataFine_Text = cvFine.Descrizione;
							DaDataSel = new DateTime(DateTime.Now.Year, 1, 1);
							ADataSel = new DateTime(DateTime.Now.Year, 6, DateTime.DaysInMonth(DateTime.Now.Year, 6));
						}//Secondo Semestre
						else if (gestioneImpostazioniModel.DaData.Value.Month == 7 && gestioneImpostazioniModel.AData.Value.Month == 12)
						{
							model.TipoPeriodoSel = listaTipiPeriodo.FirstOrDefault(x => x.Codice == "7");
							cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "7");
							cvFine = listaMesi.FirstOrDefault(x => x.Codice == "12");
							model.bDataInizio_Text = cvInizio.Descrizione;
							model.bDataFine_Text = cvFine.Descrizione;
							DaDataSel = new DateTime(DateTime.Now.Year, 7, 1);
							ADataSel = new DateTime(DateTime.Now.Year, 12, DateTime.DaysInMonth(DateTime.Now.Year, 12));
						} //Anno Intero
						else if (gestioneImpostazioniModel.DaData.Value.Month == 1 && gestioneImpostazioniModel.AData.Value.Month == 12)
						{
							model.TipoPeriodoSel = listaTipiPeriodo.FirstOrDefault(x => x.Codice == "8");
							cvInizio = listaMesi.FirstOrDefault(x => x.Codice == "1");
							cvFine = listaMesi.FirstOrDefault(x => x.Codice == "12");
							model.bDataInizio_Text = cvInizio.Descrizione;
							model.bDataFine_Text = cvFine.Descrizione;
							DaDataSel = new DateTime(DateTime.Now.Year, 1, 1);
							ADataSel = new DateTime(DateTime.Now.Year, 12, DateTime.DaysInMonth(DateTime.Now.Year, 12));
						} //Da periodo a periodo 
						else
						{
							model.TipoPeriodoSel = listaTipiPeriodo.FirstOrDefault(x => x.Codice == "1");
							cvInizio = listaMesi.FirstOrDefault(x => x.Codice == gestioneImpostazioniModel.DaData.Value.Month.ToString());
							cvFine = listaMesi.FirstOrDefault(x => x.Codice == gestioneImpostazioniModel.AData.Value.Month.ToString());
							model.bDataInizio_Text = cvInizio.Descrizione;
							model.bDataFine_Text = cvFine.Descrizione;
							DaDataSel = gestioneImpostazioniModel.DaData.Value;
							ADataSel = gestioneImpostazioniModel.AData.Value;
						}

					}

				}
			}

		}
		/// <summary>
		/// Tapping the row reopens the customer search only while the switch is on. Turning the
		/// switch on is handled by OnClienteToggled.
		/// </summary>
		void OnClienteTapped(object s, EventArgs e)
		{
			if (model.Cliente_IsToggled)
			{
				SelezioneCliente();
			}
		} 

		/// <summary>
		/// Switching off clears the customer and, in cascade, the destination, nation, region and
		/// province, with their labels and toggles. Flag 0 then lets single-entry levels fill in
		/// again over the whole agent scope.
		/// </summary>
		void OnClienteToggled(object sender, EventArgs e)
		{
			if (model.Cliente_IsToggled)
			{
				SelezioneCliente();
			}
			else
			{
				model.isVisibleSwitchDestinazioni = false;
				model.Destinazione_IsToggled = false;
				model.isVisibleSwitchDestinazioni = false;
				model.lDescrDestinazione_Text = model.defaultDestinazione;
				model.lCodiceCliente_Text = model.defaultCliente;
				model.lDescrCliente_Text = "";
				ClienteSel = null;
				IndirizzoSel = null;
				NazioneSel = null;
				model.Stato_IsToggled = false;
				model.lDescrStato_Text = model.defaultStato.Descrizione;
				RegioneSel = null;
				model.Regione_IsToggled = false;
				model.lDescrRegione_Text = model.defaultRegione.Descrizione;
				ProvinciaSel = null;
				model.Provincia_IsToggled = false;
				model.lDescrProvincia_Text = model.defaultProvincia.Descrizione;
				RicalcolaListeNazioniRegioniProvince(0);
			}
		}

		void OnDestinazioneTapped(object s, EventArgs e)
		{
			if (model.Destinazione_IsToggled)
			{
				SelezioneDestinazione();
			}
		}

		/// <summary>
		/// Switching off resets the text to "all destinations" and clears only IndirizzoSel.
		/// clienteRid.IndirizzoSelezionato keeps the previous choice.
		/// </summary>
		void OnDestinazioneToggled(object sender, EventArgs e)
		{
			if (model.Destinazione_IsToggled)
			{
				SelezioneDestinazione();
			}
			else
			{
				model.lDescrDestinazione_Text = "Tutte le destinazioni";
				IndirizzoSel = null;
			}
		}

		void OnStatoTapped(object s, EventArgs e)
		{
			if (model.Stato_IsToggled)
			{
				SelezioneNazione();
			}
		}

		/// <summary>
		/// Clearing the nation also clears the region and province, which depend on it. Flag 3
		/// keeps a lone nation from being reselected immediately.
		/// </summary>
		void OnStatoToggled(object sender, EventArgs e)
		{
			if (model.Stato_IsToggled)
			{
				SelezioneNazione();
			}
			else
			{
				NazioneSel = null;
				model.lDescrStato_Text = model.defaultStato.Descrizione;
				RegioneSel = null;
				model.lDescrRegione_Text = model.defaultRegione.Descrizione;
				model.Regione_IsToggled = false;
				ProvinciaSel = null;
				model.lDescrProvincia_Text = model.defaultProvincia.Descrizione;
				model.Provincia_IsToggled = false;
				RicalcolaListeNazioniRegioniProvince(3);
			}
		}

		void OnRegioneTapped(object s, EventArgs e)
		{
			if (model.Regione_IsToggled)
			{
				SelezioneRegione();
			}
		}

		/// <summary>
		/// Clearing the region also clears the province. Flag 2 stops a single remaining region
		/// from being reselected.
		/// </summary>
		void OnRegioneToggled(object sender, EventArgs e)
		{
			if (model.Regione_IsToggled)
			{
				SelezioneRegione();
			}
			else
			{
				RegioneSel = null;
				model.lDescrRegione_Text = model.defaultRegione.Descrizione;
				ProvinciaSel = null;
				model.lDescrProvincia_Text = model.defaultProvincia.Descrizione;
				model.Provincia_IsToggled = false;
				RicalcolaListeNazioniRegioniProvince(2);
			}
		}

		void OnProvinciaTapped(object s, EventArgs e)
		{
			if (model.Provincia_IsToggled)
			{
				SelezioneProvincia();
			}
		}

		/// <summary>
		/// Flag 1 stops a single remaining province from being reselected after this switch is
		/// turned off.
		/// </summary>
		void OnProvinciaToggled(object sender, EventArgs e)
		{
			if (model.Provincia_IsToggled)
			{
				SelezioneProvincia();
			}
			else
			{
				ProvinciaSel = null;
				model.lDescrProvincia_Text = model.defaultProvincia.Descrizione;
				RicalcolaListeNazioniRegioniProvince(1);
			}
		}

		/// <summary>
		/// Updates the label to match the switch, then pushes the state through
		/// isVisibileDestinazioni, which raises isVisibileDestinazioneSelected.
		/// </summary>
		void OnVisualizzaDestinazioniToggled(object sender, EventArgs e)
		{
			if (model.VisDestinaz_isToggled)
			{
				model.lDescrVisualizzaDestinazioni = TranslateHelper.GetLabel(this, "Visibili");
			}
			else
			{
				model.lDescrVisualizzaDestinazioni = TranslateHelper.GetLabel(this, "Nascosti");
			}
			isVisibileDestinazioni = model.VisDestinaz_isToggled;
		}
		/// <summary>
		/// Does the same work as OnVisualizzaDestinazioniToggled, for a separate change event.
		/// </summary>
		void OnVisualizzaDestinazioniChanged(object sender, EventArgs e)
		{
			if (model.VisDestinaz_isToggled)
			{
				model.lDescrVisualizzaDestinazioni = TranslateHelper.GetLabel(this, "Visibili");
			}
			else
			{
				model.lDescrVisualizzaDestinazioni = TranslateHelper.GetLabel(this, "Nascosti");
			}
			isVisibileDestinazioni = model.VisDestinaz_isToggled;
		}
		/// <summary>
		/// Keeps the label in step with the switch and publishes the state through
		/// IsVisibileClientiConFuoriFido, which raises its event.
		/// </summary>
		void OnFuoriFidoToggled(object sender, EventArgs e)
		{
			if (model.FuoriFido_isToggled)
			{
				model.lSwFuoriFido = "Visualizza solo fuori fido";
			}
			else
			{
				model.lSwFuoriFido = "Visualizza tutti";
			}

			IsVisibileClientiConFuoriFido = model.FuoriFido_isToggled;
		}
		/// <summary>
		/// Point-of-sale picker built from cpven. When ParametriDAL allows it, an "all" entry with
		/// code CPVENTUTTI is inserted first. With no entries in cpven the popup opens with an
		/// empty list and nothing preselected.
		/// </summary>
		void OnPuntoVenditaTapped(object sender, EventArgs e)
		{
			#region Selezione PV
			CoppiaValori selected = null;
			List<CoppiaValori> options = new List<CoppiaValori>();
			if (cpven != null && cpven.Count > 0)
			{
				options.AddRange(cpven);
				if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataTuttiPuntiVendita)
				{
					options.Insert(0, new CoppiaValori(CPVENTUTTI, CPVENTUTTIDESC));
				}
				// The preselection is searched only in cpven, not in options, so a previous choice
				// of the "all" entry is not preselected. SingleOrDefault throws if two entries
				// share the code.
				selected = cpven.SingleOrDefault(x => x.Codice == cpVenSelezionato);
			}
			PopUpGenericoView p = new PopUpGenericoView(TranslateHelper.GetLabel(this, "SelezionaPV"), selected, options);
			// Unlike the other pickers, this popup opens through MasterContent instead of the
			// view's BaseLayout.
			ContentPopup pop = MasterContent.GetMasterContent.OpenPopup(p);
			p.eventoChiudi += (sender2, e2) =>
			{
				pop.Close();
			};
			p.eventoOk += (sender3, e3) =>
			{
				pop.Close();
				// The popup is closed before its selection is read. A new CoppiaValori is then
				// assigned, which raises PuntoVenditaSelected on every confirm.
				cpVenSelezionato = p.model.ItemSelected.Codice;
				model.lDescrizionePuntoVendita = p.model.ItemSelected.Descrizione;
				PuntoVenditaSel = new CoppiaValori(cpVenSelezionato, p.model.ItemSelected.Descrizione);

			};
			#endregion
		}

		string CPVENTUTTI;

		/// <summary>
		/// Code of the last chosen point of sale, used to preselect it the next time the picker
		/// opens.
		/// </summary>
		public string cpVenSelezionato;
		List<CoppiaValori> cpven;

	}

}
