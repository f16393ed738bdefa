using System;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm
{
    public class ImpostaDatiArticoliOrdineView : ContentView
    {
        public ImpostaDatiArticoliOrdineView(IAmbiente ambiente, TestataOrdine testataOrdine, IParametriDAL parametri, string oggettoRicerca, string codiceCausale)
        {
            TestataOrdine = testataOrdine;
            OggettoRicerca = oggettoRicerca;
            CodiceCausale = codiceCausale;
            PopUpManager.StackPopUp.Push(this);
        }

        public event EventHandler closed;

        public TestataOrdine TestataOrdine { get; }
        public string OggettoRicerca { get; }
        public string CodiceCausale { get; }
        public Articolo Articolo { get; set; }
        public bool StampaPrezzoBase { get; set; }
        public bool PrimaVolta { get; set; }
        public bool IsFromVariantiTaglieColore { get; set; }
        public bool CaricaDatiImpostazioneArticolo { get; set; } = true;
        public bool InserimentoArticoliRapidi { get; set; }
        public string ValoreRicerca { get; set; }

        public void SetControlli(bool isAbilitati) => IsEnabled = isAbilitati;
    }
}
