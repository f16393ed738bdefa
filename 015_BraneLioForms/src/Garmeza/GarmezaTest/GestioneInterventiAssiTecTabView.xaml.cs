using System;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GestioneInterventiAssiTecTabView : BaseLayout, IIdentity
    {
        public GestioneInterventiAssiTecModel model;
        public Guid ConversationId;
        public ChiamataAssTec chiamata;
        public event EventHandler ChiusuraGestioneIntervento;

        public string MyMBId => nameof(GestioneInterventiAssiTecTabView);

        public GestioneInterventiAssiTecTabView(Guid conversationId, InterventoAssTec intervento)
        {
            InitializeComponent();
            ConversationId = conversationId;
            model = new GestioneInterventiAssiTecModel(this, intervento);
            BindingContext = model;
            chiamata = GestioneAssistenzaTecnica.GetChiamata(Ambiente.ambienteCorrente, intervento.IdChiamata);

            var materiali = GestioneAssistenzaTecnica.GetListaMateriale(Ambiente.ambienteCorrente, intervento.IsDefinitivoOProvvisorio, intervento.PKRecord.Id,
                intervento.IdElaborazione, intervento.ProgressivoElaborazione, null);
            ContentMateriali.Content = new ListaMaterialiInterventoAssiTecView(conversationId, intervento, materiali);
        }
    }
}
