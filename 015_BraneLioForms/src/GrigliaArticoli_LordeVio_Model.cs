/*
 * Loads articles from the data layer into a bindable list of row cell models and lets the view
 * narrow that list by text. Three preset loaders each build a single type-code criterion and call
 * the advanced search method. That method queries ArticoloDAL, wraps each result in a
 * RigaOrdineBaseCellModel tied to the view, and publishes the list together with a formatted
 * count. SetFiltro works on the raw result list kept from the last load, so a load must come
 * before any filtering. Every bindable property raises PropertyChanged when assigned, so the view
 * refreshes.
 */
using CarouselView.FormsPlugin.Abstractions;
using DLToolkit.Forms.Controls;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public class GrigliaArticoli_LordeVio_Model : INotifyPropertyChanged
    {
        /// <summary>
        /// The owning view, handed to every cell model created here and to TranslateHelper for each
        /// label lookup.
        /// </summary>
        GrigliaArticoli_LordeVio_View controller;
        public List<RigaOrdineBaseCellModel> ListaArticoli { get; set; }
        public List<ArticoloRidotto> ListaArticoliRidotti { get; set; }
        public ParametroRicercaStringa tipologiaXParam { get; set; }
        int TipoMateriale;
        /// <summary>
        /// Starts with an empty list so bindings never see null before the first load, and sets the
        /// grid to one column of RigaOrdineBaseCellView cells.
        /// </summary>
        public GrigliaArticoli_LordeVio_Model(GrigliaArticoli_LordeVio_View controller)
        {
            this.controller = controller;
            ListViewItemsFilter = new List<RigaOrdineBaseCellModel>();            
            CellType = typeof(RigaOrdineBaseCellView);
            numRow = 0;
            numCol = 1;
        }


        List<RigaOrdineBaseCellModel> _ListViewItemsFilter;
        /// <summary>
        /// The list the view shows. It is always replaced as a whole, so each load or filter raises
        /// exactly one notification. Items added to the current list later would not be announced.
        /// </summary>
        public List<RigaOrdineBaseCellModel> ListViewItemsFilter
        {
            get { return _ListViewItemsFilter; }
            set
            {
                _ListViewItemsFilter = value;
                OnPropertyChanged("ListViewItemsFilter");
            }
        }
        int _numRow;
        public int numRow
        {
            get { return _numRow; }
            set
            {
                _numRow = value;
                OnPropertyChanged("numRow");
            }
        }
        int _numCol;
        public int numCol
        {
            get { return _numCol; }
            set
            {
                _numCol = value;
                OnPropertyChanged("numCol");
            }
        }
        Type _CellType;
        public Type CellType
        {
            get { return _CellType; }
            set
            {
                _CellType = value;
                OnPropertyChanged("CellType");
            }
        }

        public Articolo articolo;
        /// <summary>
        /// Raw result of the most recent load. SetFiltro always filters this full list, never the
        /// previous filter result, so successive filters do not compound.
        /// </summary>
        List<Articolo> la;
        /// <summary>
        /// Forwards the criteria and their OR counterparts to ArticoloDAL.GetListaArticolo in the
        /// positions it expects. The remaining positions get fixed nulls and flags, and a null
        /// criterion is passed on as null.
        /// </summary>
        public void LoadDataDaRicercaAvanzata(ParametroRicercaStringa codice,
                                            ParametroRicercaStringa codiceArticoloCliente,
                                            ParametroRicercaStringa descrizioneArticoloCliente,
                                            ParametroRicercaStringa codiceClienteInterno,
                                            ParametroRicercaStringa codiceArticoloFornitore,
                                            ParametroRicercaStringa barcode,
                                            ParametroRicercaStringa codiceInterno,
                                            ParametroRicercaStringa descrizione,
                                            ParametroRicercaStringa codiceStatoArticolo,
                                            ParametroRicercaStringa codiceCategoriaGestione,
                                            ParametroRicercaStringa codiceTipoArticolo,
                                            ParametroRicercaStringa CodiceEsteso,
                                            ParametroRicercaStringa codiceGruppo,
                                            ParametroRicercaStringa codiceMarca,
                                            ParametroRicercaStringa codiceCategoriaDiStoccaggio,
                                            ParametroRicercaStringa codiceVendutoCliente,
                                            ParametroRicercaStringa codiceArticoliCataloghi,

                                            ParametroRicercaStringa codiceOR,
                                            ParametroRicercaStringa codiceArticoloClienteOR,
                                            ParametroRicercaStringa descrizioneArticoloClienteOR,
                                            ParametroRicercaStringa codiceArticoloFornitoreOR,
                                            ParametroRicercaStringa barcodeOR,
                                            ParametroRicercaStringa codiceInternoOR,
                                            ParametroRicercaStringa descrizioneOR,
                                            ParametroRicercaStringa codiceStatoArticoloOR,
                                            ParametroRicercaStringa codiceCategoriaGestioneOR,
                                            ParametroRicercaStringa codiceTipoArticoloOR,
                                            ParametroRicercaStringa CodiceEstesoOR,
                                            ParametroRicercaStringa codiceGruppoOR,
                                            ParametroRicercaStringa codiceMarcaOR,
                                            ParametroRicercaStringa codiceCategoriaDiStoccaggioOR, bool isRicercaVeloce)
        {
            la = new System.Collections.Generic.List<Login.BraneLio.Entity.Articolo>();

            // GetListaArticolo returns the list directly, so the caller's thread waits until the
            // query completes.
            la = Ambiente.ambienteCorrente.ArticoloDAL.GetListaArticolo(false, codice, codiceArticoloCliente, descrizioneArticoloCliente, codiceClienteInterno,
                                                        codiceArticoloFornitore, barcode, codiceInterno, descrizione, codiceStatoArticolo, codiceCategoriaGestione,
                                                        codiceTipoArticolo, CodiceEsteso, codiceGruppo, codiceMarca, codiceCategoriaDiStoccaggio, null,
                                                        codiceOR, codiceArticoloClienteOR, descrizioneArticoloClienteOR, codiceArticoloFornitoreOR, barcodeOR, codiceInternoOR, descrizioneOR, codiceStatoArticoloOR,
                                                        codiceCategoriaGestioneOR, codiceTipoArticoloOR, CodiceEstesoOR, codiceGruppoOR, codiceMarcaOR, codiceCategoriaDiStoccaggioOR, null, null,
                                                        null, null, null, null, null, null, null, false, null, null, true, false, false, null, null, null);


            ListaArticoli = new List<RigaOrdineBaseCellModel>();
            // Each article becomes a new cell model built from the controller and the article,
            // keeping the order returned by the query.
            foreach (var item in la)
            {
                RigaOrdineBaseCellModel rigaOrd = new RigaOrdineBaseCellModel(controller, item);
                rigaOrd.rigaOrdine = new RigaOrdine();
                Articolo a = new Articolo();
                a.CodiceInterno = item.CodiceInterno;
                a.Codice = item.Codice;
                a.Descrizione = item.Descrizione;
                ListaArticoli.Add(new RigaOrdineBaseCellModel(controller, item));

            }

            ListViewItemsFilter = ListaArticoli;
            // The count is formatted with grouping and no decimals in the current culture. For
            // example, 1234 articles give "1,234" under en-US and "1.234" under it-IT.
            labelTotali = ListaArticoli.Count().ToString("N0", CultureInfo.CurrentCulture);

        }

        /// <summary>
        /// Clears the shown list first, which notifies the view before the query runs, then reloads
        /// with a single type criterion.
        /// </summary>
        public void LoadMateriePrime()
        {
            ListViewItemsFilter = new List<RigaOrdineBaseCellModel>();
            // Exact match on the given type code. It sits in the eleventh argument, the
            // codiceTipoArticolo position, and every other criterion is null.
            ParametroRicercaStringa tipoMateriale = new ParametroRicercaStringa("matg", TipoRicercaStringa.UgualeA);
            LoadDataDaRicercaAvanzata(null, null, null, null, null, null, null,
                                                            null, null, null, tipoMateriale,
                                                            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, isRicercaVeloce: false);

        }
        /// <summary>
        /// Same flow as LoadMateriePrime, differing only in the type code compared.
        /// </summary>
        public void LoadAdditivi()
        {
            ListViewItemsFilter = new List<RigaOrdineBaseCellModel>();
            ParametroRicercaStringa tipoMateriale = new ParametroRicercaStringa("mata", TipoRicercaStringa.UgualeA);
            LoadDataDaRicercaAvanzata(null, null, null, null, null, null, null,
                                                            null, null, null, tipoMateriale,
                                                            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, isRicercaVeloce: false);

        }
        /// <summary>
        /// Same flow as LoadMateriePrime, differing only in the type code compared.
        /// </summary>
        public void LoadSemilavorati()
        {
            ListViewItemsFilter = new List<RigaOrdineBaseCellModel>();
            ParametroRicercaStringa tipoMateriale = new ParametroRicercaStringa("matm", TipoRicercaStringa.UgualeA);
            LoadDataDaRicercaAvanzata(null, null, null, null, null, null, null,
                                                            null, null, null, tipoMateriale,
                                                            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, isRicercaVeloce: false);

        }
        public List<RigaOrdineBaseCellModel> listaArticoliFiltrati;
        public string _textFilter;
        /// <summary>
        /// Case-insensitive substring match on Codice or Descrizione. It needs a prior load,
        /// because a null la throws. A null filtro, or an article with a null Codice or
        /// Descrizione, also throws. An empty filtro matches everything, because Contains("") is
        /// true, which restores the full list.
        /// </summary>
        public void SetFiltro(string filtro)
        {
            // Both sides are upper-cased before comparing. For example, filtro "ab" matches Codice
            // "xAB1", or any description containing "Ab".
            var listaFiltrata = la.Where(x => x.Codice.ToUpper().Contains(filtro.ToUpper()) || x.Descrizione.ToUpper().Contains(filtro.ToUpper())).ToList();

            listaArticoliFiltrati = new List<RigaOrdineBaseCellModel>();
            foreach (var item in listaFiltrata)
            {
                listaArticoliFiltrati.Add(new RigaOrdineBaseCellModel(controller, item));

            }

            // Publishing the new list and count keeps labelTotali equal to the number of shown
            // rows.
            ListViewItemsFilter = listaArticoliFiltrati;
            labelTotali = listaArticoliFiltrati.Count().ToString("N0", CultureInfo.CurrentCulture);

        }

        /// <summary>
        /// Holds the filter text for binding only. Setting it does not call SetFiltro.
        /// </summary>
        public string textFilter
        {
            get { return _textFilter; }
            set
            {
                _textFilter = value;
                OnPropertyChanged("textFilter");
            }
        }

        public string _labelTotali;
        /// <summary>
        /// Formatted row count shown by the view, updated by both loading and filtering.
        /// </summary>
        public string labelTotali
        {
            get { return _labelTotali; }
            set
            {
                _labelTotali = value;
                OnPropertyChanged("labelTotali");
            }
        }


        #region Testi

        /// <summary>
        /// Each label calls TranslateHelper.GetLabel on every read with the view and a fixed key.
        /// None of them raise change notifications.
        /// </summary>
        public string buttonPulisci { get { return TranslateHelper.GetLabel(controller, "buttonPulisci"); } }
        public string placeHolderFiltro { get { return TranslateHelper.GetLabel(controller, "placeHolderFiltro"); } }
        public string lbDescrizioneArticolo { get { return TranslateHelper.GetLabel(controller, "lbDescrizioneArticolo"); } }
        public string lbCodiceArticolo { get { return TranslateHelper.GetLabel(controller, "lbCodiceArticolo"); } }
        public string lbPulisci { get { return TranslateHelper.GetLabel(controller, "lbPulisci"); } }
        public string lbCosto { get { return TranslateHelper.GetLabel(controller, "lbCosto"); } }
        #endregion Testi

        /// <summary>
        /// Initialised with an empty handler so invoking it never meets a null event, even with no
        /// subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        /// <summary>
        /// With CallerMemberName the name defaults to the calling member. The setters here pass
        /// their property names explicitly, which matches those names.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
