/*
 * Drives a popup with two tabs: earlier sold document rows for a return request on one order line,
 * and that line's notes. Construction starts a network sync for the line's article, customer and
 * address, then loads the notes. The sync's completion event fills the cell list newest first and
 * pre-ticks rows already cited in the line's Nota. Ticking rows rebuilds ListaArticoliDaRedere,
 * and editing the notes rewrites the line's "D" additional descriptions. Error, selection and note
 * changes each end in CheckConfirmVisibility, so the confirm button tracks the shared state.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace BraneLio.Forms.DocumentiMvvm.Rischiesteresi
{
    public class UltimoVendutoPerRichiestaResoPopUpViewModel : PopUpBaseViewModel
    {
        private readonly TestataOrdine _testataOrdine;
        private readonly RigaOrdine _rigaOrdine;
        private readonly Guid _functionId;
        public ObservableCollection<CellUltimoVendutoViewModel> ListaUltimiVenduti { get; set; } = new ObservableCollection<CellUltimoVendutoViewModel>();
        /// <summary>
        /// Stays null until the sync completes and cells are built, which is why
        /// CheckConfirmVisibility reads it with a null check.
        /// </summary>
        public List<RigaDDTConInfo> ListaArticoliDaRedere;
        private bool _isActiveTabVendutoPerReso = true;
        private bool _isActiveTabNoteDiRiga;
        private StatePanel _statoPannello;
        private bool _isErroreVisibile;
        private string _labelErrore;
        private string _labelQuantitaRiga;
        /// <summary>
        /// Notes text as loaded from storage; it is the baseline CheckConfirmVisibility compares
        /// edits against.
        /// </summary>
        private string _originalNoteDiRiga;
        private string _labelNoteDiRiga;
        private bool _isConfermaVisibile;

        public UltimoVendutoPerRichiestaResoPopUpViewModel(RigaOrdine rigaOrdine, TestataOrdine testataOrdine, Guid functionId, int width = 800, int height = 700)
        {
            _rigaOrdine = rigaOrdine;
            _testataOrdine = testataOrdine;
            _functionId = functionId;
            HeightRequest = height;
            WidthRequest = width;

            // The "#,0" format drops decimals and adds group separators, so 1234.6 shows as
            // "1,235" under a culture using commas.
            LabelQuantitaRiga = rigaOrdine.QuantitaImputata.ToString("#,0");
            DownloadVendutoPerReso();

            LoadNoteDiRiga();

            ShowTabVendutoPerResoCommand = new Command(ShowTabVendutoPerReso);
            ShowTabNoteDiRigaCommand = new Command(ShowTabNoteDiRiga);
            ClearNoteDiRigaCommand = new Command(() => LabelNoteDiRiga = string.Empty);
        }

        public Command ShowTabVendutoPerResoCommand { get; private set; }
        public Command ShowTabNoteDiRigaCommand { get; private set; }

        public bool IsActiveTabVendutoPerReso
        {
            get => _isActiveTabVendutoPerReso;
            set
            {
                _isActiveTabVendutoPerReso = value;
                RaisePropertyChanged();
            }
        }

        public bool IsActiveTabNoteDiRiga
        {
            get => _isActiveTabNoteDiRiga;
            set
            {
                _isActiveTabNoteDiRiga = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The two tab flags are kept mutually exclusive, and the guard skips the property
        /// notifications when the tab is already active.
        /// </summary>
        void ShowTabVendutoPerReso()
        {
            if (!IsActiveTabVendutoPerReso)
            {
                IsActiveTabVendutoPerReso = true;
                IsActiveTabNoteDiRiga = false;
            }
        }

        void ShowTabNoteDiRiga()
        {
            if (!IsActiveTabNoteDiRiga)
            {
                IsActiveTabVendutoPerReso = false;
                IsActiveTabNoteDiRiga = true;
            }
        }

        public StatePanel StatoPannello
        {
            get => _statoPannello;
            set
            {
                _statoPannello = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only a real change notifies and rechecks confirm, so raising an error always hides the
        /// confirm button until a later success clears it.
        /// </summary>
        public bool IsErroreVisibile
        {
            get => _isErroreVisibile;
            set
            {
                if (_isErroreVisibile != value)
                {
                    _isErroreVisibile = value;
                    RaisePropertyChanged();
                    CheckConfirmVisibility();
                }
            }
        }

        public string LabelErrore
        {
            get => _labelErrore;
            set
            {
                _labelErrore = value;
                RaisePropertyChanged();
            }
        }

        public string LabelQuantitaRiga
        {
            get => _labelQuantitaRiga;
            set
            {
                _labelQuantitaRiga = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// When connectivity is present, the result arrives through one of two events: the error
        /// event flags the error, alerts and shows the panel, and the completion event clears the
        /// error and sorts the rows newest first by parsed registration date. Without connectivity,
        /// only the error flag and an alert are set, and StatoPannello is left as it was.
        /// </summary>
        private void DownloadVendutoPerReso()
        {
            if (Ambiente.ambienteCorrente.Platform.CheckNetworkConnectivity())
            {
                SincronizzazioneUltimoVedutoReso sincronizzazioneUltimoVedutoReso = new SincronizzazioneUltimoVedutoReso(Ambiente.ambienteCorrente);
                sincronizzazioneUltimoVedutoReso.eventoErrore += new SincronizzazioneUltimoVedutoReso.EventoErrore(delegate (int stato, string mess)
                {
                    IsErroreVisibile = true;
                    LabelErrore = $"Errore di sincronizzazione!\n" + mess;
                    OpenAlert(mess);
                    StatoPannello = StatePanel.Visualizzazione;
                });
                sincronizzazioneUltimoVedutoReso.eventoTerminato += new SincronizzazioneUltimoVedutoReso.EventoTerminato(delegate (ListaRigheDDTConInfoExchange listaUltimoVendutoXReso)
                {
                    IsErroreVisibile = false;
                    LabelErrore = string.Empty;
                    List<RigaDDTConInfo> result = listaUltimoVendutoXReso.ListaRigheDDTConInfo
                                                                         .OrderByDescending(x => Convert.ToDateTime(x.DataRegistrazione))
                                                                         .ToList();
                    LoadListaVendutoPerReso(result);
                });
                // The fixed start and end date strings make the query span the whole history for
                // this article at the document's customer and address.
                sincronizzazioneUltimoVedutoReso.SincronizzaUltimoVendutoXReso(_testataOrdine.ClienteDoc.CodiceInterno, _testataOrdine.IndirizzoDoc.Codice, "1900,01,01", "2999,01,01", _rigaOrdine.art.CodiceInterno);
            }
            else
            {
                IsErroreVisibile = true;
                LabelErrore = "Errore di connessione!";
                string message = "Per questa funzionalità occorre la connessione alla rete. \n In questo momento non risulta disponibile una connessione";
                PopUpManager.OpenAlertPopUp("Errore di connessione!", message, "OK", 400, 250);
            }
        }

        /// <summary>
        /// Cells are only added, never cleared, so each completion appends to whatever the list
        /// already holds.
        /// </summary>
        void LoadListaVendutoPerReso(List<RigaDDTConInfo> listaRighe)
        {
            foreach (RigaDDTConInfo riga in listaRighe)
            {
                CellUltimoVendutoViewModel cell = new CellUltimoVendutoViewModel(riga)
                {
                    RowCheckToggledCommand = new Command(() =>
                    {
                        ListaArticoliDaRedere = ListaUltimiVenduti.Where(i => i.IsRowChecked).Select(i => i.RigaDDTConInfo).ToList();
                        CheckConfirmVisibility();
                    })
                };
                // A row starts ticked when the line's Nota already contains the string form of its
                // registration date, " - ", and its document key, which restores an earlier
                // selection.
                cell.IsRowChecked = _rigaOrdine.Nota.Contains($"{riga.DataRegistrazione.ToString()} - {riga.PkDoc}");
                ListaUltimiVenduti.Add(cell);
            }
            ListaArticoliDaRedere = ListaUltimiVenduti.Where(i => i.IsRowChecked).Select(i => i.RigaDDTConInfo).ToList();
            CheckConfirmVisibility();
            // An empty result switches the panel to its no-items state instead of an empty list.
            StatoPannello = ListaUltimiVenduti.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        void OpenAlert(string messaggio)
        {
            // The alert's second button, labelled for support, is wired below as its confirm
            // command.
            AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel("Errore sincronizzazione", "La chiamata web ha restituito un errore: " + messaggio, "Chiudi", "Supporto", 600, 500);
            PopUpManager.OpenPopUp(alertPopUp);
            alertPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            alertPopUp.ConfirmCommand = new Command(delegate ()
            {
                PopUpManager.ClosePopUp();
                // The mail subject combines the company name, the user's company code and a fixed
                // suffix, and the body is the raw sync error message.
                string oggetto = GestioneAmministrazioneEStatistiche.GetSocieta(Ambiente.ambienteCorrente, Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario).RagioneSociale + " CSOCI = " + Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario + " errore sincronizzazione venduto per reso";
                Ambiente.ambienteCorrente.Platform.SendEmail(null, "", oggetto, messaggio, new string[]
                {
                    "support@helpdesk.example"
                }, null, null, null);
            });
        }

        public Command ClearNoteDiRigaCommand { get; private set; }

        public string LabelNoteDiRiga
        {
            get => _labelNoteDiRiga;
            set
            {
                // A rejected value returns without storing or notifying, so the line's
                // descriptions and confirm state keep the last accepted text. Splitting on '\n'
                // rejects four or more line breaks: "a\nb\nc\nd" gives 4 parts and is accepted,
                // while adding "\ne" gives 5 and is rejected. Any blank line, shown by a doubled
                // break, is also rejected.
                if (_labelNoteDiRiga != value)
                {
                    //Controllo che il numero di Ret non sia maggiore di 4. (250 caratteri = 5 righe) (250 caratteri max: 50 per riga) 
                    if (value.Split('\n').Length > 4 ||
                        value.Split('\r').Length > 4 ||
                        value.Length > 250 ||
                        value.Contains("\n\n") ||
                        value.Contains("\r\r"))
                    {
                        //Se ritorna false non cambiare valore della variabile
                        return;
                    }
                    _labelNoteDiRiga = value;
                    RaisePropertyChanged();
                    AggiornaDescrizioniAggiuntive();
                    CheckConfirmVisibility();
                }
            }
        }

        private void LoadNoteDiRiga()
        {
            const int maxRow = -1;
            // A maxRow of -1 is passed straight to the data layer, and the result replaces
            // whatever descriptions the line held before.
            _rigaOrdine.DescrizioniAggiuntive = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(
                _testataOrdine.IsDefinitivoOProvvisorio,
                _testataOrdine.IDElaborazione,
                _testataOrdine.ProgressivoElaborazione,
                _testataOrdine.PkDocDefinitivo,
                _rigaOrdine.IdRiga,
                maxRow);

            // Only "D" rows are joined, with no separator, back into a single notes string,
            // reversing the 50-character split made when saving.
            _originalNoteDiRiga = string.Join("", _rigaOrdine.DescrizioniAggiuntive.Where(i => i.TipoDescrizioneAggiuntiva == "D").Select(i => i.Descrizione));

            // This goes through the property setter, so the same length and line rules apply and
            // the line's "D" rows are rebuilt from the text. Because the text equals
            // _originalNoteDiRiga, unchanged notes alone do not enable confirm.
            LabelNoteDiRiga = _originalNoteDiRiga;
        }

        /// <summary>
        /// Called from the notes setter on every accepted change, so the line's descriptions always
        /// match the current text.
        /// </summary>
        private void AggiornaDescrizioniAggiuntive()
        {
            // Rows of other types (a gift's "O" text) are kept with their ids, ahead of the notes, so
            // the save writes them back. Notes that are blank or shorter than 5 characters leave the
            // line with only those rows, or with no additional descriptions at all, rather than an
            // empty list.
            List<RigaDescrizioneAggiuntiva> altre = _rigaOrdine.DescrizioniAggiuntive?.Where(i => i.TipoDescrizioneAggiuntiva != "D").ToList() ?? new List<RigaDescrizioneAggiuntiva>();
            if (!String.IsNullOrWhiteSpace(LabelNoteDiRiga) && LabelNoteDiRiga.Length >= 5)
            {
                List<RigaDescrizioneAggiuntiva> desc = new List<RigaDescrizioneAggiuntiva>();
                // Full 50-character chunks are numbered 10, 20, 30 and so on, with line-break
                // characters counted as ordinary characters.
                int loddCount = LabelNoteDiRiga.Length / 50;

                for (var i = 0; i < loddCount; i++)
                {
                    RigaDescrizioneAggiuntiva rigaAggiuntiva = new RigaDescrizioneAggiuntiva
                    {
                        IdRiga = (i + 1) * 10,
                        Descrizione = LabelNoteDiRiga.Substring(50 * i, 50),
                        TipoDescrizioneAggiuntiva = "D"

                    };
                    desc.Add(rigaAggiuntiva);
                }

                // Trace for 120 characters: two full chunks, with ids 10 and 20, cover characters
                // 0 to 99. The remaining 20 become id 30. A 40-character note has no full chunk,
                // so its only row gets id 0 + 10 = 10.
                int leftLenght = LabelNoteDiRiga.Length % 50;
                if (leftLenght != 0)
                {
                    RigaDescrizioneAggiuntiva rigaAggiuntiva = new RigaDescrizioneAggiuntiva
                    {
                        IdRiga = (desc.LastOrDefault()?.IdRiga ?? 0) + 10,
                        Descrizione = LabelNoteDiRiga.Substring(LabelNoteDiRiga.Length - leftLenght, leftLenght),
                        TipoDescrizioneAggiuntiva = "D"
                    };
                    desc.Add(rigaAggiuntiva);
                }
                _rigaOrdine.IsRigaConDescrizioniAggiuntive = true;
                _rigaOrdine.DescrizioniAggiuntive = altre.Concat(desc).ToList();
            }
            else
            {
                _rigaOrdine.IsRigaConDescrizioniAggiuntive = altre.Any();
                _rigaOrdine.DescrizioniAggiuntive = altre.Any() ? altre : null;
            }
        }

        public bool IsConfermaVisibile
        {
            get => _isConfermaVisibile;
            set
            {
                _isConfermaVisibile = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A plain auto-property that raises no change notification, so the view reads it only
        /// once.
        /// </summary>
        public bool IsDataVisibile { get; set; } = true;

        /// <summary>
        /// Confirm needs no error, plus either at least one ticked row or notes that differ from
        /// the loaded text and are at least 5 characters long. For example, with nothing ticked,
        /// editing the notes to "abc" keeps confirm hidden, while "abcde" shows it. This matches
        /// the 5-character threshold used when saving the notes.
        /// </summary>
        private void CheckConfirmVisibility()
        {
            IsConfermaVisibile = ((ListaArticoliDaRedere?.Any() ?? false) || (_originalNoteDiRiga != LabelNoteDiRiga && (LabelNoteDiRiga?.Length ?? 0) >= 5)) && !IsErroreVisibile;
        }
    }

    /// <summary>
    /// Row item for the sold-items list; it holds one sold document row and the text derived from
    /// it for display.
    /// </summary>
    public class CellUltimoVendutoViewModel : ViewModelBase
    {
        private bool _isRowChecked;

        public CellUltimoVendutoViewModel(RigaDDTConInfo rigaDDTConInfo)
        {
            RigaDDTConInfo = rigaDDTConInfo;

            // Both labels are computed once here, so later changes to the wrapped row are not
            // reflected in them.
            LabelDocumento = $"{RigaDDTConInfo.PkDoc.CausaleDocumento} {RigaDDTConInfo.PkDoc.AnnoDocumento} {RigaDDTConInfo.PkDoc.NumeroDocumento}";
            // The net price is shown with two decimals and group separators.
            LabelPrezzoNetto = RigaDDTConInfo.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString("#,0.00");
        }

        public RigaDDTConInfo RigaDDTConInfo { get; private set; }
        public string LabelDocumento { get; private set; }
        public string LabelPrezzoNetto { get; private set; }

        /// <summary>
        /// Assigned by the popup view model. Setting IsRowChecked does not run it, so the popup's
        /// selection is rebuilt only when the command is invoked.
        /// </summary>
        public Command RowCheckToggledCommand { get; set; }

        public bool IsRowChecked
        {
            get => _isRowChecked;
            set
            {
                _isRowChecked = value;
                RaisePropertyChanged();
            }
        }
    }
}
