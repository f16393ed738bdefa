using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
	
	// PASSA LA MANO AL CONTROLLER RigaOrdineViewCell
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RigaOrdineView : ContentViewExt,IIdentity
	{	
		public string MyMBId {
			get {
				return "RigaOrdineView";
			}
		}
		public event EventHandler eventoIterazione;		
		
		public event EventHandler eventoClickImballi;
		
		public event EventHandler eventoClickSconti;		
		
        public RigaOrdineModel model {get;set;}
        
        public RigaOrdineViewCell viewcell {get;set;}
		
		
		public RigaOrdineView(RigaOrdineViewCell parent)
		{
			InitializeComponent ();		
			
			// The model is given this view's id and the view itself, so it can reach the row from
			// its own code.
			model = new RigaOrdineModel(MyMBId,this, null, false);			
			viewcell = parent;			
			
			//MI PASSO IL CONTROLLER NELLA MODEL PERCHE' AD OGNI CLICK DEVE ATTIVARE LA SELEZIONE DEL RELATIVO CONTROLLER			
			
			
			model.SetFoto();
		}
	
		
		private double altezzaBase = -1;
		
		void ClickedButton(System.Object sender, System.EventArgs e)
		{
			//ESPANDE LA RIGA SELEZIONATA E MANDA EVENTO ALL'EREDE AFFINCHE' SEGNALI OGNI ALTRO RENDER IN SELECTED RICHIUDENDOLO
			if (altezzaBase < 0) altezzaBase = this.Height;
			this.HeightRequest = altezzaBase*1.33;					
			// Re-lays out the row now, so it is already enlarged when the selection is reported.
			this.ForceLayout();											
			viewcell.PerformSelection();
		}
	
		void TapenQuantita(System.Object sender, System.EventArgs e)
		{
			viewcell.PerformOpenImballi();
		}
		
		void TapenSconti(System.Object sender, System.EventArgs e)
		{			
			viewcell.PerformOpenSconti();
		}
		
		
	}
}
